/*
 * Dissolves the corpse pile after a barrel calls DestroyPile, and remembers this under
 * morgue_pile_done. DestroyPile enables the ragdolls, and Update then turns the collider off and
 * fades _Alpha from 1 to 0 over dissolveTime. When the timer runs out the renderer is hidden and
 * the flag saved. Awake clears the flag on a start without a checkpoint.
 */
using UnityEngine;

public class Morgue_PileController : MonoBehaviour {

	public Collider pileCollider;
	public Renderer pileRenderer;
	public Morgue_PileRagdoll[] ragdolls;
	public float dissolveTime = 1f;

	private float _timer;
	private bool _destroyStarted;

	void Awake() {
		if (PlayerManager.Instance.activeCheckpointID == -1) {
			PlayerPrefs.DeleteKey("morgue_pile_done");
			PlayerPrefs.Save();
		}
	}

	void Start () {
		if (PlayerPrefs.HasKey("morgue_pile_done")) {
			foreach (Morgue_PileRagdoll ragdoll in ragdolls) {
				ragdoll.gameObject.SetActive(false);
			}
			pileRenderer.enabled = false;
			pileCollider.enabled = false;
		}
		_timer = dissolveTime;
		// Ragdoll components stay off until DestroyPile enables them.
		foreach (Morgue_PileRagdoll ragdoll in ragdolls) {
			ragdoll.enabled = false;
		}
	}

	void Update () {
		if (_destroyStarted) {
			pileCollider.enabled = false;
			if (_timer > 0) {
				pileRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1f, 0f, 1f - _timer / dissolveTime));
			} else {
				pileRenderer.enabled = false;
				PlayerPrefs.SetInt("morgue_pile_done", 1);
				PlayerPrefs.Save();
				_destroyStarted = false;
			}
			_timer -= Time.deltaTime;
		}
	}

	public void DestroyPile () {
		_destroyStarted = true;
		foreach (Morgue_PileRagdoll ragdoll in ragdolls) {
			ragdoll.enabled = true;
		}
	}
}

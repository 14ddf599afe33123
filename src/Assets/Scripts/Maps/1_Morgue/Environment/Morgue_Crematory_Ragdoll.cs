/*
 * Burns and dissolves a ragdoll over killTimer seconds, with _timer counting down each frame.
 * After colorChangeDelay seconds the material colour is pulled toward black over colorChangeTime.
 * After dissolveDelay seconds _Alpha is lerped from 1 to 0 over dissolveTime, and the object is
 * deactivated once _timer reaches zero.
 */
using UnityEngine;

public class Morgue_Crematory_Ragdoll : MonoBehaviour {

	public float killTimer;
	public float colorChangeDelay = 3f;
	public float dissolveDelay = 6f;
	public SkinnedMeshRenderer modelRenderer;
	public float colorChangeTime;
	public float dissolveTime;

	private float _colorChangeTimer;
	private float _dissolveTimer;
	private float _timer;

	void Awake () {
		// Detached so that moving or deactivating the former parent no longer carries the ragdoll
		// with it.
		transform.parent = null;
	}

	void Start () {
		modelRenderer.material.SetFloat("_Alpha", 1f);
		_timer = killTimer;
		_colorChangeTimer = colorChangeTime;
		_dissolveTimer = dissolveTime;
	}

	void Update () {

		// Example with killTimer 10 and colorChangeDelay 3: this branch starts once _timer has
		// fallen to 7.
		if (_timer <= killTimer - colorChangeDelay) {
			if (_colorChangeTimer > 0) {
				// Lerps from the current colour rather than a fixed start colour, so the darkening
				// compounds frame by frame.
				modelRenderer.material.color = Color.Lerp(modelRenderer.material.color, Color.black, 1f - _colorChangeTimer / colorChangeTime);
			}

			_colorChangeTimer -= Time.deltaTime;
		}

		if (_timer <= killTimer - dissolveDelay) {
			if (_dissolveTimer > 0) {
				modelRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1f, 0f, 1f - _dissolveTimer / dissolveTime));
			}
			
			_dissolveTimer -= Time.deltaTime;
		}

		if (_timer <= 0) {
			DisableRagdoll();
		}

		_timer -= Time.deltaTime;
	}

	void DisableRagdoll () {
		gameObject.SetActive(false);
	}
}

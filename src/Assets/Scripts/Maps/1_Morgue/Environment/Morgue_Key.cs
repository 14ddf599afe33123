/*
 * Collectible key whose pickup is stored in PlayerPrefs under morgue_key_ plus ID. Awake clears
 * the entry on a start without a checkpoint, and Start hides a key that was already taken.
 * Touching the key advances the objective and saves the entry. Doors read the disabled property to
 * unlock.
 */
using UnityEngine;

public class Morgue_Key : MonoBehaviour {

	public int ID = 1;
	public GameObject keyObject;

	private Collider _playerCollider;
	private bool _disabled;

	public bool disabled { get { return _disabled; } }

	void Awake () {
		if (PlayerManager.Instance.activeCheckpointID == -1) {
			PlayerPrefs.DeleteKey("morgue_key_" + ID.ToString());
			PlayerPrefs.Save();
		}
	}

	void Start () {
		if (PlayerPrefs.HasKey("morgue_key_" + ID.ToString())) {
			keyObject.SetActive(false);
			gameObject.SetActive(false);
			_disabled = true;
		} else {
			_disabled = false;
		}
		_playerCollider = GameObject.FindWithTag("Player").collider;
	}

	void OnTriggerEnter (Collider other) {
		if (_disabled) return;
		if (other == _playerCollider) {
			LevelManager.Instance.SetNextObjective();
			keyObject.SetActive(false);
			gameObject.SetActive(false);
			_disabled = true;
			PlayerPrefs.SetInt("morgue_key_" + ID.ToString(), 1);
			PlayerPrefs.Save();
		}
	}
}

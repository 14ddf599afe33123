/*
 * Opens the morgue door with the action button once the key is collected (key.disabled), and
 * stores that in the PlayerPrefs flag morgue_door_open. Awake clears the flag when
 * activeCheckpointID is -1, so a start without a checkpoint gets a closed door. Start then replays
 * the opening tween if the flag survived. Entering the trigger subscribes the handler, staying
 * shows the button only while the camera ray hits the door collider, and leaving unsubscribes.
 */
using UnityEngine;

public class Morgue_Door : MonoBehaviour {

	public Morgue_Key key;
	public GameObject doorObject;
	public string doorTweenName;
	public AudioClip openDoorClip;

	private Transform _player;
	private bool _triggered;

	void Awake() {
		_player = GameObject.FindWithTag("Player").transform;
		if (PlayerManager.Instance.activeCheckpointID == -1) {
			PlayerPrefs.DeleteKey("morgue_door_open");
			PlayerPrefs.Save();
		}
	}

	void Start () {
		if (PlayerPrefs.HasKey("morgue_door_open")) {
			_triggered = true;
			iTweenEvent.GetEvent(doorObject, doorTweenName).Play();
		} else {
			_triggered = false;
		}
	}

	void OnDisable() {
		EventManager.onActionButton -= OnActionButton;
	}

	void OnTriggerEnter (Collider other) {
		// key.disabled turns true only on pickup, so before that the player is ignored entirely.
		if (!key.disabled) return;
		if (other == _player.collider && !_triggered) {
			EventManager.onActionButton += OnActionButton;
			ActionButton.Instance.EnableButton();
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (PlayerManager.state != PlayerManager.PlayerState.Play) return;
		if (!key.disabled) return;

		if (other == _player.collider) {
			RaycastHit hit;

			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit)) {
				if (hit.collider == doorObject.collider && !_triggered) {
					ActionButton.Instance.EnableButton();
				} else {
					ActionButton.Instance.DisableButton();
				}
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (!key.disabled) return;
		if (other == _player.collider && !_triggered) {
			EventManager.onActionButton -= OnActionButton;
			ActionButton.Instance.DisableButton();
		}
	}

	void OnActionButton () {
		LevelManager.Instance.SetNextObjective();
		_triggered = true;
		iTweenEvent.GetEvent(doorObject, doorTweenName).Play();
		// Saved at once so a reload from a checkpoint reopens the door in Start.
		PlayerPrefs.SetInt("morgue_door_open", 1);
		PlayerPrefs.Save();
		if (audio) {
			audio.clip = openDoorClip;
			audio.Play();
		}
		EventManager.onActionButton -= OnActionButton;
		ActionButton.Instance.DisableButton();
	}
}

/*
 * Lets the player start the crematory once. Entering the trigger subscribes OnActionButton and
 * shows the action button, and staying inside keeps the button shown only while the camera ray
 * hits startSwitch. Pressing the button enables the ragdoll, plays the named iTween event and the
 * clip, then unsubscribes and hides the button. _triggered blocks any later subscription, and
 * OnDisable drops the handler.
 */
using UnityEngine;

public class Morgue_Crematory : MonoBehaviour {

	public Morgue_Crematory_Ragdoll ragdoll;
	public Collider startSwitch;
	public GameObject tweenObject;
	public string tweenName;
	public AudioClip crematoryClip;

	private bool _triggered;
	private Transform _player;

	void Start () {
		_triggered = false;
		// The ragdoll's burn sequence stays off until OnActionButton enables it, so its timers
		// only start counting from that press.
		ragdoll.enabled = false;
		_player = GameObject.FindWithTag("Player").transform;
	}

	void OnDisable() {
		EventManager.onActionButton -= OnActionButton;
	}

	void OnTriggerEnter (Collider other) {
		if (other == _player.collider && !_triggered) {
			EventManager.onActionButton += OnActionButton;
			ActionButton.Instance.EnableButton();
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (PlayerManager.state != PlayerManager.PlayerState.Play) return;

		if (other == _player.collider) {
			RaycastHit hit;

			// When the ray hits nothing the button keeps its current state; any other hit hides
			// it.
			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit)) {
				if (hit.collider == startSwitch && !_triggered) {
					ActionButton.Instance.EnableButton();
				} else {
					ActionButton.Instance.DisableButton();
				}
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (other == _player.collider && !_triggered) {
			EventManager.onActionButton -= OnActionButton;
			ActionButton.Instance.DisableButton();
		}
	}

	void OnActionButton () {
		ragdoll.enabled = true;
		_triggered = true;
		iTweenEvent.GetEvent(tweenObject, tweenName).Play();
		if (audio) {
			audio.clip = crematoryClip;
			audio.Play();
		}
		
		EventManager.onActionButton -= OnActionButton;

		ActionButton.Instance.DisableButton();
	}
}

/*
 * Lets the player switch off a turret with a handle. Entering the trigger arms the action button,
 * and looking at the generator keeps the prompt. Pressing it turns the handle, disables the turret
 * and records the switch-off. The record uses "object" plus the index in SaveableEntityList, for
 * example "object2" for the third registered entity, and a stored 0 makes Start restore the
 * switched-off state.
 */
using UnityEngine;

public class TurretGeneratorTrigger : MonoBehaviour {
	public GameObject Handle;
	public Transform TurretTransform;
	public Transform GeneratorTransform;
	public bool Objective;
	public AudioClip DisableTurretSound;
	private Transform player;
	private Turret turretScript;
	private bool triggered;

	public bool Triggered {
		get { return triggered; }
		set { triggered = value; }
	}
	
	private void Awake() {
		PlayerManager.Instance.SaveableEntityList.Add(this.gameObject);
		this.player = GameObject.FindWithTag("Player").transform;
		this.turretScript = this.TurretTransform.GetComponent<Turret>();
	}
	
	private void Start() {
		this.triggered = false;
		if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(this.gameObject).ToString())) {
			if (PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(this.gameObject).ToString()) == 0) {
				this.triggered = true;
				iTweenEvent.GetEvent(Handle, "turnOff").Play();
				// On restore the handle animation replays and the Turret component is disabled
				// instead of DisableTurret being called.
				this.turretScript.enabled = false;
			}	
		}
	}

	/// <summary>
	/// Removes the handler so a disabled object does not receive action button presses.
	/// </summary>
	private void OnDisable () {
		EventManager.onActionButton -= new EventManager.EventHandler(OnActionButton);	
	}
	
	private void OnTriggerEnter(Collider other) {
		if (other == this.player.collider && !triggered) {
			EventManager.onActionButton += new EventManager.EventHandler(OnActionButton);
			ActionButton.Instance.EnableButton();
		}
	}
	
	void OnTriggerStay(Collider other) {
		if (PlayerManager.state != PlayerManager.PlayerState.Play) {
			return;
		}
		if (other == this.player.collider) {
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit)) {
				if (hit.collider == this.GeneratorTransform.collider && !triggered) {
					ActionButton.Instance.EnableButton();
				} else {
					ActionButton.Instance.DisableButton();
				}
			}
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if (other == this.player.collider && !triggered) {
			EventManager.onActionButton -= new EventManager.EventHandler(OnActionButton);
			ActionButton.Instance.DisableButton();
		}	
	}
	
	private void OnActionButton() {
		// Only a turret marked as Objective advances the level objective.
		if (this.Objective) {
			LevelManager.Instance.SetNextObjective();
		}
		this.triggered = true;
		iTweenEvent.GetEvent(Handle, "turnOff").Play();
		this.turretScript.DisableTurret();
		if (this.audio) {
			this.audio.clip = this.DisableTurretSound;
			this.audio.Play();
		}
		PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(this.gameObject).ToString(), 0);
		EventManager.onActionButton -= new EventManager.EventHandler(OnActionButton);
		ActionButton.Instance.DisableButton();
	}
}

/*
 * Shows a help screen the first time the player's controller collider enters this trigger, and
 * remembers that across checkpoint reloads. Awake registers the object in SaveableEntityList, and
 * its index there forms the PlayerPrefs key object<index>. A stored 0 marks the trigger as used.
 * When no checkpoint is active (activeCheckpointID -1), Awake deletes the key so a fresh start
 * shows the screen again.
 */
using UnityEngine;

public class Tutorial_HelpScreenTrigger : MonoBehaviour {

	public GameObject	HelpScreen;

	private Tutorial_CloseScreen _closeScreen;
	private bool triggered;
	
	public bool PauseOnEnter = true;
	
	public bool Triggered {
		get {
			return this.triggered;
		}
		set {
			this.triggered = value;
		}
	}

	// Use this for initialization
	void Awake () {
		_closeScreen = HelpScreen.GetComponent<Tutorial_CloseScreen>();
		PlayerManager.Instance.SaveableEntityList.Add(gameObject);
		if (PlayerManager.Instance.activeCheckpointID == -1) {
			if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())) {
				PlayerPrefs.DeleteKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString());
				PlayerPrefs.Save();
			}
		}
	}
	
	void Start () {
		if (PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())) {
			// Only a stored 0 counts as triggered, and an absent key leaves the screen available.
			if (PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()) == 0) {
				this.triggered = true;
			}
		}
		HelpScreen.SetActive(false);
		_closeScreen.enabled = false;
	}
	
	void Update() {
		// Pausing hides the screen every frame while the Pause state lasts.
		if (PlayerManager.state == PlayerManager.PlayerState.Pause) {
			HelpScreen.SetActive(false);
		}
	}

	void OnTriggerEnter( Collider other ) {
		if ( (!this.triggered) && (other == TP_Controller.Instance.collider) ) {
			this.HelpScreen.SetActive(true);
			_closeScreen.enabled = true;
			this.triggered = true;
			PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
			PlayerPrefs.Save();
			if (PauseOnEnter) {
				PlayerManager.state = PlayerManager.PlayerState.Cutscene;
				// A time scale of zero halts time-driven gameplay while the screen is open.
				Time.timeScale = 0f;
				GUI_Ingame.Instance.HideGUI();
			}
		}
	}
}

/*
 * Closes a tutorial help screen: the close button and its label stay off until Delay has counted
 * down, after which a click or any key resumes play.
 */
using UnityEngine;

public class Tutorial_CloseScreen : MonoBehaviour {
	public float Delay = 3f;
	public Tutorial_HelpScreenTrigger HelpTrigger;
	public UILabel tapToCloseLabel;
	private float timer;
	private UIButton _button;
	
	private void Awake() {
		this._button = this.GetComponent<UIButton>();
	}
	
	private void Start() {
		this.timer = Delay;
		this._button.isEnabled = false;
		this.tapToCloseLabel.enabled = false;
	}
	
	private void Update() {
		if (this.timer > 0) {
			// Counts down by Time.fixedDeltaTime once per frame.
			this.timer -= Time.fixedDeltaTime;
		} else {
			this._button.isEnabled = true;
			this.tapToCloseLabel.enabled = true;
			if (Input.anyKeyDown) {
				OnClick();
			}
		}
	}
	
	private void OnClick() {
		// Any slowed or stopped time scale is put back to 1 before play resumes.
		if (Time.timeScale < 1.0f) {
			Time.timeScale = 1.0f;
		}
		PlayerManager.state = PlayerManager.PlayerState.Play;
		this.HelpTrigger.HelpScreen.SetActive(false);
		GUI_Ingame.Instance.ShowGUI();
		this._button.isEnabled = false;
	}
}

/*
 * Runs the fullscreen checkbox. Start reads the current mode into the checkbox and reapplies it at
 * the last entry of Screen.resolutions. Each click flips the mode at that same resolution.
 */
using UnityEngine;

public class MainMenu_Settings_Fullscreen : MonoBehaviour {

	public UICheckbox checkbox;
	
	private bool _fullscreenOn;
	private Resolution[] m_resolutions;

	void Awake () {

	}

	void Start () {
		m_resolutions = Screen.resolutions;
		GetFullscreen();
		UIEventListener.Get(checkbox.gameObject).onClick += SetFullscreen;
	}
	
	void OnApplicationFocus(){
	
	}
	
	/// <summary>
	/// The stored flag is flipped; the checkbox's own state is not read.
	/// </summary>
	void SetFullscreen(GameObject go){		

			_fullscreenOn = !_fullscreenOn;

			Screen.SetResolution (m_resolutions[m_resolutions.Length-1].width, m_resolutions[m_resolutions.Length-1].height, _fullscreenOn);

			Screen.fullScreen = _fullscreenOn;	
			PlayerPrefs.Save();		
	}
	
	void GetFullscreen(){
		if(Screen.fullScreen){
			_fullscreenOn = true;			
			SetCheckbox(true);
		}else{
			_fullscreenOn = false;			
			SetCheckbox(false);
		}

			// The start-up mode is reapplied at the last listed resolution.
			Screen.SetResolution (m_resolutions[m_resolutions.Length-1].width, m_resolutions[m_resolutions.Length-1].height, _fullscreenOn);
			Screen.fullScreen = _fullscreenOn;
	}
	
	void SetCheckbox(bool checkOn){
		if(checkOn){
			checkbox.isChecked = true;
		}else{
			checkbox.isChecked = false;
		}
	}
}

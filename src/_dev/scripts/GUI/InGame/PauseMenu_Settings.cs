/*
 * Backs the pause menu's settings controls with PlayerPrefs. Start wires the click handlers,
 * restores the invert-Y box, loads the stored music, sound, fullscreen and sensitivity values into
 * the checkboxes and label, and caches the supported resolutions. Music and sound are on/off
 * toggles stored as volume 1 or 0 under their own keys. Sensitivity is a float that the plus and
 * minus buttons keep between 0.1 and 1; it is saved, pushed to GameManager and announced through
 * EventManager. The Get methods read storage into the local flags and controls, while the Set
 * methods apply a value and persist it.
 */
using UnityEngine;

public class PauseMenu_Settings : MonoBehaviour
{
	
	public static PauseMenu_Settings Instance;
	
	public UILabel[] Labels;
	
	public UILabel sensitivityLabel;
	
	public UICheckbox soundButton;
	public UICheckbox musicButton;
	public UICheckbox fullscreenButton;
	
	public UIButton sensPlusButton;
	public UIButton sensMinusButton;
	public PauseMenu_Settings_CheckBox invertYCheckBox;
	
	bool _musicOn = false;
	bool _soundOn = false;
	bool _fullscreenOn = false;
	
	float _curSens = 0.0f;
	
	/// <summary>
	/// Filled in Start; SetFullscreen reads it, so it needs Start to have run.
	/// </summary>
	Resolution[] m_resolutions;
	
	void Awake ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(soundButton.gameObject).onClick += OnSoundClick;
        UIEventListener.Get(musicButton.gameObject).onClick += OnMusicClick;
		UIEventListener.Get(fullscreenButton.gameObject).onClick += OnFullscreenClick;
		
		UIEventListener.Get(sensPlusButton.gameObject).onClick += OnPlusButton;
        UIEventListener.Get(sensMinusButton.gameObject).onClick += OnMinusButton;
		if(invertYCheckBox != null)
		{
			invertYCheckBox.settingsCheckBoxHandler += OnInvertYClick;
			// The stored flag wins here; the checkbox's own Start applies its default only when
			// this key is missing.
			if(PlayerPrefs.HasKey("Settings_InvertY"))
				invertYCheckBox.CheckOn = PlayerPrefs.GetInt("Settings_InvertY") == 1;
		}
		
		GetAudioVolume();
		GetMusicVolume();
		GetFullscreen();
		GetSensitivity();
		
		// Cached once here.
		m_resolutions = Screen.resolutions;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			_fullscreenOn = false;
			// On Escape, the checkbox is re-synced with the actual Screen.fullScreen state.
			GetFullscreen();
		}
		
		if(PlayerManager.state != PlayerManager.PlayerState.Pause) return;
	}
	
	#region Setting Operations
	
	public void SetMusicVolume()
	{
		// Flips the current state, so it must first be loaded by GetMusicVolume to be correct.
		_musicOn = !_musicOn;
		if(_musicOn)
		{
			GameManager.MusicVolume = 1.0f;
			
		}
		else
		{
			GameManager.MusicVolume = 0f;
			
		}
		
		musicButton.isChecked = _musicOn;
		
		
		// Stored as exactly 1 or 0, and saved to disk at once.
		PlayerPrefs.SetFloat("Settings_MusicVolume", GameManager.MusicVolume);
		PlayerPrefs.Save();
	}
	
	public void GetMusicVolume()
	{
		if(PlayerPrefs.HasKey("Settings_MusicVolume"))
		{
			// Any stored value above zero counts as on, and a missing key defaults to on. This
			// only updates the flag and checkbox; GameManager.MusicVolume is not touched.
			if(PlayerPrefs.GetFloat("Settings_MusicVolume") > 0)
			{
				_musicOn = true;
				
			}
			else
			{
				_musicOn = false;
			}
			
		}
		else
		{
			_musicOn = true;
		}
		
		
		musicButton.isChecked = _musicOn;
	}
	
	
	public void SetAudioVolume()
	{
		// Same toggle-and-persist rule as music, under the audio key.
		_soundOn = !_soundOn;
		if(_soundOn)
		{
			GameManager.AudioEffectsVolume = 1.0f;
		}
		else
		{
			GameManager.AudioEffectsVolume = 0.0f;
		}
		
		soundButton.isChecked = _soundOn;
		
		PlayerPrefs.SetFloat("Settings_AudioVolume", GameManager.AudioEffectsVolume);
		PlayerPrefs.Save();
	}
	
	public void GetAudioVolume()
	{
		if(PlayerPrefs.HasKey("Settings_AudioVolume"))
		{
			// Above zero means on, and a missing key defaults to on;
			// GameManager.AudioEffectsVolume is left unchanged here.
			if(PlayerPrefs.GetFloat("Settings_AudioVolume") > 0)
			{
				_soundOn = true;
			}
			else
			{
				_soundOn = false;
			}
			
		}
		else
		{
			_soundOn = true;
		}
		
		
		soundButton.isChecked = _soundOn;
	}
	

	public void SetFullscreen()
	{
		// This always switches to fullscreen rather than toggling.
		_fullscreenOn = true;
		
		if(_fullscreenOn)
		{
			fullscreenButton.isChecked = true;
			
		}
		else
		{
			fullscreenButton.isChecked = false;
		}
		
		// Uses the last entry of the cached resolution list as the size.
		Screen.SetResolution(m_resolutions[m_resolutions.Length-1].width, m_resolutions[m_resolutions.Length-1].height, _fullscreenOn);
		
		Screen.fullScreen = _fullscreenOn;
	}
	
	public void GetFullscreen()
	{
		if(Screen.fullScreen)
		{
			_fullscreenOn = true;
		}
		else
		{
			_fullscreenOn = false;
		}
		
		fullscreenButton.isChecked = _fullscreenOn;
	}
	
	public void SetSensitivity()
	{
		SetLabel();
		
		// Unlike GetSensitivity, this also pushes the value to GameManager before saving and
		// raising the event.
		GameManager.JoystickSensitivity = _curSens;
		
		PlayerPrefs.SetFloat("Settings_Sensitivity", _curSens);
		PlayerPrefs.Save();
		
		EventManager.OnSettingsSensitivity();
	}
	
	
	public void GetSensitivity()
	{
		if(PlayerPrefs.HasKey("Settings_Sensitivity"))
		{
			// The stored value is taken as is, with no clamping to the buttons' range.
			_curSens = PlayerPrefs.GetFloat("Settings_Sensitivity");
		}
		else
		{
			_curSens = 0.5f;
		}
		
		SetLabel();
		
		EventManager.OnSettingsSensitivity();
	}
	
	public void SetLabel()
	{
		// Shows tenths truncated to an int: 0.5 displays "Sensitivity: 5".
		sensitivityLabel.text = "Sensitivity: " + ((int)(_curSens*10)).ToString() ;
	}
	
	#endregion
	
    void OnMusicClick(GameObject go)
    {
        SetMusicVolume();
		EventManager.OnMusicVolumeChange();
    }
	
	void OnSoundClick(GameObject go)
	{
		SetAudioVolume();
		EventManager.OnSoundVolumeChange();
	}
	
	void OnFullscreenClick(GameObject go)
	{
		SetFullscreen();
	}
	
	// the invert-Y box reports its clicks through its settingsCheckBoxHandler
	void OnInvertYClick(GameObject go)
	{
		// The checkbox has already flipped CheckOn before raising its handler, so this reads the
		// new state; it is stored as 1 or 0.
		GameManager.InvertJoystickAxis = invertYCheckBox.CheckOn;
		PlayerPrefs.SetInt("Settings_InvertY", invertYCheckBox.CheckOn ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	void OnPlusButton(GameObject go)
	{
		if(_curSens < 1)
		{
			// Steps up by 0.1 and caps at 1: 0.95 becomes 1.
			_curSens = Mathf.Min(_curSens + 0.1f, 1f);
		}
		else
		{
			_curSens = 1.0f;
		}
		SetSensitivity();
	}

	void OnMinusButton(GameObject go)
	{
		// Values above 0.15 step down by 0.1, and anything lower is pinned to 0.1. For example,
		// 0.2 becomes about 0.1 and 0.12 becomes 0.1.
		if(_curSens > 0.15f)
		{
			_curSens -= 0.1f;
		}
		else
		{
			_curSens = 0.1f;
		}
		
		SetSensitivity();
	}
}

/*
 * Toggles sound effects between full volume and silence. Each click sets
 * GameManager.AudioEffectsVolume to 1 or 0, saves it under "Settings_AudioVolume" and raises
 * EventManager.OnSoundVolumeChange so listeners apply it.
 */
using UnityEngine;

public class MainMenu_Settings_AudioEffectsVolume : MonoBehaviour {

	public UICheckbox checkbox;
	
	private bool _soundOn;
	private float _audioVolume;

	void Start () {
		GetAudioVolume();
		// Raised at start so listeners pick up the loaded volume.
		EventManager.OnSoundVolumeChange();
		UIEventListener.Get(checkbox.gameObject).onClick += OnClick;
	}
	
	public void SetAudioVolume(){
		// The on flag flips, then on maps to 1.0 and off maps to 0.
		_soundOn = !_soundOn;
		
		if(_soundOn){
			_audioVolume = 1.0f;
		}else{
			_audioVolume = 0;
		}

		SetLabelText(checkbox,_soundOn);
		GameManager.AudioEffectsVolume = _audioVolume;
				
		PlayerPrefs.SetFloat("Settings_AudioVolume",_audioVolume);
		PlayerPrefs.Save();
		
		EventManager.OnSoundVolumeChange();
	}
	
	public void GetAudioVolume(){
		if(PlayerPrefs.HasKey("Settings_AudioVolume")){
			GameManager.AudioEffectsVolume = PlayerPrefs.GetFloat("Settings_AudioVolume");
			
			// Any saved value above 0 counts as on.
			if(GameManager.AudioEffectsVolume > 0f){
				SetLabelText(checkbox,true);
				_soundOn = true;
			}else{
				SetLabelText(checkbox,false);
				_soundOn = false;
			}
		}else{
			// With no saved key the checkbox shows on, but nothing is saved and GameManager's
			// volume is left unchanged.
			_soundOn = true;
			SetLabelText(checkbox,true);
		}
	}
	
	public void SetLabelText(UICheckbox chBox, bool on){
		if(on == true){
			chBox.isChecked = true;
		}else{
			chBox.isChecked = false;
		}
	}
	
	void OnClick(GameObject go){
		SetAudioVolume();
		EventManager.OnSoundVolumeChange();
	}
	
	/// <summary>
	/// Restores a volume of 1, saves it and notifies listeners.
	/// </summary>
	void ResetValue(){
		_audioVolume = 1f;
		SetLabelText(checkbox,_soundOn);
		GameManager.AudioEffectsVolume = _audioVolume;
				
		PlayerPrefs.SetFloat("Settings_AudioVolume",_audioVolume);
		PlayerPrefs.Save();
		
		EventManager.OnSoundVolumeChange();
	}
}

/*
 * Toggles music by muting MusicSource. The choice is stored as 1 or 0 in "Settings_MusicVolume"
 * and GameManager.MusicVolume, and EventManager.OnMusicVolumeChange is raised after each change.
 */
using UnityEngine;

public class MainMenu_Settings_MusicVolume : MonoBehaviour {

	public AudioSource MusicSource;
	public UICheckbox checkbox;
	
	private bool _musicOn;
	
	void Start () {
		GetMusicVolume();
		UIEventListener.Get(checkbox.gameObject).onClick += OnClick;
	}
	
	public void SetMusicVolume(){
		_musicOn = !_musicOn;
		
		// Without a MusicSource only the flag and checkbox change, and the volume key is not
		// written.
		if(MusicSource){
			if(_musicOn){
				MusicSource.mute = false;
				PlayerPrefs.SetFloat("Settings_MusicVolume",1f);
				GameManager.MusicVolume = 1f;
			}else{
				MusicSource.mute = true;
				PlayerPrefs.SetFloat("Settings_MusicVolume",0f);
				GameManager.MusicVolume = 0f;
			}
		}

		SetLabelText(checkbox,_musicOn);
		PlayerPrefs.Save();
		EventManager.OnMusicVolumeChange();
	}
	
	public void GetMusicVolume(){
		
		if(PlayerPrefs.HasKey("Settings_MusicVolume")){
			GameManager.MusicVolume = PlayerPrefs.GetFloat("Settings_MusicVolume");
			// Any saved value above 0 counts as on.
			if(GameManager.MusicVolume > 0f){
				SetLabelText(checkbox,true);
				_musicOn = true;
				MusicSource.mute = false;
			}else{
				SetLabelText(checkbox,false);
				_musicOn = false;
				MusicSource.mute = true;
			}
		}else{
			// On first run music is on, and 1 is written and saved.
			_musicOn = true;
			SetLabelText(checkbox,true);
			PlayerPrefs.SetFloat("Settings_MusicVolume",1);
			PlayerPrefs.Save();
			MusicSource.mute = false;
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
		SetMusicVolume();
		EventManager.OnMusicVolumeChange();
	}
	
	/// <summary>
	/// Unmutes the music and copies the source's current volume into GameManager and the key,
	/// without calling Save or updating the checkbox.
	/// </summary>
	void ResetValue(){
		if(MusicSource){
			_musicOn = true;
			MusicSource.mute = false;
			GameManager.MusicVolume = MusicSource.volume;
			PlayerPrefs.SetFloat("Settings_MusicVolume",MusicSource.volume);
		}
	}
}

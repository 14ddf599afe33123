/*
 * Keeps a checkbox in step with the "Settings_InvertY" key, where 1 means on. The OnClick message
 * toggles and saves it.
 */
using UnityEngine;

public class MainMenu_Settings_InvertY : MonoBehaviour {
	
	public UICheckbox checkbox;
	
	private bool _invertOn;
	
	void Start () {
		GetInvert();
	}
	
	void SetInvert(){
		_invertOn = !_invertOn;
		
		
		// The saved value comes from the checkbox at click time. The checkbox is then set to match
		// the flipped flag.
		if(checkbox.isChecked){
			PlayerPrefs.SetInt("Settings_InvertY",1);
		}else{
			PlayerPrefs.SetInt("Settings_InvertY",0);
		}
		
		SetCheckbox(_invertOn);
		PlayerPrefs.Save();
	}
	
	void GetInvert(){
		// A missing key reads as 0, so inversion is off by default.
		if(PlayerPrefs.GetInt("Settings_InvertY") == 1 ){
			_invertOn = true;
			SetCheckbox(true);
		}else{
			_invertOn = false;
			SetCheckbox(false);
		}
	}
	
	void SetCheckbox(bool checkOn){
		if(checkOn){
			checkbox.isChecked = true;
		}else{
			checkbox.isChecked = false;
		}
	}
	
	void OnClick(){
		SetInvert();		
	}
}

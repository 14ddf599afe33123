/*
 * Adjusts mouse sensitivity with plus and minus buttons in steps of 0.1, between 0.1 and 1. The
 * label shows ten times the value, and every button press saves it under "Settings_Sensitivity". A
 * stats delete resets it to 0.5 through the onDeleteStats event.
 */
using UnityEngine;

public class MainMenu_Settings_Sensitivity : MonoBehaviour {

	public GameObject plusButton;
	public GameObject minusButton;
	public UILabel sensitivityLabel;	
	
	private float _curSens;
	
	void Start () {
		// MainMenu_DeleteStats sets Instance in Awake, which runs before this Start, so the
		// subscription can be made here.
		MainMenu_DeleteStats.Instance.onDeleteStats += ResetValue;
		UIEventListener.Get(plusButton).onClick += OnPlusButton;
		UIEventListener.Get(minusButton).onClick += OnMinusButton;
		GetSensitivity();
	}
	
	public void SetSensitivity(){
		SetLabel();
		PlayerPrefs.SetFloat("Settings_Sensitivity",_curSens);
		PlayerPrefs.Save();
	}
	
	public void GetSensitivity(){	
		if(PlayerPrefs.HasKey("Settings_Sensitivity")){
			_curSens = PlayerPrefs.GetFloat("Settings_Sensitivity");
		}else{
			_curSens = 0.5f;
		}
		SetLabel();
	}
	
	public void SetLabel(){
		// The cast truncates, so 0.5 shows as "Sensitivity: 5".
		sensitivityLabel.text = "Sensitivity: " + ((int)(_curSens * 10)).ToString();
	}
	
	void OnPlusButton(GameObject go){
		// The value is capped at 1, so 0.95 becomes 1.
		if(_curSens < 1f){
			_curSens = Mathf.Min(_curSens + 0.1f, 1f);
		}else{
			_curSens = 1f;	
		}
		
		SetSensitivity();
			
	}
	
	void OnMinusButton(GameObject go){
		
		// Values above 0.15 drop by 0.1, and anything lower becomes 0.1. For example, 0.2 goes to
		// 0.1 and then stays there.
		if(_curSens > 0.15f){
			_curSens -= 0.1f;
		}else{
			_curSens = 0.1f;
		}
		
		SetSensitivity();
	}
	
	/// <summary>
	/// Only the field and label are reset here; PlayerPrefs is not written.
	/// </summary>
	void ResetValue(){
		_curSens = 0.5f;
		SetLabel();
	}
}

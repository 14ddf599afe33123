using UnityEngine;

public class MainMenu_OpenURL : MonoBehaviour {
	public string url;
	
	/// <summary>
	/// Opens url in a new browser window, but only when not fullscreen.
	/// </summary>
	void OnClick(){
		if(!Screen.fullScreen){
			Application.ExternalEval("window.open('" + url + "','_blank')");
		}
	}
}

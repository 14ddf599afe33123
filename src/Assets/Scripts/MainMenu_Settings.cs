/*
 * Shows the settings panel only while the menu is in Settings and the camera is within 0.25 of the
 * active point. The inSettings flag makes the panel show once per arrival and also closes any open
 * delete dialog. The delete button swaps the panel for the MainMenu_DeleteStats dialog, whose
 * buttons call ShowSettings to bring it back.
 */
using UnityEngine;

public class MainMenu_Settings : MonoBehaviour {
	
	public static MainMenu_Settings Instance;
	public GameObject guiAnchor;
	public MainMenu_DeleteStats deleteStats;	
	public GameObject deleteStatsButton;
	
	
	private bool inSettings;
	
	void Awake(){
		Instance = this;
	}
	
	void Start(){
		HideSettings();
		UIEventListener.Get(deleteStatsButton).onClick += OnDeleteStatsClick;
	}
	
	void Update () {
		if(MainMenu_Controller.Instance.State == MainMenu_Controller.MenuState.Settings){
			if(Vector3.Distance(MainMenu_Camera.Instance.transform.position,MainMenu_Controller.Instance.ActivePointTransform.position) < 0.25f  && !inSettings){
				inSettings = true;				
				ShowSettings();
				deleteStats.HideConfirmDialog();
			}
		}else{ 
			// In any other state the panel is hidden every frame.
			inSettings = false;
			HideSettings();	
		}
	}
	
	public void ShowSettings(){
		guiAnchor.SetActive(true);
	}
	
	public void HideSettings(){
		guiAnchor.SetActive(false);
	}
		
	void OnDeleteStatsClick(GameObject go){
		deleteStats.ShowConfirmDialog();
		HideSettings();
	}
	
}

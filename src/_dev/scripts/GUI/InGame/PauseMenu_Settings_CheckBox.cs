/*
 * A GUITexture checkbox used for the invert-Y setting. While the player state is Pause and
 * MouseEnabled is set, a mouse release or a touch ending over the box flips checkOn and raises
 * settingsCheckBoxHandler with this GameObject. The check mark is then redrawn from checkOn. When
 * no invert-Y preference is stored, Start applies EnabledByDefault; otherwise the owner sets
 * CheckOn from storage.
 */
using UnityEngine;

public class PauseMenu_Settings_CheckBox : MonoBehaviour {
	public GUITexture CheckedGUI;
	public delegate void CheckBoxEventHandler(GameObject sender);
	public event CheckBoxEventHandler settingsCheckBoxHandler;
	
	
	public bool EnabledByDefault;
	public bool MouseEnabled;
	
	bool checkOn;
	/// <summary>
	/// The setter changes only the flag; the check mark follows on the next paused frame with
	/// MouseEnabled set.
	/// </summary>
	public bool CheckOn
	{
		get{ return checkOn; }
		set{ checkOn = value; }
	}
	
	GUITexture boxGUI;
	// Use this for initialization
	void Awake(){
		boxGUI = GetComponent<GUITexture>();
	}
	
	void Start () {
		
		if(!PlayerPrefs.HasKey("Settings_InvertY"))
		{	
			if(EnabledByDefault) 
			{
				checkOn = true;
				CheckedGUI.enabled = true;
			}
			else
			{
				checkOn = false;
				CheckedGUI.enabled = false;
			}
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(PlayerManager.state != PlayerManager.PlayerState.Pause) return;
		
		if(MouseEnabled)
		{
			// HitTest checks the screen point against this GUITexture's rectangle.
			if(Input.GetMouseButtonUp(0) && boxGUI.HitTest(Input.mousePosition))
			{
				if(checkOn) checkOn = false;
				else checkOn= true;
				
				OnHandler();
					
			}

			// Touches from index 1 upward are checked, and the first one ending over the box
			// toggles it and ends the loop.
			for(int i = 1; i < Input.touchCount; i++ )
			{
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Ended && boxGUI.HitTest(touch.position))
				{
					if(checkOn) checkOn = false;
					else checkOn= true;
					
					OnHandler();
						
					break;
				}
			}
			
			// Redrawn every paused frame from checkOn, so a value set through CheckOn also shows
			// here.
			if(checkOn)
				CheckedGUI.enabled = true;
			else
				CheckedGUI.enabled = false;
		}
	}
	
	public void ShowGUI()
	{
		// Shows the check mark whatever checkOn holds.
		CheckedGUI.enabled = true;
		boxGUI.enabled = true;
	}
	
	public void HideGUI()
	{
		CheckedGUI.enabled = false;
		boxGUI.enabled = false;
	}
	
	public void OnHandler()
	{
		// With no subscriber, the click changes only the local state.
		if(settingsCheckBoxHandler != null)
			settingsCheckBoxHandler(this.gameObject);

	}
	
}

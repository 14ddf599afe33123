using UnityEngine;
using System.Collections;

// A main-menu button that sends the menu camera to a place (Play, Settings, Credits, NewGame, Main).
// MainMenu_Controller keeps them in CamPoints: for the point of the current State it plays the
// MoveTweenName/RotateTweenName iTweenEvents on the menu camera, and once the camera is within reach
// of TargetPoint it shows guiAnchor and plays the TweenFXNames events.
public class CameraPoint : MonoBehaviour
{
	public GameObject guiAnchor;
	public MainMenu_Controller.MenuState State;
	public Transform TargetPoint;
	public string MoveTweenName;
	public string RotateTweenName;
	public string[] TweenFXNames;
	
	// NGUI sends OnClick to the button's GameObject
	void OnClick()
	{
		if(MainMenu_Controller.Instance == null)
			return;
		
		MainMenu_Controller.Instance.SetCamPoint(State);
	}
}

using UnityEngine;
using System.Collections;

// The main-menu camera: MainMenu_Controller plays its iTweenEvents to fly it between the menu points,
// MainMenu_NewGame moves it to level previews and raycasts through it.
[RequireComponent(typeof(Camera))]
public class MainMenu_Camera : MonoBehaviour
{
	public static MainMenu_Camera Instance;
	
	void Awake()
	{
		Instance = this;
	}
	
	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}
}

/*
 * Moves the main-menu camera between menu states and shows each state's GUI once the camera
 * arrives. SetCamPoint picks the CameraPoint whose State matches, hides the previous point's GUI,
 * plays its move and rotate iTween events on the menu camera, and flags the camera as moving.
 * Update then waits until the camera is within 0.3 of the target before it shows that point's GUI
 * and plays its effect tweens. The class also fades a full-screen plane in at start and out before
 * a level loads. Other menu scripts read State and ActivePointTransform to tell when the camera
 * has arrived.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_Controller : MonoBehaviour {
	
	public static MainMenu_Controller Instance;
	public Transform FadePlane;
	public CameraPoint[] CamPoints;
	public MenuState State;
	
	private CameraPoint _currentPoint;
	
	private Transform activePointTransform;
	
	private bool cameraMoving;
	
	public Transform ActivePointTransform{
		get{
			return activePointTransform;
		}
		set{
			activePointTransform = value;
		}
	}
	
	public CameraPoint CurrentPoint{
		get{
			return _currentPoint;
		}
	}
	
	void Awake(){
		Instance = this;
	}
	
	void Start(){
		// Every point's GUI starts hidden, so only the starting state's GUI appears once the
		// camera reaches it.
		foreach(CameraPoint c in CamPoints){
			c.guiAnchor.SetActiveRecursively(false);
		}
		SetCamPoint(State);
		
		FadePlane.renderer.enabled = false;
		StartCoroutine(FadePlaneIn());
		
		// With no saved key, the player starts with level 1 as the last unlocked level.
		if(PlayerPrefs.HasKey("Last Unlocked Level")){
			PlayerManager.Instance.lastUnlockedLevel = PlayerPrefs.GetInt("Last Unlocked Level");
		}else{
			PlayerManager.Instance.lastUnlockedLevel = 1;
		}
		
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
	
	void Update(){
		// Clearing cameraMoving makes the GUI show and the effect tweens play only once per move.
		if(cameraMoving && Vector3.Distance(MainMenu_Camera.Instance.transform.position,activePointTransform.position) < 0.3f){
			cameraMoving = false;
			_currentPoint.guiAnchor.SetActiveRecursively(true);
			PlayFXTweens();
		}
	}
	
	public void SetCamPoint(MenuState targetState){
		State = targetState;
		// Only the first point whose State matches is used. If none match, State changes but the
		// camera stays where it is.
		foreach(CameraPoint camPointButton in CamPoints){
			if(camPointButton.State == State){
				if(_currentPoint != null){
					_currentPoint.guiAnchor.SetActiveRecursively(false);
				}
				iTweenEvent.GetEvent(MainMenu_Camera.Instance.gameObject,camPointButton.MoveTweenName).Play();
				iTweenEvent.GetEvent(MainMenu_Camera.Instance.gameObject,camPointButton.RotateTweenName).Play();		
				activePointTransform = camPointButton.TargetPoint;
				_currentPoint = camPointButton;
				cameraMoving = true;
				return;
			}
		}
	}
	
	public void PlayFXTweens(){
		foreach(CameraPoint camPointButton in CamPoints){
			if(camPointButton.State == State){
				// The return leaves the whole method, so a matching point with no effect names
				// ends the search.
				if(camPointButton.TweenFXNames == null || camPointButton.TweenFXNames.Length < 1){
					return;
				}else{
					foreach(string s in camPointButton.TweenFXNames){
						iTweenEvent.GetEvent(MainMenu_Camera.Instance.gameObject,s).Play();
					}
				}
			}
		}
	}
	
	public IEnumerator FadePlaneIn(){

		if(FadePlane.renderer.enabled == false){
			FadePlane.renderer.enabled = true;
		}				
		
		FadePlane.renderer.material.color = new Color(FadePlane.renderer.material.color.r,FadePlane.renderer.material.color.g,FadePlane.renderer.material.color.b, 1.0f);
		
		// Alpha drops by 0.1 each frame, so a full fade from 1 takes about ten frames. The plane
		// is then hidden.
		while(FadePlane.renderer.material.color.a > 0){
			FadePlane.renderer.material.color -= new Color(0,0,0,0.1f);
			yield return null;
		}
		if(FadePlane.renderer.enabled){
			FadePlane.renderer.enabled = false;
		}	
	}
	
	public IEnumerator FadePlaneOut(){

		if(FadePlane.renderer.enabled == false){
			FadePlane.renderer.enabled = true;
		}
		
		// Alpha is not reset first, so the fade rises from its current value. MainMenu_NewGame
		// polls this alpha to decide when to load the level.
		while(FadePlane.renderer.material.color.a < 1){
			FadePlane.renderer.material.color += new Color(0,0,0,0.1f);
			yield return null;
		}
		
		// These steps run only after the plane is fully opaque.
		PlayerManager.state = PlayerManager.PlayerState.Play;
		
		if(PlayerHealth.Instance != null && !PlayerHealth.Instance.SpawnPlaneRunning){
			StartCoroutine(PlayerHealth.Instance.FadeOutSpawnPlane());	
		}
	}
	
	public enum MenuState{
		Play,
		Settings,
		Credits,
		NewGame,
		Main
		
	}
}

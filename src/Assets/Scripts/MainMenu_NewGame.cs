/*
 * Runs the level-select screen shown in the NewGame menu state. On camera arrival Update enables
 * every MainMenu_SelectableLevel. A mouse click or touch that hits one flies the camera to its
 * preview point, and the play and back buttons appear only once the camera is there. Play starts
 * the controller's fade-out and loads the level when the fade is nearly opaque. Back returns the
 * camera to the NewGame point and makes the level selectable again after arrival.
 */
using UnityEngine;

public class MainMenu_NewGame : MonoBehaviour {
	
	public static MainMenu_NewGame Instance;
	public MainMenu_SelectableLevel[] Levels;
	public UISprite backgroundSprite;
	public GameObject backToPlayButton;
	public UISprite selectLevelSprite;
	public UIButton backButton;
	public UIButton playButton;
	public bool MouseEnabled;
	/// <summary>
	/// The literal 02 is the int 2. This level loads instead of the chosen one until the "Tutorial
	/// done" key exists.
	/// </summary>
	public int tutorialID=02;
	
	private MainMenu_SelectableLevel selectedLevel;
	private bool levelsEnabled;
	private bool levelLoading;
	private int levelToLoad;
	private bool movingToPreview;
	private bool movingToBack;

	void Awake(){
		Instance = this;
	}
	
	void Start(){
		
		foreach(MainMenu_SelectableLevel ml in Levels){
			ml.enabled = false;
		}
		
		UIEventListener.Get(playButton.gameObject).onClick += OnPlayClick;
		UIEventListener.Get(backButton.gameObject).onClick += OnBackClick;		
		
		levelsEnabled = false;
	}
	
	void Update () {
		
		// Outside NewGame the levels are disabled once and the rest of Update is skipped.
		if(MainMenu_Controller.Instance.State != MainMenu_Controller.MenuState.NewGame){
			if(levelsEnabled){
				Debug.Log("Disabling levels..; t: " + Time.time);
				foreach(MainMenu_SelectableLevel ml in Levels){
					if(ml.enabled == true){
						ml.enabled = false;
					}
				}				
				levelsEnabled = false;	
			}
		return;
		}
		
		
		// The !levelsEnabled check makes this run once per visit. The buttons stay hidden until a
		// level preview is reached.
		if(Vector3.Distance(MainMenu_Camera.Instance.transform.position,MainMenu_Controller.Instance.ActivePointTransform.position) < 0.3f  && !levelsEnabled){
			foreach(MainMenu_SelectableLevel ml in Levels){
				if(ml.enabled == false){
					ml.enabled = true;
				}
			}	
			levelsEnabled = true;	
			DisableButtons();
		}
		
		if(levelLoading == true){
			DisableButtons();
			// Waits for the FadePlaneOut started in LoadHitLevel. An alpha above 0.9 means the
			// screen is almost black.
			if(MainMenu_Controller.Instance.FadePlane.renderer.material.color.a > 0.9f){
				Application.LoadLevel(levelToLoad);
			}
		}
		
		// With no selected level, the play and back buttons stay hidden every frame.
		if(selectedLevel != null){
			if(movingToPreview == true){
				if(Vector3.Distance(MainMenu_Camera.Instance.transform.position,selectedLevel.PreviewPoint.position) < 0.3f){
					EnableButtons();
					movingToPreview = false;
				}else{
					DisableButtons();
				}
			}
			
			if(movingToBack == true){
				if(Vector3.Distance(MainMenu_Camera.Instance.transform.position,MainMenu_Controller.Instance.ActivePointTransform.position) < 0.3f){
					movingToBack = false;
					DisableButtons();
					// The collider is re-enabled only after the camera is back, so the level can't
					// be picked again mid-move.
					selectedLevel.collider.enabled = true;
					selectedLevel = null;
					selectLevelSprite.enabled = true;
				}else{
					DisableButtons();
				}
			}

		}else{
			DisableButtons();
		}
		
		if(levelsEnabled){
			
			RaycastHit hit;
			
			// Mouse input is checked only when MouseEnabled is set, while touches below are always
			// checked.
			if(MouseEnabled && Input.GetMouseButtonUp(0) && Physics.Raycast(MainMenu_Camera.Instance.camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
				if(HitLevel(hit) != null){
					selectedLevel = HitLevel(hit);
					MoveToPreview(selectedLevel.PreviewPoint.position);
				}
				
			}
			
			
			
			// A touch counts as a tap when it ends or is canceled.
			foreach(Touch t in Input.touches){
				if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled){
					if(Physics.Raycast(MainMenu_Camera.Instance.camera.ScreenPointToRay(t.position), out hit, Mathf.Infinity)){
					if(HitLevel(hit) != null){
						selectedLevel = HitLevel(hit);
						MoveToPreview(selectedLevel.PreviewPoint.position);
					}
					
				}
				
				
					
				}
			}
			
			
			
		}
	}
	
	/// <summary>
	/// Returns the first entry in Levels whose collider was hit, or null if none was.
	/// </summary>
	public MainMenu_SelectableLevel HitLevel(RaycastHit hit){
		foreach(MainMenu_SelectableLevel ml in Levels){
			if(hit.collider == ml.collider){								
				return ml;
			}
		}
		return null;
	}
	
	public void LoadHitLevel(int id){
		
		MainMenu_Controller.Instance.StartCoroutine(MainMenu_Controller.Instance.FadePlaneOut());
		levelLoading = true;
		
		if(PlayerPrefs.HasKey("Tutorial done")){
			levelToLoad = id;
		}else{
			levelToLoad = tutorialID;		
		}
		
		DisableButtons();
		
		// The checkpoint is kept only when replaying the last played level. For example, with last
		// played 4 and a choice of 5, it becomes -1 and is saved.
		if(PlayerPrefs.GetInt("Last played level ID") != levelToLoad){
			PlayerManager.Instance.activeCheckpointID = -1;
			PlayerPrefs.SetInt("Checkpoint ID",PlayerManager.Instance.activeCheckpointID);
			PlayerPrefs.Save();
		}
	}
	
	public void MoveToPreview(Vector3 pos){
		// The camera moves straight to the preview point over 1 second, bypassing the controller's
		// CameraPoint tweens.
		iTween.MoveTo(MainMenu_Camera.Instance.gameObject,pos,1f);
		backToPlayButton.SetActive(false);
		movingToPreview = true;
		movingToBack = false;
		selectLevelSprite.enabled = false;
	}
	
	//backbutton is pressed
	public void MoveToBack(){
		MainMenu_Controller.Instance.SetCamPoint(MainMenu_Controller.MenuState.NewGame);
		selectedLevel.collider.enabled = false;
		movingToBack = true;
		movingToPreview = false;
	}
	
	public void EnableButtons(){
		backgroundSprite.enabled = true;
		playButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);
	}
	
	public void DisableButtons(){
		playButton.gameObject.SetActive(false);
		backButton.gameObject.SetActive(false);
	}
	
	void OnPlayClick(GameObject go){
		// The collider is disabled so further taps can't reselect the level while it loads.
		selectedLevel.collider.enabled = false;
		backgroundSprite.enabled = false;
		DisableButtons();
		LoadHitLevel(selectedLevel.LevelID);
	}
	
	void OnBackClick(GameObject go){
		MoveToBack();
	}
		
	
		
}

/*
 * Toggles the pause screen and handles leaving for the main menu. OnPause flips the paused flag.
 * Pausing frees the cursor, fades out the music, shows the panels with current settings and
 * objective text, hides the in-game GUI, and sets timeScale 0 with state Pause; resuming reverses
 * each step. EnableGUI and DisableGUI add and remove the Resume and Main Menu click handlers, so
 * they must stay paired to avoid double subscriptions. The main-menu path saves, clears the player
 * lists, and waits for the spawn plane to fade in before loading scene 0.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu : MonoBehaviour {
	
	public static PauseMenu Instance;
	
	public GameObject[] menuPanels;
	
	public UIButton ResumeButton;
	public UIButton MainMenuButton;
	public GameObject pauseButton;
	
	public UILabel ObjectiveDescription;
	
	bool paused = false;
	
	bool mainMenuRoutineRunning = false;

	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start ()
	{
		Application.runInBackground = true;
		
		paused = false;
		// Removes any handlers and hides the panels so the level starts unpaused.
		DisableGUI();
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
		Time.timeScale = 1;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(PlayerManager.state != PlayerManager.PlayerState.Pause) return;
	}
	
	void OnApplicationPause ()
	{
		// Auto-pause on losing focus happens only after the first second of the level, in Play,
		// with a living player and a LevelManager present. It is never used to unpause.
		if(Time.timeSinceLevelLoad < 1.0f) return;
		if(PlayerManager.state != PlayerManager.PlayerState.Play) return;
		
		if(PlayerHealth.Instance != null)
		{
			if(PlayerHealth.Instance.curHealth <= 0) return;
		}
		
		if(LevelManager.Instance == null) return;
		
		
		if(!paused)
		{
			OnPause();
		}
		
	}
	
	IEnumerator FadeMainMenu ()
	{
		// Guards against a second run; OnMainMenu checks the same flag.
		if(mainMenuRoutineRunning) yield break;
		
		// Disabled so the menu cannot be resumed while the exit is under way.
		ResumeButton.isEnabled = false;
		
		mainMenuRoutineRunning = true;
		
		DisableGUI();
		
		SaveGame_Helper.SavePlayerState();
		PlayerManager.Instance.ClearLists();
		
		// Waits one frame after saving and clearing before the fade starts.
		yield return null;
		
		//startup waiting
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		
		// Polls every frame until the spawn plane's alpha reaches 0.95. OnMainMenu restored
		// timeScale to 1 before this starts, so scaled-time fades are not frozen.
		while(PlayerHealth.Instance.SpawnEffectPlane.renderer.material.color.a < 0.95f)
		{
			yield return null;	
		}
		
		Application.LoadLevel(0);
	}
	
	public void OnPause()
	{
		paused = !paused;
		
		if(paused)
		{
			Screen.showCursor = true;
			Screen.lockCursor = false;
			
			MusicPlayer.Instance.FadeOutMusic();
			
			EnableGUI();
			
			GUI_Ingame.Instance.HideGUI();
			
			if(PlayerManager.Instance.activeObjective != null)
			{
			
				ObjectiveDescription.text = PlayerManager.Instance.activeObjective.ObjectiveDescriptionText;
			}
			
			
			// With timeScale 0, Update-driven movement and physics stop; the pause menu's own UI
			// keeps working.
			Time.timeScale = 0;
			PlayerManager.state = PlayerManager.PlayerState.Pause;
		}
		else
		{
			Screen.showCursor = false;
			Screen.lockCursor = true;
			
			MusicPlayer.Instance.FadeInMusic();
			
			Time.timeScale = 1;
			
			DisableGUI();
			
			GUI_Ingame.Instance.ShowGUI();
			
			PlayerManager.state = PlayerManager.PlayerState.Play;
			
		}
	}
	
	public void EnableGUI()
	{
		foreach(GameObject panel in menuPanels)
		{
			panel.SetActive(true);
		}
		
		PauseMenu_Settings.Instance.GetAudioVolume();
		PauseMenu_Settings.Instance.GetMusicVolume();
		PauseMenu_Settings.Instance.GetSensitivity();
		
		// Added on every EnableGUI and removed in DisableGUI; calling EnableGUI twice without
		// DisableGUI would fire each handler twice.
		UIEventListener.Get(ResumeButton.gameObject).onClick += OnResume;
        UIEventListener.Get(MainMenuButton.gameObject).onClick += OnMainMenu;
	}
	
	public void DisableGUI()
	{
		foreach(GameObject panel in menuPanels)
		{
			panel.SetActive(false);
		}
		
		UIEventListener.Get(ResumeButton.gameObject).onClick -= OnResume;
        UIEventListener.Get(MainMenuButton.gameObject).onClick -= OnMainMenu;
	}
	

    void OnResume(GameObject go)
    {
        OnPause();

        if(PlayerManager.Instance.activeObjective == null) return;

        // After resuming, the objective text is shown again and the objective's reminder is
        // cancelled with the level's reminder delay.
        InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
        PlayerManager.Instance.activeObjective.CancelRemindObjective(LevelManager.Instance.RemindObjectiveDelay);
    }

    void OnMainMenu(GameObject go)
    {
        // Undoes the pause's timeScale 0 so the exit fade and level load can progress.
        Time.timeScale = 1.0f;
		SaveGame_Helper.SavePlayerState();
		
		if(!mainMenuRoutineRunning)
		{
			StartCoroutine(FadeMainMenu());
		}
    }
}

/*
 * Loads a level from the menu: a click hides the current menu anchor, starts the fade-out and
 * resets the checkpoint; Update loads levelToLoad once the fade plane's alpha passes 0.9.
 */
using UnityEngine;

public class MainMenu_TutorialButton : MonoBehaviour {

	public GameObject button;

	public int levelToLoad = 1;
	bool isLevelLoading;

	void Awake () {
	
	}

	void Start () {
		UIEventListener.Get(button).onClick += OnClick;
	}

	void OnEnable () {
		if (audio) audio.volume = GameManager.AudioEffectsVolume;
	}
	
	void Update () {
		if (isLevelLoading)
		{
			if (MainMenu_Controller.Instance.FadePlane.renderer.material.color.a > .9f) Application.LoadLevel(levelToLoad);
		}
	}		

	public void LoadHitLevel () {
		isLevelLoading = true;
		MainMenu_Controller.Instance.StartCoroutine(MainMenu_Controller.Instance.FadePlaneOut());

		// LevelManager.Awake treats an activeCheckpointID of -1 as a fresh start and resets the
		// objective and level state.
		PlayerManager.Instance.activeCheckpointID = -1;
		PlayerPrefs.SetInt ("Checkpoint ID", PlayerManager.Instance.activeCheckpointID);
		PlayerPrefs.Save();
	}

	void OnClick (GameObject go) {
		MainMenu_Controller.Instance.CurrentPoint.guiAnchor.SetActive(false);
		LoadHitLevel();
	}
}

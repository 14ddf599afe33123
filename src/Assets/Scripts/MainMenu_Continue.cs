using UnityEngine;
using System.Collections;

// Main-menu "Continue" button: enabled only while a played level is saved ("Last played level ID" > 0);
// a click fades the menu out and then loads that level (its saved checkpoint is kept).
[RequireComponent(typeof(UIButton))]
public class MainMenu_Continue : MonoBehaviour
{
	public static MainMenu_Continue Instance;
	
	private UIButton _button;
	private bool _isLevelLoading;
	
	void Awake()
	{
		Instance = this;
		_button = GetComponent<UIButton>();
	}
	
	void Start()
	{
		SetEnabled();
	}
	
	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}
	
	// Called again when the stats are deleted.
	public void SetEnabled()
	{
		if(_button == null)
			_button = GetComponent<UIButton>();
		
		_button.isEnabled = HasSavedLevel() && !_isLevelLoading;
	}
	
	bool HasSavedLevel()
	{
		return PlayerPrefs.GetInt("Last played level ID") > 0;
	}
	
	void OnClick()
	{
		if(_isLevelLoading || !HasSavedLevel() || MainMenu_Controller.Instance == null)
			return;
		
		_isLevelLoading = true;
		_button.isEnabled = false;
		
		int levelToLoad = PlayerPrefs.GetInt("Last played level ID");
		
		MainMenu_Controller controller = MainMenu_Controller.Instance;
		
		controller.StartCoroutine(controller.FadePlaneOut());
		// run on the controller: hiding the menu page below also hides this button
		controller.StartCoroutine(LoadAfterFade(controller, levelToLoad));
		
		if(controller.CurrentPoint != null && controller.CurrentPoint.guiAnchor != null)
			controller.CurrentPoint.guiAnchor.SetActive(false);
	}
	
	// as MainMenu_NewGame and MainMenu_TutorialButton: load once the fade plane is nearly opaque
	static IEnumerator LoadAfterFade(MainMenu_Controller controller, int levelToLoad)
	{
		while(controller.FadePlane.renderer.material.color.a <= 0.9f)
			yield return null;
		
		Application.LoadLevel(levelToLoad);
	}
}

/*
 * Runs a confirm dialog that resets saved player progress. The settings panel opens it through
 * ShowConfirmDialog, and both buttons close it and bring the settings panel back. On confirm,
 * OnConfirmDelete writes default values to PlayerPrefs and PlayerManager and re-runs the lock
 * check on every MainMenu_SelectableLevel. It then re-enables the Continue entry, saves, and
 * raises onDeleteStats so listeners such as the sensitivity setting can reset. Update closes the
 * dialog whenever the menu leaves the Settings state.
 */
using UnityEngine;

public class MainMenu_DeleteStats : MonoBehaviour {
	
	public static MainMenu_DeleteStats Instance;
	public MainMenu_Settings settings;
	public GameObject guiAnchor;
	public GameObject confirmButton;
	public GameObject cancelButton;
	public WeaponData[] Weapons;
	public bool MouseEnabled;
	
	private bool _dialogActive;
	
	public bool DialogActive{
		get{
			return _dialogActive;
		}
		set{
			_dialogActive = value;
		}
	}
	
	void Awake(){
		Instance = this;
	}
	
	void Start(){
		HideConfirmDialog();
		UIEventListener.Get(confirmButton).onClick += OnConfirmClick;
		UIEventListener.Get(cancelButton).onClick += OnCancelClick;
	}
	
	void OnEnable(){
		if(audio){
			audio.volume = GameManager.AudioEffectsVolume;
		}
	}
	
	void Update () {
		// The dialog is closed as soon as the menu is in any state other than Settings.
		if(MainMenu_Controller.Instance.State != MainMenu_Controller.MenuState.Settings){
			if(_dialogActive){
				HideConfirmDialog();
		}


		return;
		}	
	}
	
	public void ShowConfirmDialog(){
		_dialogActive = true;
		guiAnchor.SetActive(true);
	}
	
	public void HideConfirmDialog(){
		_dialogActive = false;
		guiAnchor.SetActive(false);
	}
	
	void OnConfirmDelete(){		
		// This is the same -1 checkpoint that MainMenu_NewGame.LoadHitLevel writes when a
		// different level is chosen.
		PlayerManager.Instance.activeCheckpointID = -1;
		GameManager.LastPlayedLevelID = 0;
		PlayerPrefs.SetInt("Checkpoint ID",PlayerManager.Instance.activeCheckpointID);

		PlayerManager.Instance.SetScore(0);
		PlayerPrefs.SetInt("Player Score",PlayerManager.Instance.CurrentScore);
		
		PlayerPrefs.DeleteKey("Selected weapon");
		PlayerPrefs.SetInt("Selected weapon",0);
		
		PlayerPrefs.DeleteKey("Last played level ID");
		PlayerPrefs.SetInt("Last played level ID",0);
		// The key is written and then deleted. MainMenu_NewGame only tests HasKey("Tutorial
		// done"), so removing it sends the next new game to the tutorial level.
		PlayerPrefs.SetInt("Tutorial done",0);
		
		PlayerPrefs.DeleteKey("Tutorial done");
		PlayerPrefs.DeleteKey("Last Unlocked Level");
		// SelectableLevel raises any saved value of 3 or less to 3, so this 2 leaves levels 1 to 3
		// open and locks the rest.
		PlayerManager.Instance.lastUnlockedLevel = 2;	
		PlayerPrefs.SetInt("Last Unlocked Level",PlayerManager.Instance.lastUnlockedLevel);
		
		// This must come after the key above is saved, because SetUnlocked reads the unlocked
		// level from PlayerPrefs.
		MainMenu_SelectableLevel[] selLvls = (MainMenu_SelectableLevel[])FindObjectsOfType(typeof(MainMenu_SelectableLevel));
		foreach(MainMenu_SelectableLevel m in selLvls){
			m.SetUnlocked();
		}
		
		// Each weapon's keys are built from its transform name and from its Type name.
		foreach(WeaponData w in Weapons){
			PlayerManager.Instance.SetWeaponTypeKills(w.Type,0);
			PlayerPrefs.SetInt(w.transform.name,0);
			PlayerPrefs.DeleteKey(w.transform.name);
			
			PlayerPrefs.SetInt(w.Type.ToString() + "Kills",0);

			PlayerPrefs.SetInt(w.transform.name + "IsAvailable",0);
			
			// Weapons whose RoundsMax is -1 keep -1 as their saved ammo total, and all others get
			// 0.
			if(w.RoundsMax != -1){
				PlayerPrefs.SetInt(w.transform.name + "AmmoTotal",0);
			}else{
				PlayerPrefs.SetInt(w.transform.name + "AmmoTotal",-1);
			}
			
			PlayerPrefs.SetInt(w.transform.name + "AmmoCurrent",0);
			w.IsAvailable = false;
			w.IsInInventory = false;
		}

		PlayerPrefs.SetInt("Pistol class unlocked",0);
		PlayerPrefs.SetInt("SMG class unlocked",0);
		PlayerPrefs.SetInt("AR class unlocked",0);
		PlayerPrefs.SetInt("Shotgun class unlocked",0);
		PlayerPrefs.SetInt("Heavy class unlocked",0);		
		PlayerManager.Instance.pistolClassUnlocked = false;
		PlayerManager.Instance.smgClassUnlocked = false;
		PlayerManager.Instance.arClassUnlocked = false;
		PlayerManager.Instance.shotgunClassUnlocked = false;
		PlayerManager.Instance.heavyClassUnlocked = false;
		
		PlayerPrefs.DeleteKey("Guard unlocked");
		PlayerPrefs.DeleteKey("Officer unlocked");
		PlayerPrefs.DeleteKey("Swat unlocked");
		PlayerPrefs.DeleteKey("Swat shield unlocked");
		
		PlayerPrefs.SetInt("objective ID",0);
		
		if(MainMenu_Continue.Instance != null){
			MainMenu_Continue.Instance.SetEnabled();
		}
		Debug.Log("Player data deleted!");
		PlayerPrefs.Save();
		// The event is raised last, after PlayerPrefs has been saved.
		OnDeleteStats();
	}
	
	/// <summary>
	/// The reset runs first, then the dialog closes and the settings panel comes back.
	/// </summary>
	void OnConfirmClick(GameObject go){
		OnConfirmDelete();
		HideConfirmDialog();
		settings.ShowSettings();
	}
	
	void OnCancelClick(GameObject go){		
		HideConfirmDialog();
		settings.ShowSettings();		
	}
		
	void OnDeleteStats(){
		if(onDeleteStats != null){
			onDeleteStats();
		}
	}
		
	public delegate void EventHandler();
	/// <summary>
	/// Raised after a confirmed delete. MainMenu_Settings_Sensitivity subscribes its ResetValue
	/// here.
	/// </summary>
	public event EventHandler onDeleteStats;
	
}

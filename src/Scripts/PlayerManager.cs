/*
 * Holds the player's state for the loaded level as a singleton. It keeps the static game state,
 * the active objective, sector and weapon, kill counters per weapon class, level and total stats,
 * weapon and checkpoint lists, and a score. Awake sets the instance and raises the saved last
 * unlocked level to the current scene index. Score changes go through AddScore or SetScore, and
 * both raise onScoreAdded so listeners can read CurrentScore and previousScore.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour {

	/// <summary>
	/// SetWeaponTypeKills and GetWeaponTypeKills treat any value that is not one of the first four
	/// as Heavy.
	/// </summary>
	public enum WeaponType
	{
		Pistol       = 0,
		Shotgun      = 1,
		SMG          = 2,
		AR           = 3,
		Heavy        = 4,
	}
	
	public delegate void EventHandler();
	public event EventHandler onScoreAdded;
	
	void OnScoreAdded()
	{
		// The event is null when nothing has subscribed, so raising it without this check would
		// throw.
		if (onScoreAdded != null)
			onScoreAdded();
	}
	
	#region Singleton
	static PlayerManager _instance;
	
	/// <summary>
	/// Set only in Awake, so it is null before that runs. A second PlayerManager replaces the
	/// first.
	/// </summary>
	public static PlayerManager Instance {
		get {
			return _instance;
		}
	}
	#endregion
	
	#region Variables
	
	
	public enum PlayerState
	{
		Play        = 0,
		Pause       = 1,
		Respawn     = 2,
		Cutscene    = 3,
		WeaponSelection = 4,
		Map         = 5,
		Shop        = 6,
	}
	
	/// <summary>
	/// Static, so every script reads one shared value, and it keeps its value across scene loads.
	/// </summary>
	public static PlayerState state; // possbile types: Play, Pause, Respawn, Cutscene, WeaponSelection, Map, Shop

	public Objective activeObjective;
	public SectorController activeSector;
	
	public int lastUnlockedLevel;
	/// <summary>
	/// -1 means no checkpoint has been reached; LevelStats uses it to decide between clearing and
	/// loading stats.
	/// </summary>
	public int activeCheckpointID = -1;
	
	public Player_WeaponSlot ActiveWeaponSlot;
	public WeaponData ActiveWeaponData;
	public WeaponType ActiveWeaponType;
	public IWeapon activeWeapon;
	
	// Player Statistics
	public int pistolKills;
	public int shotgunKills;
	public int smgKills;
	public int arKills;
	public int heavyKills;
	
	public bool pistolClassUnlocked;
	public bool shotgunClassUnlocked;
	public bool smgClassUnlocked;
	public bool arClassUnlocked;
	public bool heavyClassUnlocked;
	
	public List<WeaponData> AvailableWeaponList = new List<WeaponData>();
	public List<WeaponData> EquipedWeaponList = new List<WeaponData>();
	
	public List<CheckpointTrigger> CheckpointList = new List<CheckpointTrigger>();
	public List<GameObject> SaveableEntityList = new List<GameObject>();
	
	// Player Stats
	public int TotalKills;
	public int TotalDeaths;
	public int KillsInLevel;
	public int DeathsInLevel;
	public int TotalMoneyEarned;
	public int TotalMoneySpent;
	public int MoneyEarnedInLevel;
	public int MoneySpentInLevel;
	public int KillsInSector;
	public int BarrelsDestroyed;
	
	public bool WinnerAchievmentUnlocked;

	
	
	private int _currentScore;
	private int _previousScore;
	
	public int previousScore
	{
		get { return _previousScore; }
	}
	
	public int CurrentScore
	{
		get { return _currentScore; }
	}
	#endregion

	#region Functions
	// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		_instance = this;
		
		ActiveWeaponSlot = null;
		ActiveWeaponData = null;
		activeWeapon = null;
		
		// GetInt returns 0 when the key is missing. If the saved value is 2 and scene 3 is loaded,
		// the value becomes 3. It is set but not saved to disk here.
		lastUnlockedLevel = PlayerPrefs.GetInt("Last Unlocked Level");
		int currentLevel = Application.loadedLevel;
		
		if(lastUnlockedLevel < currentLevel)
		{
			PlayerPrefs.SetInt("Last Unlocked Level", currentLevel);
			lastUnlockedLevel = currentLevel;
		}
		
		Debug.Log(_instance.name + " instantiated; t: " + Time.time);
	}
	
	public void AddWeaponTypeKill()
	{
		// A kill counts only toward the active weapon type, and only when that class is unlocked;
		// otherwise no counter changes.
		if(ActiveWeaponType == WeaponType.Pistol && pistolClassUnlocked)
		{
			pistolKills++;
		}
		else if(ActiveWeaponType == WeaponType.Shotgun && shotgunClassUnlocked)
		{
			shotgunKills++;			
		}
		else if(ActiveWeaponType == WeaponType.SMG && smgClassUnlocked)
		{
			smgKills++;
		}
		else if(ActiveWeaponType == WeaponType.AR && arClassUnlocked)
		{
			arKills++;
		}
		else if(ActiveWeaponType == WeaponType.Heavy && heavyClassUnlocked)
		{
			heavyKills++;
		}
	}
	
	public void SetWeaponTypeKills(WeaponType type, int kills)
	{
		if(type == WeaponType.Pistol)
			pistolKills = kills;
		else if(type == WeaponType.Shotgun)
			shotgunKills = kills;
		else if(type == WeaponType.SMG)
			smgKills = kills;
		else if(type == WeaponType.AR)
			arKills = kills;
		else
			heavyKills = kills;
		
	}
	
	public int GetWeaponTypeKills(WeaponType type)
	{
		if(type == WeaponType.Pistol)
			return pistolKills;
		else if(type == WeaponType.Shotgun)
			return shotgunKills;
		else if(type == WeaponType.SMG)
			return smgKills;
		else if(type == WeaponType.AR)
			return arKills;
		else
			return heavyKills;
	}
	
	public void AddScore(int amount){
		// previousScore keeps the value before this change. The score stops at 0: with 100 and
		// AddScore(-250), current becomes 0 and previous 100.
		_previousScore = _currentScore;
		_currentScore += amount;
		if(_currentScore < 0)
			_currentScore = 0;
		OnScoreAdded();
	}
	
	public void SetScore(int newScore){
		// Both values are set equal, so listeners see no change between previous and current.
		_previousScore = newScore;
		_currentScore = newScore;
		OnScoreAdded();
	}
	
	// clear lists on level exit:
	public void ClearLists()
	{
		AvailableWeaponList.Clear();
		EquipedWeaponList.Clear();
		
		CheckpointList.Clear();		
		SaveableEntityList.Clear();
	}
	
	#endregion
}

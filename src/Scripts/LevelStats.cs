/*
 * Runs the end-of-level statistics screen and keeps the level timer. Start either clears the stats
 * or loads saved ones, depending on whether a checkpoint is active. ShowStats puts the player in
 * Cutscene state, reports scores, saves unlock progress and the player state, and starts
 * CalculateStats. CalculateStats gives each counter label its target. Update then advances the
 * labels in a chain: kills, deaths, money earned, money spent, time, then bonus. Each label starts
 * only when the one before it reports done.
 */
using UnityEngine;
using System.Collections;

public class LevelStats : MonoBehaviour {
	
	public static LevelStats Instance;
	
	public Camera LevelStatsCamera;
	public ChangeLevelTouch TouchScript;
	
	public GameObject[] StatLabelObjects;
	
	public LevelStats_Kills KillsText;
	public LevelStats_Deaths DeathsText;
	public LevelStats_MoneyEarned MoneyEarnedText;
	public LevelStats_MoneySpent MoneySpentText;
	public LevelStats_LevelTime LevelTimeText;	
	public LevelStats_BonusScore BonusText;
	public UILabel TapContinueText;
	
	public GameObject BestTimeGUI;
	public GameObject BestKDGUI;
	
	public float BestTime = 180;
	public int BestTimeModifier = 2;
	public float BestKD = 10;
	public int BestKDModifier = 3;
	
	public string leaderboardID;
	
	private float levelTime;
	
	public float LevelTime
	{
		get { return levelTime;}
		set { levelTime = value; }
	}
	
	

	void Awake()
	{
		Instance = this;
	}
		
	// Use this for initialization
	void Start () {
	
		HideStats();
		TouchScript.enabled = false;
		LevelStatsCamera.enabled = false;
		
		// -1 is PlayerManager's default and means no checkpoint was reached, so the level starts
		// from zero instead of from saved stats.
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			SaveGame_Helper.ClearLevelStats();
			levelTime = 0;
		}
		else
		{
			SaveGame_Helper.LoadLevelStats();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Time counts only in Play state, so pauses, shops and the stats screen itself (Cutscene)
		// are excluded.
		if(PlayerManager.state == PlayerManager.PlayerState.Play)
			levelTime += Time.deltaTime;
				
		
		// Init in CalculateStats resets every done flag, so the chain restarts from kills each
		// time the stats are shown.
		if(!KillsText.done)
		{
			KillsText.UpdateLabel();
		}
				
		if(KillsText.done)
		{			
			DeathsText.UpdateLabel();
		}
		
		if(DeathsText.done)
		{
			MoneyEarnedText.UpdateLabel();
			
		}
		
		if(MoneyEarnedText.done)
		{
			MoneySpentText.UpdateLabel();
		}
		
		if(MoneySpentText.done)
			LevelTimeText.UpdateLabel();
		
		if(LevelTimeText.done)
		{			
			BonusText.UpdateLabel();			
		}
		
	}
	
	
	public void ShowStats()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		
		GUI_Ingame.Instance.HideGUI();
		
		// save statistics:
		// total kills
		
		if(Application.loadedLevelName != "training")
		{
			// kill / death ratio
			int deaths = PlayerManager.Instance.TotalDeaths;
			// Clamped so the division below cannot be by zero. Integer division truncates: 7 kills
			// over 2 deaths reports 3.
			if(deaths == 0)			
				deaths = 1;
			
			// save and report
			ReportScore(PlayerManager.Instance.TotalKills, "Total Kills");			
			ReportScore(PlayerManager.Instance.TotalKills/deaths, "Kill/Death Ratio");
			ReportScore((int)LevelTime, leaderboardID);
	
		}
				
		
		
		// Runs before SavePlayerState below, so the saved state includes the new unlock.
		SaveUnlockedLevel();
		
		// start calculation here:
		StartCoroutine(CalculateStats());
		
		// enable touch:
		LevelStatsCamera.enabled = true;
		
		foreach(GameObject item in StatLabelObjects)
		{
			item.SetActive(true);
		}
		
		SaveGame_Helper.SavePlayerState();
		SaveGame_Helper.ReportToSocial();
	}
	
	public void HideStats()
	{
		foreach(GameObject item in StatLabelObjects)
		{
			item.SetActive(false);
		}
			
		KillsText.textLabel.enabled = false;
		DeathsText.textLabel.enabled = false;
		MoneyEarnedText.textLabel.enabled = false;
		MoneySpentText.textLabel.enabled = false;
		LevelTimeText.textLabel.enabled = false;
		BonusText.textLabel.enabled = false;
		
		TapContinueText.enabled = false;
		
		BestKDGUI.SetActive(false);
		BestTimeGUI.SetActive(false);
		
		TouchScript.enabled = false;
	}
	
	IEnumerator CalculateStats()
	{
		// score:		
		KillsText.Init(PlayerManager.Instance.KillsInLevel, 0.2f);
		DeathsText.Init(PlayerManager.Instance.DeathsInLevel, 0.2f);
		MoneyEarnedText.Init(PlayerManager.Instance.MoneyEarnedInLevel, 0.3f);
		MoneySpentText.Init(PlayerManager.Instance.MoneySpentInLevel, 0.3f);
		LevelTimeText.Init(levelTime, 0.5f);
		
		// The bonus is added to the score here, before BonusText starts counting it.
		int bonus = CalculateBonus();
		PlayerManager.Instance.AddScore(bonus);
		BonusText.Init(bonus, 0.5f);
		
		// The six counter durations add up to 2 seconds, so continuing becomes possible about when
		// the counters finish.
		yield return new WaitForSeconds(2);
		
		TapContinueText.enabled = true;
		TouchScript.enabled = true;
		

	}
	
	private int CalculateBonus()
	{
		// Both bases are 300. A time within BestTime doubles one, and a high kill ratio triples
		// the other: 150 s with 12 kills and 1 death gives 600 + 300 = 900.
		float kdBonus = 300;		
		float timeBonus = 300;
		
		
		if(BestTime >= levelTime)
		{
			timeBonus *= BestTimeModifier;
			BestTimeGUI.SetActive(true);
		}
		
		// Adding 1 to deaths avoids division by zero. This differs from the clamp in ShowStats: 10
		// kills with 0 deaths gives exactly 10 here and qualifies.
		if(((float)PlayerManager.Instance.KillsInLevel/(float)(PlayerManager.Instance.DeathsInLevel + 1)) >= BestKD)
		{
			kdBonus *= BestKDModifier;
			BestKDGUI.SetActive(true);
		}
		
		
		
		return (int)(timeBonus + kdBonus);
	}
	
	void SaveUnlockedLevel()
	{
		// save the last unlocked level:
		int LevelToUnlock = TouchScript.LevelToLoad - 1;
		
		// If LevelToLoad is 4, the stored value becomes 4 when it was 3 or lower and is left alone
		// when it was 5. PlayerPrefs.Save writes it at once.
		if(PlayerManager.Instance.lastUnlockedLevel <= LevelToUnlock)
		{
			PlayerManager.Instance.lastUnlockedLevel = LevelToUnlock = LevelToUnlock+1;
			Debug.Log("P.Man last unlocked: " + PlayerManager.Instance.lastUnlockedLevel + ", t: " + Time.time);
			PlayerPrefs.SetInt("Last Unlocked Level", PlayerManager.Instance.lastUnlockedLevel);
			
			PlayerPrefs.Save();
			Debug.Log("Last unlocked level: " + PlayerPrefs.GetInt("Last Unlocked Level")+ "; t: " + Time.time);
		}		
	}
	
	public void ReportScore(int score, string leaderboardID)
	{		
		// ExternalCall invokes the named JavaScript function in the hosting web page, passing the
		// leaderboard name and the score.
		Application.ExternalCall("kongregate.stats.submit", leaderboardID, score);		
	}
	
	public void ReportAchievement(int percent, string achievementID)
	{
		// Achievements are sent through the same stats call, with the percent as the value.
		Application.ExternalCall("kongregate.stats.submit", achievementID, percent);
	}
	
	public void ShowAchievmentBanner()
	{
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
	}
}

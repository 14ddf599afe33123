/*
 * Checks what levels write to PlayerPrefs and read back: at a checkpoint, at the end-of-level
 * stats screen, through a level change trigger or a level icon, and when a new game clears earlier
 * saves. Corridor and LeverLevel build small levels on ExampleLevel's rig. Each test drives input
 * and time through Input and Host, reads PlayerPrefs, and often loads a level a second time to see
 * what it restores.
 */
using UnityEngine;
using Xunit;

public class SaveTests : MenuRig
{
	// a corridor north of the spawn: a help screen (a saveable object) and the next objective at z 5, a second
	// checkpoint at z 10
	static void Corridor()
	{
		// Two objectives, so ObjectiveTrigger's advance shows as objective ID 1.
		LevelManager level = ExampleLevel.Rig("Walk north", "Hold the checkpoint");
		GameObject help = ExampleLevel.Make("HelpScreen", null, Vector3.zero);
		Tutorial_CloseScreen close = help.AddComponent<Tutorial_CloseScreen>();
		help.AddComponent<UIButton>();
		close.tapToCloseLabel = ExampleLevel.Child<UILabel>("TapToClose", help.transform);
		close.HelpTrigger = Zone("HelpTrigger", new Vector3(0f, 1f, 5f)).AddComponent<Tutorial_HelpScreenTrigger>();
		close.HelpTrigger.HelpScreen = help;
		// Turned off here; the save test walks on through z 5 to the checkpoint at z 10.
		close.HelpTrigger.PauseOnEnter = false;
		Zone("ObjectiveTrigger", new Vector3(0f, 1f, 5f)).AddComponent<NextObjectiveTrigger>().Obj = level.Objectives[0];
		CheckpointTrigger checkpoint = Zone("Checkpoint2", new Vector3(0f, 1f, 10f)).AddComponent<CheckpointTrigger>();
		// A child of the checkpoint; a player resumed from this save is expected within 0.1 of (0,
		// 1, 11).
		checkpoint.PlayerSpawnpoint = ExampleLevel.Make("Spawnpoint2", checkpoint.transform, new Vector3(0f, 1f, 11f)).transform;
	}

	static GameObject Zone(string name, Vector3 position)
	{
		GameObject zone = ExampleLevel.Make(name, null, position);
		zone.layer = 2;
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// Every zone here is 4 wide, 2 high and 1 deep.
		box.size = new Vector3(4f, 2f, 1f);
		return zone;
	}

	// J5: walking into the second checkpoint saves; loading the level again restores the save and spawns there
	[Fact]
	public void ACheckpointSavesAndTheLevelResumesThere()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, Corridor);
		// Score, spent ammo and the objective trigger give the save something to record: 70
		// points, fewer than 24 rounds, objective 1.
		PlayerManager.Instance.AddScore(70);
		Input.SetButton("Fire1", true);
		Host.Run(0.5f);
		Input.SetButton("Fire1", false);
		int rounds = Find<WeaponData>("Pistol").RoundsTotal;
		Assert.True(rounds < 24);
		// Two and a half seconds forward carry the player through z 5 to the checkpoint at z 10.
		Input.SetAxis("Vertical", 1f);
		Host.Run(2.5f);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal(1, PlayerPrefs.GetInt("Checkpoint ID"));
		Assert.Equal(70, PlayerPrefs.GetInt("Player Score"));
		Assert.Equal(rounds, PlayerPrefs.GetInt("PistolAmmoTotal"));
		Assert.Equal(1, PlayerPrefs.GetInt("objective ID"));
		// The help trigger passed on the way is stored under object0, and the reload below expects
		// it triggered again.
		Assert.Equal(0, PlayerPrefs.GetInt("object0"));

		// Points earned after the save are lost on reload: the score comes back as the saved 70.
		PlayerManager.Instance.AddScore(500);
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, Corridor);
		Assert.Equal(70, PlayerManager.Instance.CurrentScore);
		Assert.Equal(Find<WeaponData>("Pistol").RoundsMax, Find<WeaponData>("Pistol").RoundsTotal);	// perma-equipped: refilled
		Assert.Equal(1, LevelManager.Instance.CurrentObjectiveID);
		Assert.True(Find<Tutorial_HelpScreenTrigger>("HelpTrigger").Triggered);
		Assert.True(Vector3.Distance(new Vector3(0f, 1f, 11f), PlayerHealth.Instance.transform.position) < 0.1f);
	}

	// J5: the level's first save, at a checkpoint ahead, keeps the barrel blown up before it
	[Fact]
	public void TheFirstSaveKeepsTheBarrelsBlownUpBeforeIt()
	{
		PlayerPrefs.SetInt("Checkpoint ID", -1);	// a new game
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			ExampleLevel.Rig("Blow the barrel");
			EnemyScenes.Shake();
			EnemyScenes.Destructible<Barrel>("Barrel", null, new Vector3(0f, 0f, 8f), EnemyScenes.Explosion(1f));
			// Moved to z 4, between the spawn and the barrel at z 8; the player reaches it only
			// after the barrel is destroyed.
			GameObject.Find("Checkpoint").transform.position = new Vector3(0f, 0f, 4f);
		});
		Input.SetButton("Fire1", true);
		Host.Run(4f);
		Input.SetButton("Fire1", false);
		Assert.Equal(1, PlayerManager.Instance.BarrelsDestroyed);
		Input.SetAxis("Vertical", 1f);
		Host.Run(1f);
		Assert.Equal(0, PlayerPrefs.GetInt("Checkpoint ID"));
		Assert.Equal(1, PlayerPrefs.GetInt("BarrelsDestroyed"));
	}

	// a turret with its lever at the spawn; the level's first checkpoint lies ahead
	static void LeverLevel()
	{
		ExampleLevel.Rig("Shut down the turret");
		EnemyScenes.Lever(EnemyScenes.Turret(new Vector3(6f, 1f, 15f)), Vector3.zero);
		// Moved to z 40, so no checkpoint is reached before the test leaves for the menu.
		GameObject.Find("Checkpoint").transform.position = new Vector3(0f, 0f, 40f);
	}

	// J5: a level left for the menu before its first checkpoint, with the lever pulled, is started anew by New Game
	// and Play: the lever's saved state is cleared and the turret is on again
	[Fact]
	public void ANewGameStartsTheLevelLeftBeforeACheckpointAnew()
	{
		PlayerPrefs.SetInt("Tutorial done", 1);
		PlayerPrefs.SetInt("Checkpoint ID", -1);
		MainMenu.Register();
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, LeverLevel);
		// One press of E at the spawn pulls the lever and shuts the turret down.
		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		Host.Run(1f);
		Assert.False(Find<Turret>("Turret").enabled);
		// Leaves through the pause menu; the main menu scene is loaded 4 seconds later.
		PlayerScenes.Click("PauseButton");
		Host.Step();
		PlayerScenes.Click("MainMenu");
		Host.Run(4f);
		Assert.Equal(MainMenu.Index, Application.loadedLevel);

		PlayFromMenu();
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.True(Find<Turret>("Turret").enabled);
		Assert.False(Find<TurretGeneratorTrigger>("LeverZone").Triggered);
	}

	/// <summary>
	/// Stale saves are cleared on a -1 load: object0 removed, the help trigger reset, objective 0
	/// and the kill count 0.
	/// </summary>
	[Fact]
	public void AFreshStartClearsTheLevelsSavedStates()
	{
		PlayerPrefs.SetInt("Checkpoint ID", -1);
		PlayerPrefs.SetInt("object0", 0);
		PlayerPrefs.SetInt("objective ID", 1);
		PlayerPrefs.SetInt("level3kills", 9);
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, Corridor);
		Assert.False(PlayerPrefs.HasKey("object0"));
		Assert.False(Find<Tutorial_HelpScreenTrigger>("HelpTrigger").Triggered);
		Assert.Equal(0, LevelManager.Instance.CurrentObjectiveID);
		// GetInt returns 0 for a missing key, so this holds whether the kill count was reset or
		// deleted.
		Assert.Equal(0, PlayerPrefs.GetInt("level3kills"));
	}

	// J6: the level's end shows the stats counting up, adds the bonus, unlocks and reports; a tap goes on to the
	// next level, which is played at once
	[Fact]
	public void TheStatsScreenCountsUpAddsTheBonusAndATapLoadsTheNextLevel()
	{
		// Registered with a one-objective rig so the tap at the end has a level to play.
		Host.RegisterScene(ExampleLevel.Index + 1, "Next", () => ExampleLevel.Rig("Walk on"));
		LoadExampleLevel();
		Input.SetButton("Fire1", true);
		Host.Run(3f);
		Input.SetButton("Fire1", false);
		Host.Step();
		Assert.Equal(25, PlayerManager.Instance.CurrentScore);

		LevelStats stats = LevelStats.Instance;
		// ShowStats adds the bonus at once: 25 plus 900 makes 925, saved, with the next level
		// unlocked and both kill stats logged.
		stats.ShowStats();
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.Equal(925, PlayerManager.Instance.CurrentScore);
		Assert.Equal(925, PlayerPrefs.GetInt("Player Score"));
		Assert.Equal(ExampleLevel.Index + 1, PlayerPrefs.GetInt("Last Unlocked Level"));
		Assert.Contains("ExternalCall: kongregate.stats.submit(Total Kills, 1)", Host.Log);
		Assert.Contains("ExternalCall: kongregate.stats.submit(Kills, 1)", Host.Log);
		Assert.True(stats.BestTimeGUI.activeSelf);
		Assert.False(stats.BestKDGUI.activeSelf);
		// The screen counts up over time: kills and deaths after 1 second, the time and the tap
		// prompt 1.5 seconds later, the bonus after 1.5 more.
		Host.Run(1f);
		Assert.Equal("1", stats.KillsText.textLabel.text);
		Assert.Equal("0", stats.DeathsText.textLabel.text);
		Assert.False(stats.TapContinueText.enabled);

		Host.Run(1.5f);
		Assert.Equal("00:00:05", stats.LevelTimeText.textLabel.text);	// 4.03 s played, counted up to the whole second
		Assert.True(stats.TapContinueText.enabled);
		Host.Run(1.5f);
		Assert.Equal("900 $", stats.BonusText.textLabel.text);
		Input.SetTouches(new Touch(0, new Vector2(500f, 400f), TouchPhase.Ended));
		Host.Step();
		Input.SetTouches();
		Host.Run(1f);
		Assert.Equal(ExampleLevel.Index + 1, Application.loadedLevel);
		// The next level starts with no checkpoint, as the last logged checkpoint line shows.
		Assert.Equal("active checkpoint ID: -1", Host.Log.FindLast(line => line.StartsWith("active checkpoint ID")));
		// the next level, with no start cutscene, is played at once: the player walks
		Input.SetAxis("Vertical", 1f);
		Host.Run(1f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.True(PlayerHealth.Instance.transform.position.z > 3f);
	}

	[Fact]
	public void ALevelChangeTriggerAndALevelIconLoadTheirLevelsAfterSaving()
	{
		Host.RegisterScene(ExampleLevel.Index + 1, "Next", null);
		Host.RegisterScene(1, "Intro", null);
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			ExampleLevel.Rig("Leave");
			// Given no target; the test expects it to load the next index.
			Zone("Exit", new Vector3(0f, 1f, 5f)).AddComponent<ChangeLevelTrigger>();
		});
		PlayerManager.Instance.AddScore(40);
		Input.SetAxis("Vertical", 1f);
		// Reaching the exit at z 5 saves score 40, records the next level as last played and
		// leaves checkpoint -1.
		Host.Run(1.5f);
		Assert.Equal(ExampleLevel.Index + 1, Application.loadedLevel);
		Assert.Equal(40, PlayerPrefs.GetInt("Player Score"));
		Assert.Equal(ExampleLevel.Index + 1, PlayerPrefs.GetInt("Last played level ID"));
		Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint ID"));

		Input.SetAxis("Vertical", 0f);
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			ExampleLevel.Rig("Pick a level");
			// Viewport centre with a 100 by 100 pixel inset around it, so a touch at the screen
			// centre lands on the icon.
			GameObject icon = ExampleLevel.Make("IntroIcon", null, new Vector3(0.5f, 0.5f, 0f));
			icon.AddComponent<LevelIcon>().LevelID = 1;
			icon.AddComponent<GUITexture>().pixelInset = new Rect(-50f, -50f, 100f, 100f);
			icon.AddComponent<ActionButtonMessage>().target = icon;
		});
		// The reload brings back the saved 40, so 15 more make the 55 saved when the icon loads
		// level 1.
		PlayerManager.Instance.AddScore(15);
		Input.SetTouches(new Touch(0, new Vector2(Screen.width / 2f, Screen.height / 2f), TouchPhase.Ended));
		Host.Step();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(55, PlayerPrefs.GetInt("Player Score"));
		Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint ID"));
	}
}

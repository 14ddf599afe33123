using UnityEngine;
using Xunit;

public class SaveTests : LevelRig
{
	// a corridor north of the spawn: a help screen (a saveable object) and the next objective at z 5, a second
	// checkpoint at z 10
	static void Corridor()
	{
		LevelManager level = ExampleLevel.Rig("Walk north", "Hold the checkpoint");
		GameObject help = ExampleLevel.Make("HelpScreen", null, Vector3.zero);
		Tutorial_CloseScreen close = help.AddComponent<Tutorial_CloseScreen>();
		help.AddComponent<UIButton>();
		close.tapToCloseLabel = ExampleLevel.Child<UILabel>("TapToClose", help.transform);
		close.HelpTrigger = Zone("HelpTrigger", new Vector3(0f, 1f, 5f)).AddComponent<Tutorial_HelpScreenTrigger>();
		close.HelpTrigger.HelpScreen = help;
		close.HelpTrigger.PauseOnEnter = false;
		Zone("ObjectiveTrigger", new Vector3(0f, 1f, 5f)).AddComponent<NextObjectiveTrigger>().Obj = level.Objectives[0];
		CheckpointTrigger checkpoint = Zone("Checkpoint2", new Vector3(0f, 1f, 10f)).AddComponent<CheckpointTrigger>();
		checkpoint.PlayerSpawnpoint = ExampleLevel.Make("Spawnpoint2", checkpoint.transform, new Vector3(0f, 1f, 11f)).transform;
	}

	static GameObject Zone(string name, Vector3 position)
	{
		GameObject zone = ExampleLevel.Make(name, null, position);
		zone.layer = 2;
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 2f, 1f);
		return zone;
	}

	// J5: walking into the second checkpoint saves; loading the level again restores the save and spawns there
	[Fact]
	public void ACheckpointSavesAndTheLevelResumesThere()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, Corridor);
		PlayerManager.Instance.AddScore(70);
		Input.SetButton("Fire1", true);
		Host.Run(0.5f);
		Input.SetButton("Fire1", false);
		int rounds = Find<WeaponData>("Pistol").RoundsTotal;
		Assert.True(rounds < 24);
		Input.SetAxis("Vertical", 1f);
		Host.Run(2.5f);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal(1, PlayerPrefs.GetInt("Checkpoint ID"));
		Assert.Equal(70, PlayerPrefs.GetInt("Player Score"));
		Assert.Equal(rounds, PlayerPrefs.GetInt("PistolAmmoTotal"));
		Assert.Equal(1, PlayerPrefs.GetInt("objective ID"));
		Assert.Equal(0, PlayerPrefs.GetInt("object0"));

		PlayerManager.Instance.AddScore(500);
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, Corridor);
		Assert.Equal(70, PlayerManager.Instance.CurrentScore);
		Assert.Equal(rounds, Find<WeaponData>("Pistol").RoundsTotal);
		Assert.Equal(1, LevelManager.Instance.CurrentObjectiveID);
		Assert.True(Find<Tutorial_HelpScreenTrigger>("HelpTrigger").Triggered);
		Assert.True(Vector3.Distance(new Vector3(0f, 1f, 11f), PlayerHealth.Instance.transform.position) < 0.1f);
	}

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
		Assert.Equal(0, PlayerPrefs.GetInt("level3kills"));
	}
}

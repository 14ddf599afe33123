using System;
using UnityEngine;
using Xunit;

public class HudTests : LevelRig
{
	void Load()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, PlayerScenes.Hud);
	}

	// a press and release of a named button (Pause, Map)
	static void Press(string button)
	{
		// Down for one frame and up for the next, so the button counts as pressed once.
		Input.SetButton(button, true);
		Host.Step();
		Input.SetButton(button, false);
		Host.Step();
	}

	// J11: the pause button pauses (menu shown, time stopped), Resume returns to Play and repeats the objective,
	// the Pause key pauses and resumes, Main menu saves and loads level 0
	[Fact]
	public void PauseResumeAndMainMenu()
	{
		Load();
		Host.Run(7f);
		PlayerScenes.Click("PauseButton");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Pause, PlayerManager.state);
		Assert.Equal(0f, Time.timeScale);
		// A missing object converts to false.
		Assert.False(GameObject.Find("HUD"));

		// The label is cleared, so the text checked after Resume comes from Resume itself.
		InfoText.Instance.textLabel.text = "";
		PlayerScenes.Click("Resume");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameObject.Find("HUD"));
		Assert.Equal("Find the exit", InfoText.Instance.textLabel.text);
		Assert.False(GameObject.Find("PausePanel"));

		// This score is checked later in PlayerPrefs, after Main menu saves it.
		PlayerManager.Instance.AddScore(30);
		Press("Pause");
		Assert.Equal(PlayerManager.PlayerState.Pause, PlayerManager.state);
		Press("Pause");
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		PlayerScenes.Click("PauseButton");
		Host.Step();
		PlayerScenes.Click("MainMenu");
		Host.Run(4f);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(30, PlayerPrefs.GetInt("Player Score"));
	}

	// InfoText shows queued notifications one after another
	[Fact]
	public void NotificationsQueueUp()
	{
		Load();
		Host.Run(7f);
		InfoText.Instance.ShowNotification("first");
		InfoText.Instance.ShowNotification("second");
		Host.Step();
		Assert.Equal("first", InfoText.Instance.textLabel.text);
		// By 2.1 s the first notification is gone and the second is showing.
		Host.Run(2.1f);
		Assert.Equal("second", InfoText.Instance.textLabel.text);
	}

	// the score label counts up to the new score and "+N" shows what was added; after a cost (the buy-ammo button)
	// it counts down to the score
	[Fact]
	public void ScoreTextFollowsTheScore()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			PlayerScenes.Hud();
			ExampleLevel.Make("BuyAmmo", GameObject.Find("HUD").transform, Vector3.zero).AddComponent<GUI_Ingame_BuyAmmoButton>();
		});
		PlayerManager.Instance.AddScore(50);
		Host.Run(1.2f);
		// The score is padded to six digits: 50 shows as "$ 000050". The button's cost takes it to
		// 40.
		Assert.Equal("$ 000050", Find<UILabel>("ScoreLabel").text);
		Assert.Equal("+50", Find<UILabel>("AddScoreLabel").text);
		PlayerScenes.Click("BuyAmmo");
		Host.Run(1.2f);
		Assert.Equal("$ 000040", Find<UILabel>("ScoreLabel").text);
	}

	// an objective off to the right puts its icon at the right edge of the UI root's space (720 high)
	[Fact]
	public void TheObjectiveIconKeepsToTheRootsRightEdge()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			PlayerScenes.Hud();
			ObjectiveIcon icon = ExampleLevel.Make("ObjectiveMarker", ExampleLevel.Make("UI Root", null, Vector3.zero).AddComponent<UIRoot>().transform, Vector3.zero).AddComponent<ObjectiveIcon>();
			icon.objectiveSprite = ExampleLevel.Child<UISprite>("ObjectiveMarkerSprite", icon.transform);
		});
		LevelManager.Instance.Objectives[0].transform.position = new Vector3(10f, 0f, 0f);
		Host.Step();
		// UIRoot height is 720, so the edge is at width × 720 / height. At 1920×1080 that is 1280,
		// compared to one decimal place.
		Assert.Equal(Screen.width * 720f / Screen.height, Find<Transform>("ObjectiveMarkerSprite").localPosition.x, 1);
	}

	// the map button (or the Map key) opens the map and stops time; its close button or the Map key closes it
	[Fact]
	public void TheMapOpensAndCloses()
	{
		Load();
		Press("Map");
		Assert.Equal(PlayerManager.PlayerState.Map, PlayerManager.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("MapPanel"));

		PlayerScenes.Click("CloseMap");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameObject.Find("MapPanel"));
		PlayerScenes.Click("MapButton");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Map, PlayerManager.state);
		Press("Map");
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.False(GameObject.Find("MapPanel"));
	}

	// the action button (a click or key E) runs the subscribed interaction, only in Play
	[Fact]
	public void TheActionButtonRunsTheInteractionOnlyInPlay()
	{
		Load();
		int used = 0;
		// Removed in finally so that a failed assert leaves no handler on the static event.
		EventManager.EventHandler use = () => used++;
		EventManager.onActionButton += use;
		try
		{
			Input.SetKey(KeyCode.E, true);
			Host.Step();
			Input.SetKey(KeyCode.E, false);
			Host.Step();
			PlayerScenes.Click("ActionButton");
			// One use from key E and one from the click.
			Assert.Equal(2, used);

			PlayerManager.state = PlayerManager.PlayerState.Cutscene;
			PlayerScenes.Click("ActionButton");
			// In Cutscene the click must not add a third.
			Assert.Equal(2, used);
		}
		finally
		{
			EventManager.onActionButton -= use;
		}
	}
}

public class ObjectiveTests : LevelRig
{
	Transform player;

	void Load()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, PlayerScenes.Objectives);
		player = GameObject.Find("Player").transform;
	}

	// J12: walking into the NextObjectiveTrigger moves to the next objective: its text shows and its post is outlined
	[Fact]
	public void TheTriggerMovesToTheNextObjective()
	{
		Load();
		LevelManager level = LevelManager.Instance;
		Assert.Same(level.Objectives[0], PlayerManager.Instance.activeObjective);
		Host.Run(7f);

		Input.SetAxis("Vertical", 1f);
		Host.Run(1f);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal(1, level.CurrentObjectiveID);
		Assert.Same(level.Objectives[1], PlayerManager.Instance.activeObjective);
		Assert.Equal("Open the door", InfoText.Instance.textLabel.text);
		Assert.Equal("Outline", Find<Renderer>("Post1").material.shader.name);
		Assert.Equal("Diffuse", Find<Renderer>("Post0").material.shader.name);

		level.SetNextObjective();
		Assert.Same(level.Objectives[2], PlayerManager.Instance.activeObjective);
	}

	// a bag picked up in Play gives 100 score and later comes back at the spawner the player cannot see
	[Fact]
	public void APickedUpBagPaysAndRespawnsOutOfSight()
	{
		Load();
		Transform bag = GameObject.Find("Bag").transform;
		Input.SetAxis("Horizontal", 1f);
		Host.Run(0.5f);
		Input.SetAxis("Horizontal", 0f);
		Assert.Equal(100, PlayerManager.Instance.CurrentScore);
		// A picked-up bag is parked at y -50.
		Assert.Equal(new Vector3(0f, -50f, 0f), bag.position);

		Host.Run(36f);
		Assert.Equal(new Vector3(20f, 0.5f, 22f), bag.position);

		// taken where every spawner is in sight, it waits for one out of sight
		Walk(17f, "Horizontal");
		Walk(22f);
		Assert.Equal(200, PlayerManager.Instance.CurrentScore);
		Host.Run(36f);
		// Every spawner is still in sight, so the bag stays parked.
		Assert.Equal(new Vector3(0f, -50f, 0f), bag.position);
		Walk(-22f);
		Host.Run(32f);
		Assert.Equal(new Vector3(20f, 0.5f, 22f), bag.position);
	}

	[Fact]
	public void ABagIsNotPickedUpOutsidePlay()
	{
		Load();
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		// Moves the controller directly, without going through input.
		TP_Controller.controller.Move(new Vector3(3f, 0f, 0f));
		Host.Run(0.5f);
		Assert.Equal(0, PlayerManager.Instance.CurrentScore);
	}

	// the objective arrow points at the objective's post, a targeted enemy's arrow at the player
	[Fact]
	public void ArrowsPointAtTheObjectiveAndThePlayer()
	{
		Load();
		Host.Run(1f);
		Vector3 toPost = new Vector3(-10f, 0f, 0f) - Find<Transform>("ObjectiveArrowMesh").position;
		// A dot product over 0.99 means within about 8 degrees. The 0.9 below allows about 26.
		Assert.True(Vector3.Dot(Find<Transform>("ObjectiveArrowMesh").forward, toPost.normalized) > 0.99f);

		Transform arrow = Find<Transform>("CrateArrow");
		Assert.True(arrow.gameObject.activeSelf);
		Vector3 toPlayer = player.position - arrow.position;
		// Height is flattened out so only the direction on the ground counts.
		toPlayer.y = 0f;
		Assert.True(Vector3.Dot(arrow.forward, toPlayer.normalized) > 0.9f);
	}
}

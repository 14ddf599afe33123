using System;
using UnityEngine;
using Xunit;

public class HudTests : LevelRig
{
	void Load()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, PlayerScenes.Hud);
	}

	// J11: the pause button pauses (menu shown, time stopped), Resume returns to Play and repeats the objective,
	// Main menu saves and loads level 0
	[Fact]
	public void PauseResumeAndMainMenu()
	{
		Load();
		PlayerScenes.Click("PauseButton");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Pause, PlayerManager.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(GameObject.Find("HUDAnchor"));

		Host.Run(3f);
		PlayerScenes.Click("Resume");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameObject.Find("HUDAnchor"));
		Assert.Equal("Find the exit", InfoText.Instance.textLabel.text);
		Assert.False(GameObject.Find("PausePanel"));

		PlayerManager.Instance.AddScore(30);
		Input.SetButton("Pause", true);
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Pause, PlayerManager.state);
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
		Host.Run(2.1f);
		Assert.Equal("second", InfoText.Instance.textLabel.text);
	}

	// the score label counts up to the new score and "+N" shows what was added
	[Fact]
	public void ScoreTextFollowsTheScore()
	{
		Load();
		PlayerManager.Instance.AddScore(50);
		Host.Run(1.2f);
		Assert.Equal("$ 000050", Find<UILabel>("ScoreLabel").text);
		Assert.Equal("+50", Find<UILabel>("AddScoreLabel").text);
	}

	// the map button (or the Map key) opens the map and stops time; its close button closes it
	[Fact]
	public void TheMapOpensAndCloses()
	{
		Load();
		Input.SetButton("Map", true);
		Host.Step();
		Input.SetButton("Map", false);
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Map, PlayerManager.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("MapPanel"));

		PlayerScenes.Click("CloseMap");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameObject.Find("MapPanel"));
		PlayerScenes.Click("MapButton");
		Assert.Equal(PlayerManager.PlayerState.Map, PlayerManager.state);
	}

	// the action button (a click or key E) runs the subscribed interaction, only in Play
	[Fact]
	public void TheActionButtonRunsTheInteractionOnlyInPlay()
	{
		Load();
		int used = 0;
		EventManager.EventHandler use = () => used++;
		EventManager.onActionButton += use;
		try
		{
			Input.SetKey(KeyCode.E, true);
			Host.Step();
			Input.SetKey(KeyCode.E, false);
			Host.Step();
			PlayerScenes.Click("ActionButton");
			Assert.Equal(2, used);

			PlayerManager.state = PlayerManager.PlayerState.Cutscene;
			PlayerScenes.Click("ActionButton");
			Assert.Equal(2, used);
		}
		finally
		{
			EventManager.onActionButton -= use;
		}
	}
}

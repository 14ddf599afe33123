using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine host and a fresh PlayerPrefs folder.
public abstract class LevelRig : IDisposable
{
	readonly string prefsFolder;

	protected LevelRig()
	{
		prefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsFolder);
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefsFolder);
		Host.Reset();
		Host.ClearScenes();
	}

	// loads the example level as the main menu's Play does: the player state is Play
	protected void LoadExampleLevel()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, ExampleLevel.Build);
	}

	// registers a scene builder as level `index` and loads it as the main menu's Play does (state Play)
	protected void LoadLevel(int index, string name, Action build)
	{
		Host.RegisterScene(index, name, build);
		PlayerManager.state = PlayerManager.PlayerState.Play;
		Application.LoadLevel(index);
		Host.Run(1f);
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public void Dispose()
	{
		Host.Reset();
		Directory.Delete(prefsFolder, true);
	}
}

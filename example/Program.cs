// The start: plays the engine's part as a player would. From a save whose "Tutorial done" is set (as the
// tutorial's end writes it), it loads the main menu (scene 0), clicks New Game, picks the example level and
// presses Play; in the level it holds Fire at the guard for a few seconds, then prints what the game logged,
// the score and kills, and the saves.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Reset();
		MainMenu.Register();
		ExampleLevel.Register();

		// a fresh save past the tutorial: without "Tutorial done" Play would send the player to the tutorial
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Last Unlocked Level", ExampleLevel.Index);
		PlayerPrefs.SetInt("Tutorial done", 1);
		PlayerPrefs.Save();
		Console.WriteLine("start: a save with \"Tutorial done\" = 1 and \"Last Unlocked Level\" = " + ExampleLevel.Index);

		Application.LoadLevel(MainMenu.Index);
		Host.Run(1f);
		Console.WriteLine("main menu: New Game");
		Click("NewGameButton");
		Host.Run(1.5f);
		Console.WriteLine("level select: the example level");
		Camera menuCamera = MainMenu_Camera.Instance.camera;
		Input.SetMousePosition(menuCamera.WorldToScreenPoint(GameObject.Find("ExampleLevelIcon").transform.position));
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Run(1.5f);
		Console.WriteLine("level select: Play");
		Click("PlayButton");
		for (int frame = 0; frame < 300 && Application.loadedLevel != ExampleLevel.Index; frame++)
			Host.Step();
		Console.WriteLine("loaded: " + Application.loadedLevelName);

		Host.Run(1f);
		Input.SetButton("Fire1", true);
		Host.Run(4f);
		Input.SetButton("Fire1", false);
		Host.Run(1f);

		foreach (string line in Host.Log)
			Console.WriteLine("log: " + line);
		Console.WriteLine("score: " + PlayerManager.Instance.CurrentScore);
		Console.WriteLine("kills in level: " + PlayerManager.Instance.KillsInLevel);

		string folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
		if (string.IsNullOrEmpty(folder))
			folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity-standin");
		string saves = Path.Combine(folder, "PlayerPrefs.txt");
		Console.WriteLine("saved PlayerPrefs (" + saves + "):");
		if (File.Exists(saves))
			Console.Write(File.ReadAllText(saves));
	}

	// a click as NGUI's camera gives it: the OnClick message to a button that is shown and whose collider is on
	static void Click(string name)
	{
		GameObject button = GameObject.Find(name);
		if (button == null || !button.activeInHierarchy || (button.collider != null && !button.collider.enabled))
		{
			Console.WriteLine("cannot click " + name + ": it is not shown");
			return;
		}
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Host.Step();
	}
}

// The start: plays the engine's part for one short session of the example level. It loads the level, holds
// Fire at the guard for a few seconds, then prints what the game logged, the score and kills, and the saves.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Reset();
		ExampleLevel.Register();
		Application.LoadLevel(ExampleLevel.Index);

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
}

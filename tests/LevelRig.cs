using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine host and a fresh PlayerPrefs folder.
public abstract class LevelRig : IDisposable
{
	/// <summary>
	/// Captured once, by the first test's constructor, and replayed by every test after it, so it
	/// must hold the values from before any test ran.
	/// </summary>
	static Dictionary<FieldInfo, object> startStatics;
	readonly string prefsFolder;

	protected LevelRig()
	{
		// A unique folder per test, so PlayerPrefs keys written by one test are never seen by the
		// next; Dispose deletes it.
		prefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsFolder);
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefsFolder);
		Host.Reset();
		Host.ClearScenes();
		// the game's statics (settings, singletons, counters) as at the program's start
		if (startStatics == null)
		{
			startStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(PlayerManager).Assembly.GetTypes())
			{
				// Open generic types have no static storage of their own, so they can't be
				// initialized or read and are skipped.
				if (type.ContainsGenericParameters)
					continue;
				// Static constructors run first so the captured values are the initialized ones
				// rather than field defaults. Constants and readonly fields are left out, since
				// only assignable statics can be put back.
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral && !field.IsInitOnly)
						startStatics[field] = field.GetValue(null);
			}
		}
		// Runs for the first test as well. A reference-type static gets back the same object it
		// held, so changes made inside that object are not undone.
		foreach (KeyValuePair<FieldInfo, object> start in startStatics)
			start.Key.SetValue(null, start.Value);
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

	// the player runs (6 m/s) forward, or right, for `metres`
	protected static void Walk(float metres, string axis = "Vertical")
	{
		Input.SetAxis(axis, Mathf.Sign(metres));
		// At 6 m/s, Walk(12) holds the axis at +1 for 2 s, and Walk(-3) holds it at -1 for 0.5 s.
		Host.Run(Mathf.Abs(metres) / 6f);
		Input.SetAxis(axis, 0f);
		Host.Run(0.2f);
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	// the test's scene is left through a load, as in Unity, so that OnDisable/OnDestroy drop static event handlers
	public void Dispose()
	{
		Host.ClearScenes();
		Host.RegisterScene(0, "Empty", null);
		Application.LoadLevel(0);
		Host.Reset();
		// Deleted last, after the scene and host are torn down.
		Directory.Delete(prefsFolder, true);
	}
}

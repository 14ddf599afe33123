using System;
using UnityEngine;
using Xunit;

// Loads the example's main menu (scene 0, example/MainMenu.cs) with what a test adds to it, and plays the
// menu as a player does: NGUI clicks and clicks or taps on the level icons.
public abstract class MenuRig : LevelRig
{
	protected void LoadMenu(Action extra = null)
	{
		// The test's additions run after the menu is built, so they can find its pages and
		// controller by name.
		Host.RegisterScene(MainMenu.Index, MainMenu.Name, () => { MainMenu.Menu(); if (extra != null) extra(); });
		// Registered so that Play has a scene to load.
		ExampleLevel.Register();
		Application.LoadLevel(MainMenu.Index);
		Host.Run(1f);
	}

	// NGUI's camera sends OnClick to a button that is shown and whose collider is on
	protected static void Click(string name)
	{
		GameObject button = GameObject.Find(name);
		// GameObject.Find only returns active objects, so a hidden button fails here, as does one
		// whose collider is off.
		Assert.True(button != null && button.collider.enabled, name + " can't be clicked");
		// RequireReceiver logs an error if nothing on the button handles OnClick.
		button.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		// One frame so the handler's effects are visible to the next assert.
		Host.Step();
	}

	protected static Transform Page(string name)
	{
		return GameObject.Find(name).transform;
	}

	// a mouse click (or a tap) on what the menu camera shows at target
	protected static void ClickAt(Transform target, bool tap = false)
	{
		// Screen position of target as the menu camera sees it, so the click lands where a player
		// would aim.
		Vector3 point = MainMenu_Camera.Instance.camera.WorldToScreenPoint(target.position);
		// A tap is a single Ended touch. A click is button down for one frame, then up.
		if (tap)
			Input.SetTouches(new Touch(0, new Vector2(point.x, point.y), TouchPhase.Ended));
		else
		{
			Input.SetMousePosition(point);
			Input.SetMouseButton(0, true);
			Host.Step();
			Input.SetMouseButton(0, false);
		}
		Host.Step();
		// Touches are cleared so the same tap is not seen again on the next frame.
		Input.SetTouches();
	}

	// New Game, the example level, Play: the menu fades out and loads what Play picks
	protected void PlayExampleLevelFromMenu()
	{
		LoadMenu();
		PlayFromMenu();
	}

	// in the menu shown: New Game, the example level, Play
	protected static void PlayFromMenu()
	{
		Click("NewGameButton");
		// 1.5 s gives the camera time to reach the New Game point; the tests assert arrival within
		// 0.3 m after this much.
		Host.Run(1.5f);
		ClickAt(GameObject.Find("ExampleLevelIcon").transform);
		Host.Run(1.5f);
		Click("PlayButton");
		// 1 s covers the fade and the level load.
		Host.Run(1f);
	}

	// the menu's settings page: its CameraPoint on the main page, the panel with the sound, music, fullscreen,
	// invert-Y, sensitivity and visual-FX controls and the delete-stats dialog (with the pistol prefab as its
	// weapon), the menu music and a sound effect
	protected static void AddSettings()
	{
		Transform ui = Page("UI Root");
		// Adds the Settings camera point and its page, reached from the main page through
		// SettingsButton.
		MainMenu.Point(GameObject.Find("MenuController").GetComponent<MainMenu_Controller>(), MainMenu_Controller.MenuState.Settings,
			"SettingsButton", Page("MainPage"), ExampleLevel.Make("SettingsPage", ui, Vector3.zero), new Vector3(-20f, 2f, -10f), Vector3.zero);
		MainMenu_Settings settings = ExampleLevel.Make("Settings", null, Vector3.zero).AddComponent<MainMenu_Settings>();
		settings.guiAnchor = ExampleLevel.Make("SettingsPanel", ui, Vector3.zero);
		Transform panel = settings.guiAnchor.transform;
		settings.deleteStatsButton = MainMenu.Button("DeleteStatsButton", panel).gameObject;
		settings.deleteStatsButton.AddComponent<UIButtonSound>();
		settings.deleteStatsButton.AddComponent<AudioEffect_Button>();
		settings.deleteStats = ExampleLevel.Make("DeleteStats", null, Vector3.zero).AddComponent<MainMenu_DeleteStats>();
		settings.deleteStats.settings = settings;
		settings.deleteStats.guiAnchor = ExampleLevel.Make("DeleteDialog", ui, Vector3.zero);
		settings.deleteStats.confirmButton = MainMenu.Button("ConfirmDelete", settings.deleteStats.guiAnchor.transform).gameObject;
		settings.deleteStats.cancelButton = MainMenu.Button("CancelDelete", settings.deleteStats.guiAnchor.transform).gameObject;
		GameObject pistol = ExampleLevel.Make("Pistol", null, Vector3.zero);
		WeaponData data = pistol.AddComponent<WeaponData>();
		data.RoundsMax = 48;
		// The dialog's only weapon; the Pistol keys in the delete-stats test follow its name.
		settings.deleteStats.Weapons = new WeaponData[] { data };
		Host.MakePrefab(pistol);

		MusicPlayer music = ExampleLevel.Make("Music", null, Vector3.zero).AddComponent<MusicPlayer>();
		music.MainClip = ExampleLevel.Child<AudioSource>("MainClip", music.transform);
		music.PauseClip = ExampleLevel.Child<AudioSource>("PauseClip", music.transform);
		music.gameObject.AddComponent<MusicVolumeController>();
		ExampleLevel.Child<AudioSource>("ClickSound", ui).gameObject.AddComponent<AudioEffect>();

		panel.gameObject.AddComponent<MainMenu_Settings_AudioEffectsVolume>().checkbox = Checkbox("SoundCheckbox", panel);
		MainMenu_Settings_MusicVolume musicVolume = panel.gameObject.AddComponent<MainMenu_Settings_MusicVolume>();
		musicVolume.checkbox = Checkbox("MusicCheckbox", panel);
		// Music volume acts on the main clip, which is the one the tests expect to be muted.
		musicVolume.MusicSource = music.MainClip;
		panel.gameObject.AddComponent<MainMenu_Settings_Fullscreen>().checkbox = Checkbox("FullscreenCheckbox", panel);
		UICheckbox invert = Checkbox("InvertYCheckbox", panel);
		// Unlike the other settings, the invert-Y component sits on its checkbox rather than on
		// the panel.
		invert.gameObject.AddComponent<MainMenu_Settings_InvertY>().checkbox = invert;
		MainMenu_Settings_Sensitivity sensitivity = panel.gameObject.AddComponent<MainMenu_Settings_Sensitivity>();
		sensitivity.plusButton = MainMenu.Button("SensitivityPlus", panel).gameObject;
		sensitivity.minusButton = MainMenu.Button("SensitivityMinus", panel).gameObject;
		sensitivity.sensitivityLabel = ExampleLevel.Child<UILabel>("SensitivityLabel", panel);
		panel.gameObject.AddComponent<MainMenu_Settings_VisualFX>().checkbox = Checkbox("VisualFXCheckbox", panel);
	}

	protected static UICheckbox Checkbox(string name, Transform parent)
	{
		UICheckbox checkbox = ExampleLevel.Child<UICheckbox>(name, parent);
		// The collider lets Click's collider check pass and makes the checkbox clickable.
		checkbox.gameObject.AddComponent<BoxCollider>();
		return checkbox;
	}

	protected void OpenSettings(Action extra = null)
	{
		// Settings are added inside the menu's builder, before the test's own additions, so those
		// can use the settings objects.
		LoadMenu(() => { AddSettings(); if (extra != null) extra(); });
		Click("SettingsButton");
		Host.Run(1.5f);
	}
}

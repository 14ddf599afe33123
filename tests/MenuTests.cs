/*
 * Drives the example main menu and levels through MenuRig's helpers and checks what a player would
 * see and what gets saved: camera flights and page visibility, which scene Play, Continue or the
 * intro loads, locked levels, bundle streaming, each setting's PlayerPrefs key and its listener,
 * and the two ways of deleting progress. LevelRig gives each test a fresh host, the game's start
 * statics and an empty PlayerPrefs folder. Values written with PlayerPrefs before LoadMenu
 * therefore act as the saved game the menu reads when it starts. Host.Run and Host.Step advance
 * simulated time, and tests wait with them before asserting on anything that appears only after a
 * tween, fade or load.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene and PlayerPrefs folder are torn down by LevelRig.Dispose after every test, so no test
/// depends on another's saved keys or loaded objects.
/// </summary>
public class MenuTests : MenuRig
{
	// J1: the menu starts at its State's point; New Game flies the camera to its point and shows its page there
	[Fact]
	public void NewGameFliesTheMenuCameraToItsPointAndShowsItsPage()
	{
		LoadMenu();
		MainMenu_Controller menu = MainMenu_Controller.Instance;
		Transform camera = MainMenu_Camera.Instance.transform;
		// The indexes follow the order of the menu's CamPoints. The asserts below hold only while
		// index 0 is the start state's point and index 1 is New Game's.
		CameraPoint main = menu.CamPoints[0], newGame = menu.CamPoints[1];
		Assert.True(main.guiAnchor.activeSelf);
		Assert.False(newGame.guiAnchor.activeSelf);
		// A MainSway iTween on the camera shows that the idle sway at the start point is running.
		Assert.Contains(camera.GetComponents<iTween>(), t => t._name == "MainSway");

		Click("NewGameButton");
		// The main page hides on the click itself, before any simulated time passes.
		Assert.False(main.guiAnchor.activeSelf);
		// 0.2 s into the flight the New Game page is still hidden; it appears only at the target,
		// which is checked after 1.5 s in all, within 0.3 m.
		Host.Run(0.2f);
		Assert.False(newGame.guiAnchor.activeSelf);
		Host.Run(1.3f);
		Assert.Equal(MainMenu_Controller.MenuState.NewGame, menu.State);
		Assert.True(Vector3.Distance(camera.position, newGame.TargetPoint.position) < 0.3f);
		Assert.True(newGame.guiAnchor.activeSelf);
	}

	[Fact]
	public void GameCenterSignInFailsTheWebsiteButtonOpensAWindowAndTheIntroLoadsLevel1()
	{
		LoadMenu(() =>
		{
			ExampleLevel.Make("GameCenter", null, Vector3.zero).AddComponent<Social_GameCenter>();
			MainMenu.Button("WebsiteButton", Page("MainPage")).gameObject.AddComponent<MainMenu_OpenURL>().url = "https://example.com/";
			IntroController intro = ExampleLevel.Make("Intro", null, Vector3.zero).AddComponent<IntroController>();
			intro.closeButton = MainMenu.Button("IntroClose", intro.transform);
		});
		// Adding Social_GameCenter makes sign-in run as the menu loads, and in this host it logs a
		// failure.
		Assert.Contains("Failed to authenticate", Host.Log);

		Click("WebsiteButton");
		// The first click opens nothing while the screen is fullscreen. The same button opens a
		// _blank window through ExternalEval once fullScreen is false.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("ExternalEval"));
		Screen.fullScreen = false;
		Click("WebsiteButton");
		Assert.Contains("ExternalEval: window.open('https://example.com/','_blank')", Host.Log);

		Click("IntroClose");
		// Closing the intro loads scene 1.
		Assert.Equal(1, Application.loadedLevel);
	}

	// J2: a player past the tutorial picks the example level and presses Play; the level last played was another,
	// so its checkpoint is dropped
	[Fact]
	public void PickingTheExampleLevelAndPressingPlayLoadsIt()
	{
		PlayerPrefs.SetInt("Tutorial done", 1);
		// The last played level (5) differs from the one picked below, so Play must drop the saved
		// checkpoint 2.
		PlayerPrefs.SetInt("Last played level ID", 5);
		PlayerPrefs.SetInt("Checkpoint ID", 2);
		LoadMenu();
		MainMenu_NewGame newGame = MainMenu_NewGame.Instance;
		Click("NewGameButton");
		Host.Run(1.5f);
		// Play stays hidden until a level is picked.
		Assert.False(newGame.playButton.gameObject.activeSelf);

		ClickAt(GameObject.Find("ExampleLevelIcon").transform);
		Host.Run(1.5f);
		Assert.True(Vector3.Distance(MainMenu_Camera.Instance.transform.position, newGame.Levels[0].PreviewPoint.position) < 0.3f);
		Assert.True(newGame.playButton.gameObject.activeSelf);

		Click("PlayButton");
		Assert.True(MainMenu_Controller.Instance.FadePlane.renderer.enabled);
		// The checkpoint is set to -1 at the click, before the 1 s fade and load.
		Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint ID"));
		Host.Run(1f);
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.NotNull(LevelManager.Instance);
	}

	[Fact]
	public void PlaySendsAFirstTimePlayerToTheTutorialAndKeepsTheCheckpointOfTheLevelLastPlayed()
	{
		PlayExampleLevelFromMenu();
		// With no "Tutorial done" key in the fresh prefs, Play loads scene 2 instead of the picked
		// level.
		Assert.Equal(2, Application.loadedLevel);

		PlayerPrefs.SetInt("Tutorial done", 1);
		// The second run saves the example level as last played with checkpoint 2. Play then keeps
		// the checkpoint, and the level logs it as active.
		PlayerPrefs.SetInt("Last played level ID", ExampleLevel.Index);
		PlayerPrefs.SetInt("Checkpoint ID", 2);
		PlayExampleLevelFromMenu();
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.Contains("active checkpoint ID: 2", Host.Log);

		LoadMenu(() => ExampleLevel.Make("Tutorial", null, Vector3.zero).AddComponent<MainMenu_TutorialButton>().button =
			MainMenu.Button("TutorialButton", Page("MainPage")).gameObject);
		Click("TutorialButton");
		// The tutorial button hides the main page at once and drops the checkpoint; scene 1
		// follows after the load time.
		Assert.False(GameObject.Find("MainPage"));
		Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint ID"));
		Host.Run(1f);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void LevelsAboveTheLastUnlockedAreLockedATapPreviewsAnUnlockedOneAndBackReturns()
	{
		PlayerPrefs.SetInt("Last Unlocked Level", 3);
		// A level 4 is added while "Last Unlocked Level" is 3, so it must start locked: lock shown
		// and collider off, which lets a tap pass through it.
		LoadMenu(() => MainMenu.Level(GameObject.Find("NewGame").GetComponent<MainMenu_NewGame>(), 4, "NextLevel", new Vector3(23f, 1f, -4f)));
		MainMenu_SelectableLevel next = MainMenu_NewGame.Instance.Levels[1];
		Assert.True(next.Locked);
		Assert.True(next.Lock.activeSelf);
		Assert.False(next.collider.enabled);
		Assert.False(MainMenu_NewGame.Instance.Levels[0].Locked);
		Click("NewGameButton");
		Host.Run(1.5f);
		Vector3 levelSelect = MainMenu_Camera.Instance.transform.position;

		ClickAt(next.transform, true);
		Host.Run(1.5f);
		// Exact equality holds because a tap on the locked level starts no flight at all.
		Assert.Equal(levelSelect, MainMenu_Camera.Instance.transform.position);
		Assert.False(MainMenu_NewGame.Instance.playButton.gameObject.activeSelf);

		ClickAt(GameObject.Find("ExampleLevelIcon").transform, true);
		Host.Run(1.5f);
		Assert.True(MainMenu_NewGame.Instance.playButton.gameObject.activeSelf);
		Click("BackButton");
		Host.Run(1.5f);
		Assert.True(Vector3.Distance(levelSelect, MainMenu_Camera.Instance.transform.position) < 0.3f);
		// Back returns to the level-select point and shows the select sprite and the back-to-menu
		// button again.
		Assert.True(MainMenu_NewGame.Instance.selectLevelSprite.enabled);
		Assert.True(GameObject.Find("BackToMenuButton").activeInHierarchy);
	}

	[Fact]
	public void ContinueFollowsTheSavedGame()
	{
		LoadMenu(() => MainMenu.Button("ContinueButton", Page("MainPage")).gameObject.AddComponent<MainMenu_Continue>());
		// Without a saved level, Continue's collider is off, so Click would fail its
		// can't-be-clicked assert.
		Assert.False(GameObject.Find("ContinueButton").collider.enabled);

		PlayerPrefs.SetInt("Last played level ID", ExampleLevel.Index);
		PlayerPrefs.SetInt("Checkpoint ID", 1);
		LoadMenu(() => MainMenu.Button("ContinueButton", Page("MainPage")).gameObject.AddComponent<MainMenu_Continue>());
		Click("ContinueButton");
		Host.Run(1f);
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.Contains("active checkpoint ID: 1", Host.Log);
	}

	[Fact]
	public void AStreamedLevelDownloadsItsBundleOnceAndLoads()
	{
		string file = Path.Combine(Path.GetTempPath(), "bundle-" + System.Guid.NewGuid().ToString("N") + ".unity3d");
		// Three arbitrary bytes stand in for the bundle. The host is expected to accept any file
		// reached through a file URI, as the asserts show.
		File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
		string url = new System.Uri(file).AbsoluteUri;
		System.Action loader = () =>
		{
			Starpsceena streamer = ExampleLevel.Make("Loader", null, Vector3.zero).AddComponent<Starpsceena>();
			streamer.remoteLevelAdress = url;
			streamer.streamedLevelName = ExampleLevel.Name;
			streamer.loadStatusLabel = ExampleLevel.Child<UILabel>("Status", streamer.transform);
		};
		ExampleLevel.Register();
		// The loader scene is registered at index 1 and streams the example level by name, so
		// loadedLevel ends at ExampleLevel.Index rather than 1.
		LoadLevel(1, "Loader", loader);
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.True(Helper_AssetBundleUnloader.GetBundleAlreadyLoaded(url));

		// a new session (no download cache) with the bundle still held: no download, so the file isn't needed
		Host.Reset();
		// Deleting the file proves the second load takes the bundle already held for the URL
		// instead of downloading it again.
		File.Delete(file);
		LoadLevel(1, "Loader", loader);
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void DownloadingAllScenesStopsAtTheFirstError()
	{
		string good = Path.Combine(Path.GetTempPath(), "scene-" + System.Guid.NewGuid().ToString("N"));
		File.WriteAllBytes(good, new byte[] { 1 });
		MainMenu_DownloadAllScenes downloader = null;
		LoadMenu(() =>
		{
			downloader = ExampleLevel.Make("Downloader", null, Vector3.zero).AddComponent<MainMenu_DownloadAllScenes>();
			downloader.remoteLevelAdresses = new System.Collections.Generic.List<string> {
				new System.Uri(good).AbsoluteUri, new System.Uri(good + "-missing").AbsoluteUri, new System.Uri(good).AbsoluteUri };
		});
		// The downloads ran inside LoadMenu's 1 s, so the file can go now.
		File.Delete(good);
		Assert.Same(downloader, MainMenu_DownloadAllScenes.Instance);
		// CurrentLevelNum 1 and a single open-file error show the run stopped at the missing
		// second address. Nothing was tried for the third.
		Assert.Equal(1, downloader.CurrentLevelNum);
		Assert.Single(Host.Log, l => l.StartsWith("Error: Couldn't open file"));
	}

	// J3: each setting of the menu writes its key and value, raises its event, and its listener acts; the level
	// then plays with them
	[Fact]
	public void MenuSettingsAreSavedAndActedOn()
	{
		OpenSettings();
		Assert.True(GameObject.Find("SettingsPanel").activeSelf);
		// The key is absent until a checkbox is first toggled.
		Assert.False(PlayerPrefs.HasKey("Settings_VisualFX"));
		Click("VisualFXCheckbox");
		Assert.Equal(1, PlayerPrefs.GetInt("Settings_VisualFX"));

		Click("SoundCheckbox");
		Assert.Equal(0f, PlayerPrefs.GetFloat("Settings_AudioVolume"));
		// Turning sound off sets the saved volume, the GameManager static, the mute on AudioEffect
		// sources and the UIButtonSound volume to zero together.
		Assert.Equal(0f, GameManager.AudioEffectsVolume);
		Assert.True(Find<AudioSource>("ClickSound").mute);
		Assert.Equal(0f, Find<UIButtonSound>("DeleteStatsButton").volume);
		Click("MusicCheckbox");
		Assert.Equal(0f, PlayerPrefs.GetFloat("Settings_MusicVolume"));
		Assert.True(Find<AudioSource>("MainClip").mute);
		// Music off mutes the main clip and zeroes the pause clip's volume.
		Assert.Equal(0f, Find<AudioSource>("PauseClip").volume);
		Click("SoundCheckbox");
		Assert.False(Find<AudioSource>("ClickSound").mute);
		Click("InvertYCheckbox");
		Click("SensitivityPlus");
		// One step of the plus button takes the label from its start of 5 to 6.
		Assert.Equal("Sensitivity: 6", Find<UILabel>("SensitivityLabel").text);
		Click("FullscreenCheckbox");
		Assert.False(Screen.fullScreen);

		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			ExampleLevel.Build();
			Player_ScreenFX fx = GameObject.Find("Main Camera").AddComponent<Player_ScreenFX>();
			fx.blurEffect = fx.gameObject.AddComponent<MotionBlur>();
			fx.ssaoEffect = fx.gameObject.AddComponent<SSAOEffect>();
			fx.aaEffect = fx.gameObject.AddComponent<AntialiasingAsPostEffect>();
			fx.sunEffects = fx.gameObject.AddComponent<SunShafts>();
			fx.bloomEffect = fx.gameObject.AddComponent<BloomAndFlares>();
		});
		// Visual FX was switched on above, so the level's screen effects come up enabled.
		Assert.True(Find<SunShafts>("Main Camera").enabled);
		// The label value is stored divided by ten: a label of 6 gives a sensitivity of 0.6.
		Assert.Equal(0.6f, GameManager.JoystickSensitivity, 3);
		Assert.True(GameManager.InvertJoystickAxis);
		float pitch = TP_Camera.Instance.transform.eulerAngles.x;
		Input.SetAxis("Mouse Y", 1f);
		Host.Step();
		// With invert-Y on, a positive Mouse Y raises the camera's pitch angle.
		Assert.True(TP_Camera.Instance.transform.eulerAngles.x > pitch);
	}

	[Fact]
	public void SensitivityStaysWithinATenthAndOne()
	{
		OpenSettings();
		for (int i = 0; i < 8; i++)
			Click("SensitivityPlus");
		Assert.Equal("Sensitivity: 10", Find<UILabel>("SensitivityLabel").text);
		Assert.Equal(1f, PlayerPrefs.GetFloat("Settings_Sensitivity"), 3);
		for (int i = 0; i < 12; i++)
			Click("SensitivityMinus");
		Assert.Equal("Sensitivity: 1", Find<UILabel>("SensitivityLabel").text);
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("Settings_Sensitivity"), 3);
	}

	[Fact]
	public void PauseMenuSettingsAreSavedAndTheCameraTurnsWithTheSensitivity()
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			ExampleLevel.Build();
			Transform music = GameObject.Find("Music").transform;
			music.gameObject.AddComponent<MusicVolumeController>();
			ExampleLevel.Child<AudioSource>("ShotSound", music).gameObject.AddComponent<AudioEffect>();
			PauseMenu_Settings pause = Find<PauseMenu_Settings>("PausePanel");
			// The check box sits at viewport (0.5, 0.5) with a 40 px inset around it. The mouse
			// press at the screen centre below therefore lands on it.
			pause.invertYCheckBox = ExampleLevel.Make("PauseInvertY", null, new Vector3(0.5f, 0.5f, 0f)).AddComponent<PauseMenu_Settings_CheckBox>();
			pause.invertYCheckBox.gameObject.AddComponent<GUITexture>().pixelInset = new Rect(-20f, -20f, 40f, 40f);
			pause.invertYCheckBox.CheckedGUI = ExampleLevel.Child<GUITexture>("PauseInvertYCheck", pause.transform);
			// MouseEnabled lets the check box respond to the mouse press.
			pause.invertYCheckBox.MouseEnabled = true;
		});
		PlayerScenes.Click("PauseButton");
		Host.Step();
		PlayerScenes.Click("PauseSound");
		Assert.Equal(0f, PlayerPrefs.GetFloat("Settings_AudioVolume"));
		Assert.True(Find<AudioSource>("ShotSound").mute);
		PlayerScenes.Click("PauseMusic");
		Assert.Equal(0f, PlayerPrefs.GetFloat("Settings_MusicVolume"));
		Assert.Equal(0f, Find<AudioSource>("PauseClip").volume);
		PlayerScenes.Click("PausePlus");
		Assert.Equal("Sensitivity: 6", Find<UILabel>("PauseSensitivity").text);
		// The pause menu keeps the same scale as the main menu: label 6, stored 0.6.
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("Settings_Sensitivity"), 3);
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("Settings_InvertY"));
		Assert.True(GameManager.InvertJoystickAxis);
		Assert.True(Find<GUITexture>("PauseInvertYCheck").enabled);

		PlayerScenes.Click("Resume");
		float yaw = TP_Camera.Instance.Yaw;
		Input.SetAxis("Mouse X", 1f);
		Host.Step();
		// Mathf.Repeat folds the yaw change into 0..360, so a turn that crosses 0° still compares
		// as one step of MouseSensitivity times 0.6.
		Assert.Equal(TP_Camera.Instance.MouseSensitivity * 0.6f, Mathf.Repeat(TP_Camera.Instance.Yaw - yaw, 360f), 2);
	}

	// J4: the delete-stats dialog: cancel keeps the progress, confirm resets it, relocks the levels and Continue
	[Fact]
	public void DeletingTheStatsResetsProgressAfterConfirmOnly()
	{
		PlayerPrefs.SetInt("Player Score", 500);
		// Last unlocked 5 leaves the level 4 added below unlocked before the delete.
		PlayerPrefs.SetInt("Last Unlocked Level", 5);
		PlayerPrefs.SetInt("Last played level ID", 4);
		PlayerPrefs.SetInt("Tutorial done", 1);
		// The Pistol keys follow the WeaponData named Pistol that AddSettings gives the dialog.
		PlayerPrefs.SetInt("Pistol", 1);
		PlayerPrefs.SetInt("PistolKills", 30);
		PlayerPrefs.SetInt("PistolIsAvailable", 1);
		PlayerPrefs.SetInt("PistolAmmoTotal", 40);
		PlayerPrefs.SetInt("Pistol class unlocked", 1);
		PlayerPrefs.SetInt("Guard unlocked", 1);
		OpenSettings(() =>
		{
			MainMenu.Level(GameObject.Find("NewGame").GetComponent<MainMenu_NewGame>(), 4, "NextLevel", new Vector3(23f, 1f, -4f));
			MainMenu.Button("ContinueButton", Page("MainPage")).gameObject.AddComponent<MainMenu_Continue>();
		});
		MainMenu_SelectableLevel next = MainMenu_NewGame.Instance.Levels[1];
		Assert.False(next.Locked);
		Click("DeleteStatsButton");
		// The dialog replaces the settings panel; cancel brings the panel back, hides the dialog
		// and keeps every key.
		Assert.False(GameObject.Find("SettingsPanel"));
		Click("CancelDelete");
		Assert.Equal(500, PlayerPrefs.GetInt("Player Score"));
		Assert.True(GameObject.Find("SettingsPanel"));
		Assert.False(GameObject.Find("DeleteDialog"));

		Click("DeleteStatsButton");
		Click("ConfirmDelete");
		Assert.Equal(0, PlayerPrefs.GetInt("Player Score"));
		// Confirm deletes some keys and writes 0 to others. It resets the last unlocked level to
		// 2, relocks level 4 and turns off Continue's collider.
		Assert.Equal(2, PlayerPrefs.GetInt("Last Unlocked Level"));
		Assert.False(PlayerPrefs.HasKey("Tutorial done"));
		Assert.False(PlayerPrefs.HasKey("Pistol"));
		Assert.Equal(0, PlayerPrefs.GetInt("PistolKills"));
		Assert.Equal(0, PlayerPrefs.GetInt("PistolIsAvailable"));
		Assert.Equal(0, PlayerPrefs.GetInt("PistolAmmoTotal"));
		Assert.Equal(0, PlayerPrefs.GetInt("Pistol class unlocked"));
		Assert.False(PlayerPrefs.HasKey("Guard unlocked"));
		Assert.True(next.Locked);
		Assert.False(next.collider.enabled);
		Assert.False(MainMenu_Continue.Instance.collider.enabled);
		Assert.Contains("Player data deleted!", Host.Log);
	}

	[Fact]
	public void TheDeleteSaveButtonClearsEverything()
	{
		PlayerPrefs.SetFloat("Settings_AudioVolume", 0f);
		PlayerPrefs.SetInt("Player Score", 500);
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			ExampleLevel.Build();
			GameObject button = ExampleLevel.Make("DeleteSave", null, new Vector3(0.9f, 0.9f, 0f));
			// The button sits at viewport (0.9, 0.9) with a 64 px inset around it. The touch below
			// begins at that same screen point.
			button.AddComponent<GUITexture>().pixelInset = new Rect(-32f, -32f, 64f, 64f);
			button.AddComponent<DeleteSaveButton>();
		});
		Input.SetTouches(new Touch(0, new Vector2(0.9f * Screen.width, 0.9f * Screen.height), TouchPhase.Began));
		Host.Step();
		// Unlike the delete-stats dialog, this removes settings keys too.
		Assert.False(PlayerPrefs.HasKey("Settings_AudioVolume"));
		Assert.False(PlayerPrefs.HasKey("Player Score"));
		// The player's last unlocked level reads 1 after the delete.
		Assert.Equal(1, PlayerManager.Instance.lastUnlockedLevel);
		Assert.Contains("Player data deleted!", Host.Log);
	}
}

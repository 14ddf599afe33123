using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : MenuRig
{
	// J1: the menu starts at its State's point; New Game flies the camera to its point and shows its page there
	[Fact]
	public void NewGameFliesTheMenuCameraToItsPointAndShowsItsPage()
	{
		LoadMenu();
		MainMenu_Controller menu = MainMenu_Controller.Instance;
		Transform camera = MainMenu_Camera.Instance.transform;
		CameraPoint main = menu.CamPoints[0], newGame = menu.CamPoints[1];
		Assert.True(main.guiAnchor.activeSelf);
		Assert.False(newGame.guiAnchor.activeSelf);
		Assert.Contains(camera.GetComponents<iTween>(), t => t._name == "MainSway");

		Click("NewGameButton");
		Assert.False(main.guiAnchor.activeSelf);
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
		Assert.Contains("Failed to authenticate", Host.Log);

		Click("WebsiteButton");
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("ExternalEval"));
		Screen.fullScreen = false;
		Click("WebsiteButton");
		Assert.Contains("ExternalEval: window.open('https://example.com/','_blank')", Host.Log);

		Click("IntroClose");
		Assert.Equal(1, Application.loadedLevel);
	}

	// J2: a player past the tutorial picks the example level and presses Play; the level last played was another,
	// so its checkpoint is dropped
	[Fact]
	public void PickingTheExampleLevelAndPressingPlayLoadsIt()
	{
		PlayerPrefs.SetInt("Tutorial done", 1);
		PlayerPrefs.SetInt("Last played level ID", 5);
		PlayerPrefs.SetInt("Checkpoint ID", 2);
		LoadMenu();
		MainMenu_NewGame newGame = MainMenu_NewGame.Instance;
		Click("NewGameButton");
		Host.Run(1.5f);
		Assert.False(newGame.playButton.gameObject.activeSelf);

		ClickAt(GameObject.Find("ExampleLevelIcon").transform);
		Host.Run(1.5f);
		Assert.True(Vector3.Distance(MainMenu_Camera.Instance.transform.position, newGame.Levels[0].PreviewPoint.position) < 0.3f);
		Assert.True(newGame.playButton.gameObject.activeSelf);

		Click("PlayButton");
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
		Assert.Equal(2, Application.loadedLevel);

		PlayerPrefs.SetInt("Tutorial done", 1);
		PlayerPrefs.SetInt("Last played level ID", ExampleLevel.Index);
		PlayerPrefs.SetInt("Checkpoint ID", 2);
		PlayExampleLevelFromMenu();
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.Contains("active checkpoint ID: 2", Host.Log);
	}

	[Fact]
	public void LevelsAboveTheLastUnlockedShowLockedAndATapPreviewsAnUnlockedOne()
	{
		PlayerPrefs.SetInt("Last Unlocked Level", 3);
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
		Assert.Equal(levelSelect, MainMenu_Camera.Instance.transform.position);
		Assert.False(MainMenu_NewGame.Instance.playButton.gameObject.activeSelf);

		ClickAt(GameObject.Find("ExampleLevelIcon").transform, true);
		Host.Run(1.5f);
		Assert.True(MainMenu_NewGame.Instance.playButton.gameObject.activeSelf);
	}

	[Fact]
	public void ContinueFollowsTheSavedGame()
	{
		LoadMenu(() => MainMenu.Button("ContinueButton", Page("MainPage")).gameObject.AddComponent<MainMenu_Continue>());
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
		LoadLevel(1, "Loader", loader);
		Assert.Equal(ExampleLevel.Index, Application.loadedLevel);
		Assert.True(Helper_AssetBundleUnloader.GetBundleAlreadyLoaded(url));

		// a new session (no download cache) with the bundle still held: no download, so the file isn't needed
		Host.Reset();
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
		File.Delete(good);
		Assert.Equal(1, downloader.CurrentLevelNum);
		Assert.Single(Host.Log, l => l.StartsWith("Error: Couldn't open file"));
	}
}

// The main menu scene (scene 0): what the Unity editor's scene file would hold, built from the game's real
// components with the inspector values they need. The menu camera flies between the menu's CameraPoints on
// its iTweenEvents; the New Game page offers the example level, which the camera previews before Play loads
// it. The tests load the same scene.
using UnityEngine;

public static class MainMenu
{
	public const int Index = 0;
	public const string Name = "MainMenu";

	public static void Register()
	{
		Host.RegisterScene(Index, Name, Build);
	}

	public static void Build()
	{
		Menu();
	}

	// the menu: the main page (New Game button) and the New Game page (the example level, Play, Back, and the
	// button back to the main page)
	public static MainMenu_Controller Menu()
	{
		ExampleLevel.Make("Managers", null, Vector3.zero).AddComponent<PlayerManager>();

		GameObject cameraObject = ExampleLevel.Make("MenuCamera", null, new Vector3(0f, 2f, -10f));
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<AudioListener>();
		cameraObject.AddComponent<MainMenu_Camera>();

		MainMenu_Controller controller = ExampleLevel.Make("MenuController", null, Vector3.zero).AddComponent<MainMenu_Controller>();
		controller.State = MainMenu_Controller.MenuState.Main;
		controller.FadePlane = ExampleLevel.Visual("FadePlane", cameraObject.transform, cameraObject.transform.position + Vector3.forward * 0.5f);
		controller.CamPoints = new CameraPoint[0];

		Transform ui = ExampleLevel.Make("UI Root", null, Vector3.zero).transform;
		ui.gameObject.AddComponent<UIRoot>();
		GameObject mainPage = ExampleLevel.Make("MainPage", ui, Vector3.zero);
		GameObject newGamePage = ExampleLevel.Make("NewGamePage", ui, Vector3.zero);

		// the main page, where the camera starts; its FX sways the camera while the page shows
		CameraPoint main = Point(controller, MainMenu_Controller.MenuState.Main, "BackToMenuButton", newGamePage.transform, mainPage,
			cameraObject.transform.position, Vector3.zero);
		iTweenEvent sway = cameraObject.AddComponent<iTweenEvent>();
		sway.tweenName = "MainSway";
		sway.playAutomatically = false;
		sway.type = iTweenEvent.TweenType.MoveAdd;
		sway.Values["amount"] = new Vector3(0f, 0.2f, 0f);
		sway.Values["time"] = 2f;
		sway.Values["easetype"] = "easeInOutSine";
		sway.Values["looptype"] = "pingPong";
		main.TweenFXNames = new string[] { sway.tweenName };

		// the New Game page: level select
		Point(controller, MainMenu_Controller.MenuState.NewGame, "NewGameButton", mainPage.transform, newGamePage,
			new Vector3(20f, 2f, -10f), new Vector3(10f, 0f, 0f));
		MainMenu_NewGame newGame = ExampleLevel.Make("NewGame", null, Vector3.zero).AddComponent<MainMenu_NewGame>();
		newGame.MouseEnabled = true;
		newGame.backgroundSprite = ExampleLevel.Child<UISprite>("Background", newGamePage.transform);
		newGame.selectLevelSprite = ExampleLevel.Child<UISprite>("SelectLevel", newGamePage.transform);
		newGame.playButton = Button("PlayButton", newGamePage.transform);
		newGame.backButton = Button("BackButton", newGamePage.transform);
		newGame.backToPlayButton = main.gameObject;

		newGame.Levels = new MainMenu_SelectableLevel[0];
		Level(newGame, ExampleLevel.Index, "ExampleLevel", new Vector3(20f, 1f, -4f));
		return controller;
	}

	// a level of the level select: its icon (with collider and lock) at position, previewed from 2 m before it
	public static MainMenu_SelectableLevel Level(MainMenu_NewGame newGame, int levelID, string name, Vector3 position)
	{
		MainMenu_SelectableLevel level = ExampleLevel.Visual(name + "Icon", null, position).gameObject.AddComponent<MainMenu_SelectableLevel>();
		level.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.2f);
		level.LevelID = levelID;
		level.PreviewPoint = ExampleLevel.Make(name + "Preview", level.transform, position + new Vector3(0f, 0.5f, -2f)).transform;
		level.LockedMaterial = new Material(Shader.Find("Diffuse"));
		level.ContinueMaterial = new Material(Shader.Find("Diffuse"));
		level.Lock = ExampleLevel.Visual(name + "Lock", level.transform, position).gameObject;
		level.Lock.SetActive(false);
		MainMenu_SelectableLevel[] levels = new MainMenu_SelectableLevel[newGame.Levels.Length + 1];
		newGame.Levels.CopyTo(levels, 0);
		levels[levels.Length - 1] = level;
		newGame.Levels = levels;
		return level;
	}

	// a menu button (with its collider, as NGUI needs) under parent
	public static UIButton Button(string name, Transform parent)
	{
		UIButton button = ExampleLevel.Child<UIButton>(name, parent);
		button.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	// a CameraPoint button under buttonParent, sending the menu camera to target (turned to rotation) with the
	// Move<state>/Rotate<state> iTweenEvents of the camera, and showing guiAnchor there; added to the controller
	public static CameraPoint Point(MainMenu_Controller controller, MainMenu_Controller.MenuState state, string buttonName,
		Transform buttonParent, GameObject guiAnchor, Vector3 target, Vector3 rotation)
	{
		CameraPoint point = Button(buttonName, buttonParent).gameObject.AddComponent<CameraPoint>();
		point.State = state;
		point.guiAnchor = guiAnchor;
		point.TargetPoint = ExampleLevel.Make(state + "Point", null, target).transform;
		point.TargetPoint.rotation = Quaternion.Euler(rotation);
		point.MoveTweenName = "Move" + state;
		point.RotateTweenName = "Rotate" + state;

		GameObject cameraObject = GameObject.Find("MenuCamera");
		iTweenEvent move = cameraObject.AddComponent<iTweenEvent>();
		move.tweenName = point.MoveTweenName;
		move.playAutomatically = false;
		move.type = iTweenEvent.TweenType.MoveTo;
		move.Values["position"] = target;
		move.Values["time"] = 1f;
		iTweenEvent rotate = cameraObject.AddComponent<iTweenEvent>();
		rotate.tweenName = point.RotateTweenName;
		rotate.playAutomatically = false;
		rotate.type = iTweenEvent.TweenType.RotateTo;
		rotate.Values["rotation"] = rotation;
		rotate.Values["time"] = 1f;

		CameraPoint[] points = new CameraPoint[controller.CamPoints.Length + 1];
		controller.CamPoints.CopyTo(points, 0);
		points[points.Length - 1] = point;
		controller.CamPoints = points;
		return point;
	}
}

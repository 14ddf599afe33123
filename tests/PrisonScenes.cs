// The tutorial and prison levels as the tests load them: the common level rig plus each level's scripted objects,
// laid out along +z in front of the player's spawn, with the inspector values their scripts read.
using System.Collections.Generic;
using UnityEngine;

public static class PrisonScenes
{
	/// <summary>
	/// Scene indices the tests load; each level's Continue button is pointed at the next one, so
	/// Prison3 + 1 is the scene after the last prison level.
	/// </summary>
	public const int Tutorial = 2, Prison1 = 3, Prison2 = 4, Prison3 = 5;

	// the rig, its stats screen leading to `next` and a progress bar
	static LevelManager Level(int next, params string[] objectives)
	{
		// The rig must already hold a Continue object with a ChangeLevelTouch, since
		// GameObject.Find returns null for a missing name and the next call would throw.
		LevelManager level = ExampleLevel.Rig(objectives);
		GameObject.Find("Continue").GetComponent<ChangeLevelTouch>().LevelToLoad = next;
		// Label and slider hang under the anchor, so hiding the anchor hides both; the elevator
		// tests read the anchor's activeSelf and the slider's sliderValue through
		// GUI_ProgresBar.Instance.
		GUI_ProgresBar bar = ExampleLevel.Make("ProgressBar", null, Vector3.zero).AddComponent<GUI_ProgresBar>();
		bar.guiAnchor = ExampleLevel.Make("ProgressAnchor", bar.transform, Vector3.zero);
		bar.fons = ExampleLevel.Child<UILabel>("ProgressText", bar.guiAnchor.transform);
		bar.progress = ExampleLevel.Child<UISlider>("ProgressSlider", bar.guiAnchor.transform);
		return level;
	}

	// a trigger zone on Ignore Raycast, so the camera's look rays pass through it
	static GameObject Zone(string name, Vector3 position, Vector3 size)
	{
		GameObject go = ExampleLevel.Make(name, null, position);
		go.layer = 2;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// Size is in local units around the position: a zone at z 6 with size (6, 3, 1) spans z
		// 5.5 to 6.5 and x -3 to 3.
		box.size = size;
		return go;
	}

	static Transform Solid(string name, Vector3 position)
	{
		Transform t = ExampleLevel.Visual(name, null, position);
		// Unlike Zone's collider this one is solid, and the object's layer is left as Visual set
		// it.
		t.gameObject.AddComponent<BoxCollider>();
		return t;
	}

	static Camera Cam(string name, Vector3 position)
	{
		return ExampleLevel.Make(name, null, position).AddComponent<Camera>();
	}

	static void Tween(GameObject go, string name, iTweenEvent.TweenType type, string key, Vector3 value)
	{
		iTweenEvent ev = go.AddComponent<iTweenEvent>();
		ev.tweenName = name;
		ev.type = type;
		// Left off so the tween waits to be played by its tweenName; BuildPrison2 turns it back on
		// for the valve.
		ev.playAutomatically = false;
		// The key matches the type, "position" for MoveTo and "rotation" for RotateTo, and every
		// tween built here lasts one second.
		ev.Values[key] = value;
		ev.Values["time"] = 1f;
	}

	static Transform Point(string name, Vector3 position)
	{
		return ExampleLevel.Make(name, null, position).transform;
	}

	static Transform Fade(string name)
	{
		return ExampleLevel.Visual(name, null, Vector3.zero);
	}

	// the elevator of the prison block: its call button ahead of the zone at z, the doors beyond it
	static ElevatorActivator Elevator(float z, float arrival)
	{
		// Everything is placed from z: with z 10, as in Prison 1, the call zone spans z 8 to 12,
		// the button stands at 14, the doors at 18 open 1 unit sideways, and the sector zone is
		// centred on 20.
		ElevatorActivator elevator = Zone("ElevatorCall", new Vector3(0f, 1f, z), new Vector3(4f, 3f, 4f)).AddComponent<ElevatorActivator>();
		elevator.Target = Solid("CallButton", new Vector3(0.5f, 1f, z + 4f));
		// A child of the button at its position; the death test expects its rotation back to
		// identity after a death interrupts a call.
		elevator.Handle = ExampleLevel.Visual("Handle", elevator.Target, elevator.Target.position).gameObject;
		elevator.Door1 = Solid("ElevatorDoor1", new Vector3(-0.5f, 1f, z + 8f)).gameObject;
		elevator.Door2 = Solid("ElevatorDoor2", new Vector3(0.5f, 1f, z + 8f)).gameObject;
		elevator.Door1Target = Point("Door1Open", new Vector3(-1.5f, 1f, z + 8f));
		elevator.Door2Target = Point("Door2Open", new Vector3(1.5f, 1f, z + 8f));
		// The prison door at x 3 opens by rising 2 units to y 3.
		elevator.PrisonDoor = Solid("PrisonDoor", new Vector3(3f, 1f, z));
		elevator.PrisonDoorTarget = Point("PrisonDoorOpen", new Vector3(3f, 3f, z));
		elevator.CustsceneCamera = Cam("ElevatorCamera", new Vector3(0f, 3f, z));
		elevator.SectorTrigger = Zone("ElevatorSector", new Vector3(0f, 1f, z + 10f), new Vector3(4f, 3f, 4f));
		elevator.fonsText = "Elevator";
		// Prison 1 passes 10: its test expects the slider between 0.8 and 0.99 half a second after
		// the call and the objective advanced 10 seconds later.
		elevator.ArrivalTimer = arrival;
		// The Prison 1 tests wait these 2 seconds after arrival, then expect both doors and the
		// prison door at their targets.
		elevator.DoorTimer = 2f;
		elevator.gameObject.AddComponent<AudioSource>();
		return elevator;
	}

	// Tutorial: a help screen at z 6, the shop button on the HUD with its tutorial, the end at z 20
	public static void BuildTutorial()
	{
		Level(Prison1, "Read the help", "Reach the elevator");
		GameObject screen = ExampleLevel.Make("HelpScreen", null, Vector3.zero);
		screen.AddComponent<BoxCollider>();
		// A collider and a UIButton make the screen clickable; the tests' Tap sends OnClick only
		// while that collider is enabled.
		screen.AddComponent<UIButton>();
		Tutorial_CloseScreen close = screen.AddComponent<Tutorial_CloseScreen>();
		close.tapToCloseLabel = ExampleLevel.Child<UILabel>("TapToClose", screen.transform);
		Tutorial_HelpScreenTrigger help = Zone("HelpTrigger", new Vector3(0f, 1f, 6f), new Vector3(6f, 3f, 1f)).AddComponent<Tutorial_HelpScreenTrigger>();
		help.HelpScreen = screen;
		// The two scripts hold each other: the trigger has the screen it shows, the close script
		// has the trigger.
		close.HelpTrigger = help;

		GameObject shopButton = ExampleLevel.Make("ShopButton", GameObject.Find("HUD").transform, Vector3.zero);
		shopButton.AddComponent<WeaponShopButton>();
		Transform shop = GameObject.Find("WeaponShop").transform;
		// A preview point 3 units toward -z from the shop, added to the selection script's
		// ClassPreviewPositions.
		shop.GetComponent<WeaponShopSelection>().ClassPreviewPositions.Add(Point("PistolClass", shop.position + new Vector3(0f, 0f, -3f)));
		// A child of the shop with its own collider and UIButton, so a Tap on it dismisses the
		// instruction; until then the shop test expects the pistol's collider and the exit button
		// off.
		GameObject guide = ExampleLevel.Make("ShopTutorial", shop, shop.position);
		guide.AddComponent<BoxCollider>();
		guide.AddComponent<UIButton>();
		Tutorial_ShopButton shopTutorial = guide.AddComponent<Tutorial_ShopButton>();
		shopTutorial.InstructionBG = ExampleLevel.Child<UISprite>("InstructionBG", guide.transform);
		shopTutorial.InstructionText = ExampleLevel.Child<UILabel>("InstructionText", guide.transform);
		// The collider lets the shop test's click select the pistol once the instruction is gone.
		GameObject.Find("PistolItem").AddComponent<BoxCollider>();
		GameObject.Find("PistolItem").GetComponent<ShopItem>().PreviewPosition = Point("PistolPreview", shop.position + new Vector3(0f, 0f, -1.5f));

		// Built at z 30, beyond the end zone at z 20, and handed to the end cutscene; the tutorial
		// test stops at the end zone before the call zone at z 28 to 32.
		ElevatorActivator elevator = Elevator(30f, 10f);
		Tutorial_EndCutscene end = Zone("TutorialEnd", new Vector3(0f, 1f, 20f), new Vector3(6f, 3f, 1f)).AddComponent<Tutorial_EndCutscene>();
		end.CutsceneCamera = Cam("EndCamera", new Vector3(0f, 3f, 26f));
		end.CutsceneFadePlane = Fade("EndFade");
		end.ElevatorScript = elevator;
		// Prison1 - 1 is 2; the tutorial test expects scene 3 loaded and unlocked once the end
		// cutscene has run.
		end.prison1LevelID = Prison1 - 1;
	}

	// Prison 1: the cell scene at the spawn, the elevator call at z 10, the end inside the elevator at z 19
	public static void BuildPrison1()
	{
		Level(Prison2, "Call the elevator", "Get into the elevator");
		GameObject player = GameObject.Find("Player");
		player.AddComponent<HeadLookController>();

		Prison1StartCutscene cutscene = ExampleLevel.Make("StartCutscene", null, Vector3.zero).AddComponent<Prison1StartCutscene>();
		// Camera 1 slides from z -5 to 0 at x 5 and turns to yaw -90; camera 2 mirrors it from x
		// -5, turning to yaw 90.
		cutscene.Cam1 = Cam("CutsceneCam1", new Vector3(5f, 3f, -5f));
		Tween(cutscene.Cam1.gameObject, "camera1move", iTweenEvent.TweenType.MoveTo, "position", new Vector3(5f, 3f, 0f));
		Tween(cutscene.Cam1.gameObject, "camera1rotate", iTweenEvent.TweenType.RotateTo, "rotation", new Vector3(0f, -90f, 0f));
		cutscene.Cam2 = Cam("CutsceneCam2", new Vector3(-5f, 3f, -5f));
		Tween(cutscene.Cam2.gameObject, "camera2move", iTweenEvent.TweenType.MoveTo, "position", new Vector3(-5f, 3f, 0f));
		Tween(cutscene.Cam2.gameObject, "camera2rotate", iTweenEvent.TweenType.RotateTo, "rotation", new Vector3(0f, 90f, 0f));
		cutscene.Cam3 = Cam("CutsceneCam3", new Vector3(0f, 2f, -4f));
		cutscene.EffectPlane = Fade("CutsceneFade");
		cutscene.PistolModel = ExampleLevel.Visual("DroppedPistol", null, new Vector3(1f, 0.1f, 1f)).gameObject;
		// Taken from the player's children, so the rig must give the player a Pistol; the test
		// expects its total rounds below 24 after the cutscene.
		cutscene.weaponScript = player.GetComponentInChildren<Pistol>();
		cutscene.PatrolNodes = new List<Transform> { Point("PatrolA", new Vector3(-4f, 0f, 4f)), Point("PatrolB", new Vector3(4f, 0f, 4f)) };

		GameObject guard = ExampleLevel.Make("CellGuard", null, new Vector3(-4f, 0f, 4f));
		guard.tag = "Enemy";
		guard.AddComponent<NavMeshAgent>();
		guard.AddComponent<AI_Steering>();
		Prison1_AI_Controller_Guard patrol = guard.AddComponent<Prison1_AI_Controller_Guard>();
		// ToArray copies the list, so the guard's array and the cutscene's list are separate
		// collections of the same two transforms.
		patrol.patrolNodes = cutscene.PatrolNodes.ToArray();
		patrol.CanRespawn = false;
		cutscene.Guard = guard;

		// the barrel by the cell door: its explosion blows the door off its hinges
		Rigidbody cellDoor = Solid("CellDoor", new Vector3(2f, 1f, 2f)).gameObject.AddComponent<Rigidbody>();
		// Kinematic until the barrel frees it; the tests expect isKinematic false once the
		// cutscene is over.
		cellDoor.isKinematic = true;
		DisableKinematicMessage blow = cellDoor.gameObject.AddComponent<DisableKinematicMessage>();
		BarrelWithMessage barrel = EnemyScenes.Destructible<BarrelWithMessage>("Barrel", null, new Vector3(2f, 0f, 1f),
			Host.MakePrefab(ExampleLevel.Make("BarrelExplosion", null, Vector3.zero)).transform);
		blow.callerTransform = barrel.transform;
		barrel.Target = cellDoor.transform;
		barrel.Message = "DisableKinematic";
		barrel.MaxHealth = 90;
		cutscene.Barrel = barrel;

		ElevatorActivator elevator = Elevator(10f, 10f);
		// The end zone at z 19 lies between the doors at 18 and the sector zone at 20.
		Prison1EndCutscene end = Zone("Prison1End", new Vector3(0f, 1f, 19f), new Vector3(4f, 3f, 1f)).AddComponent<Prison1EndCutscene>();
		end.CutsceneCamera = Cam("EndCamera", new Vector3(0f, 3f, 24f));
		end.CutsceneFadePlane = Fade("EndFade");
		end.ElevatorScript = elevator;
	}

	// Prison 2: the elevator doors at z 3, the kitchen fire's valve ahead of its zone at z 12, a checkpoint
	// beyond the kitchen at z 20, the end at z 30
	public static void BuildPrison2()
	{
		Level(Prison3, "Put out the fire", "Find the exit");
		Prison2StartCutscene start = ExampleLevel.Make("StartCutscene", null, Vector3.zero).AddComponent<Prison2StartCutscene>();
		start.CutsceneCamera = Cam("StartCamera", new Vector3(0f, 2f, -4f));
		start.FadeEffectPlane = Fade("StartFade");
		// Closed doors at z 3, each opening 1 unit sideways; the test expects door 1 at its target
		// 7 seconds after a fresh start.
		start.Door1 = Solid("ElevatorDoor1", new Vector3(-0.5f, 1f, 3f)).gameObject;
		start.Door2 = Solid("ElevatorDoor2", new Vector3(0.5f, 1f, 3f)).gameObject;
		start.Door1Target = Point("Door1Open", new Vector3(-1.5f, 1f, 3f));
		start.Door2Target = Point("Door2Open", new Vector3(1.5f, 1f, 3f));
		start.gameObject.AddComponent<AudioSource>();

		DisableKitchenFire fire = Zone("KitchenFire", new Vector3(0f, 1f, 12f), new Vector3(4f, 3f, 4f)).AddComponent<DisableKitchenFire>();
		fire.Target = Solid("Valve", new Vector3(0.5f, 1f, 16f));
		Tween(fire.Target.gameObject, "turn", iTweenEvent.TweenType.RotateTo, "rotation", new Vector3(0f, 0f, 90f));
		// GetComponent returns the one iTweenEvent that Tween just added; the test expects the
		// valve at (0, 0, 90) after the kitchen cutscene.
		fire.Target.GetComponent<iTweenEvent>().playAutomatically = true;
		fire.ParticleRoot = ExampleLevel.Make("FireParticles", null, new Vector3(3f, 0f, 16f));
		// All three emitters hang under one root, which the tests expect inactive once the fire is
		// out.
		fire.Fire = ExampleLevel.Emitter("Fire", fire.ParticleRoot.transform);
		fire.Water = ExampleLevel.Emitter("Water", fire.ParticleRoot.transform);
		fire.Smoke = ExampleLevel.Emitter("Smoke", fire.ParticleRoot.transform);
		fire.flickerLight = ExampleLevel.Make("FireLight", null, new Vector3(3f, 2f, 16f)).AddComponent<Level_LightFlicker>();
		fire.flickerLight.light = fire.flickerLight.gameObject.AddComponent<Light>();
		fire.SectorToActivate = ExampleLevel.Make("KitchenSector", null, new Vector3(0f, 0f, 22f));
		fire.SectorToDeactivate = ExampleLevel.Make("FireSector", null, new Vector3(0f, 0f, 16f));
		fire.OutlineMaterial = new Material(Shader.Find("Outline"));
		fire.CutsceneCamera = Cam("KitchenCamera", new Vector3(3f, 3f, 12f));
		fire.KitchenCutsceneFadePlane = Fade("KitchenFade");

		// Checkpoint and spawn point share z 20, and the restore test expects the player at
		// exactly z 20.
		CheckpointTrigger checkpoint = Zone("KitchenCheckpoint", new Vector3(0f, 1f, 20f), new Vector3(4f, 3f, 1f)).AddComponent<CheckpointTrigger>();
		checkpoint.PlayerSpawnpoint = Point("KitchenSpawn", new Vector3(0f, 1f, 20f));

		Prison2EndCutscene end = Zone("Prison2End", new Vector3(0f, 1f, 30f), new Vector3(4f, 3f, 1f)).AddComponent<Prison2EndCutscene>();
		end.CutsceneCamera = Cam("EndCamera", new Vector3(0f, 3f, 36f));
		end.FadeEffectPlane = Fade("EndFade");
		end.MoveTarget = Point("Exit", new Vector3(0f, 1f, 34f));
	}

	// Prison 3: the elevator zone at z 6 (button ahead at z 12), the generators' zones to the sides at z 6,
	// the Winner corner behind the spawn
	public static void BuildPrison3()
	{
		// Four objectives, which the Prison 3 tests count through IDs 0 to 3.
		Level(Prison3 + 1, "Use the elevator", "Activate the generators", "Ride the elevator up", "Escape");
		Prison3ElevatorCutscene cutscene = ExampleLevel.Make("ElevatorCutscene", null, Vector3.zero).AddComponent<Prison3ElevatorCutscene>();
		cutscene.Cam1 = Cam("ElevatorCam1", new Vector3(0f, 4f, 0f));
		Tween(cutscene.Cam1.gameObject, "camMove", iTweenEvent.TweenType.MoveTo, "position", new Vector3(0f, 4f, 8f));
		Tween(cutscene.Cam1.gameObject, "camRotate", iTweenEvent.TweenType.RotateTo, "rotation", new Vector3(30f, 0f, 0f));
		cutscene.Cam2 = Cam("ElevatorCam2", new Vector3(10f, 3f, 6f));
		cutscene.Cam2FadePlane = Fade("ElevatorCam2Fade");
		// The door at x 10 rises 2 units under its "openRestes" tween; the test expects it at (10,
		// 3, 6) after the elevator cutscene.
		GameObject rests = Solid("GeneratorRoomDoor", new Vector3(10f, 1f, 6f)).gameObject;
		Tween(rests, "openRestes", iTweenEvent.TweenType.MoveTo, "position", new Vector3(10f, 3f, 6f));
		cutscene.Doors = new GameObject[] { rests };

		List<ElevatorGeneratorTrigger> generators = new List<ElevatorGeneratorTrigger>();
		for (int i = 0; i < 2; i++)
		{
			// Both sit level with the elevator zone at z 6, so from it the tests walk -20 and then
			// 40 along Horizontal to reach them in turn.
			float x = i == 0 ? -20f : 20f;
			ElevatorGeneratorTrigger generator = Zone("Generator" + i, new Vector3(x, 1f, 6f), new Vector3(4f, 3f, 4f)).AddComponent<ElevatorGeneratorTrigger>();
			generator.GeneratorTransform = Solid("GeneratorBody" + i, new Vector3(x + 0.5f, 1f, 12f));
			generator.Handle = ExampleLevel.Make("GeneratorHandle" + i, generator.GeneratorTransform, generator.GeneratorTransform.position);
			Tween(generator.Handle, "turn off", iTweenEvent.TweenType.RotateTo, "rotation", new Vector3(90f, 0f, 0f));
			// The tests read this renderer's enabled flag: on for a generator still to pull, off
			// once it is pulled.
			generator.ObjectiveRing = ExampleLevel.Visual("GeneratorRing" + i, generator.transform, generator.transform.position).renderer;
			generator.ObjectiveMaterial = new Material(Shader.Find("Outline"));
			generators.Add(generator);
		}

		ElevatorTrigger elevator = Zone("Elevator", new Vector3(0f, 1f, 6f), new Vector3(4f, 3f, 4f)).AddComponent<ElevatorTrigger>();
		foreach (ElevatorGeneratorTrigger generator in generators)
			generator.ElevatorTriggerTransform = elevator.transform;
		elevator.Generators = generators;
		elevator.ElevatorButtonTransform = Solid("ElevatorButton", new Vector3(0.5f, 1f, 12f));
		elevator.ElevatorPlatform = Solid("ElevatorPlatform", new Vector3(0f, 0f, 6f)).gameObject;
		elevator.ElevatorTarget = Point("ElevatorTop", new Vector3(0f, 20f, 6f));
		elevator.CutsceneCamera = Cam("RideCamera", new Vector3(4f, 3f, 2f));
		elevator.CutsceneFadePlane = Fade("RideFade");
		elevator.ActivatedCutsceneCamera = Cam("ActivatedCamera", new Vector3(-4f, 3f, 2f));
		elevator.ActivatedFadePlane = Fade("ActivatedFade");
		elevator.LampMaterial = new Material(Shader.Find("Diffuse"));
		elevator.LampOnColor = new Color(0f, 1f, 0f);
		elevator.LampOffColor = new Color(1f, 0f, 0f);
		elevator.Particles = new ParticleEmitter[] { ExampleLevel.Emitter("Sparks", elevator.transform) };
		elevator.SparkAudio = elevator.gameObject.AddComponent<AudioSource>();

		// Spans z -11.5 to -8.5, behind the spawn.
		Zone("WinnerCorner", new Vector3(0f, 1f, -10f), new Vector3(3f, 3f, 3f)).AddComponent<Prison3URWinner>();
	}
}

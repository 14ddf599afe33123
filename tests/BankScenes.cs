// The bank levels' scenes, built as the editor's scene files would hold them: the common level rig plus each
// level's objects with the inspector values their scripts read. Only the tests load them.
using System.Collections.Generic;
using UnityEngine;

public static class BankScenes
{
	/// <summary>
	/// Level index under which BankTests loads Bank1 with LoadLevel and reloads Bank2 with
	/// Application.LoadLevel, paired with the builder method that fills the scene.
	/// </summary>
	public const int Bank1Index = 14;
	public const int Bank2Index = 15;

	// a trigger zone on Ignore Raycast (rays pass through it, as the scene's trigger volumes)
	public static T Zone<T>(string name, Vector3 position, Vector3 size) where T : Component
	{
		// The trigger box is added before T, so T goes onto an object that already has its trigger
		// collider; the zone's GameObject is reached through the returned component's .gameObject.
		GameObject zone = ExampleLevel.Make(name, null, position);
		zone.layer = 2;
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return zone.AddComponent<T>();
	}

	// a named iTweenEvent moving the object to `to` in `time` seconds, played by the scripts
	public static void Tween(GameObject go, string name, Vector3 to, float time)
	{
		// Each call adds a separate iTweenEvent, so one object can carry several (a door's "open"
		// and "close"); iTweenEvent.GetEvent picks one by tweenName and throws when the name is
		// missing.
		iTweenEvent ev = go.AddComponent<iTweenEvent>();
		// Off, so iTweenEvent.Start does not play it at once; a tweenName that is not empty also
		// makes Play stop a running tween of the same name before restarting.
		ev.playAutomatically = false;
		ev.tweenName = name;
		ev.type = iTweenEvent.TweenType.MoveTo;
		// These entries are copied into the Hashtable that Play hands to iTween.MoveTo, along with
		// "name".
		ev.Values["position"] = to;
		ev.Values["time"] = time;
	}

	public static Camera CutsceneCamera(string name, Vector3 position)
	{
		return ExampleLevel.Make(name, null, position).AddComponent<Camera>();
	}

	public static GameObject Door(string name, Vector3 position)
	{
		GameObject door = ExampleLevel.Visual(name, null, position).gameObject;
		// "open" lifts the door 3 m over 1 s and "close" brings it back. For example, a door at y
		// = 1 opens to y = 4, so Bank1PlayedToTheStatsScreen expects y > 3 one second after the
		// flamer dies.
		Tween(door, "open", position + Vector3.up * 3f, 1f);
		Tween(door, "close", position, 1f);
		return door;
	}

	// a box the camera's ray hits (computer screen, lever, turret generator)
	public static Transform Solid(string name, Vector3 position, Vector3 size)
	{
		Transform t = ExampleLevel.Visual(name, null, position);
		// Unlike Zone, this collider is solid and stays on the object's own layer.
		t.gameObject.AddComponent<BoxCollider>().size = size;
		return t;
	}

	// the sector the level starts in: the keycard SWAT (a guard from the enemy pool) spawns at the spawner and
	// walks on 2 m
	public static AI_Controller_Guard KeycardSwat(LevelManager level, Vector3 spawnerPosition)
	{
		AI_Pool pool = ExampleLevel.Make("AI_Pool", null, Vector3.zero).AddComponent<AI_Pool>();
		// All four enemy lists are one shared empty array, so the pool holds no entities of its
		// own; the only enemy is the guard registered below.
		pool.UnlockEnemy = AI_Pool.LevelUnlockEnemy.Guard;
		pool.GuardList = pool.OfficerList = pool.SwatList = pool.SwatShieldList = new AI_PoolEntity[0];

		// The guard starts at z = 30, north of where Bank1 is played.
		AI_Controller_Guard swat = ExampleLevel.Guard(new Vector3(0f, 0f, 30f));
		swat.name = "KeycardSwat";
		swat.CanRespawn = true;
		swat.gameObject.AddComponent<AI_PoolEntity>().Type = EnemyType.Guard;
		level.ActiveEnemyList.Add(swat);

		// Centred at z = -20 and 40 m deep, the sector spans x and z from -40 to 0, which takes in
		// Bank1's spawn at z = -10.
		SectorController sector = Zone<SectorController>("Sector", new Vector3(0f, 1f, -20f), new Vector3(40f, 4f, 40f));
		sector.SectorEnemyList = new List<AI_PoolEntity> { swat.GetComponent<AI_PoolEntity>() };
		sector.EnemySpawnPointList = new List<AI_Spawner>();
		sector.MinEnemyCount = 1;
		GameObject spawner = ExampleLevel.Make("Spawner", null, spawnerPosition);
		// Facing yaw 180 (towards -z), the MoveTarget child sits 2 m further south. For example, a
		// spawner at (0, 0, -14) gets its MoveTarget at (0, 0, -16).
		spawner.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		ExampleLevel.Make("MoveTarget", spawner.transform, spawnerPosition + new Vector3(0f, 0f, -2f));
		sector.EnemySpawnPointList.Add(spawner.AddComponent<AI_Spawner>());
		return swat;
	}

	// moves the rig's spawn (player and checkpoint) to `position`, facing `yaw`
	public static void Spawn(Vector3 position, float yaw)
	{
		// The result of Find is used without a check, so this must run after ExampleLevel.Rig has
		// made "Player" and "Checkpoint", as both level builders do.
		foreach (string name in new[] { "Player", "Checkpoint" })
		{
			Transform t = GameObject.Find(name).transform;
			t.position = position;
			t.rotation = Quaternion.Euler(0f, yaw, 0f);
		}
	}

	// Bank 1, played southwards (-z) from z = -10 (an inactive enemy's collider has empty bounds at the origin, which
	// LevelManager.CheckCameraPoints tests, so the origin stays out of sight): the keycard SWAT's sector, two keycards,
	// the start elevator (z = -34) bringing the flamer SWAT, who leaves the elevator by the exit trigger (z = -44)
	public static void Bank1()
	{
		// The first text ends in a space because the count is appended to it: the tests read "Find
		// the keycards 1/2" after one card.
		LevelManager level = ExampleLevel.Rig("Find the keycards ", "Take the elevator", "Kill the SWAT", "Escape");
		Spawn(new Vector3(0f, 1f, -10f), 180f);
		// The spawner stands 4 m south of the player's spawn at z = -10.
		AI_Controller_Guard keySwat = KeycardSwat(level, new Vector3(0f, 0f, -14f));

		Bank1SwatKeycode keycode = ExampleLevel.Make("Bank1SwatKeycode", null, Vector3.zero).AddComponent<Bank1SwatKeycode>();
		keycode.Swat = keySwat.gameObject;
		keycode.objective = level.Objectives[0];
		keycode.Keycodes = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// The cards start inactive and 30 m below ground. BankTests expects Keycard0 to be
			// findable after the first kill and Keycard1 after the second.
			keycode.Keycodes[i] = Zone<Bank1KeycodeTrigger>("Keycard" + i, new Vector3(0f, -30f, 0f), new Vector3(1f, 2f, 1f)).gameObject;
			keycode.Keycodes[i].SetActive(false);
		}

		// The same two lasers and kill zone go to both elevator triggers, so either one can act on
		// them. The test expects all three gone once the flamer is dead.
		GameObject[] lasers = { ExampleLevel.Visual("Laser0", null, new Vector3(-6f, 1f, -38f)).gameObject,
			ExampleLevel.Visual("Laser1", null, new Vector3(6f, 1f, -38f)).gameObject };
		KillPlayerTrigger death = Zone<KillPlayerTrigger>("LaserKillZone", new Vector3(8f, 1f, -38f), new Vector3(2f, 2f, 2f));

		// The flamer SWAT starts at z = -47, beyond the door at z = -46.
		Bank1SwatController flamer = FlamerSwat(new Vector3(0f, 0f, -47f));

		// This zone spans z -35 to -33 and x -3 to 3; walking south from z = -10 reaches it.
		Bank1StartElevatorTrigger start = Zone<Bank1StartElevatorTrigger>("StartElevator", new Vector3(0f, 1f, -34f), new Vector3(6f, 4f, 2f));
		start.gameObject.AddComponent<AudioSource>();
		start.Door = Door("ElevatorDoor", new Vector3(0f, 1f, -46f));
		start.CutsceneCamera = CutsceneCamera("ElevatorCamera", new Vector3(6f, 3f, -36f));
		// Over 3 s the cutscene camera moves 4 m south, from z = -36 to z = -40.
		Tween(start.CutsceneCamera.gameObject, "move", new Vector3(6f, 3f, -40f), 3f);
		start.CutsceneFadePlane = ExampleLevel.Visual("ElevatorFade", start.CutsceneCamera.transform, start.CutsceneCamera.transform.position);
		start.SwatFlamer = flamer.gameObject;
		// Walking from z = -47 to z = -42, the SWAT crosses the exit zone, which spans z -45 to
		// -43.
		start.SwatTargetPoint = ExampleLevel.Make("SwatTarget", null, new Vector3(0f, 0f, -42f)).transform;
		start.Lasers = lasers;
		start.DeathTrigger = death;
		start.ElevatorArrivedSound = new AudioClip("ElevatorArrived", 1f);

		Bank1EndElevatorTrigger end = Zone<Bank1EndElevatorTrigger>("EndElevator", new Vector3(0f, 1f, -44f), new Vector3(6f, 4f, 2f));
		// Both elevators share one door, so its single "open"/"close" pair serves both.
		end.Door = start.Door;
		end.CutsceneCamera = CutsceneCamera("ExitCamera", new Vector3(4f, 3f, -40f));
		end.CutsceneFadePlane = ExampleLevel.Visual("ExitFade", end.CutsceneCamera.transform, end.CutsceneCamera.transform.position);
		end.swatFlamer = flamer;
		end.Lasers = lasers;
		end.DeathTrigger = death;
	}

	// the flamer SWAT: a Bank1SwatController with its flamer on a child, facing +z
	public static Bank1SwatController FlamerSwat(Vector3 position)
	{
		GameObject swat = ExampleLevel.EnemyBody("FlamerSwat", position);
		swat.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		swat.AddComponent<AI_Steering>();
		swat.AddComponent<HeadLookController>();
		EnemyHealth health = swat.AddComponent<EnemyHealth>();
		// The chained assignment starts the SWAT at full health, 100 of 100.
		health.maxHealth = health.curHealth = 100;
		health.PointsForKillingMe = 100;
		health.Mesh = ExampleLevel.Visual("SwatMesh", swat.transform, position);
		// One transform serves as both mesh and bone mesh, and the animator below uses it as
		// MeshTransform and BottomSpine.
		health.boneMesh = health.Mesh;
		health.ArrowTransform = ExampleLevel.Visual("SwatArrow", swat.transform, position + Vector3.up * 2.5f);
		health.FireParticles = ExampleLevel.Make("SwatFire", swat.transform, position).AddComponent<ParticleSystem>();
		AI_Animator animator = swat.AddComponent<AI_Animator>();
		animator.MeshTransform = health.Mesh;
		animator.MeshTransform.gameObject.AddComponent<Animation>().wrapMode = WrapMode.Loop;
		animator.BottomSpine = health.Mesh;
		Bank1SwatController controller = swat.AddComponent<Bank1SwatController>();
		controller.State = AI_Controller.AIState.Idle;
		controller.CanRespawn = false;
		controller.VisibilityLayers = 1;
		controller.StopDistance = 4f;
		controller.TargetingStartPoint = ExampleLevel.Make("SwatEyes", swat.transform, position + Vector3.up * 1.6f).transform;

		GameObject gun = ExampleLevel.Make("Flamer", swat.transform, position + Vector3.up * 1.4f);
		gun.AddComponent<AudioSource>();
		Bank1SwatFlamer flamer = gun.AddComponent<Bank1SwatFlamer>();
		// The weapon mesh has no parent, and the muzzle is its child rather than the SWAT's.
		flamer.WeaponTransform = ExampleLevel.Visual("FlamerMesh", null, position);
		flamer.HandTransform = ExampleLevel.Make("SwatHand", swat.transform, position + Vector3.up * 1.4f).transform;
		flamer.MuzzleTransform = ExampleLevel.Make("FlamerMuzzle", flamer.WeaponTransform, position).transform;
		flamer.FlamerParticles = ExampleLevel.Make("Flames", gun.transform, gun.transform.position).AddComponent<ParticleSystem>();
		// The burn emitter hangs on the object tagged "Player", so the rig must exist first; the
		// test checks that its emit is on after the flamer has had 1.5 s.
		flamer.PlayerBurnParticles = ExampleLevel.Emitter("PlayerBurn", GameObject.FindWithTag("Player").transform);
		flamer.SpineTransform = ExampleLevel.Make("SwatSpine", swat.transform, position + Vector3.up * 1.2f).transform;
		flamer.GasTankTransform = ExampleLevel.Visual("GasTank", null, position);
		flamer.LayersChecked = 1;
		flamer.Damage = 1;
		flamer.RandomDamageModifier = 1;
		flamer.RateOfFire = 0.5f;
		controller.WeaponScript = flamer;
		return controller;
	}

	/// <summary>
	/// The fade plane is named after its camera and made its child; for example, "DestructionCam1"
	/// gets "DestructionCam1Fade".
	/// </summary>
	static Transform Fade(Camera cam)
	{
		return ExampleLevel.Visual(cam.name + "Fade", cam.transform, cam.transform.position);
	}

	// Bank 2, played northwards (+z) from the origin: two computers, the vault, the transaction computer, the
	// destruction (screens, blocks, timed explosions), a destroy trigger and the endgame trigger; a cycling
	// laser east of the transaction and, behind the spawn, the temporary turret lever
	public static void Bank2()
	{
		// The five objectives are indices 0 to 4: the computers take 0 and 1, and the
		// transaction's StartDestructionObjective takes 3.
		LevelManager level = ExampleLevel.Rig("Hack the first computer", "Hack the second computer", "Start the transaction",
			"Start the destruction", "Escape");
		Spawn(new Vector3(0f, 1f, 0f), 0f);
		GUI_ProgresBar bar = ExampleLevel.Make("ProgressBar", null, Vector3.zero).AddComponent<GUI_ProgresBar>();
		// GameObject.Find only sees active objects, so the tests judge whether the bar is showing
		// by whether "ProgressAnchor" can be found.
		bar.guiAnchor = ExampleLevel.Make("ProgressAnchor", bar.transform, Vector3.zero);
		bar.fons = ExampleLevel.Child<UILabel>("ProgressText", bar.guiAnchor.transform);
		bar.progress = ExampleLevel.Child<UISlider>("Progress", bar.guiAnchor.transform);

		GameObject explosion = ExampleLevel.Make("Explosion", null, Vector3.zero);
		explosion.AddComponent<ParticleSystem>();
		// Each instance is counted by BankTests.Explosions through the name "Explosion(Clone)".
		// The two ExplosionPoints give 2, the delayed group makes 3 and the destroy trigger makes
		// 4.
		Host.MakePrefab(explosion);

		Bank2Computer[] computers = new Bank2Computer[2];
		for (int i = 0; i < 2; i++)
		{
			// Computer i's zone is centred at z = 2 + 10i and its screen 3 m further on. Computer0
			// spans z 0 to 4 and already holds the spawn at z = 0; computer1 is centred at z = 12
			// with its screen at z = 15.
			computers[i] = Zone<Bank2Computer>("Computer" + i, new Vector3(0f, 1f, 2f + 10f * i), new Vector3(4f, 4f, 4f));
			computers[i].ComputerTransform = Solid("Screen" + i, new Vector3(0f, 1f, 5f + 10f * i), new Vector3(2f, 2f, 1f));
			computers[i].Obj = level.Objectives[i];
			computers[i].gameObject.AddComponent<AudioSource>();
		}
		Bank2VaultDoor vault = ExampleLevel.Make("Vault", null, new Vector3(0f, 1f, 18f)).AddComponent<Bank2VaultDoor>();
		vault.Computers = computers;
		vault.DoorTransform = ExampleLevel.Visual("VaultDoor", null, new Vector3(0f, 1f, 18f)).gameObject;
		// The vault door slides 3 m east over 2 s; the test expects x ≈ 3 once the cutscene ends.
		Tween(vault.DoorTransform, "open", new Vector3(3f, 1f, 18f), 2f);
		vault.DoorOpenSound = new AudioClip("VaultOpen", 2f);
		vault.gameObject.AddComponent<AudioSource>();
		vault.CutsceneCamera = CutsceneCamera("VaultCamera", new Vector3(4f, 3f, 12f));

		Bank2DestructionCutscene destruction = ExampleLevel.Make("Destruction", null, Vector3.zero).AddComponent<Bank2DestructionCutscene>();
		destruction.Cam1 = CutsceneCamera("DestructionCam1", new Vector3(3f, 3f, 20f));
		destruction.Cam2 = CutsceneCamera("DestructionCam2", new Vector3(3f, 3f, 32f));
		destruction.Cam1FadePlane = Fade(destruction.Cam1);
		destruction.Cam2FadePlane = Fade(destruction.Cam2);
		destruction.DoorsToDisable = new GameObject[] { ExampleLevel.Visual("SideDoor", null, new Vector3(6f, 1f, 24f)).gameObject };
		// The three screens share one position.
		destruction.ComputerScreen = ExampleLevel.Visual("ComputerScreen", null, new Vector3(0f, 2f, 24.4f));
		destruction.StartDestructionScreen = ExampleLevel.Visual("StartDestructionScreen", null, new Vector3(0f, 2f, 24.4f));
		destruction.RunningDestructionScreen = ExampleLevel.Visual("RunningDestructionScreen", null, new Vector3(0f, 2f, 24.4f));
		destruction.SectorsToDisable = new SectorController[0];
		GameObject block = ExampleLevel.Visual("FallingBlock", null, new Vector3(0f, 8f, 34f)).gameObject;
		// The block drops from y = 8 to y = 1 in 1 s.
		Tween(block, "fall", new Vector3(0f, 1f, 34f), 1f);
		block.AddComponent<Bank2Tween>();
		destruction.FallingBlocks = new GameObject[] { block };
		destruction.ExplosionPoints = new Transform[] { ExampleLevel.Make("WallBlast0", null, new Vector3(-2f, 1f, 34f)).transform,
			ExampleLevel.Make("WallBlast1", null, new Vector3(2f, 1f, 34f)).transform };
		destruction.ExplosionPrefab = explosion;

		Bank2ExplosionController explosions = ExampleLevel.Make("Explosions", null, Vector3.zero).AddComponent<Bank2ExplosionController>();
		explosions.ExplosionPrefab = explosion;
		Bank2ExplosionGroup group = new Bank2ExplosionGroup();
		// This group's single blast comes 2 s after the group starts; the test sees the third
		// explosion 3 s after play resumes.
		group.Delay = 2f;
		group.ExplosionPos = new Transform[] { ExampleLevel.Make("Blast", null, new Vector3(4f, 1f, 28f)).transform };
		explosions.ExplosionGroup = new Bank2ExplosionGroup[] { group };

		// The destroy zone spans z 29 to 31, between the falling block and the endgame trigger.
		Bank2DestroyTrigger destroy = Zone<Bank2DestroyTrigger>("DestroyTrigger", new Vector3(0f, 1f, 30f), new Vector3(8f, 4f, 2f));
		destroy.DestroyedObjects = new GameObject[] { ExampleLevel.Visual("Rubble", null, new Vector3(3f, 0.5f, 30f)).gameObject };
		destroy.ExplosionPositions = new Transform[] { ExampleLevel.Make("RubbleBlast", null, new Vector3(3f, 1f, 30f)).transform };
		destroy.ExplosionPrefab = explosion;

		Bank2EndgameTrigger endgame = Zone<Bank2EndgameTrigger>("EndgameTrigger", new Vector3(0f, 1f, 38f), new Vector3(8f, 4f, 2f));
		endgame.CutsceneCamera = CutsceneCamera("EndgameCamera", Vector3.zero);
		endgame.FadePlane = Fade(endgame.CutsceneCamera);
		// The exit is 6 m past the endgame zone; the test expects the player to end within 1 m of
		// it.
		endgame.MoveTarget = ExampleLevel.Make("Exit", null, new Vector3(0f, 1f, 44f)).transform;

		// The transaction zone spans z 20 to 24, so DeathDuringTheTransactionResetsIt waits until
		// the player passes z = 19 before pressing.
		Bank2Final final = Zone<Bank2Final>("Transaction", new Vector3(0f, 1f, 22f), new Vector3(4f, 4f, 4f));
		final.Target = Solid("TransactionComputer", new Vector3(0f, 1f, 25f), new Vector3(2f, 2f, 1f));
		final.DestroyTriggers = new Bank2DestroyTrigger[] { destroy };
		final.EndgameTrigger = endgame;
		final.fonsText = "Transferring";
		final.WaitConnectionDescription = "Wait for the transfer";
		final.StartDestructionObjective = level.Objectives[3];

		// a laser beside the transaction computer, off and on every 2 s
		Bank2LaserDisabler lasers = ExampleLevel.Make("Lasers", null, Vector3.zero).AddComponent<Bank2LaserDisabler>();
		LaserToDisable laser = new LaserToDisable();
		// This kill zone spans x 3.5 to 4.5 and z 20 to 24; turning east and passing x = 4 beside
		// the transaction kills the player.
		laser.Laser = Zone<KillPlayerTrigger>("Laser", new Vector3(4f, 1f, 22f), new Vector3(1f, 4f, 4f)).gameObject;
		// The laser goes off after 2 s and comes back on 2 s later; TheLaserCycles finds it gone
		// at 1.1 s and back at 3.1 s.
		laser.DisabledTime = 2f;
		lasers.Lasers = new LaserToDisable[] { laser };

		// behind the spawn: the turret's temporary lever, and its permanent generator far away
		Turret turret = Solid("Turret", new Vector3(0f, 3f, -24f), Vector3.one).gameObject.AddComponent<Turret>();
		turret.TurretTransform = turret.transform;
		// The muzzle doubles as the seek-ray origin, 0.6 m south of the turret, the side it faces
		// after the 180° turn below.
		turret.MuzzleTransform = turret.SeekRayTransform = ExampleLevel.Make("TurretMuzzle", turret.transform, new Vector3(0f, 3f, -24.6f)).transform;
		turret.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		// The barrel tween has no name and no values, so Play neither stops a prior tween nor
		// passes a "name".
		turret.BarrelTween = turret.gameObject.AddComponent<iTweenEvent>();
		turret.BarrelTween.playAutomatically = false;
		turret.MuzzleFlash = ExampleLevel.Visual("TurretFlash", turret.MuzzleTransform, turret.MuzzleTransform.position).renderer;
		// The two targets sit 12 m apart across x, 6 m south of the turret.
		turret.TargetA = ExampleLevel.Make("TurretTargetA", null, new Vector3(-6f, 3f, -30f)).transform;
		turret.TargetB = ExampleLevel.Make("TurretTargetB", null, new Vector3(6f, 3f, -30f)).transform;
		ExampleLevel.Child<LineRenderer>("TurretLaser", turret.transform);
		turret.TracerParticles = ExampleLevel.Emitter("TurretTracer", turret.MuzzleTransform);

		// The permanent generator stands 30 m east, well away from the lever.
		TurretGeneratorTrigger generator = Zone<TurretGeneratorTrigger>("TurretGenerator", new Vector3(30f, 1f, -30f), new Vector3(4f, 4f, 4f));
		generator.Handle = ExampleLevel.Make("GeneratorHandle", null, new Vector3(30f, 1f, -33f));
		Tween(generator.Handle, "turnOff", new Vector3(30f, 0f, -33f), 0.5f);
		generator.TurretTransform = turret.transform;
		generator.GeneratorTransform = Solid("Generator", new Vector3(30f, 1f, -34f), new Vector3(2f, 2f, 1f));

		// Centred at z = -8, the lever zone spans z -10 to -6; it is reached by turning 180° from
		// the spawn and walking south.
		Bank2TurretGenerator lever = Zone<Bank2TurretGenerator>("TurretLever", new Vector3(0f, 1f, -8f), new Vector3(4f, 4f, 4f));
		lever.Handle = ExampleLevel.Make("LeverHandle", null, new Vector3(0f, 1.5f, -11f));
		// "off" lowers the handle from y = 1.5 to y = 0.5 and "on" raises it back; the tests read
		// these heights to tell the lever's state.
		Tween(lever.Handle, "off", new Vector3(0f, 0.5f, -11f), 0.5f);
		Tween(lever.Handle, "on", new Vector3(0f, 1.5f, -11f), 0.5f);
		lever.TurretTransform = turret.transform;
		lever.GeneratorTransform = Solid("Lever", new Vector3(0f, 1f, -11f), new Vector3(2f, 2f, 1f));
		// Linking to the permanent generator lets its saved off-state reach the lever; once it is
		// saved off, the lever starts in "off" and no longer enables the action button.
		lever.DisableGenerator = generator;
		// 10 s of turret downtime: the test finds the turret still off 9.5 s after pressing and
		// back on at 10.5 s.
		lever.GeneratorActivationTime = 10f;
		lever.fonsText = "Turret off";
	}
}

// The Street 1-3 levels as the tests load them: the common level rig plus each level's objects with the inspector
// values their scripts read. Each level runs along +z from the spawn: the player walks forward into each trigger zone
// (on Ignore Raycast) and the camera's ray meets the target standing a few metres ahead of it (at x 0.5, 0-2 m high).
using System.Collections.Generic;
using UnityEngine;

public static class StreetScenes
{
	/// <summary>
	/// Shortens the many ExampleLevel.Make calls below.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 p)
	{
		return ExampleLevel.Make(name, parent, p);
	}

	// the common rig and more ground
	static LevelManager Rig(params string[] objectiveTexts)
	{
		// The rig adds its own level objects; the box added here spans x −50..50 and z 50..150
		// with its top at y 0, extending the ground along +z.
		LevelManager level = ExampleLevel.Rig(objectiveTexts);
		Make("Street", null, new Vector3(0f, -0.5f, 100f)).AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		return level;
	}

	static GameObject Zone(string name, Vector3 p)
	{
		GameObject go = Make(name, null, p);
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		go.layer = 2;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// A 4 m cube around p: with Zone(name, z) its centre is at y 1, so it spans y −1..3, x
		// −2..2 and z − 2..z + 2.
		box.size = new Vector3(4f, 4f, 4f);
		return go;
	}

	static GameObject Zone(string name, float z)
	{
		return Zone(name, new Vector3(0f, 1f, z));
	}

	// a solid 1 x 2 x 1 box standing on the ground, on the camera's ray when x is 0.5
	static Transform Solid(string name, Transform parent, float x, float z)
	{
		// The centre at y 1 with the 2 m height below puts the box's base at y 0, on the ground.
		Transform t = ExampleLevel.Visual(name, parent, new Vector3(x, 1f, z));
		t.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		return t;
	}

	static Camera Cam(string name)
	{
		// Cutscene cameras all start 10 m above the origin; the cutscene scripts move them.
		return Make(name, null, new Vector3(0f, 10f, 0f)).AddComponent<Camera>();
	}

	// a fade plane: clear black until a cutscene fades it in
	static Transform Plane(string name)
	{
		Transform t = ExampleLevel.Visual(name, null, Vector3.zero);
		// Alpha 0 keeps the plane invisible until a script raises it.
		t.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		return t;
	}

	static GameObject Prefab(string name)
	{
		// Host.MakePrefab is given an object made in the level, for scripts that instantiate
		// explosions.
		return Host.MakePrefab(Make(name, null, Vector3.zero));
	}

	static ParticleSystem[] Particles(string name, Transform parent)
	{
		// A one-element array holding a ParticleSystem at the parent's position, for fields that
		// take several systems.
		return new ParticleSystem[] { Make(name, parent, parent.position).AddComponent<ParticleSystem>() };
	}

	// an iTweenEvent the scripts play by name: a move, rotation or scale to `to` in one second
	static GameObject Tween(GameObject go, string name, iTweenEvent.TweenType type, Vector3 to)
	{
		iTweenEvent e = go.AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.type = type;
		// Off, so the tween runs only when a script plays it by tweenName.
		e.playAutomatically = false;
		// Chooses the Values key by enum order: types before RotateAdd get "position", those
		// before ScaleAdd get "rotation", the rest "scale"; this relies on TweenType listing move,
		// then rotate, then scale types.
		e.Values[type < iTweenEvent.TweenType.RotateAdd ? "position" : type < iTweenEvent.TweenType.ScaleAdd ? "rotation" : "scale"] = to;
		e.Values["time"] = 1f;
		return go;
	}

	static GameObject Move(GameObject go, string name)
	{
		// The target is read now, 4 m above where the object stands, so doors and gates rise 4 m
		// when played.
		return Tween(go, name, iTweenEvent.TweenType.MoveTo, go.transform.position + Vector3.up * 4f);
	}

	static void ProgressBar()
	{
		// GUI_ProgresBar's text label and slider sit under its anchor object.
		GUI_ProgresBar bar = Make("ProgressBar", null, Vector3.zero).AddComponent<GUI_ProgresBar>();
		bar.guiAnchor = Make("ProgressAnchor", bar.transform, Vector3.zero);
		bar.fons = ExampleLevel.Child<UILabel>("ProgressText", bar.guiAnchor.transform);
		bar.progress = ExampleLevel.Child<UISlider>("Progress", bar.guiAnchor.transform);
	}

	// Street 1: the cart trigger at z 8 with the cart ahead of it and the door 10 m to its left, three propane tanks
	// at z 20, 32, 44, the pipeline cutscene trigger at z 50 with the explosive barrel ahead, the end trigger at z 74
	public static void Street1()
	{
		Rig("Get through the gate", "Get to the bus stop");
		PrisonCartTrigger cart = Zone("CartTrigger", 8f).AddComponent<PrisonCartTrigger>();
		// Chained assignment gives each objective's text and description the same string.
		cart.CollectTanksText = cart.CollectTanksDescription = "Collect propane tanks";
		cart.ActivateCartText = cart.ActivateCartDescription = "Start the cart";
		cart.InactiveTanks = Make("InactiveTanks", null, Vector3.zero);
		cart.ActiveTanks = Make("ActiveTanks", null, Vector3.zero);
		cart.DefaultTankMaterial = new Material(Shader.Find("Diffuse"));
		cart.ObjectiveTankMaterial = new Material(Shader.Find("Outline"));
		cart.CutsceneCamera1 = Cam("CartCamera1");
		cart.CutsceneCamera2 = Cam("CartCamera2");
		cart.TankCutsceneCamera = Cam("TankCamera");
		cart.TankCutsceneFadePlane = Plane("TankFade");
		cart.CartCutsceneFadePlane = Plane("CartFade");
		// The gas door, 10 m to the right at z 30, rises when "openGasDoor" plays.
		cart.TankDoors = new GameObject[] { Move(Make("GasDoor", null, new Vector3(10f, 1f, 30f)), "openGasDoor") };
		cart.PropaneTanks = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			// Tank zones sit at z 20, 32 and 44; each tank body is 4 m ahead (z 24, 36, 48) on the
			// camera's ray.
			PrisonPropaneTank tank = Zone("Tank" + i, 20f + 12f * i).AddComponent<PrisonPropaneTank>();
			tank.PropaneTank = Solid("TankBody" + i, tank.transform, 0.5f, 24f + 12f * i).collider;
			tank.CartTrigger = cart.transform;
			cart.PropaneTanks.Add(tank.gameObject);
		}
		// The cart stands at z 12, 4 m ahead of the cart trigger at z 8.
		cart.Cart = Solid("Cart", null, 0.5f, 12f);
		// A Rigidbody without gravity, so the cart stays put until PrisonCartMotor moves it.
		cart.Cart.gameObject.AddComponent<Rigidbody>().useGravity = false;
		PrisonCartMotor motor = cart.Cart.gameObject.AddComponent<PrisonCartMotor>();
		motor.CartTimer = 4f;
		motor.StartCartParticles = Make("StartCartParticles", cart.Cart, cart.Cart.position);
		motor.MoveCartParticles = Make("MoveCartParticles", cart.Cart, cart.Cart.position);
		// The door trigger at x −8 and the door at x −10 both sit at the cart's z of 12.
		motor.DoorTrigger = Zone("DoorTrigger", new Vector3(-8f, 1f, 12f)).collider;
		motor.Door = Solid("Door", null, -10f, 12f).gameObject.AddComponent<Rigidbody>();
		// Kinematic keeps the door from moving under physics until a script changes it.
		motor.Door.isKinematic = true;
		motor.Explosion = Prefab("CartExplosion");

		Street1PipelineStartCutscene pipeStart = Zone("PipelineStart", 50f).AddComponent<Street1PipelineStartCutscene>();
		pipeStart.Cam1 = Cam("PipelineCamera");
		// Move returns the camera, so one object carries "Camera1move" (4 m up) and
		// "Camera1rotate" (30° down pitch).
		Tween(Move(pipeStart.Cam1.gameObject, "Camera1move"), "Camera1rotate", iTweenEvent.TweenType.RotateTo, new Vector3(30f, 0f, 0f));
		pipeStart.CutsceneFadePlane = Plane("PipelineStartFade");
		pipeStart.TweenTime = 2f;
		Street1PipelineEndCutscene pipeEnd = Make("PipelineEnd", null, new Vector3(10f, 1f, 58f)).AddComponent<Street1PipelineEndCutscene>();
		pipeEnd.Cam1 = Cam("PipelineEndCamera");
		pipeEnd.CutsceneFadePlane = Plane("PipelineEndFade");
		pipeEnd.OriginalTarget = Solid("Pipeline", pipeEnd.transform, 10f, 58f).gameObject;
		pipeEnd.DestroyedTarget = Make("PipelineDown", pipeEnd.transform, pipeEnd.transform.position);
		// The pipeline's destroyed version gets a MeshCollider.
		pipeEnd.DestroyedTarget.AddComponent<MeshCollider>();
		pipeEnd.ExplosiveCrates = new GameObject[] { Solid("Crates", pipeEnd.transform, 12f, 58f).gameObject };
		pipeEnd.DustParticles = ExampleLevel.Emitter("Dust", pipeEnd.transform);
		// The barrel stands at z 53, 3 m past the pipeline trigger at z 50, on the camera's ray.
		BarrelWithMessage barrel = EnemyScenes.Destructible<BarrelWithMessage>("ExplosiveBarrel", null, new Vector3(0.5f, 0f, 53f), Prefab("BarrelExplosion").transform);
		barrel.Target = pipeEnd.transform;
		// On destruction the barrel's message "StartCutscene" goes to the pipeline end cutscene.
		barrel.Message = "StartCutscene";
		barrel.MaxHealth = 50;

		Street1EndCutscene end = Zone("EndTrigger", 74f).AddComponent<Street1EndCutscene>();
		end.CutsceneCamera = Cam("EndCamera");
		end.FadeEffectPlane = Plane("EndFade");
		// The bus stop at z 80 is 6 m beyond the end trigger.
		end.MoveTarget = Make("BusStop", null, new Vector3(0f, 1f, 80f)).transform;
	}

	// Street 2: the barrel ahead of the spawn with the wheel 10 m to the left of z 14 and the gates to the right, the
	// warehouse trigger at z 24, its generators at z 32 and 46, the water tower trigger at z 58, the phone at z 72
	public static void Street2()
	{
		// Six objective texts, in the order the level's steps run.
		Rig("Blow up the barrel", "Get into the warehouse", "Pull both generators", "Destroy the water tower", "Call a taxi", "Wait for the taxi");
		ProgressBar();
		// The barrel at z 6 is the first target after the spawn, so it needs no trigger.
		Street2RollBarell barrel = Solid("RollBarrel", null, 0.5f, 6f).gameObject.AddComponent<Street2RollBarell>();
		// The barrel object is its own mesh.
		barrel.BarrelMesh = barrel.gameObject;
		barrel.BurnParticles = ExampleLevel.Emitter("RollBarrelFire", barrel.transform);
		barrel.BurnParticles2 = ExampleLevel.Emitter("RollBarrelFire2", barrel.transform);
		barrel.SmokeParticles = ExampleLevel.Emitter("RollBarrelSmoke", barrel.transform);
		barrel.Explosion = Prefab("RollBarrelExplosion").transform;
		barrel.MaxHealth = 50;
		Street2Roll wheel = Solid("Wheel", null, -10f, 14f).gameObject.AddComponent<Street2Roll>();
		Rigidbody wheelBody = wheel.gameObject.AddComponent<Rigidbody>();
		wheelBody.isKinematic = true;
		// Kinematic and without gravity, so the wheel stays put at x −10 until Street2Roll moves
		// it.
		wheelBody.useGravity = false;
		// FinishedWheel at x 30, z 14 on the other side of the gate.
		wheel.FinishedWheel = Make("FinishedWheel", null, new Vector3(30f, 1f, 14f));
		Street2GateTrigger gate = Zone("GateTrigger", new Vector3(10f, 1f, 14f)).AddComponent<Street2GateTrigger>();
		// The gate at x 13 is 3 m past the gate trigger at x 10.
		gate.Gates = new Rigidbody[] { Solid("Gate", null, 13f, 14f).gameObject.AddComponent<Rigidbody>() };
		gate.Gates[0].isKinematic = true;
		gate.HitParticles = ExampleLevel.Emitter("GateDust", gate.transform);
		// The warehouse sector object at z 30.
		gate.SectorToActivate = Make("WarehouseSector", null, new Vector3(0f, 0f, 30f));

		Street2WarehouseGate warehouse = Zone("WarehouseTrigger", 24f).AddComponent<Street2WarehouseGate>();
		warehouse.GeneratorActivationTime = 10f;
		warehouse.fonsText = "Pull the generators";
		warehouse.StartCutsceneCamera = Cam("WarehouseCamera");
		// Both "move1" and "move2" are computed from the camera's start position, so both move it
		// to the same point 4 m up.
		Move(Move(warehouse.StartCutsceneCamera.gameObject, "move1"), "move2");
		Tween(warehouse.StartCutsceneCamera.gameObject, "rotate1", iTweenEvent.TweenType.RotateTo, new Vector3(20f, 90f, 0f));
		Tween(warehouse.StartCutsceneCamera.gameObject, "rotate2", iTweenEvent.TweenType.RotateTo, new Vector3(20f, 0f, 0f));
		warehouse.StartFadePlane = Plane("WarehouseFade");
		warehouse.OpenCutsceneCamera = Cam("WarehouseOpenCamera");
		warehouse.OpenFadePlane = Plane("WarehouseOpenFade");
		// The warehouse gate rises 4 m when "open" plays.
		warehouse.Gates = new GameObject[] { Move(Make("WarehouseGate", null, new Vector3(10f, 1f, 40f)), "open") };
		warehouse.Generators = new Street2WarehouseGateGenerator[2];
		for (int i = 0; i < 2; i++)
		{
			// Generator zones sit at z 32 and 46 with bodies 4 m ahead at z 36 and 50.
			Street2WarehouseGateGenerator generator = Zone("Generator" + i, 32f + 14f * i).AddComponent<Street2WarehouseGateGenerator>();
			generator.GeneratorTransform = Solid("GeneratorBody" + i, generator.transform, 0.5f, 36f + 14f * i);
			generator.Handle = Make("Handle" + i, generator.transform, generator.GeneratorTransform.position).transform;
			// Each handle has a "rotate" tween to 45° and a "reset" tween back to 0°.
			Tween(generator.Handle.gameObject, "rotate", iTweenEvent.TweenType.RotateTo, new Vector3(45f, 0f, 0f));
			Tween(generator.Handle.gameObject, "reset", iTweenEvent.TweenType.RotateTo, Vector3.zero);
			// Each electro fence stands 5 m to the left, level with its generator, and rises 4 m
			// on "open".
			generator.ElectroFence = Move(Make("ElectroFence" + i, null, new Vector3(-5f, 1f, 32f + 14f * i)), "open");
			warehouse.Generators[i] = generator;
		}

		// The tower at z 61 is 3 m past the water tower trigger at z 58.
		Street2WaterTower tower = Solid("WaterTower", null, 0.5f, 61f).gameObject.AddComponent<Street2WaterTower>();
		tower.MaxHealth = 100;
		tower.fonsText = "Destroy the water tower";
		tower.CutsceneCamera = Cam("WaterTowerCamera");
		tower.FadePlane = Plane("WaterTowerFade");
		tower.TowerMesh = ExampleLevel.Visual("TowerMesh", tower.transform, tower.transform.position).gameObject;
		tower.DestroyedTower = Make("DestroyedTower", tower.transform, tower.transform.position);
		// The fire kill trigger is a Zone, so it too sits on Ignore Raycast, at z 63 behind the
		// tower.
		tower.KillTrigger = Zone("FireKillTrigger", new Vector3(0.5f, 1f, 63f));
		tower.OutlineMaterial = new Material(Shader.Find("Outline"));
		tower.FlameParticles = new ParticleEmitter[] { ExampleLevel.Emitter("TowerFire", tower.transform) };
		tower.DestroyParticles = ExampleLevel.Emitter("TowerDebris", tower.transform);
		tower.WaterParticles = ExampleLevel.Emitter("TowerWater", tower.transform);
		tower.flickerLight = Make("FireLight", null, new Vector3(0f, 3f, 61f)).AddComponent<Level_LightFlicker>();
		// The flicker script's light field gets a Light on its own object.
		tower.flickerLight.light = tower.flickerLight.gameObject.AddComponent<Light>();
		Zone("WaterTowerTrigger", 58f).AddComponent<Street2WaterTowerTrigger>();

		Street2Phone phone = Zone("PhoneBooth", 72f).AddComponent<Street2Phone>();
		// The phone at z 75 is 3 m ahead of the booth zone at z 72.
		phone.Target = Solid("Phone", null, 0.5f, 75f);
		phone.objectiveRing = Make("PhoneRing", null, new Vector3(0f, 0f, 72f));
		phone.PlayerStartPos = Make("TaxiStand", null, new Vector3(0f, 1f, 80f)).transform;
		// The taxi starts at (20, 1, 90) and "move" brings it to (3, 1, 85), near the taxi stand
		// at z 80.
		phone.Taxi = Tween(Make("Taxi", null, new Vector3(20f, 1f, 90f)), "move", iTweenEvent.TweenType.MoveTo, new Vector3(3f, 1f, 85f));
		phone.TaxiParticles = new ParticleEmitter[] { ExampleLevel.Emitter("TaxiSmoke", phone.Taxi.transform) };
		phone.CutsceneCamera = Cam("TaxiCamera");
		phone.FadeEffectPlane = Plane("TaxiFade");
		phone.fonsText = "Wait for the taxi";
		phone.ArrivalTimer = 5f;
	}

	// Street 3: posters at z 10 and 22, the turret generator at z 34 with its turret off to the right, the bank at z 46
	public static void Street3()
	{
		// The LevelManager is kept so each poster can be bound to its objective by index.
		LevelManager level = Rig("Burn the first poster", "Burn the second poster", "Get into the bank");
		ProgressBar();
		Street3PosterController posters = Make("Posters", null, Vector3.zero).AddComponent<Street3PosterController>();
		posters.CompleteTime = 3f;
		posters.fonsText = "Burning the poster";
		posters.PosterObjectives = new List<Street3PosterObjective>();
		for (int i = 0; i < 2; i++)
		{
			// Poster zones sit at z 10 and 22.
			Street3PosterObjective poster = Zone("Poster" + i, 10f + 12f * i).AddComponent<Street3PosterObjective>();
			poster.CutsceneCamera = Cam("PosterCamera" + i);
			poster.FadeEffectPlane = Plane("PosterFade" + i);
			// Poster i gets objective i, so the two posters take the first two objective texts.
			poster.PosterObjective = level.Objectives[i];
			poster.Ring = Make("PosterRing" + i, poster.transform, poster.transform.position);
			poster.StartBurnParticles = Particles("PosterSparks" + i, poster.transform);
			poster.BurnParticles = Particles("PosterFire" + i, poster.transform);
			// The flame parent at x 3, level with its poster, rises 4 m on "move".
			poster.BurnParticleParent = Move(Make("PosterFlames" + i, poster.transform, new Vector3(3f, 0f, poster.transform.position.z)), "move");
			// The poster mesh at x 3 and 2 m up shrinks to nothing when "scale" plays.
			poster.PosterMesh = new GameObject[] { Tween(ExampleLevel.Visual("PosterMesh" + i, poster.transform, new Vector3(3f, 2f, poster.transform.position.z)).gameObject, "scale", iTweenEvent.TweenType.ScaleTo, Vector3.zero) };
			posters.PosterObjectives.Add(poster);
		}

		Street3TurretGenerator generator = Zone("TurretGenerator", 34f).AddComponent<Street3TurretGenerator>();
		// The generator body at z 38 is 4 m ahead of its zone at z 34.
		generator.GeneratorTransform = Solid("TurretGeneratorBody", generator.transform, 0.5f, 38f);
		generator.Handle = Make("TurretHandle", generator.transform, generator.GeneratorTransform.position).transform;
		// Unlike every other tween here, "turnOff" is set to play on its own instead of waiting to
		// be played by name.
		Tween(generator.Handle.gameObject, "turnOff", iTweenEvent.TweenType.RotateTo, new Vector3(45f, 0f, 0f)).GetComponent<iTweenEvent>().playAutomatically = true;
		// The turret sits off to the right at (20, 3, 40), away from the walking line.
		Turret turret = Make("Turret", null, new Vector3(20f, 3f, 40f)).AddComponent<Turret>();
		turret.TurretTransform = turret.transform;
		turret.MuzzleTransform = Make("TurretMuzzle", turret.transform, turret.transform.position).transform;
		turret.SeekRayTransform = Make("TurretEye", turret.transform, turret.transform.position).transform;
		// A −90° turn about x points the eye's forward axis straight up.
		turret.SeekRayTransform.rotation = Quaternion.Euler(-90f, 0f, 0f);
		turret.MuzzleFlash = ExampleLevel.Visual("TurretFlash", turret.transform, turret.transform.position).renderer;
		// TargetA is 10 m to the right of the turret and TargetB 10 m further along +z.
		turret.TargetA = Make("TurretLeft", null, new Vector3(30f, 3f, 40f)).transform;
		turret.TargetB = Make("TurretRight", null, new Vector3(20f, 3f, 50f)).transform;
		ExampleLevel.Child<LineRenderer>("TurretLaser", turret.transform);
		// The generator's only turret.
		generator.Turrets = new Transform[] { turret.transform };

		Street3Bank bank = Zone("BankDoor", 46f).AddComponent<Street3Bank>();
		bank.StartPoint = Make("BankEntrance", null, new Vector3(0f, 1f, 52f)).transform;
		// Entrance and target are one object at z 52, 6 m past the bank door zone.
		bank.TargetPoint = bank.StartPoint;
		bank.EndCutsceneCamera = Cam("BankCamera");
		bank.FadeEffectPlane = Plane("BankFade");
	}
}

// The Street 1-3 levels as the tests load them: the common level rig plus each level's objects with the inspector
// values their scripts read. Each level runs along +z from the spawn: the player walks forward into each trigger zone
// (on Ignore Raycast) and the camera's ray meets the target standing a few metres ahead of it (at x 0.5, 0-2 m high).
using System.Collections.Generic;
using UnityEngine;

public static class StreetScenes
{
	static GameObject Make(string name, Transform parent, Vector3 p)
	{
		return ExampleLevel.Make(name, parent, p);
	}

	// the common rig and more ground, with GUI_Ingame out of the HUD it hides (in the rig it hides itself and cannot show the HUD again)
	static LevelManager Rig(params string[] objectiveTexts)
	{
		LevelManager level = ExampleLevel.Rig(objectiveTexts);
		GameObject.Find("GUI_Ingame").transform.parent = null;
		Make("Street", null, new Vector3(0f, -0.5f, 100f)).AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		return level;
	}

	static GameObject Zone(string name, Vector3 p)
	{
		GameObject go = Make(name, null, p);
		go.layer = 2;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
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
		Transform t = ExampleLevel.Visual(name, parent, new Vector3(x, 1f, z));
		t.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		return t;
	}

	static Camera Cam(string name)
	{
		return Make(name, null, new Vector3(0f, 10f, 0f)).AddComponent<Camera>();
	}

	static Transform Plane(string name)
	{
		return ExampleLevel.Visual(name, null, Vector3.zero);
	}

	static GameObject Prefab(string name)
	{
		return Host.MakePrefab(Make(name, null, Vector3.zero));
	}

	static Light Lamp(string name, Transform parent)
	{
		return Make(name, parent, parent.position).AddComponent<Light>();
	}

	static ParticleSystem[] Particles(string name, Transform parent)
	{
		return new ParticleSystem[] { Make(name, parent, parent.position).AddComponent<ParticleSystem>() };
	}

	// an iTweenEvent the scripts play by name: a move, rotation or scale to `to` in one second
	static GameObject Tween(GameObject go, string name, iTweenEvent.TweenType type, Vector3 to)
	{
		iTweenEvent e = go.AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.type = type;
		e.playAutomatically = false;
		e.Values[type < iTweenEvent.TweenType.RotateAdd ? "position" : type < iTweenEvent.TweenType.ScaleAdd ? "rotation" : "scale"] = to;
		e.Values["time"] = 1f;
		return go;
	}

	static GameObject Move(GameObject go, string name)
	{
		return Tween(go, name, iTweenEvent.TweenType.MoveTo, go.transform.position + Vector3.up * 4f);
	}

	static void ProgressBar()
	{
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
		cart.TankDoors = new GameObject[] { Move(Make("GasDoor", null, new Vector3(10f, 1f, 30f)), "openGasDoor") };
		cart.PropaneTanks = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			PrisonPropaneTank tank = Zone("Tank" + i, 20f + 12f * i).AddComponent<PrisonPropaneTank>();
			tank.PropaneTank = Solid("TankBody" + i, tank.transform, 0.5f, 24f + 12f * i).collider;
			tank.CartTrigger = cart.transform;
			cart.PropaneTanks.Add(tank.gameObject);
		}
		cart.Cart = Solid("Cart", null, 0.5f, 12f);
		cart.Cart.gameObject.AddComponent<Rigidbody>().useGravity = false;
		PrisonCartMotor motor = cart.Cart.gameObject.AddComponent<PrisonCartMotor>();
		motor.CartTimer = 4f;
		motor.StartCartParticles = Make("StartCartParticles", cart.Cart, cart.Cart.position);
		motor.MoveCartParticles = Make("MoveCartParticles", cart.Cart, cart.Cart.position);
		motor.DoorTrigger = Zone("DoorTrigger", new Vector3(-8f, 1f, 12f)).collider;
		motor.Door = Solid("Door", null, -10f, 12f).gameObject.AddComponent<Rigidbody>();
		motor.Door.isKinematic = true;
		motor.Explosion = Prefab("CartExplosion");

		Street1PipelineStartCutscene pipeStart = Zone("PipelineStart", 50f).AddComponent<Street1PipelineStartCutscene>();
		pipeStart.Cam1 = Cam("PipelineCamera");
		Tween(Move(pipeStart.Cam1.gameObject, "Camera1move"), "Camera1rotate", iTweenEvent.TweenType.RotateTo, new Vector3(30f, 0f, 0f));
		pipeStart.CutsceneFadePlane = Plane("PipelineStartFade");
		pipeStart.TweenTime = 2f;
		Street1PipelineEndCutscene pipeEnd = Make("PipelineEnd", null, new Vector3(10f, 1f, 58f)).AddComponent<Street1PipelineEndCutscene>();
		pipeEnd.Cam1 = Cam("PipelineEndCamera");
		pipeEnd.CutsceneFadePlane = Plane("PipelineEndFade");
		pipeEnd.OriginalTarget = Solid("Pipeline", pipeEnd.transform, 10f, 58f).gameObject;
		pipeEnd.DestroyedTarget = Make("PipelineDown", pipeEnd.transform, pipeEnd.transform.position);
		pipeEnd.DestroyedTarget.AddComponent<MeshCollider>();
		pipeEnd.ExplosiveCrates = new GameObject[] { Solid("Crates", pipeEnd.transform, 12f, 58f).gameObject };
		pipeEnd.DustParticles = ExampleLevel.Emitter("Dust", pipeEnd.transform);
		BarrelWithMessage barrel = Solid("ExplosiveBarrel", null, 0.5f, 53f).gameObject.AddComponent<BarrelWithMessage>();
		barrel.BarrelMesh = barrel.gameObject;
		barrel.Target = pipeEnd.transform;
		barrel.Message = "StartCutscene";
		barrel.BurnParticles = ExampleLevel.Emitter("BarrelFire", barrel.transform);
		barrel.BurnParticles2 = ExampleLevel.Emitter("BarrelFire2", barrel.transform);
		barrel.SmokeParticles = ExampleLevel.Emitter("BarrelSmoke", barrel.transform);
		barrel.BurnLight = Lamp("BarrelLight", barrel.transform);
		barrel.Explosion = Prefab("BarrelExplosion").transform;
		barrel.MaxHealth = 50;

		Street1EndCutscene end = Zone("EndTrigger", 74f).AddComponent<Street1EndCutscene>();
		end.CutsceneCamera = Cam("EndCamera");
		end.FadeEffectPlane = Plane("EndFade");
		end.MoveTarget = Make("BusStop", null, new Vector3(0f, 1f, 80f)).transform;
	}
}

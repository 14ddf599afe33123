// Scenes only the player, weapon and HUD tests load: the example rig plus the pieces a job needs, built from
// the game's real components with the inspector values they read.
using System.Reflection;
using UnityEngine;
using static ExampleLevel;

public static class PlayerScenes
{
	/// <summary>
	/// GameObject.Find finds active objects only; a missing name throws here.
	/// </summary>
	static Transform Find(string name)
	{
		return GameObject.Find(name).transform;
	}

	// a click, as NGUI's camera sends it
	public static void Click(string name)
	{
		// RequireReceiver makes a missing OnClick an error instead of a silent no-op.
		GameObject.Find(name).SendMessage("OnClick", SendMessageOptions.RequireReceiver);
	}

	// sets the inspector fields a component has among the given ones (name, value, name, value ...)
	static void Wire(Component c, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2)
		{
			FieldInfo f = c.GetType().GetField((string)fields[i]);
			if (f != null && (fields[i + 1] == null || f.FieldType.IsInstanceOfType(fields[i + 1])))
				f.SetValue(c, fields[i + 1]);
		}
	}

	// the rig with its guard
	public static LevelManager Level(params string[] objectives)
	{
		LevelManager level = Rig(objectives);
		GameObject cam = GameObject.Find("Main Camera");
		Player_ScreenFX fx = cam.AddComponent<Player_ScreenFX>();
		fx.blurEffect = cam.AddComponent<MotionBlur>();
		fx.ssaoEffect = cam.AddComponent<SSAOEffect>();
		fx.aaEffect = cam.AddComponent<AntialiasingAsPostEffect>();
		fx.sunEffects = cam.AddComponent<SunShafts>();
		fx.bloomEffect = cam.AddComponent<BloomAndFlares>();
		cam.AddComponent<CameraShake>();
		return level;
	}

	// a weapon of the class named `name` in the player's slot of its type, with `rounds` rounds
	public static WeaponData Weapon(string name, PlayerManager.WeaponType type, int rounds)
	{
		Transform pool = Find("WeaponPool"), hand = Find("Hand");
		GameObject go = Make(name, pool, pool.position);
		WeaponData data = go.AddComponent<WeaponData>();
		data.Type = type;
		data.Icon = Child<UISprite>(name + "Icon", Find("HUD"));
		data.Icon.spriteName = name;
		data.WeaponMesh = Visual(name + "Mesh", go.transform, go.transform.position);
		data.HandTransform = hand;
		data.HSpread = 0.01f;
		data.VSpread = 0.01f;
		data.ShootAnimation = "fire2hand";
		data.Damage = 5;
		data.Distance = 60f;
		data.RateOfFire = 0.2f;
		data.RoundsTotal = rounds;
		data.RoundsMax = 60;
		data.AddOnStart = true;
		// name must be a class name in Pistol's assembly; that class is the weapon script.
		Component weapon = go.AddComponent(typeof(Pistol).Assembly.GetType(name));
		// The muzzle sits 0.3 ahead of the hand on z.
		Transform muzzle = Make(name + "Muzzle", hand, hand.position + new Vector3(0f, 0f, 0.3f)).transform;
		ParticleEmitter tracer = Emitter(name + "Tracer", muzzle);
		tracer.localVelocity = new Vector3(0f, 0f, 100f);
		// Twelve hit systems, unparented, at the origin.
		Transform[] hits = new Transform[12];
		for (int i = 0; i < hits.Length; i++)
			hits[i] = Make(name + "Hit" + i, null, Vector3.zero).AddComponent<ParticleSystem>().transform;
		// One list for every weapon class: each gets only the fields it has. HitParticles appears
		// twice so either an array field or a single field is filled.
		Wire(weapon, "MuzzleTransform", muzzle, "TracerParticles", tracer, "CasingParticles", Emitter(name + "Casing", muzzle),
			"HitParticles", hits, "HitParticles", hits[0], "MuzzleFlash", Visual(name + "Flash", muzzle, muzzle.position),
			"MuzzleLight", Child<Light>(name + "Light", muzzle), "LayersChecked", (LayerMask)Physics.DefaultRaycastLayers,
			"EnemyLayers", (LayerMask)Physics.DefaultRaycastLayers, "SpineTransform", Find("PlayerMesh"),
			"GasTankTransform", Visual("GasTank", go.transform, go.transform.position),
			"FlamerParticles", Child<ParticleSystem>("Flames", muzzle), "Missile", Missile());
		return data;
	}

	// the rocket prefab: it flies forward and explodes on contact
	static GameObject Missile()
	{
		GameObject explosion = Make("Explosion", null, Vector3.zero);
		ExplosionSimple simple = explosion.AddComponent<ExplosionSimple>();
		simple.ExplosionLayers = Physics.DefaultRaycastLayers;
		// 0 is an empty layer mask: the explosion pushes no ragdolls.
		simple.RagdollLayers = 0;
		Host.MakePrefab(explosion);
		GameObject rocket = Make("Rocket", null, Vector3.zero);
		rocket.AddComponent<SphereCollider>();
		// Without gravity the rocket keeps its launch line.
		rocket.AddComponent<Rigidbody>().useGravity = false;
		Rocket script = rocket.AddComponent<Rocket>();
		script.Explosion = explosion.transform;
		script.TrailParticles = Emitter("Trail", rocket.transform);
		return Host.MakePrefab(rocket);
	}

	// the weapon wheel: the HUD button that opens it, and a button for each weapon slot
	public static void WeaponWheel()
	{
		Transform anchor = Find("HUD");
		GameObject.Find("PistolIcon").GetComponent<UISprite>().spriteName = "Pistol";
		GUI_Ingame_WeaponSelectButton select = Make("WeaponSelect", anchor, Vector3.zero).AddComponent<GUI_Ingame_WeaponSelectButton>();
		select.guiAnchor = select.gameObject;
		select.menuButton = Child<UIButton>("WeaponMenuButton", select.transform);
		GUI_WeaponSelection_Menu menu = Make("WeaponMenu", null, Vector3.zero).AddComponent<GUI_WeaponSelection_Menu>();
		menu.weaponSelectButton = select;
		select.weaponMenu = menu;
		WeaponSelection selection = GameObject.Find("Player").GetComponent<WeaponSelection>();
		// One button per weapon slot; the names cover two weapons, which every button and the HUD
		// icons share.
		menu.buttons = new GUI_WeaponSelection_Button[selection.weaponSlots.Count];
		string[] names = { "Pistol", "Machinegun" };
		select.weaponIcons = new UISprite[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			select.weaponIcons[i] = Child<UISprite>(names[i] + "HudIcon", select.transform);
			select.weaponIcons[i].spriteName = names[i];
		}
		for (int i = 0; i < menu.buttons.Length; i++)
		{
			GUI_WeaponSelection_Button button = Make(selection.weaponSlots[i].WeaponType + "Button", menu.transform, Vector3.zero).AddComponent<GUI_WeaponSelection_Button>();
			button.slot = button.gameObject.AddComponent<UISprite>();
			button.gameObject.AddComponent<TweenColor>();
			button.weaponSlot = selection.weaponSlots[i];
			button.weaponMenu = menu;
			button.weaponSprites = new UISprite[names.Length];
			for (int j = 0; j < names.Length; j++)
			{
				button.weaponSprites[j] = Child<UISprite>(names[j] + "Sprite", button.transform);
				button.weaponSprites[j].spriteName = names[j];
			}
			menu.buttons[i] = button;
		}
	}

	// the rig with the on-screen move joystick and the free-look button (top right)
	public static void Walk()
	{
		Level("Walk");
		Joystick joystick = Make("Joystick", null, Vector3.zero).AddComponent<Joystick>();
		joystick.radius = 100f;
		joystick.deadZoneRadius = 5f;
		// At (0.9, 0.9) in viewport space, top right, with a 50 x 50 pixel inset.
		GameObject freeLook = Make("FreeLook", null, new Vector3(0.9f, 0.9f, 0f));
		freeLook.AddComponent<GUITexture>().pixelInset = new Rect(0f, 0f, 50f, 50f);
		freeLook.AddComponent<FreeLookButton>().DownColor = Color.red;
	}

	// a trigger zone of component T (KillPlayerTrigger, FireDamage ...) at position
	public static T Zone<T>(Vector3 position) where T : Component
	{
		GameObject go = Make(typeof(T).Name, null, position);
		// So raycasts pass through the zone.
		go.layer = 2;	// Ignore Raycast
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// A 2 x 2 x 2 box: it spans 1 unit each way from the position.
		box.size = new Vector3(2f, 2f, 2f);
		return go.AddComponent<T>();
	}

	// the rig with the score
	public static void Hud()
	{
		Level("Find the exit", "Open the door");
		Transform anchor = Find("HUD");
		HUD_ScoreText score = Make("Score", anchor, Vector3.zero).AddComponent<HUD_ScoreText>();
		score.scoreText = Child<UILabel>("ScoreLabel", score.transform);
		score.scoreText.gameObject.AddComponent<TweenColor>();
		score.addScoreText = Make("AddScore", anchor, Vector3.zero).AddComponent<HUD_AddScoreText>();
		score.addScoreText.textLabel = Child<UILabel>("AddScoreLabel", score.addScoreText.transform);
		score.addScoreText.textLabel.gameObject.AddComponent<TweenColor>();
	}

	// three objectives, each marked by a post on the x axis; a trigger in front of the player ends the first;
	// a bag to the right, its pool, a bag spawner in the open and one behind a wall; the two arrows
	public static void Objectives()
	{
		LevelManager level = Level("Reach the door", "Open the door", "Escape");
		for (int i = 0; i < level.Objectives.Length; i++)
		{
			// Posts at x = -10, -20, -30 for objectives 0, 1, 2.
			level.Objectives[i].ObjectiveTransform = new Transform[] { Visual("Post" + i, null, new Vector3(-10f * (i + 1), 0f, 0f)) };
			level.Objectives[i].OutlineMaterial = new Material[] { new Material(Shader.Find("Outline")) };
		}
		// At z 6, in front of the player's start.
		Zone<NextObjectiveTrigger>(new Vector3(0f, 1f, 6f)).Obj = level.Objectives[0];

		// Only layer 9 counts for visibility; the wall on it stands between the start and the
		// hidden spawner at (20, 0.5, 22), while the open spawner at x -20 has nothing in the way.
		level.VisibilityLayers = 1 << 9;
		GameObject wall = Make("Wall", null, new Vector3(20f, 1f, 20f));
		wall.layer = 9;
		wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		Make("OpenSpawner", level.BagSpawners, new Vector3(-20f, 0.5f, 0f));
		Make("HiddenSpawner", level.BagSpawners, new Vector3(20f, 0.5f, 22f));
		PlayerSoundFXController fx = Make("SoundFX", null, Vector3.zero).AddComponent<PlayerSoundFXController>();
		fx.SoundFXObject = fx.gameObject;
		fx.gameObject.AddComponent<AudioSource>();
		Bag bag = Zone<Bag>(new Vector3(3f, 1f, 0f));
		bag.name = "Bag";
		// The pool is parked 50 units below the floor.
		bag.ObjectPool = Make("BagPool", null, new Vector3(0f, -50f, 0f)).transform;

		ArrowScript objectiveArrow = Make("ObjectiveArrow", Find("Player"), new Vector3(0f, 2.5f, 0f)).AddComponent<ArrowScript>();
		objectiveArrow.Arrow = Visual("ObjectiveArrowMesh", objectiveArrow.transform, objectiveArrow.transform.position);
		GameObject crate = Make("Crate", null, new Vector3(1.5f, 0f, 5f));
		crate.tag = "Enemy";
		crate.AddComponent<BoxCollider>().size = new Vector3(3f, 6f, 1f);
		crate.AddComponent<Arrow>().ArrowTransform = Visual("CrateArrow", crate.transform, new Vector3(1.5f, 3.5f, 5f));
	}
}

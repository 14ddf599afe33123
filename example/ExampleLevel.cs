// The example's level scene: what the Unity editor's scene file would hold, built from the game's real
// components with the inspector values they need. The tests load the same scene.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the example level in code. Register hands Build to Host.RegisterScene under Index and
/// Name. Rig, Guard, EnemyBody and Enemy make the scene's pieces, and each of them draws on the
/// small factories Make, Visual, Child and Emitter.
/// </summary>
public static class ExampleLevel
{
	/// <summary>
	/// Scene number for this level. Rig's stats screen sets its Continue to load Index + 1 (4), and
	/// the main menu's level select uses this same value as the level's LevelID.
	/// </summary>
	public const int Index = 3;
	public const string Name = "Example_Level";

	/// <summary>
	/// Program calls this before it loads any scene, so that loading by Index or Name can find
	/// Build.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene(Index, Name, Build);
	}

	/// <summary>
	/// Creates an empty GameObject, hangs it under parent if there is one, and sets its world
	/// position (not an offset from parent). For example, Make("Hand", player, (0.3, 1.4, 0.4))
	/// with the player at (0, 1, 0) puts the hand at world (0.3, 1.4, 0.4), which is local (0.3,
	/// 0.4, 0.4). A null parent leaves the object at the scene root.
	/// </summary>
	public static GameObject Make(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Same as Make, plus a MeshRenderer that gets a new Diffuse material on every call, so no two
	/// visuals share a material. It returns the transform, not the GameObject.
	/// </summary>
	public static Transform Visual(string name, Transform parent, Vector3 position)
	{
		GameObject go = Make(name, parent, position);
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		return go.transform;
	}

	/// <summary>
	/// The child is placed at the world origin, not at its parent's position, because Make treats
	/// Vector3.zero as a world position. It returns the added component, so a caller can assign it
	/// straight to an inspector field.
	/// </summary>
	public static T Child<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent, Vector3.zero).AddComponent<T>();
	}

	/// <summary>
	/// Unlike Make, this needs a non-null parent, since the emitter is placed at parent.position.
	/// </summary>
	public static ParticleEmitter Emitter(string name, Transform parent)
	{
		return Make(name, parent, parent.position).AddComponent<ParticleEmitter>();
	}

	/// <summary>
	/// One objective and one guard. The guard stands 8 m along +z from the spawn and faces -z, back
	/// toward the player at (0, 1, 0), so the camera behind the player looks at it.
	/// </summary>
	public static void Build()
	{
		Rig("Take out the guard");
		Guard(new Vector3(0f, 0f, 8f));
	}

	// the common level rig: ground, managers, HUD, player with the pistol, camera, shop, stats, a checkpoint at the
	// spawn and the LevelManager with one objective for each text
	public static LevelManager Rig(params string[] objectiveTexts)
	{
		// A 100 × 1 × 100 box centred at y -0.5 puts its top face at y 0, the height that the
		// player, spawnpoint and enemies are measured from.
		GameObject ground = Make("Ground", null, new Vector3(0f, -0.5f, 0f));
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);

		// managers
		GameObject managers = Make("Managers", null, Vector3.zero);
		managers.AddComponent<PlayerManager>();
		managers.AddComponent<EnemyManager>();

		// HUD
		Transform hud = Make("HUD", null, Vector3.zero).transform;
		GameObject fire = Make("FireButton", hud, Vector3.zero);
		fire.AddComponent<FireButton>();
		AmmoDisplay ammo = Make("AmmoDisplay", hud, Vector3.zero).AddComponent<AmmoDisplay>();
		ammo.ammoLabel = Child<UILabel>("AmmoLabel", ammo.transform);
		InfoText info = Make("InfoText", null, Vector3.zero).AddComponent<InfoText>();
		info.textLabel = Child<UILabel>("InfoLabel", info.transform);
		// The tween's eventReceiver is the InfoText object, so the scale tween on the label
		// reports to InfoText rather than to the label's own object.
		info.textLabel.gameObject.AddComponent<TweenScale>().eventReceiver = info.gameObject;
		GUI_Ingame gui = Make("GUI_Ingame", null, Vector3.zero).AddComponent<GUI_Ingame>();
		gui.guiAnchors = new GameObject[] { hud.gameObject };
		gui.showOnStart = true;
		HUD_HitIndicator hit = Make("HitIndicator", hud, Vector3.zero).AddComponent<HUD_HitIndicator>();
		hit.Left = Child<UISprite>("Left", hit.transform);
		hit.Right = Child<UISprite>("Right", hit.transform);
		hit.Bottom = Child<UISprite>("Bottom", hit.transform);
		ActionButton action = Make("ActionButton", hud, Vector3.zero).AddComponent<ActionButton>();
		action.button = Child<UIButton>("ActionButtonSprite", action.transform);
		Audio_PlayerVoiceController voice = Make("PlayerVoice", hud, Vector3.zero).AddComponent<Audio_PlayerVoiceController>();
		voice.audioSource = voice.gameObject.AddComponent<AudioSource>();
		// An empty array rather than null, so code that walks the phrases finds none instead of a
		// missing field.
		voice.phrases = new Audio_PlayerPhrase[0];

		// the pause menu with its settings and music, and the map; their buttons sit beside the HUD, which GUI_Ingame
		// hides while they are open, so that the Pause and Map keys also close them
		MusicPlayer music = Make("Music", null, Vector3.zero).AddComponent<MusicPlayer>();
		music.MainClip = Child<AudioSource>("MainClip", music.transform);
		music.PauseClip = Child<AudioSource>("PauseClip", music.transform);
		Make("PauseButton", null, Vector3.zero).AddComponent<GUI_Ingame_PauseButton>();
		GameObject panel = Make("PausePanel", null, Vector3.zero);
		PauseMenu pause = Make("PauseMenu", null, Vector3.zero).AddComponent<PauseMenu>();
		pause.menuPanels = new GameObject[] { panel };
		pause.ResumeButton = Child<UIButton>("Resume", panel.transform);
		pause.MainMenuButton = Child<UIButton>("MainMenu", panel.transform);
		pause.ObjectiveDescription = Child<UILabel>("Description", panel.transform);
		PauseMenu_Settings settings = panel.AddComponent<PauseMenu_Settings>();
		settings.sensitivityLabel = Child<UILabel>("PauseSensitivity", panel.transform);
		settings.soundButton = Child<UICheckbox>("PauseSound", panel.transform);
		settings.musicButton = Child<UICheckbox>("PauseMusic", panel.transform);
		settings.fullscreenButton = Child<UICheckbox>("PauseFullscreen", panel.transform);
		settings.sensPlusButton = Child<UIButton>("PausePlus", panel.transform);
		settings.sensMinusButton = Child<UIButton>("PauseMinus", panel.transform);
		GameObject mapRoot = Make("MapRoot", null, Vector3.zero);
		mapRoot.AddComponent<UIRoot>();
		GUI_Map map = mapRoot.AddComponent<GUI_Map>();
		map.guiAnchors = new GameObject[] { Make("MapPanel", mapRoot.transform, Vector3.zero) };
		// The map camera hangs 60 m above the origin and is pitched 90° about x, so it looks
		// straight down at the ground.
		map.mapCamera = Make("MapCamera", null, new Vector3(0f, 60f, 0f)).AddComponent<Camera>();
		map.mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		map.closeButton = Make("CloseMap", map.guiAnchors[0].transform, Vector3.zero);
		map.playerIcon = Child<UISprite>("PlayerIcon", map.guiAnchors[0].transform);
		map.objectiveIcon = Child<UISprite>("ObjectiveIcon", map.guiAnchors[0].transform);
		Make("MapButton", null, Vector3.zero).AddComponent<GUI_Ingame_MapButton>().map = map;

		// player
		// the player's pivot is the middle of its CharacterController, one metre above the ground
		GameObject player = Make("Player", null, new Vector3(0f, 1f, 0f));
		player.tag = "Player";
		// A height of 2 with the pivot 1 m up means the controller spans y 0 to 2 and stands
		// exactly on the ground's top face.
		player.AddComponent<CharacterController>().height = 2f;
		player.AddComponent<TP_Controller>();
		player.AddComponent<TP_Motor>();
		TP_Animator animator = player.AddComponent<TP_Animator>();
		animator.MeshTransform = Visual("PlayerMesh", player.transform, Vector3.zero);
		animator.MeshTransform.gameObject.AddComponent<Animation>().wrapMode = WrapMode.Loop;
		player.AddComponent<AudioListener>();
		// The camera's target: 0.6 m above the pivot and 0.5 m to the side, at world (0.5, 1.6,
		// 0). The hand below it is the parent of the weapon slots and the muzzle.
		Transform lookAt = Make("LookAt", player.transform, new Vector3(0.5f, 1.6f, 0f)).transform;
		Transform hand = Make("Hand", player.transform, new Vector3(0.3f, 1.4f, 0.4f)).transform;

		GameObject deathCam = Make("DeathCamera", null, Vector3.zero);
		deathCam.AddComponent<Camera>();
		deathCam.AddComponent<AudioListener>();
		deathCam.AddComponent<ImageEffect_Grayscale>();
		Player_DeathCamera deathCamera = deathCam.AddComponent<Player_DeathCamera>();

		PlayerHealth health = player.AddComponent<PlayerHealth>();
		health.maxHealth = 100;
		health.healthBar = Visual("HealthBar", player.transform, new Vector3(0f, 2.2f, 0f));
		health.Mesh = animator.MeshTransform;
		health.boneMeshParent = animator.MeshTransform;
		health.Ragdoll = Make("PlayerRagdoll", player.transform, Vector3.zero).AddComponent<RagdollController>();
		health.Ragdoll.modelMesh = Make("RagdollMesh", health.Ragdoll.transform, Vector3.zero).transform;
		health.Ragdoll.modelRenderer = health.Ragdoll.modelMesh.gameObject.AddComponent<SkinnedMeshRenderer>();
		health.Ragdoll.gameObject.SetActive(false);
		health.deathCamera = deathCamera;
		// The pool object sits 50 m below the ground, out of the level's play space.
		health.objectPool = Make("PlayerPool", null, new Vector3(0f, -50f, 0f)).transform;
		health.PlayerMaterial = animator.MeshTransform.renderer.material;
		health.SpawnEffectPlane = Visual("SpawnPlane", player.transform, Vector3.zero);
		health.KillEffectPlane = Visual("KillPlane", player.transform, Vector3.zero);

		// a weapon slot for each class, and the pistol
		WeaponSelection selection = player.AddComponent<WeaponSelection>();
		selection.weaponSlots = new List<Player_WeaponSlot>();
		// One slot for each value of WeaponType, named from the enum value (for example
		// "PistolSlot"). All slots sit at the hand's world position, and they are added to
		// weaponSlots in the enum's order.
		foreach (PlayerManager.WeaponType type in System.Enum.GetValues(typeof(PlayerManager.WeaponType)))
		{
			Player_WeaponSlot slot = Make(type + "Slot", hand, hand.position).AddComponent<Player_WeaponSlot>();
			slot.WeaponType = type;
			selection.weaponSlots.Add(slot);
		}
		// The pool is at world (0, 1, 0), the player's pivot. The pistol starts there rather than
		// in the hand.
		Transform weaponPool = Make("WeaponPool", player.transform, new Vector3(0f, 1f, 0f)).transform;
		GameObject pistolObject = Make("Pistol", weaponPool, weaponPool.position);
		WeaponData data = pistolObject.AddComponent<WeaponData>();
		data.Type = PlayerManager.WeaponType.Pistol;
		data.Icon = Child<UISprite>("PistolIcon", hud);
		data.WeaponMesh = Visual("PistolMesh", pistolObject.transform, pistolObject.transform.position);
		data.HandTransform = hand;
		data.HSpread = 0.01f;
		data.VSpread = 0.01f;
		data.ShootAnimation = "fire1hand";
		data.Damage = 30;
		data.Distance = 60f;
		data.RandomDamageModifier = 5;
		data.RateOfFire = 0.3f;
		// The pistol starts with 24 rounds and can hold at most 48.
		data.RoundsTotal = 24;
		data.RoundsMax = 48;
		data.AddOnStart = true;
		Pistol pistol = pistolObject.AddComponent<Pistol>();
		// The muzzle hangs under the hand, not under the pistol. It sits 0.3 m along world +z from
		// the hand, at (0.3, 1.4, 0.7), which is toward the guard.
		pistol.MuzzleTransform = Make("Muzzle", hand, hand.position + new Vector3(0f, 0f, 0.3f)).transform;
		pistol.TracerParticles = Emitter("Tracer", pistol.MuzzleTransform);
		// The tracer particles leave the muzzle at 100 along the muzzle's local z.
		pistol.TracerParticles.localVelocity = new Vector3(0f, 0f, 100f);
		pistol.CasingParticles = Emitter("Casing", pistol.MuzzleTransform);
		pistol.HitParticles = new Transform[] { Make("HitSparks", null, Vector3.zero).AddComponent<ParticleSystem>().transform };
		pistol.MuzzleFlash = Visual("MuzzleFlash", pistol.MuzzleTransform, pistol.MuzzleTransform.position);
		pistol.MuzzleLight = Make("MuzzleLight", pistol.MuzzleTransform, pistol.MuzzleTransform.position).AddComponent<Light>();
		// Physics.DefaultRaycastLayers leaves out the Ignore Raycast layer, so the pistol's shots
		// pass through the checkpoint's trigger box set up further down.
		pistol.LayersChecked = Physics.DefaultRaycastLayers;

		// the gameplay camera
		GameObject cameraObject = Make("Main Camera", null, new Vector3(0f, 2f, -4f));
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<TP_Camera>().TargetLookAt = lookAt;

		// Targeting works from the same pistol object and muzzle that the Pistol component uses,
		// so aiming and shooting start from one point.
		Targeting targeting = Make("Targeting", player.transform, Vector3.zero).AddComponent<Targeting>();
		targeting.Crosshair = Child<UISprite>("Crosshair", hud);
		targeting.WeaponTransform = pistolObject.transform;
		targeting.MuzzleTransform = pistol.MuzzleTransform;

		// the weapon shop (entered from the HUD) and its pistol item
		GameObject shop = Make("WeaponShop", null, new Vector3(0f, -100f, 0f));
		WeaponBuyMenu buyMenu = shop.AddComponent<WeaponBuyMenu>();
		buyMenu.buyButton = Child<UIButton>("Buy", shop.transform);
		buyMenu.backButton = Child<UIButton>("Back", shop.transform);
		buyMenu.ReplaceButon = Child<UIButton>("Replace", shop.transform);
		buyMenu.CancelButon = Child<UIButton>("Cancel", shop.transform);
		buyMenu.shopPanel = Make("ShopPanel", shop.transform, shop.transform.position);
		buyMenu.ReplaceDialogBox = Make("ReplaceDialog", shop.transform, shop.transform.position);
		buyMenu.buyButtonText = Child<UILabel>("BuyText", shop.transform);
		buyMenu.ReplaceWeaponIcon = Child<UISprite>("ReplaceIcon", shop.transform);
		buyMenu.weaponIcons = new UISprite[0];
		buyMenu.ReplaceText = Child<UILabel>("ReplaceText", shop.transform);
		buyMenu.CashName = Child<UILabel>("CashName", shop.transform);
		buyMenu.CashText = Child<UILabel>("CashText", shop.transform);
		buyMenu.PriceName = Child<UILabel>("PriceName", shop.transform);
		buyMenu.PriceText = Child<UILabel>("PriceText", shop.transform);
		buyMenu.WeaponStats = Make("WeaponStats", shop.transform, shop.transform.position).AddComponent<WeaponShopStats>();
		buyMenu.WeaponStats.DamageMesh = Child<UISlider>("Damage", buyMenu.WeaponStats.transform);
		buyMenu.WeaponStats.ROFMesh = Child<UISlider>("RateOfFire", buyMenu.WeaponStats.transform);
		buyMenu.WeaponStats.AccuracyMesh = Child<UISlider>("Accuracy", buyMenu.WeaponStats.transform);
		WeaponShopSelection shopSelection = shop.AddComponent<WeaponShopSelection>();
		shopSelection.ShopCamera = Make("ShopCamera", shop.transform, shop.transform.position).AddComponent<Camera>().transform;
		shopSelection.FadePlane = Visual("ShopFade", shop.transform, shop.transform.position).gameObject;
		shopSelection.ExitButton = Child<UIButton>("Exit", shop.transform);
		shopSelection.AvailableMaterial = new Material(Shader.Find("Diffuse"));
		shopSelection.UnavailableMaterial = new Material(Shader.Find("Diffuse"));
		ShopItem item = Visual("PistolItem", shop.transform, shop.transform.position).gameObject.AddComponent<ShopItem>();
		// The shop item points at the very pistol object in the player's WeaponPool, not at a
		// copy.
		item.Weapon = pistolObject;
		item.Name = "Pistol";
		item.EquipedGUI = Visual("Equiped", item.transform, item.transform.position).renderer;
		item.PermaEquipGUI = Visual("PermaEquiped", item.transform, item.transform.position).renderer;
		item.UnlockProgress = Visual("UnlockProgress", item.transform, item.transform.position);
		shopSelection.Weapons = new List<ShopItem> { item };
		shopSelection.ClassPreviewPositions = new List<Transform>();

		// level statistics
		LevelStats stats = Make("LevelStats", null, Vector3.zero).AddComponent<LevelStats>();
		stats.LevelStatsCamera = Make("StatsCamera", stats.transform, Vector3.zero).AddComponent<Camera>();
		stats.TouchScript = Make("Continue", stats.transform, Vector3.zero).AddComponent<ChangeLevelTouch>();
		stats.TouchScript.FadePlane = Visual("StatsFade", stats.transform, Vector3.zero);
		// With Index 3, the stats screen's Continue loads scene 4.
		stats.TouchScript.LevelToLoad = Index + 1;
		stats.BestKDGUI = Make("BestKD", stats.transform, Vector3.zero);
		stats.BestTimeGUI = Make("BestTime", stats.transform, Vector3.zero);
		stats.StatLabelObjects = new GameObject[0];
		stats.KillsText = Child<LevelStats_Kills>("Kills", stats.transform);
		stats.DeathsText = Child<LevelStats_Deaths>("Deaths", stats.transform);
		stats.MoneyEarnedText = Child<LevelStats_MoneyEarned>("MoneyEarned", stats.transform);
		stats.MoneySpentText = Child<LevelStats_MoneySpent>("MoneySpent", stats.transform);
		stats.LevelTimeText = Child<LevelStats_LevelTime>("LevelTime", stats.transform);
		stats.BonusText = Child<LevelStats_BonusScore>("Bonus", stats.transform);
		// Each stats text gets its UILabel on its own object, next to the stats component that
		// writes into it.
		stats.KillsText.textLabel = stats.KillsText.gameObject.AddComponent<UILabel>();
		stats.DeathsText.textLabel = stats.DeathsText.gameObject.AddComponent<UILabel>();
		stats.MoneyEarnedText.textLabel = stats.MoneyEarnedText.gameObject.AddComponent<UILabel>();
		stats.MoneySpentText.textLabel = stats.MoneySpentText.gameObject.AddComponent<UILabel>();
		stats.LevelTimeText.textLabel = stats.LevelTimeText.gameObject.AddComponent<UILabel>();
		stats.BonusText.textLabel = stats.BonusText.gameObject.AddComponent<UILabel>();
		stats.TapContinueText = Child<UILabel>("TapContinue", stats.transform);

		// a checkpoint at the spawn
		CheckpointTrigger checkpoint = Make("Checkpoint", null, Vector3.zero).AddComponent<CheckpointTrigger>();
		// Physics.DefaultRaycastLayers leaves out the Ignore Raycast layer, so the player's and
		// enemies' pistol raycasts never hit the checkpoint's box.
		checkpoint.gameObject.layer = 2;	// Ignore Raycast
		BoxCollider checkpointZone = checkpoint.gameObject.AddComponent<BoxCollider>();
		checkpointZone.isTrigger = true;
		// A 4 m cube centred on the origin spans -2 to 2 on each axis, so the player's starting
		// pivot at (0, 1, 0) begins inside the trigger.
		checkpointZone.size = new Vector3(4f, 4f, 4f);
		// The spawnpoint at world (0, 1, 0) matches the player's starting pivot, so respawning
		// there puts the CharacterController back on the ground.
		checkpoint.PlayerSpawnpoint = Make("Spawnpoint", checkpoint.transform, new Vector3(0f, 1f, 0f)).transform;

		// the level and its objectives. The project's Script Execution Order: LevelManager wakes after the level's
		// objects have joined PlayerManager.SaveableEntityList (a fresh start clears their saved state), and the
		// scripts that read the checkpoint it loads in their Awake wake after it
		Host.ExecutionOrder[typeof(LevelManager)] = 100;
		// These readers get 200, above LevelManager's 100.
		foreach (System.Type reader in new System.Type[] { typeof(Tutorial_HelpScreenTrigger), typeof(PrisonCartTrigger), typeof(Morgue_Key), typeof(Morgue_Door), typeof(Morgue_PileController) })
			Host.ExecutionOrder[reader] = 200;
		GameObject levelObject = Make("LevelManager", null, Vector3.zero);
		LevelManager level = levelObject.AddComponent<LevelManager>();
		// Sized from the params array. Rig() with no texts gives an empty Objectives array, and
		// Build's single text gives one object named Objective0.
		level.Objectives = new Objective[objectiveTexts.Length];
		for (int i = 0; i < objectiveTexts.Length; i++)
		{
			Objective objective = Make("Objective" + i, levelObject.transform, Vector3.zero).AddComponent<Objective>();
			objective.ObjectiveText = objectiveTexts[i];
			// Empty arrays rather than null: these objectives have no transforms to point at and
			// no outline materials.
			objective.ObjectiveTransform = new Transform[0];
			objective.OutlineMaterial = new Material[0];
			level.Objectives[i] = objective;
		}
		level.BagSpawners = Make("BagSpawners", levelObject.transform, Vector3.zero).transform;
		level.ActiveEnemyList = new List<AI_Controller>();
		// Mask value 1 is bit 0 only, the Default layer.
		level.VisibilityLayers = 1;
		return level;
	}

	// a guard standing at position, facing -z, with its pistol
	public static AI_Controller_Guard Guard(Vector3 position)
	{
		AI_Controller_Guard controller = Enemy<AI_Controller_Guard>("Guard", position);
		// The guard starts Idle rather than in any other AIState.
		controller.State = AI_Controller.AIState.Idle;
		return controller;
	}

	// an enemy's body standing at position, facing -z: tagged Enemy, with its collider and NavMeshAgent
	public static GameObject EnemyBody(string name, Vector3 position)
	{
		GameObject enemy = Make(name, null, position);
		enemy.tag = "Enemy";
		// A 180° turn about y makes the body face -z. Enemy reads transform.forward later, so this
		// turn has to be set before it does.
		enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		BoxCollider body = enemy.AddComponent<BoxCollider>();
		// A centre 1 m up with a height of 2 makes the box run from the body's position to 2 m
		// above it. For a guard at y 0, that is ground level up to head height.
		body.center = new Vector3(0f, 1f, 0f);
		body.size = new Vector3(1f, 2f, 1f);
		enemy.AddComponent<NavMeshAgent>();
		return enemy;
	}

	// an enemy with a controller of type T (guard, officer, SWAT) standing at position, facing -z, with its pistol
	public static T Enemy<T>(string name, Vector3 position) where T : AI_Controller
	{
		GameObject enemy = EnemyBody(name, position);
		enemy.AddComponent<AI_Steering>();
		enemy.AddComponent<HeadLookController>();
		EnemyHealth health = enemy.AddComponent<EnemyHealth>();
		health.maxHealth = 100;
		health.PointsForKillingMe = 25;
		health.HitColor = Color.red;
		// The mesh sits at the enemy's own position. It also serves as the boneMesh, the
		// animator's MeshTransform and the BottomSpine, so all four fields share one transform.
		health.Mesh = Visual(name + "Mesh", enemy.transform, position);
		health.boneMesh = health.Mesh;
		// The arrow floats 2.5 m above the enemy.
		health.ArrowTransform = Visual(name + "Arrow", enemy.transform, position + Vector3.up * 2.5f);
		AI_Animator animator = enemy.AddComponent<AI_Animator>();
		animator.MeshTransform = health.Mesh;
		animator.MeshTransform.gameObject.AddComponent<Animation>().wrapMode = WrapMode.Loop;
		animator.BottomSpine = health.Mesh;
		T controller = enemy.AddComponent<T>();
		controller.CanRespawn = false;
		GameObject gun = Make(name + "Pistol", enemy.transform, position + Vector3.up * 1.4f);
		EnemyPistol pistol = gun.AddComponent<EnemyPistol>();
		pistol.HandTransform = gun.transform;
		pistol.WeaponTransform = Make(name + "GunMesh", gun.transform, gun.transform.position).transform;
		// The muzzle is 0.3 m along the enemy's forward, which after the turn is -z. For the guard
		// at (0, 0, 8), the gun sits at (0, 1.4, 8) and the muzzle at (0, 1.4, 7.7).
		pistol.MuzzleTransform = Make(name + "Muzzle", gun.transform, gun.transform.position + enemy.transform.forward * 0.3f).transform;
		pistol.MuzzleFlash = Visual(name + "Flash", gun.transform, gun.transform.position);
		pistol.TracerParticles = Emitter(name + "Tracer", gun.transform);
		pistol.CasingParticles = Emitter(name + "Casing", gun.transform);
		pistol.HitParticles = new Transform[0];
		pistol.LayersChecked = Physics.DefaultRaycastLayers;
		pistol.Damage = 1;
		pistol.RandomDamageModifier = 1;
		// the guard, officer and SWAT controllers each declare these fields
		dynamic fields = controller;
		// The cast gives the dynamic assignment a LayerMask rather than an int. Value 1 means the
		// Default layer only.
		fields.VisibilityLayers = (LayerMask)1;
		// The targeting start point is 1.6 m above the enemy's position, above the gun at 1.4 m.
		fields.TargetingStartPoint = Make(name + "Eyes", enemy.transform, position + Vector3.up * 1.6f).transform;
		fields.WeaponScript = pistol;
		return controller;
	}
}

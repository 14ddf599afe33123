// Scene pieces that only the enemy and world tests load: officers, SWAT, ragdolls, pools, spawners, sectors,
// walls, a turret and its lever, barrels, doors.
using System.Collections.Generic;
using UnityEngine;

public static class EnemyScenes
{
	// a ragdoll for the enemy, out of sight until its death
	public static RagdollController Ragdoll(EnemyHealth health)
	{
		// Parented to the enemy so it can be found from it. Death puts it where the enemy fell:
		// the killstreak test expects z 8.
		RagdollController ragdoll = ExampleLevel.Make(health.name + "Ragdoll", health.transform, new Vector3(0f, -20f, 0f)).AddComponent<RagdollController>();
		ragdoll.killTimer = 5f;
		// The bones object has to exist before Skin, which adds the renderer to it.
		ragdoll.modelMesh = ExampleLevel.Make("RagdollBones", ragdoll.transform, ragdoll.transform.position).transform;
		Skin(ragdoll);
		// It stays inactive until death. The killstreak test checks that it is active after the
		// kill.
		ragdoll.gameObject.SetActive(false);
		health.Ragdoll = ragdoll;
		return ragdoll;
	}

	public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger)
	{
		BoxCollider box = ExampleLevel.Make(name, null, position).AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		if (trigger)
			box.gameObject.layer = 2;	// Ignore Raycast
		return box;
	}

	// a spawner with its move target one metre ahead
	public static AI_Spawner Spawner(string name, Vector3 position)
	{
		AI_Spawner spawner = ExampleLevel.Make(name, null, position).AddComponent<AI_Spawner>();
		// The target is a child of the spawner. The position is in world space, so the target sits
		// one metre towards +z.
		ExampleLevel.Make(name + "Target", spawner.transform, position + Vector3.forward);
		return spawner;
	}

	// the enemy pool with its lists; unlock is the level's inspector UnlockEnemy
	public static AI_Pool Pool(AI_Pool.LevelUnlockEnemy unlock, AI_PoolEntity[] guards, AI_PoolEntity[] officers)
	{
		AI_Pool pool = ExampleLevel.Make("AI_Pool", null, Vector3.zero).AddComponent<AI_Pool>();
		pool.UnlockEnemy = unlock;
		pool.GuardList = guards;
		pool.OfficerList = officers;
		// The SWAT lists are empty arrays. These levels place only guards and officers.
		pool.SwatList = new AI_PoolEntity[0];
		pool.SwatShieldList = new AI_PoolEntity[0];
		return pool;
	}

	public static AI_PoolEntity Entity(AI_Controller enemy, EnemyType type)
	{
		AI_PoolEntity entity = enemy.gameObject.AddComponent<AI_PoolEntity>();
		entity.Type = type;
		return entity;
	}

	// a sector whose trigger box covers center/size, with its enemy slots, spawners and patrol points
	public static SectorController Sector(Vector3 center, Vector3 size, List<AI_PoolEntity> enemies, List<AI_Spawner> spawners, params Vector3[] patrolPoints)
	{
		// Box with trigger true also puts the sector on layer 2, so raycasts pass through it.
		SectorController sector = Box("Sector", center, size, true).gameObject.AddComponent<SectorController>();
		sector.SectorEnemyList = enemies;
		sector.EnemySpawnPointList = spawners;
		// Patrol points are children of one PatrolPoints object, numbered in the order given. The
		// sector test expects two of them to be active.
		sector.EnemyPatrolPointList = ExampleLevel.Make("PatrolPoints", sector.transform, center).transform;
		for (int i = 0; i < patrolPoints.Length; i++)
			ExampleLevel.Make("PatrolPoint" + i, sector.EnemyPatrolPointList, patrolPoints[i]);
		return sector;
	}

	// moves the player and the spawn: the camera then no longer sees the world origin, where the spawner check
	// finds an inactive enemy's bounds
	public static void MoveStart(Vector3 position)
	{
		GameObject.Find("Checkpoint").transform.position = position;
		// The player goes one metre above the spawn point, not onto it.
		GameObject.FindWithTag("Player").transform.position = position + Vector3.up;
	}

	// the renderer a ragdoll fades
	public static void Skin(RagdollController ragdoll)
	{
		ragdoll.modelRenderer = ragdoll.modelMesh.gameObject.AddComponent<SkinnedMeshRenderer>();
		// A new material for each ragdoll, so fading one leaves the others alone.
		ragdoll.modelRenderer.material = new Material(Shader.Find("Diffuse"));
	}

	// a tween named `name` that turns obj a quarter round
	public static iTweenEvent Tween(GameObject obj, string name)
	{
		iTweenEvent tween = obj.AddComponent<iTweenEvent>();
		tween.tweenName = name;
		// It only plays when called by its name: "aim" for the turret's barrel, "turnOff" for the
		// lever.
		tween.playAutomatically = false;
		tween.type = iTweenEvent.TweenType.RotateBy;
		// iTween's RotateBy counts whole turns, so 0.25 about z is 90 degrees.
		tween.Values["amount"] = new Vector3(0f, 0f, 0.25f);
		tween.Values["time"] = 0.5f;
		return tween;
	}

	// a turret at eye height sweeping between two points on either side of the player
	public static Turret Turret(Vector3 position)
	{
		GameObject turretObject = ExampleLevel.Make("Turret", null, position);
		// Turned 180 degrees to face -z, where the seek ray and muzzle sit one metre out.
		turretObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Turret turret = turretObject.AddComponent<Turret>();
		turret.TurretTransform = turretObject.transform;
		turret.SeekRayTransform = ExampleLevel.Make("SeekRay", turretObject.transform, position + new Vector3(0f, 0f, -1f)).transform;
		turret.MuzzleTransform = ExampleLevel.Make("TurretMuzzle", turretObject.transform, position + new Vector3(0f, 0f, -1f)).transform;
		turret.TargetA = ExampleLevel.Make("TargetA", null, new Vector3(-10f, position.y, 0f)).transform;
		turret.TargetB = ExampleLevel.Make("TargetB", null, new Vector3(10f, position.y, 0f)).transform;
		turret.MuzzleFlash = ExampleLevel.Visual("TurretFlash", turret.MuzzleTransform, turret.MuzzleTransform.position).renderer;
		turret.TracerParticles = ExampleLevel.Emitter("TurretTracer", turret.MuzzleTransform);
		turret.BarrelTween = Tween(ExampleLevel.Make("Barrel", turretObject.transform, position), "aim");
		ExampleLevel.Child<LineRenderer>("Laser", turretObject.transform);
		// Every child gets the turret's 180-degree turn, so they all point the way it faces.
		foreach (Transform child in turretObject.transform)
			child.rotation = turretObject.transform.rotation;
		turret.SeekingRotationSpeed = 2f;
		turret.HSpread = 0.01f;
		turret.VSpread = 0.01f;
		// A bit mask: layer 8 only.
		turret.Layers = 1 << 8;
		turret.PointsForKillingMe = 40;
		turret.Damage = 2;
		turret.RandomDamageModifier = 1;
		turret.RateOfFire = 0.25f;
		return turret;
	}

	// the turret's lever: a trigger zone around `position` with the generator in front of the player
	public static TurretGeneratorTrigger Lever(Turret turret, Vector3 position)
	{
		BoxCollider zone = EnemyScenes.Box("LeverZone", position, new Vector3(4f, 4f, 4f), true);
		TurretGeneratorTrigger lever = zone.gameObject.AddComponent<TurretGeneratorTrigger>();
		lever.TurretTransform = turret.transform;
		lever.GeneratorTransform = EnemyScenes.Box("Generator", position + new Vector3(0f, 0f, 3f), Vector3.one, false).transform;
		lever.Handle = ExampleLevel.Make("Handle", lever.GeneratorTransform, lever.GeneratorTransform.position);
		Tween(lever.Handle, "turnOff");
		return lever;
	}

	// the camera shake and the screen effects it blurs
	public static void Shake()
	{
		GameObject camera = GameObject.Find("Main Camera");
		camera.AddComponent<CameraShake>();
		Player_ScreenFX fx = camera.AddComponent<Player_ScreenFX>();
		fx.blurEffect = camera.AddComponent<MotionBlur>();
		fx.ssaoEffect = camera.AddComponent<SSAOEffect>();
		fx.aaEffect = camera.AddComponent<AntialiasingAsPostEffect>();
		fx.sunEffects = camera.AddComponent<SunShafts>();
		fx.bloomEffect = camera.AddComponent<BloomAndFlares>();
	}

	// an explosion prefab reaching `radius` metres
	public static Transform Explosion(float radius)
	{
		GameObject explosion = ExampleLevel.Make("Explosion", null, Vector3.zero);
		ExplosionSimple simple = explosion.AddComponent<ExplosionSimple>();
		simple.explosionRadius = radius;
		// DefaultRaycastLayers covers every layer but Ignore Raycast, so trigger boxes on layer 2
		// are not caught.
		simple.ExplosionLayers = Physics.DefaultRaycastLayers;
		return Host.MakePrefab(explosion).transform;
	}

	// a Barrel, BarrelWithMessage or CarExploding standing at position, burning below half its health
	public static T Destructible<T>(string name, Transform parent, Vector3 position, Transform explosion) where T : Component
	{
		GameObject barrel = ExampleLevel.Make(name, parent, position);
		BoxCollider body = barrel.AddComponent<BoxCollider>();
		// A 1×2×1 box centred one metre up, so its base rests on the position.
		body.center = new Vector3(0f, 1f, 0f);
		body.size = new Vector3(1f, 2f, 1f);
		T component = barrel.AddComponent<T>();
		// dynamic lets one method set same-named fields on three unrelated types. A missing field
		// fails only at run time.
		dynamic fields = component;
		fields.MaxHealth = 100;
		barrel.AddComponent<AudioSource>();
		fields.HitSound = new AudioClip[] { new AudioClip("hit", 0.2f) };
		fields.BurnParticles = ExampleLevel.Emitter(name + "Fire", barrel.transform);
		fields.BurnParticles2 = ExampleLevel.Emitter(name + "Fire2", barrel.transform);
		ParticleEmitter smoke = ExampleLevel.Emitter(name + "Smoke", barrel.transform);
		// BarrelWithMessage calls its smoke field SmokeParticles. The other two call it
		// BurnParticlesSmoke.
		if (component is BarrelWithMessage)
			fields.SmokeParticles = smoke;
		else
			fields.BurnParticlesSmoke = smoke;
		fields.BurnLight = ExampleLevel.Child<Light>(name + "Light", barrel.transform);
		fields.Explosion = explosion;
		Transform mesh = ExampleLevel.Visual(name + "Mesh", barrel.transform, position);
		if (component is CarExploding)
		{
			fields.CarMesh = mesh.gameObject;
			// Kinematic so the car stays where it is placed.
			component.rigidbody.isKinematic = true;
			fields.ExplodedReplacement = ExampleLevel.Visual(name + "Wreck", barrel.transform, position);
		}
		else
			fields.BarrelMesh = mesh.gameObject;
		return component;
	}
}


// Scenes that only the Morgue and final-scene tests load: the morgue level on the common level rig, and the final
// cutscene, built from the real components with the inspector values they read.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MorgueScenes
{
	/// <summary>
	/// Scene indexes for the morgue level, the final cutscene and the scene after it.
	/// </summary>
	public const int MorgueIndex = 20, FinalIndex = 23, AfterFinalIndex = 24;

	// The player spawns at (0,1,0) facing +z. Ahead on x = 0.5: the key runner between its nodes at z 5 and 9, the
	// door (trigger at z 12..16, leaf at z 16) and the end trigger at z 20. Left at x = -6 the crematory, right at
	// x = 7 the corpse-pile barrel at z 8 and the pile behind it.
	public static void Morgue()
	{
		// The four objective texts, in the order the level sets them out: runner, key, door, exit.
		ExampleLevel.Rig("Kill the runner with the key", "Pick up the key", "Open the door", "Reach the exit");

		// the key lies out of reach under the floor until the runner carrying it dies
		Morgue_Key key = ExampleLevel.Make("MorgueKey", null, new Vector3(0.5f, -5f, 7f)).AddComponent<Morgue_Key>();
		key.keyObject = ExampleLevel.Visual("KeyMesh", key.transform, key.transform.position).gameObject;
		// A 1 m trigger cube around the key.
		Trigger(key.gameObject, new Vector3(1f, 1f, 1f));

		// the runner carrying the key
		GameObject runner = ExampleLevel.EnemyBody("Runner", new Vector3(0.5f, 0f, 7f));
		Morgue_RunnerSteering steering = runner.AddComponent<Morgue_RunnerSteering>();
		// The runner starts at z 7, midway between its two nodes at z 9 and z 5.
		steering.patrolNodes = new List<Transform> {
			ExampleLevel.Make("RunnerNode0", null, new Vector3(0.5f, 0f, 9f)).transform,
			ExampleLevel.Make("RunnerNode1", null, new Vector3(0.5f, 0f, 5f)).transform };
		Morgue_RunnerHealth health = runner.AddComponent<Morgue_RunnerHealth>();
		health.maxHealth = 60;
		health.PointsForKillingMe = 10;
		health.HitColor = Color.red;
		// Holding the key lets the runner's health reach it when the runner dies.
		health.key = key;
		health.Mesh = ExampleLevel.Visual("RunnerMesh", runner.transform, runner.transform.position);
		// One visual serves as both the hit mesh and the bone mesh.
		health.boneMesh = health.Mesh;
		health.ArrowTransform = ExampleLevel.Visual("RunnerArrow", runner.transform, runner.transform.position + Vector3.up * 2.5f);
		health.Ragdoll = ExampleLevel.Make("RunnerRagdoll", runner.transform, runner.transform.position).AddComponent<RagdollController>();
		health.Ragdoll.modelMesh = ExampleLevel.Make("RunnerRagdollMesh", health.Ragdoll.transform, runner.transform.position).transform;
		health.Ragdoll.modelRenderer = health.Ragdoll.modelMesh.gameObject.AddComponent<SkinnedMeshRenderer>();
		health.Ragdoll.modelRenderer.material = new Material(Shader.Find("Dissolve"));
		health.Ragdoll.killTimer = 3f;
		// The ragdoll starts inactive and uses a Dissolve material with a 3 s kill timer.
		health.Ragdoll.gameObject.SetActive(false);
		// A layer mask of 1 has only bit 0 set, Unity's Default layer. The trigger zones on layer
		// 2 are therefore outside it.
		runner.AddComponent<Morgue_RunnerController>().VisibilityLayers = 1;

		// the door that the key opens
		Morgue_Door door = ExampleLevel.Make("MorgueDoor", null, new Vector3(0.5f, 1f, 14f)).AddComponent<Morgue_Door>();
		// A 4 m deep trigger centred at z 14 spans z 12..16, up to the leaf.
		Trigger(door.gameObject, new Vector3(4f, 2f, 4f));
		door.key = key;
		door.doorObject = ExampleLevel.Visual("DoorLeaf", null, new Vector3(0.5f, 1.5f, 16f)).gameObject;
		// A solid 3 × 3 m collider, 0.2 m thick, blocks the way at z 16 until the leaf moves.
		door.doorObject.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 0.2f);
		door.doorTweenName = "open";
		// Playing "open" slides the leaf 3 m along x, from 0.5 to 3.5.
		Tween(door.doorObject, "open", new Vector3(3.5f, 1.5f, 16f));
		door.openDoorClip = new AudioClip("door", 1f);
		door.gameObject.AddComponent<AudioSource>();

		// the end scene behind the door
		Morgue_EndScene end = ExampleLevel.Make("MorgueEnd", null, new Vector3(0.5f, 1f, 20f)).AddComponent<Morgue_EndScene>();
		// A 2 m deep trigger centred at z 20 spans z 19..21.
		Trigger(end.gameObject, new Vector3(4f, 2f, 2f));
		end.key = key;
		end.CutsceneCamera = ExampleLevel.Make("EndCamera", null, new Vector3(0.5f, 3f, 30f)).AddComponent<Camera>();
		end.CutsceneCamera.gameObject.AddComponent<GlowEffect>();
		// The fade plane is a child of the cutscene camera, so it stays in front of that camera.
		end.FadeEffectPlane = ExampleLevel.Visual("EndFade", end.CutsceneCamera.transform, end.CutsceneCamera.transform.position);
		end.MoveTarget = ExampleLevel.Make("EndMoveTarget", null, new Vector3(0.5f, 1f, 26f)).transform;
		end.doors = new GameObject[] { ExampleLevel.Visual("ExitDoor", null, new Vector3(0.5f, 1.5f, 28f)).gameObject };
		end.tweenName = "open exit";
		// Playing "open exit" raises the exit door 3 m, from y 1.5 to 4.5.
		Tween(end.doors[0], "open exit", new Vector3(0.5f, 4.5f, 28f));
		end.endLight = ExampleLevel.Make("EndLight", null, new Vector3(0.5f, 3f, 28f)).AddComponent<Light>();
		// The end light starts switched off.
		end.endLight.enabled = false;

		// the crematory: its switch slides the body into the fire
		Morgue_Crematory crematory = ExampleLevel.Make("Crematory", null, new Vector3(-6f, 1f, 0f)).AddComponent<Morgue_Crematory>();
		Trigger(crematory.gameObject, new Vector3(3f, 2f, 3f));
		crematory.gameObject.AddComponent<AudioSource>();
		crematory.crematoryClip = new AudioClip("crematory", 5f);
		// The switch gets a plain, non-trigger collider and is not moved to layer 2.
		BoxCollider crematorySwitch = ExampleLevel.Visual("CrematorySwitch", null, new Vector3(-5.5f, 1f, 4f)).gameObject.AddComponent<BoxCollider>();
		crematorySwitch.size = new Vector3(1f, 2f, 0.2f);
		crematory.startSwitch = crematorySwitch;
		crematory.tweenObject = ExampleLevel.Visual("CrematoryTray", null, new Vector3(-6f, 1f, 6f)).gameObject;
		crematory.tweenName = "slide in";
		// "slide in" moves the tray 2 m along z, from 6 to 8.
		Tween(crematory.tweenObject, "slide in", new Vector3(-6f, 1f, 8f));
		// The body is parented to the tray, so the tray's slide carries it along.
		crematory.ragdoll = ExampleLevel.Make("CrematoryBody", crematory.tweenObject.transform, new Vector3(-6f, 1.2f, 6f)).AddComponent<Morgue_Crematory_Ragdoll>();
		crematory.ragdoll.modelRenderer = crematory.ragdoll.gameObject.AddComponent<SkinnedMeshRenderer>();
		crematory.ragdoll.modelRenderer.material = new Material(Shader.Find("Dissolve"));
		crematory.ragdoll.killTimer = 10f;
		crematory.ragdoll.colorChangeTime = 2f;
		// The crematory body uses a 10 s kill timer and 2 s each for its colour change and
		// dissolve.
		crematory.ragdoll.dissolveTime = 2f;

		// the corpse pile and the barrel that blows it up
		Morgue_PileController pile = ExampleLevel.Visual("CorpsePile", null, new Vector3(7f, 1f, 11f)).gameObject.AddComponent<Morgue_PileController>();
		// The pile reuses its own visual's renderer, which then gets a Dissolve material.
		pile.pileRenderer = pile.renderer;
		BoxCollider pileBox = pile.gameObject.AddComponent<BoxCollider>();
		pileBox.size = new Vector3(3f, 2f, 2f);
		pile.pileCollider = pileBox;
		pile.pileRenderer.material = new Material(Shader.Find("Dissolve"));
		// The corpse is parented to the pile and sits 1.5 m above it.
		Morgue_PileRagdoll corpse = ExampleLevel.Make("PileCorpse", pile.transform, new Vector3(7f, 2.5f, 11f)).AddComponent<Morgue_PileRagdoll>();
		corpse.modelRenderer = corpse.gameObject.AddComponent<SkinnedMeshRenderer>();
		corpse.modelRenderer.material = new Material(Shader.Find("Dissolve"));
		corpse.killTimer = 3f;
		// From the barrel at (7, 0.6, 8) the corpse at (7, 2.5, 11) is about √(1.9² + 3²) ≈ 3.55 m
		// away, within the 6 m radius.
		corpse.explosionRadius = 6f;
		GameObject limb = ExampleLevel.Make("PileCorpseLimb", corpse.transform, corpse.transform.position);
		limb.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.8f);
		// The limb gets a collider and a gravity-free rigidbody.
		limb.AddComponent<Rigidbody>().useGravity = false;
		pile.ragdolls = new Morgue_PileRagdoll[] { corpse };

		Morgue_PileBarrel barrel = ExampleLevel.Make("PileBarrel", null, new Vector3(7f, 0.6f, 8f)).AddComponent<Morgue_PileBarrel>();
		// The corpse's explosion is centred on the barrel.
		corpse.explsionTransform = barrel.transform;
		barrel.pileController = pile;
		barrel.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1.2f, 1f);
		barrel.gameObject.AddComponent<AudioSource>();
		barrel.HitSound = new AudioClip[] { new AudioClip("hit", 0.2f) };
		barrel.BarrelMesh = ExampleLevel.Visual("PileBarrelMesh", barrel.transform, barrel.transform.position).gameObject;
		barrel.BurnParticles = ExampleLevel.Emitter("BarrelFire", barrel.transform);
		barrel.BurnParticles2 = ExampleLevel.Emitter("BarrelFire2", barrel.transform);
		barrel.BurnParticlesSmoke = ExampleLevel.Emitter("BarrelSmoke", barrel.transform);
		barrel.BurnAudio = ExampleLevel.Make("BarrelBurnAudio", barrel.transform, barrel.transform.position).AddComponent<AudioSource>();
		barrel.BurnAudio.clip = new AudioClip("burn", 2f);
		// Host.MakePrefab turns the explosion visual into a prefab, which the barrel holds by its
		// transform.
		barrel.Explosion = Host.MakePrefab(ExampleLevel.Visual("BarrelExplosion", null, Vector3.zero).gameObject).transform;
		barrel.HitColor = Color.red;
		barrel.MaxHealth = 100;
		barrel.StartBurnHealth = 50;
		// The remaining inspector values the barrel reads: a hit colour, 100 max health, 50
		// start-burn health and 5 points.
		barrel.PointsForKillingMe = 5;
	}

	// The final cutscene: the player walks toward two SWAT who shoot him, then cheer; fires and explosions around.
	public static void Final()
	{
		GameObject player = ExampleLevel.Make("Player", null, new Vector3(0f, 1f, 0f));
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		FinalScene_PlayerController controller = player.AddComponent<FinalScene_PlayerController>();
		controller.modelMesh = ExampleLevel.Visual("PlayerModel", player.transform, player.transform.position);
		controller.playerAnimator = controller.modelMesh.gameObject.AddComponent<Animation>();
		controller.playerAnimator.wrapMode = WrapMode.Loop;
		// The model has a Spine child at height 1.3; the ragdoll model below gets another object
		// of the same name.
		ExampleLevel.Make("Spine", controller.modelMesh, new Vector3(0f, 1.3f, 0f));
		controller.ragdoll = ExampleLevel.Make("PlayerRagdoll", player.transform, player.transform.position).AddComponent<FinalScene_PlayerRagdoll>();
		controller.ragdoll.modelMesh = ExampleLevel.Make("RagdollModel", controller.ragdoll.transform, player.transform.position).transform;
		GameObject spine = ExampleLevel.Make("Spine", controller.ragdoll.modelMesh, new Vector3(0f, 1.3f, 0f));
		spine.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.3f);
		// The ragdoll's spine has a collider and a kinematic rigidbody, and the ragdoll starts
		// inactive.
		spine.AddComponent<Rigidbody>().isKinematic = true;
		controller.ragdoll.gameObject.AddComponent<AudioSource>();
		controller.ragdoll.DieSoundClips = new AudioClip[] { new AudioClip("die", 3f) };
		controller.ragdoll.gameObject.SetActive(false);

		GameObject cam = ExampleLevel.Make("CutsceneCamera", null, new Vector3(4f, 3f, -4f));
		// Tagged MainCamera, this camera is the one Camera.main returns.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		Tween(cam, "move1", new Vector3(4f, 3f, 2f));
		Tween(cam, "move2", new Vector3(-4f, 2f, 6f));

		FinalScene_Cutscene cutscene = ExampleLevel.Make("FinalScene", null, Vector3.zero).AddComponent<FinalScene_Cutscene>();
		cutscene.cam = cam;
		// Camera point 1 plays "move1" with a time of 4, point 2 plays "move2" with 5, while each
		// iTweenEvent below is set to 1 s.
		cutscene.camPoints = new FinalScene_Cutscene.CameraPoints[] { CamPoint(4f, "move1"), CamPoint(5f, "move2") };
		cutscene.FadePlane = ExampleLevel.Visual("FadePlane", cam.transform, cam.transform.position);
		cutscene.ExplosionPosition = new Transform[] {
			ExampleLevel.Make("Blast1", null, new Vector3(-5f, 0f, 8f)).transform,
			ExampleLevel.Make("Blast2", null, new Vector3(5f, 0f, 8f)).transform };
		cutscene.ExplosionPrefab = Host.MakePrefab(ExampleLevel.Visual("Explosion", null, Vector3.zero).gameObject);
		cutscene.Fire = new ParticleEmitter[] { ExampleLevel.Emitter("Fire1", cutscene.ExplosionPosition[0]), ExampleLevel.Emitter("Fire2", cutscene.ExplosionPosition[1]) };
		cutscene.player = controller;
		// The two SWAT stand at x ±1, z 10, 10 m ahead of the player at the origin.
		cutscene.swat = new FinalScene_SwatController[] { Swat("Swat1", new Vector3(-1f, 0f, 10f)), Swat("Swat2", new Vector3(1f, 0f, 10f)) };
	}

	static FinalScene_SwatController Swat(string name, Vector3 position)
	{
		GameObject go = ExampleLevel.Make(name, null, position);
		// A 180° turn about y faces the SWAT along -z, toward the player.
		go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		go.AddComponent<HeadLookController>();
		FinalScene_SwatController swat = go.AddComponent<FinalScene_SwatController>();
		swat.animator = ExampleLevel.Visual(name + "Mesh", go.transform, position).gameObject.AddComponent<Animation>();
		swat.animator.wrapMode = WrapMode.Loop;
		swat.idleAnimation = "idle";
		swat.fireAnimation = "fire";
		swat.cheerAnimation = "cheer";
		// The hand sits 1.4 m up and 0.3 m toward -z, in front of the SWAT.
		Transform hand = ExampleLevel.Make(name + "Hand", go.transform, position + new Vector3(0f, 1.4f, -0.3f)).transform;
		hand.rotation = go.transform.rotation;
		// The gun starts at the hand's pose but is not parented to it; the weapon holds the hand
		// through HandTransform.
		GameObject gun = ExampleLevel.Make(name + "Gun", null, hand.position);
		gun.transform.rotation = hand.rotation;
		gun.AddComponent<AudioSource>();
		FinalScene_SwatWeapon weapon = gun.AddComponent<FinalScene_SwatWeapon>();
		weapon.HandTransform = hand;
		weapon.WeaponTransform = ExampleLevel.Visual(name + "GunMesh", null, hand.position);
		// The muzzle is 0.5 m further along -z than the hand and is parented to the gun mesh.
		weapon.MuzzleTransform = ExampleLevel.Make(name + "Muzzle", weapon.WeaponTransform, hand.position + new Vector3(0f, 0f, -0.5f)).transform;
		weapon.MuzzleFlash = ExampleLevel.Visual(name + "Flash", null, Vector3.zero);
		weapon.TracerParticles = ExampleLevel.Emitter(name + "Tracer", weapon.MuzzleTransform);
		weapon.CasingParticles = ExampleLevel.Emitter(name + "Casing", weapon.MuzzleTransform);
		weapon.HitParticles = new Transform[] { ExampleLevel.Make(name + "Sparks", null, Vector3.zero).AddComponent<ParticleSystem>().transform };
		// Physics.DefaultRaycastLayers leaves out Ignore Raycast, so the layer-2 trigger zones do
		// not block the shots.
		weapon.LayersChecked = Physics.DefaultRaycastLayers;
		swat.weapon = weapon;
		return swat;
	}

	static FinalScene_Cutscene.CameraPoints CamPoint(float time, params string[] tweens)
	{
		FinalScene_Cutscene.CameraPoints point = new FinalScene_Cutscene.CameraPoints();
		point.tweenTime = time;
		point.tweenNames = tweens;
		return point;
	}

	// a trigger zone on Ignore Raycast, so that the look-at rays pass through it
	static void Trigger(GameObject go, Vector3 size)
	{
		// The layer is set on the whole object, so any other collider on it moves to layer 2 too.
		// The door leaf and crematory switch are separate objects and keep their layers.
		go.layer = 2;
		BoxCollider zone = go.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = size;
	}

	// an iTweenEvent that moves go to `to` in 1 s when played
	static void Tween(GameObject go, string name, Vector3 to)
	{
		iTweenEvent tween = go.AddComponent<iTweenEvent>();
		tween.tweenName = name;
		// With playAutomatically off, the tween plays only when something starts it by its
		// tweenName.
		tween.playAutomatically = false;
		tween.type = iTweenEvent.TweenType.MoveTo;
		tween.Values = new Dictionary<string, object> { { "position", to }, { "time", 1f } };
	}
}

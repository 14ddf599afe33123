/*
 * Builds small levels in code and plays them through the host to check world pieces: a turret and
 * its lever, barrels and a car that explode, charges that message other objects, and doors. Each
 * builder is a static method handed to LoadLevel, which runs it while loading. Builders store the
 * objects a test needs in static fields, so a test may read them only after its LoadLevel call.
 * Tests then drive the player with input or by moving its transform, run the host for set times,
 * and check positions, health, score and PlayerPrefs saves.
 */
using UnityEngine;
using Xunit;

public class WorldTests : LevelRig
{
	/// <summary>
	/// These fields are static so the static builders can pass objects to the tests; TurretLevel
	/// and ChargesLevel both assign turret, so it holds the turret of whichever level was loaded
	/// last.
	/// </summary>
	static Turret turret;
	static TurretGeneratorTrigger lever;

	static void TurretLevel()
	{
		ExampleLevel.Rig("Shut down the turret");
		turret = EnemyScenes.Turret(new Vector3(6f, 1f, 15f));
		lever = EnemyScenes.Lever(turret, Vector3.zero);
		lever.Objective = true;
	}

	// J19: the turret sweeps, locks on the player and shoots; the lever (action key) shuts it down for its points
	[Fact]
	public void ATurretShootsThePlayerUntilItsLeverIsPulled()
	{
		LoadLevel(5, "Turret", TurretLevel);
		Assert.True(Mathf.Abs(turret.transform.eulerAngles.y - 180f) > 20f);
		Assert.True(turret.GetComponentInChildren<LineRenderer>().enabled);
		Assert.Equal(100, PlayerHealth.Instance.curHealth);
		Host.Run(3f);
		// Three seconds of locked-on fire take more than 10 of the player's 100 health.
		Assert.True(PlayerHealth.Instance.curHealth < 90);

		// The player stays at the spawn, where the lever was placed at Vector3.zero, so the action
		// key reaches it.
		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		// Health is sampled right after the pull; a second later it must be no lower, because the
		// turret has stopped firing.
		int health = PlayerHealth.Instance.curHealth;
		Host.Run(1f);
		Assert.False(turret.enabled);
		Assert.True(PlayerHealth.Instance.curHealth >= health);
		Assert.Equal(40, PlayerManager.Instance.CurrentScore);
		Assert.Equal(40, PlayerManager.Instance.MoneyEarnedInLevel);
		// The save key is "object" plus the lever's index in SaveableEntityList; the default of 1
		// makes a missing key fail, so 0 proves the lever was saved as used.
		Assert.Equal(0, PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(lever.gameObject), 1));
		// the level's last objective done: the map still shows it
		Input.SetButton("Map", true);
		Host.Step();
		Input.SetButton("Map", false);
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.Map, PlayerManager.state);
	}

	static DoorGeneratorMessage generatorDoor;
	static BarrelWithMessage fuse;

	// a barrel in front of the player; the blast reaches a barrel that opens the generator door
	static void BarrelLevel()
	{
		ExampleLevel.Rig("Blow the door open");
		EnemyScenes.Shake();
		Transform explosion = EnemyScenes.Explosion(10f);
		EnemyScenes.Destructible<Barrel>("Barrel", null, new Vector3(0f, 0f, 8f), explosion);
		EnemyScenes.Destructible<CarExploding>("Car", null, new Vector3(-3f, 0f, 8f), explosion);
		Transform g = ExampleLevel.Make("GeneratorDoor", null, new Vector3(6f, 0f, 8f)).transform;
		generatorDoor = g.gameObject.AddComponent<DoorGeneratorMessage>();
		generatorDoor.DoorTransform = ExampleLevel.Visual("Door", g, new Vector3(6f, 1f, 10f)).gameObject;
		generatorDoor.DoorTargetPos = ExampleLevel.Make("DoorOpen", g, new Vector3(6f, 4f, 10f)).transform;
		generatorDoor.GeneratorTransform = ExampleLevel.Visual("Generator", g, g.position);
		generatorDoor.ReplacementTransform = ExampleLevel.Visual("BrokenGenerator", g, g.position);
		generatorDoor.ObjectPool = ExampleLevel.Make("Pool", null, new Vector3(0f, -50f, 0f)).transform;
		// The fuse stands between the barrel and the generator door, as a child of the door
		// object; with itself as Target, it sends OpenDoor.
		fuse = EnemyScenes.Destructible<BarrelWithMessage>("Fuse", g, new Vector3(3f, 0f, 8f), EnemyScenes.Explosion(1f));
		fuse.MaxHealth = 50;
		fuse.Target = fuse.transform;
		fuse.Message = "OpenDoor";
	}

	// J20: pistol fire burns the barrel until it explodes: the blast hurts the player, shakes the camera, sets off
	// the barrel whose message opens the generator door and the car, which burns out and explodes; all pay
	[Fact]
	public void ShootingABarrelBlowsItUpAndOpensTheDoor()
	{
		LoadLevel(5, "Barrel", BarrelLevel);
		Barrel barrel = Find<Barrel>("Barrel");
		Input.SetButton("Fire1", true);
		// After half a second of fire the barrel is hurt but not destroyed, and its burn light is
		// on.
		Host.Run(0.5f);
		Assert.InRange(barrel.curHealth, 1, 49);
		Assert.True(barrel.BurnLight.enabled);
		float blur = 0f;
		// Steps until the barrel is gone, but at most 90 frames, so a barrel that never explodes
		// ends the loop and fails at the assert below instead of hanging.
		for (int i = 0; i < 90 && barrel.gameObject.activeSelf; i++)
			Host.Step();
		Input.SetButton("Fire1", false);
		// Blur is read every frame for 30 frames and its peak kept, since the shake is only
		// checked as having happened at some point.
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			blur = Mathf.Max(blur, Player_ScreenFX.instance.blurEffect.blurAmount);
		}
		Assert.False(barrel.gameObject.activeSelf);
		Assert.True(blur > 0f);
		Assert.True(PlayerHealth.Instance.curHealth < 100);
		Assert.False(fuse.gameObject.activeSelf);
		Assert.True(generatorDoor.DoorTransform.transform.position.y > 3f);
		// The barrel chain pays 10 points; the car's explosion later raises this to 20.
		Assert.Equal(10, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerManager.Instance.BarrelsDestroyed);
		// Both the barrel and the generator door must be saved as 0 under their entity index,
		// using the same key rule as the lever.
		foreach (GameObject done in new GameObject[] { barrel.gameObject, generatorDoor.gameObject })
			Assert.Equal(0, PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(done), 1));
		CarExploding car = Find<CarExploding>("Car");
		// The blast has left the car burning but not exploded; eight more seconds show its wreck
		// in place of its mesh.
		Assert.InRange(car.curHealth, 1, 49);
		Host.Run(8f);
		Assert.True(car.ExplodedReplacement.renderer.enabled && !car.CarMesh.renderer.enabled);
		Assert.Equal(20, PlayerManager.Instance.CurrentScore);
	}

	static GameObject Part(string name, Vector3 position, System.Type type)
	{
		// Adds a component given as a runtime type to a new visual and returns that visual's
		// GameObject, so one helper serves every receiver type.
		return ExampleLevel.Visual(name, null, position).gameObject.AddComponent(type).gameObject;
	}

	// four charges that go off when the player walks into their zone, each messaging its receiver
	static void ChargesLevel()
	{
		ExampleLevel.Rig("Set off the charges");
		EnemyScenes.Shake();
		// A 4 m box at (0, 1, -10) that reacts only to the player's collider; its Target,
		// "Charges", becomes the parent of the four charges.
		ActivateObjectTrigger zone = EnemyScenes.Box("ChargesZone", new Vector3(0f, 1f, -10f), new Vector3(4f, 4f, 4f), true).gameObject.AddComponent<ActivateObjectTrigger>();
		zone.Activator = GameObject.FindWithTag("Player").collider;
		zone.Target = ExampleLevel.Make("Charges", null, Vector3.zero);
		turret = EnemyScenes.Turret(new Vector3(20f, 1f, 30f));
		TurretGeneratorMessage generator = Part("TurretGenerator", new Vector3(20f, 0f, 20f), typeof(TurretGeneratorMessage)).GetComponent<TurretGeneratorMessage>();
		generator.TurretTransform = turret.transform;
		generator.GeneratorTransform = generator.transform;
		generator.ReplacementTransform = ExampleLevel.Visual("Wreck", null, Vector3.zero);
		generator.ObjectPool = ExampleLevel.Make("Pool", null, new Vector3(0f, -50f, 0f)).transform;
		GameObject hidden = Part("Hidden", new Vector3(-20f, 0f, 20f), typeof(ActivateOnMessage));
		hidden.GetComponent<ActivateOnMessage>().Target = ExampleLevel.Visual("Bridge", null, new Vector3(-20f, 0f, 25f)).gameObject;
		GameObject crate = Part("Crate", new Vector3(-20f, 0f, -20f), typeof(DisableKinematicMessage));
		crate.AddComponent<Rigidbody>().isKinematic = true;
		crate.GetComponent<DisableKinematicMessage>().callerTransform = zone.Target.transform;
		GameObject wall = Part("WallSwitch", new Vector3(20f, 0f, -20f), typeof(DeactivateObject));
		wall.GetComponent<DeactivateObject>().Target = ExampleLevel.Visual("Wall", null, new Vector3(20f, 0f, -25f)).gameObject;
		// Messages and receivers are paired by index, four of each, matching the fixed loop count.
		string[] messages = { "DeactivateTurret", "ActivateTarget", "DisableKinematic", "Deactivate" };
		GameObject[] receivers = { generator.gameObject, hidden, crate, wall };
		for (int i = 0; i < 4; i++)
		{
			// Each charge sits on its receiver's position with a 2 m radius and messages only that
			// receiver.
			ExplosionWithMessage charge = ExampleLevel.Make("Charge" + i, zone.Target.transform, receivers[i].transform.position).AddComponent<ExplosionWithMessage>();
			charge.explosionRadius = 2f;
			charge.Target = receivers[i].transform;
			charge.Message = messages[i];
		}
	}

	// ExplosionWithMessage sends its message upwards from its target: each receiver does its part
	[Fact]
	public void ChargesMessageTheirReceivers()
	{
		LoadLevel(5, "Charges", ChargesLevel);
		// GameObject.Find skips inactive objects, so the bridge starts inactive and the wall
		// active.
		Assert.Null(GameObject.Find("Bridge"));
		Assert.NotNull(GameObject.Find("Wall"));
		Assert.True(turret.enabled);
		// Moving the transform puts the player straight into the charges zone without walking.
		GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 1f, -10f);
		Host.Run(2f);
		Assert.False(turret.enabled);
		// Shutting the turret down by message pays the same 40 points as pulling its lever.
		Assert.Equal(40, PlayerManager.Instance.CurrentScore);
		Assert.NotNull(GameObject.Find("Bridge"));
		Assert.False(Find<Rigidbody>("Crate").isKinematic);
		Assert.Null(GameObject.Find("Wall"));
	}

	static T Zone<T>(string name, Vector3 position) where T : Component
	{
		// Every zone is the same 4 m box, with the given component added to it.
		return EnemyScenes.Box(name, position, new Vector3(4f, 4f, 4f), true).gameObject.AddComponent<T>();
	}

	// a door, a generator door at the spawn and a gate locked until the score is 50
	static void DoorsLevel()
	{
		ExampleLevel.Rig("Get through");
		DoorTrigger door = Zone<DoorTrigger>("DoorZone", new Vector3(0f, 1f, -10f));
		door.PlayerOnlyActivation = true;
		door.Door = ExampleLevel.Visual("Door", null, new Vector3(0f, 1f, -12f)).gameObject;
		door.Target = ExampleLevel.Make("DoorOpen", null, new Vector3(3f, 1f, -12f)).transform;
		DoorGeneratorTrigger generator = Zone<DoorGeneratorTrigger>("GeneratorZone", Vector3.zero);
		generator.DoorTransform = ExampleLevel.Visual("GeneratorDoor", null, new Vector3(10f, 1f, 0f)).gameObject;
		generator.DoorTargetPos = ExampleLevel.Make("GeneratorDoorOpen", null, new Vector3(10f, 4f, 0f)).transform;
		generator.GeneratorTransform = EnemyScenes.Box("Generator", new Vector3(0f, 0.5f, 3f), Vector3.one, false).transform;
		generator.Handle = ExampleLevel.Make("Handle", generator.GeneratorTransform, Vector3.zero).transform;
		EnemyScenes.Tween(generator.Handle.gameObject, "turnOff");
		Transform gate = ExampleLevel.Make("Gate", null, new Vector3(-10f, 0f, 0f)).transform;
		// The gate's zone sits on the gate and is parented to it.
		LockedDoor locked = Zone<LockedDoor>("GateZone", gate.position);
		locked.transform.parent = gate;
		locked.PointsToUnlock = 50;
		locked.lockedTransform = ExampleLevel.Visual("Locked", gate, gate.position);
		locked.unlockedTransform = ExampleLevel.Visual("Unlocked", gate, gate.position);
		DoorTrigger shared = Zone<DoorTrigger>("SharedDoorZone", new Vector3(0f, 1f, 8f));
		shared.Door = ExampleLevel.Visual("SharedDoor", null, new Vector3(0f, 1f, 11f)).gameObject;
		shared.Target = ExampleLevel.Make("SharedDoorOpen", null, new Vector3(3f, 1f, 11f)).transform;
		// A kinematic crate lies inside the shared door's zone at z 8, so that door has to close
		// with the crate still there.
		EnemyScenes.Box("Crate", new Vector3(0f, 0.5f, 8f), Vector3.one, false).gameObject.AddComponent<Rigidbody>().isKinematic = true;
	}

	// J20: a door that also opens for enemies closes behind the player, though a crate lies in its zone
	[Fact]
	public void ADoorClosesBehindThePlayerPastACrate()
	{
		LoadLevel(5, "Doors", DoorsLevel);
		Transform door = Find<Transform>("SharedDoor");
		// 1.2 s forward carries the player into the shared zone, and 1.5 s more lets the door
		// reach its open point exactly.
		Input.SetAxis("Vertical", 1f);
		Host.Run(1.2f);
		Input.SetAxis("Vertical", 0f);
		Host.Run(1.5f);
		Assert.Equal(new Vector3(3f, 1f, 11f), door.position);
		// Backing out for the same time leaves the zone, and the door returns to (0, 1, 11) even
		// though the crate remains.
		Input.SetAxis("Vertical", -1f);
		Host.Run(1.2f);
		Input.SetAxis("Vertical", 0f);
		Host.Run(1.5f);
		Assert.Equal(new Vector3(0f, 1f, 11f), door.position);
	}

	static void CarLevel()
	{
		ExampleLevel.Rig("Blow up the car");
		EnemyScenes.Shake();
		EnemyScenes.Destructible<CarExploding>("Car", null, new Vector3(0f, 0f, 8f), EnemyScenes.Explosion(1f));
		// Pistol damage is set after the rig is built, so this overrides the rig's pistol.
		Find<WeaponData>("Pistol").Damage = 5;
	}

	// J20: pistol fire at a burning car burns it down faster; hits never heal it
	[Fact]
	public void ShotsAtABurningCarBlowItUp()
	{
		LoadLevel(5, "Car", CarLevel);
		CarExploding car = Find<CarExploding>("Car");
		Input.SetButton("Fire1", true);
		Host.Run(8f);
		Assert.True(car.ExplodedReplacement.renderer.enabled);
	}

	// doors open for the player walking in, for the action key at the generator, and once the score pays the gate
	[Fact]
	public void DoorsOpenForThePlayer()
	{
		LoadLevel(5, "Doors", DoorsLevel);
		// At the spawn the action key works the generator in the zone at the origin; the gate
		// stays locked because the score is 0.
		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		Assert.True(Find<Transform>("Locked").gameObject.activeSelf);
		// 50 points meets PointsToUnlock, and the player is then moved into the plain door's zone.
		PlayerManager.Instance.AddScore(50);
		GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 1f, -10f);
		Host.Run(2.5f);
		Assert.Equal(new Vector3(10f, 4f, 0f), Find<Transform>("GeneratorDoor").position);
		Assert.Equal(new Vector3(3f, 1f, -12f), Find<Transform>("Door").position);
		Assert.Null(GameObject.Find("Locked"));
		Assert.NotNull(GameObject.Find("Unlocked"));
	}
}


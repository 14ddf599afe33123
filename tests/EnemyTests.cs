using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests : LevelRig
{
	/// <summary>
	/// Static because the level builders are static methods, and the tests read what they made.
	/// </summary>
	static AI_Controller_Guard guard;
	static AI_Controller_Officer officer;
	static AI_Controller_SWAT swat;

	// a guard patrolling two nodes behind a wall, in the sector the player starts in
	static void PatrolLevel()
	{
		ExampleLevel.Rig("Survive");
		EnemyScenes.Pool(AI_Pool.LevelUnlockEnemy.Guard, new AI_PoolEntity[0], new AI_PoolEntity[0]);
		// The sector is centred on the origin, where the player starts. The patrol nodes at x ±4,
		// z 12 are behind the wall.
		EnemyScenes.Sector(Vector3.zero, new Vector3(10f, 4f, 10f), new List<AI_PoolEntity>(), new List<AI_Spawner>(),
			new Vector3(-4f, 0f, 12f), new Vector3(4f, 0f, 12f));
		// A wall 20 m wide (x -10 to 10) at z 6 stands between the player and the guard.
		EnemyScenes.Box("Wall", new Vector3(0f, 1.5f, 6f), new Vector3(20f, 3f, 1f), false);
		guard = ExampleLevel.Enemy<AI_Controller_Guard>("Guard", new Vector3(0f, 0f, 12f));
		guard.State = AI_Controller.AIState.Patrol;
		// 20 damage per hit: one hit from 100 reaches the later assert of at most 80.
		guard.WeaponScript.Damage = 20;
	}

	// J16: the guard patrols while the player is hidden, then sees, follows and shoots the player
	[Fact]
	public void AGuardPatrolsThenSeesAndShootsThePlayer()
	{
		LoadLevel(5, "Patrol", PatrolLevel);
		float minX = 0f, maxX = 0f;
		int turning = 0;	// frames spent facing away from its walk
		for (int i = 0; i < 120; i++)
		{
			Host.Step();
			// Vector3.Angle gives 0 for a zero velocity, so frames spent standing do not count as
			// turning.
			if (Vector3.Angle(guard.transform.forward, guard.SteeringScript.Agent.velocity) > 45f)
				turning++;
			minX = Mathf.Min(minX, guard.transform.position.x);
			maxX = Mathf.Max(maxX, guard.transform.position.x);
		}
		Assert.Equal(AI_Controller.AIState.Patrol, guard.State);
		// minX and maxX start at 0, so the guard has to walk near both nodes, x -4 and x 4.
		Assert.True(minX < -3f && maxX > 2.5f);
		// Out of 120 frames, it turns at the nodes but faces its walk most of the time.
		Assert.InRange(turning, 1, 30);
		Assert.Equal(100, PlayerHealth.Instance.curHealth);

		// x 14 is past the end of the wall, so the guard at z 12 can see the player.
		GameObject.FindWithTag("Player").transform.position = new Vector3(14f, 1f, 12f);
		Host.Run(2f);
		Assert.Equal(AI_Controller.AIState.Attack, guard.State);
		Assert.True(PlayerHealth.Instance.curHealth <= 80);
	}

	static void WanderLevel()
	{
		PatrolLevel();
		guard.State = AI_Controller.AIState.Wander;
	}

	// a wandering guard keeps each random destination for its replan interval, not for a frame
	[Fact]
	public void AWanderingGuardKeepsItsDestinationAWhile()
	{
		LoadLevel(5, "Wander", WanderLevel);
		int replans = 0;
		// corners[0] is the agent's own position, so corners[1] is its next waypoint.
		Vector3 destination = guard.SteeringScript.Agent.path.corners[1];
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			if (guard.SteeringScript.Agent.path.corners[1] != destination)
				replans++;
			destination = guard.SteeringScript.Agent.path.corners[1];
		}
		// Over 30 frames, one to four changes: it replans, but not every frame.
		Assert.InRange(replans, 1, 4);
	}

	static void OfficerLevel()
	{
		ExampleLevel.Rig("Survive");
		officer = ExampleLevel.Enemy<AI_Controller_Officer>("Officer", new Vector3(1f, 0f, 30f));
		// It starts at z 30 with the player at the origin, so it should stop near z 8, checked as
		// 7 to 10.
		officer.StopDistance = 8f;
	}

	// the officer closes in to its stop distance, then side-steps once the player's crosshair is on it
	[Fact]
	public void AnOfficerKeepsItsDistanceAndDodgesWhileTargeted()
	{
		LoadLevel(5, "Officer", OfficerLevel);
		// Waits up to 300 frames for the crosshair to land on the officer.
		for (int i = 0; i < 300 && Targeting.Instance.targetEnemy != officer.transform; i++)
			Host.Step();
		Assert.Equal(AI_Controller.AIState.Attack, officer.State);
		Assert.InRange(officer.transform.position.z, 7f, 10f);

		Host.Run(1.5f);
		Assert.True(officer.transform.position.x < -2f);
		Assert.True(officer.transform.position.z > 5f);
	}

	// nothing acts outside Play, unless it is used in cutscenes
	[Fact]
	public void EnemiesStandStillOutsidePlayUnlessUsedInCutscenes()
	{
		LoadLevel(5, "Officer", OfficerLevel);
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		Vector3 stopped = officer.transform.position;
		Host.Run(1f);
		Assert.Equal(stopped, officer.transform.position);

		officer.UsedInCutscenes = true;
		Host.Run(1f);
		// It has to have moved at least 1 m towards the player.
		Assert.True(officer.transform.position.z < stopped.z - 1f);
	}

	static void KillZone(Vector3 position, Vector3 size)
	{
		BoxCollider zone = EnemyScenes.Box("KillZone", position, size, true);
		// Unity only reports trigger contacts when one of the two colliders has a rigidbody.
		// Kinematic keeps the zone from falling.
		zone.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		zone.gameObject.AddComponent<KillEnemyTrigger>();
	}

	// the officer's path crosses a kill zone
	static void KillZoneLevel()
	{
		OfficerLevel();
		// At z 20 it spans x -10 to 10, across the officer's way from z 30 to the player.
		KillZone(new Vector3(0f, 1f, 20f), new Vector3(20f, 2f, 1f));
	}

	// KillEnemyTrigger kills the enemy that walks into it, for its points
	[Fact]
	public void AKillZoneKillsTheEnemyThatEntersIt()
	{
		LoadLevel(5, "KillZone", KillZoneLevel);
		Host.Run(5f);
		Assert.False(officer.gameObject.activeSelf);
		Assert.Equal(25, PlayerManager.Instance.CurrentScore);
	}

	static void SwatLevel()
	{
		ExampleLevel.Rig("Survive");
		swat = ExampleLevel.Enemy<AI_Controller_SWAT>("Swat", new Vector3(0f, 0f, 12f));
		swat.HasShield = true;
		swat.reloadAnimation = "reload";
		swat.attackPlayerTime = 2f;
		swat.reloadTime = 1f;
	}

	// the shield SWAT shrugs off hits while it faces the player and fires, and takes them while it reloads
	[Fact]
	public void AShieldedSwatIgnoresDamageUntilItReloads()
	{
		LoadLevel(5, "Swat", SwatLevel);
		EnemyHealth health = swat.HealthScript;
		Host.Run(0.5f);
		Assert.Equal(AI_Controller.AIState.Attack, swat.State);
		Assert.True(PlayerHealth.Instance.curHealth < 100);
		// While it faces the player and fires, the 30 damage is ignored and health stays 100.
		health.AdjustHealth(-30);
		Assert.Equal(100, health.curHealth);

		Host.Run(1f);
		Assert.True(swat.GetComponent<AI_Animator>().MeshTransform.animation.IsPlaying("reload"));
		health.AdjustHealth(-30);
		Assert.Equal(70, health.curHealth);
	}

	// a guard in front of the player with a ragdoll; any ragdoll past maxRagdolls makes a killstreak
	static void KillstreakLevel()
	{
		ExampleLevel.Rig("Take out the guard");
		((EnemyManager)Object.FindObjectOfType(typeof(EnemyManager))).maxRagdolls = 0;
		EnemyHealth health = ExampleLevel.Guard(new Vector3(0f, 0f, 8f)).GetComponent<EnemyHealth>();
		EnemyScenes.Ragdoll(health);
		health.KillstreakBag = Host.MakePrefab(ExampleLevel.Make("KillstreakBag", null, Vector3.zero));
		health.KillstreakParticles = Host.MakePrefab(ExampleLevel.Make("KillstreakParticles", null, Vector3.zero));
	}

	// J17: pistol fire lowers the guard's health; its death pays score, kills and money, drops the ragdoll and,
	// past the ragdoll limit, shows the killstreak bonus and drops a bag
	[Fact]
	public void KillingAGuardPaysAndAKillstreakDropsABag()
	{
		LoadLevel(5, "Killstreak", KillstreakLevel);
		EnemyHealth health = Find<EnemyHealth>("Guard");
		// Fire1 stays held for the rest of the test.
		Input.SetButton("Fire1", true);
		Host.Run(0.2f);
		Assert.True(health.curHealth < health.maxHealth);

		HashSet<string> notices = new HashSet<string>();
		for (int i = 0; i < 150; i++)
		{
			Host.Step();
			// Each notice replaces the last, so every label text is gathered frame by frame.
			notices.Add(InfoText.Instance.textLabel.text);
		}
		Assert.False(health.gameObject.activeSelf);
		Assert.Equal(25, PlayerManager.Instance.CurrentScore);
		Assert.Equal(25, PlayerManager.Instance.MoneyEarnedInLevel);
		Assert.Equal(1, PlayerManager.Instance.KillsInLevel);
		Assert.True(health.Ragdoll.gameObject.activeSelf);
		Assert.Equal(8f, health.Ragdoll.transform.position.z);
		Assert.Contains("Killstreak bonus!", notices);
		Assert.NotNull(GameObject.Find("KillstreakBag(Clone)"));
	}

	static AI_Controller_Guard[] guards;
	static AI_Controller_Officer lockedOfficer;
	static SectorController sector;

	// a sector with slots for a guard, an officer and a guard; only guards are unlocked; one spawner in view,
	// one behind a wall at the player's back
	static void SectorLevel()
	{
		// Layer 8 is the wall's layer, so the wall blocks the view.
		ExampleLevel.Rig("Survive").VisibilityLayers = 1 << 8;
		EnemyScenes.MoveStart(new Vector3(0f, 0f, 20f));
		guards = new AI_Controller_Guard[3];
		AI_PoolEntity[] guardEntities = new AI_PoolEntity[3];
		for (int i = 0; i < 3; i++)
		{
			// Guards wait at x 20, 22 and 24, z 30, outside the sector.
			guards[i] = ExampleLevel.Enemy<AI_Controller_Guard>("Guard" + i, new Vector3(20f + 2f * i, 0f, 30f));
			guards[i].CanRespawn = true;
			guards[i].RespawnDelay = 2f;
			// Layers 0 and 8.
			guards[i].VisibilityLayers = 1 | 1 << 8;
			guardEntities[i] = EnemyScenes.Entity(guards[i], EnemyType.Guard);
		}
		lockedOfficer = ExampleLevel.Enemy<AI_Controller_Officer>("Officer", new Vector3(30f, 0f, 30f));
		AI_PoolEntity officerEntity = EnemyScenes.Entity(lockedOfficer, EnemyType.Officer);
		EnemyScenes.Pool(AI_Pool.LevelUnlockEnemy.Guard, guardEntities, new AI_PoolEntity[] { officerEntity });
		EnemyScenes.Box("Wall", new Vector3(0f, 1.5f, 12f), new Vector3(20f, 3f, 1f), false).gameObject.layer = 8;
		sector = EnemyScenes.Sector(new Vector3(0f, 0f, 20f), new Vector3(10f, 4f, 10f),
			new List<AI_PoolEntity> { guardEntities[0], officerEntity, guardEntities[1] },
			new List<AI_Spawner> { EnemyScenes.Spawner("InView", new Vector3(0f, 0f, 35f)), EnemyScenes.Spawner("Hidden", new Vector3(0f, 0f, 5f)) },
			new Vector3(-4f, 0f, 8f), new Vector3(4f, 0f, 8f));
		sector.MinEnemyCount = 1;
		sector.MaxEnemyCount = 3;
		sector.AddEnemyKills = 1;
	}

	// J18: the pool fills the locked officer's slot with a spare guard; entering the sector sends one guard out
	// of the spawner the camera cannot see; a kill brings one more enemy in, and the dead guard respawns
	[Fact]
	public void EnteringASectorSpawnsItsEnemiesOutOfView()
	{
		LoadLevel(5, "Sector", SectorLevel);
		// The officer's slot is filled by the spare Guard2, which keeps its place in the list.
		Assert.Equal(new string[] { "Guard0", "Guard2", "Guard1" }, sector.SectorEnemyList.ConvertAll(e => e.name).ToArray());
		Assert.Equal(sector, PlayerManager.Instance.activeSector);
		Assert.Equal(2, ((EnemyManager)Object.FindObjectOfType(typeof(EnemyManager))).ActivePatrolPoints.Count);
		Assert.Equal(1, LevelManager.Instance.CurrentActiveEnemies);
		Assert.True(guards[0].gameObject.activeSelf);
		// It appears near the hidden spawner (z 5) and its target (z 6).
		Assert.InRange(guards[0].transform.position.z, 5f, 7f);
		Assert.False(guards[1].gameObject.activeSelf || guards[2].gameObject.activeSelf || lockedOfficer.gameObject.activeSelf);

		guards[0].HealthScript.AdjustHealth(-200);
		Host.Run(0.5f);
		Assert.False(guards[0].gameObject.activeSelf);
		Assert.Equal(1, LevelManager.Instance.CurrentActiveEnemies);
		// Covers RespawnDelay, 2 s.
		Host.Run(2f);
		Assert.True(guards[0].gameObject.activeSelf);

		guards[0].HealthScript.AdjustHealth(-200);
		Host.Run(1.5f);
		Assert.Equal(2, PlayerManager.Instance.KillsInSector);
		Assert.Equal(2, LevelManager.Instance.CurrentActiveEnemies);
		Assert.True(guards[2].gameObject.activeSelf);
	}

	// every spare guard has a slot of its own, so none is left to stand in for the locked officer; it asks for four enemies
	static void FullSectorLevel()
	{
		SectorLevel();
		// All three guards now have slots, and the sector asks for more enemies than it has.
		sector.SectorEnemyList.Add(guards[2].GetComponent<AI_PoolEntity>());
		sector.MinEnemyCount = 4;
	}

	// the locked officer's slot with no stand-in is dropped; the sector still sends its guards, and none past the three it holds
	[Fact]
	public void ALockedEnemyWithNoStandInLeavesTheSector()
	{
		LoadLevel(5, "FullSector", FullSectorLevel);
		Assert.Equal(new string[] { "Guard0", "Guard1", "Guard2" }, sector.SectorEnemyList.ConvertAll(e => e.name).ToArray());
		Assert.True(guards[0].gameObject.activeSelf);
		// Any exception thrown during the load would show in the host log.
		Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
	}

	// the sector, with a kill zone off to one side
	static void SectorKillZoneLevel()
	{
		SectorLevel();
		KillZone(new Vector3(40f, 1f, 40f), new Vector3(2f, 2f, 2f));
	}

	// a burning guard that a kill zone kills (500 damage) respawns at full health and can burn again
	// (nothing in the game sets enemies on fire yet)
	[Fact]
	public void AGuardKilledWhileBurningRespawnsWholeAndCanBurnAgain()
	{
		LoadLevel(5, "SectorKillZone", SectorKillZoneLevel);
		EnemyHealth health = guards[0].HealthScript;
		health.SetOnFire();
		Host.Run(0.5f);
		// Into the kill zone at (40, 0, 40). The 2.5 s that follow cover the death and the 2 s
		// respawn delay.
		guards[0].transform.position = new Vector3(40f, 0f, 40f);
		Host.Run(2.5f);
		Assert.True(guards[0].gameObject.activeSelf);
		Assert.Equal(100, health.curHealth);
		health.SetOnFire();
		Host.Run(0.5f);
		Assert.True(health.curHealth < 100);
	}

	// the player's respawn kills the sector's enemies and cancels their pending respawns
	[Fact]
	public void APlayerRespawnCancelsAPendingEnemyRespawn()
	{
		LoadLevel(5, "Sector", SectorLevel);
		// Longer than the 5 s the player takes to respawn, but shorter than the 10 s the test
		// runs, so the guard would be back unless the respawn is cancelled.
		guards[0].RespawnDelay = 8f;
		guards[0].HealthScript.AdjustHealth(-200);
		// 1000 damage kills the player outright.
		PlayerHealth.Instance.AdjustCurrentHealth(-1000);
		Host.Run(5f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Host.Run(5f);
		Assert.False(guards[0].gameObject.activeSelf);
	}
}

using UnityEngine;
using Xunit;

public class StreetTests : LevelRig
{
	// holds the move stick forward or back (sideways) until the player reaches z (x) or a cutscene takes the player over
	static void WalkTo(float z)
	{
		Walk("Vertical", z);
	}

	static void StrafeTo(float x)
	{
		Walk("Horizontal", x);
	}

	/// <summary>
	/// Walk holds the axis for at most 900 steps. It stops early once the player leaves Play (for a
	/// cutscene or a death) or reaches or passes the target on that axis. It may overshoot by the
	/// distance of one step.
	/// </summary>
	static void Walk(string axis, float to)
	{
		Transform player = TP_Controller.Instance.transform;
		bool forward = axis == "Vertical";
		// The sign of the distance left gives the stick direction, so the player can walk back as
		// well as forward. Mathf.Sign returns 1 for zero, but the loop test is then not above
		// zero, so a player already at the target takes no step.
		float way = Mathf.Sign(to - (forward ? player.position.z : player.position.x));
		Input.SetAxis(axis, way);
		for (int i = 0; i < 900 && PlayerManager.state == PlayerManager.PlayerState.Play && (to - (forward ? player.position.z : player.position.x)) * way > 0f; i++)
			Host.Step();
		// The axis is released, and one more step lets the game see the release before the next
		// input.
		Input.SetAxis(axis, 0f);
		Host.Step();
	}

	// to z round the zones on the way (5 m to the right of them)
	static void Detour(float z)
	{
		StrafeTo(5f);
		WalkTo(z);
		StrafeTo(0f);
	}

	// back at the spawn's checkpoint, then the level loaded again as a continue does
	static void ContinueFromCheckpoint(int level)
	{
		// The detour goes back to z 0 at the side, so the zones on the way are not entered again
		// on the return.
		Detour(0f);
		Application.LoadLevel(level);
		// One second lets the reloaded scene start before the test reads it.
		Host.Run(1f);
	}

	// the action button (key E)
	static void Press()
	{
		Input.SetKey(KeyCode.E, true);
		// The key is held for exactly one step so the action registers once, then released for a
		// step so the next Press is a new press.
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		Host.Step();
	}

	/// <summary>
	/// Fire is held for the given seconds and then released for one step, so a later Shoot starts a
	/// new press.
	/// </summary>
	static void Shoot(float seconds)
	{
		Input.SetButton("Fire1", true);
		Host.Run(seconds);
		Input.SetButton("Fire1", false);
		Host.Step();
	}

	static string ObjectiveText
	{
		get { return PlayerManager.Instance.activeObjective.ObjectiveText; }
	}

	// J25: the cart trigger's tank cutscene, three tanks counted, the cart through the door, the pipeline, the end
	[Fact]
	public void Street1PlaysFromTheCartToTheStatsScreen()
	{
		LoadLevel(10, "Street_1", StreetScenes.Street1);
		Transform door = Find<Transform>("Door");
		GameObject cart = GameObject.Find("Cart");

		WalkTo(8f);
		Host.Run(3f);
		// The tank cutscene camera is checked 3 s after the trigger. 5 s more lets the cutscene
		// end before the objective is read.
		Assert.True(Find<Camera>("TankCamera").enabled);
		Host.Run(5f);
		Assert.Equal("Collect propane tanks 0/3", ObjectiveText);
		for (int i = 0; i < 3; i++)
		{
			// The tanks stand at z 20, 32 and 44 (20 + 12 × i).
			WalkTo(20f + 12f * i);
			Assert.True(ActionButton.Instance.button.isEnabled);
			Press();
			// The third tank moves the objective straight to "Start the cart", so no "3/3" text is
			// checked.
			if (i < 2)
				Assert.Equal("Collect propane tanks " + (i + 1) + "/3", ObjectiveText);
		}
		Assert.Equal("Start the cart", ObjectiveText);

		WalkTo(8f);
		Press();
		// 18 s covers the cart's run through the door before the door and cart are checked.
		Host.Run(18f);
		Assert.False(cart.activeSelf);
		Assert.True(door.position.y < 0f);
		Assert.Equal("Get to the bus stop", ObjectiveText);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);

		WalkTo(50f);
		Host.Run(3f);
		Assert.True(Find<Camera>("PipelineCamera").enabled);
		Host.Run(7f);
		Shoot(2f);
		Host.Run(2f);
		Assert.True(Find<Camera>("PipelineEndCamera").enabled);
		Host.Run(6f);
		Assert.True(GameObject.Find("PipelineDown").activeSelf);
		Assert.Null(GameObject.Find("Pipeline"));

		WalkTo(74f);
		Host.Run(3f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
	}

	// J26: the shot barrel sets the wheel rolling through the gates, the generators open the warehouse gate, the
	// water tower falls, and the taxi called at the phone ends the level
	[Fact]
	public void Street2PlaysFromTheRollingWheelToTheTaxi()
	{
		LoadLevel(11, "Street_2", StreetScenes.Street2);
		Transform warehouseGate = Find<Transform>("WarehouseGate");
		GameObject tower = GameObject.Find("WaterTower");

		Shoot(2f);
		Host.Run(8f);
		Assert.Null(GameObject.Find("Gate"));
		Assert.Equal("Get into the warehouse", ObjectiveText);

		WalkTo(24f);
		Host.Run(16f);
		Assert.Equal("Pull both generators", ObjectiveText);
		WalkTo(32f);
		Press();
		WalkTo(46f);
		Press();
		Host.Run(8f);
		Assert.True(warehouseGate.position.y > 4f);
		Assert.Equal("Destroy the water tower", ObjectiveText);

		WalkTo(58f);
		Shoot(3f);
		Host.Run(11f);
		Assert.False(tower.activeSelf);
		Assert.Equal("Call a taxi", ObjectiveText);

		WalkTo(72f);
		Press();
		Assert.Equal("Wait for the taxi", ObjectiveText);
		Host.Run(16f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
	}

	// J27: standing at each poster burns it (the first with its cutscene), the generator shuts the turret down, and
	// the bank's action button ends the level in the stats screen
	[Fact]
	public void Street3PlaysFromThePostersToTheBank()
	{
		LoadLevel(12, "Street_3", StreetScenes.Street3);
		Turret turret = Find<Turret>("Turret");

		WalkTo(10f);
		Host.Run(3.5f);
		Assert.True(Find<Camera>("PosterCamera0").enabled);
		Assert.Equal("Burn the second poster", ObjectiveText);
		Host.Run(7f);
		WalkTo(22f);
		Host.Run(3.5f);
		Assert.False(Find<Camera>("PosterCamera1").enabled);
		Assert.Equal(2, Street3PosterController.Instance.CompletedCount);
		Assert.Equal("Get into the bank", ObjectiveText);

		WalkTo(34f);
		Press();
		Assert.False(turret.enabled);
		Assert.Equal(turret.PointsForKillingMe, PlayerManager.Instance.CurrentScore);
		WalkTo(46f);
		Press();
		Host.Run(5f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
	}

	[Fact]
	public void Street1CheckpointRestoresTheTanksCollected()
	{
		LoadLevel(10, "Street_1", StreetScenes.Street1);
		WalkTo(8f);
		// These 8 s equal the 3 s + 5 s tank cutscene in the full playthrough. Only the tank at z
		// 20 is taken before the continue.
		Host.Run(8f);
		WalkTo(20f);
		Press();
		ContinueFromCheckpoint(10);

		Assert.Null(GameObject.Find("Tank0"));
		// The shader name shows the second tank still outlined as collectable after the continue.
		Assert.Equal("Outline", Find<Renderer>("TankBody1").material.shader.name);
		WalkTo(32f);
		Press();
		Assert.Equal("Collect propane tanks 2/3", ObjectiveText);
	}

	[Fact]
	public void Street1PipelineCutscenesPlayOnceAndTheCollapseOutlivesACheckpoint()
	{
		LoadLevel(10, "Street_1", StreetScenes.Street1);
		// The detour passes the tank zones at the side, so no tank is collected on the way to the
		// pipeline.
		Detour(46f);
		WalkTo(50f);
		// WalkTo stops as soon as the cutscene takes the player over, so the state is read
		// mid-cutscene.
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Host.Run(10f);
		// Stepping out of the trigger and back in checks that its cutscene does not play a second
		// time.
		WalkTo(44f);
		WalkTo(50f);
		Host.Run(3f);
		Assert.False(Find<Camera>("PipelineCamera").enabled);
		Shoot(2f);
		Host.Run(8f);
		Assert.Null(GameObject.Find("Crates"));

		ContinueFromCheckpoint(10);
		Assert.Null(GameObject.Find("Pipeline"));
		Assert.Null(GameObject.Find("Crates"));
		Detour(46f);
		// After the continue, the pipeline trigger must not start a cutscene again, so the state
		// stays Play.
		WalkTo(50f);
		Host.Run(3f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
	}

	// J25: the barrel shot once burns down and still explodes: the pipeline comes down
	[Fact]
	public void Street1BarrelShotOnceBurnsDownToTheCollapse()
	{
		LoadLevel(10, "Street_1", StreetScenes.Street1);
		Detour(46f);
		WalkTo(50f);
		Host.Run(10f);
		// A 0.1 s hold fires a single short burst. The 20 s wait lets the barrel burn down by
		// itself.
		Shoot(0.1f);
		Host.Run(20f);
		Assert.Null(GameObject.Find("ExplosiveBarrel"));
		Assert.True(GameObject.Find("PipelineDown").activeSelf);
	}

	// J26: continued after the water tower fell, the tower stands destroyed
	[Fact]
	public void Street2FallenWaterTowerIsRestoredFromACheckpoint()
	{
		// These prefs are written before the load, as a saved checkpoint would leave them.
		PlayerPrefs.SetInt("Checkpoint ID", 0);
		PlayerPrefs.SetInt("Street2WaterTower destroyed", 1);
		LoadLevel(11, "Street_2", StreetScenes.Street2);
		Assert.Null(GameObject.Find("TowerMesh"));
		Assert.NotNull(GameObject.Find("DestroyedTower"));
		Assert.Null(GameObject.Find("FireLight"));
	}

	// a generator pulled alone resets when its time runs out, and when the player dies
	[Fact]
	public void Street2GeneratorsResetOnTimeoutAndDeath()
	{
		LoadLevel(11, "Street_2", StreetScenes.Street2);
		Transform handle = Find<Transform>("Handle0");
		WalkTo(24f);
		Host.Run(16f);
		WalkTo(32f);
		Press();
		Host.Run(2f);
		// Precision 1 compares to one decimal place. The handle stands at 45° 2 s after the pull
		// and is back at 0° 10 s later.
		Assert.Equal(45f, handle.eulerAngles.x, 1);
		Host.Run(10f);
		Assert.Equal(0f, handle.eulerAngles.x, 1);
		Assert.Equal(0, Street2WarehouseGate.Instance.GeneratorsActivated);

		// The player is still at the generator at z 32, so this press pulls the same one again.
		Press();
		Assert.Equal(1, Street2WarehouseGate.Instance.GeneratorsActivated);
		// 1000 damage kills the player from any health.
		PlayerHealth.Instance.AdjustCurrentHealth(-1000);
		Host.Step();
		Assert.Equal(0, Street2WarehouseGate.Instance.GeneratorsActivated);
	}

	// the water tower takes no damage until the player has entered its trigger
	[Fact]
	public void Street2WaterTowerTakesNoDamageBeforeItsTrigger()
	{
		LoadLevel(11, "Street_2", StreetScenes.Street2);
		Street2WaterTower tower = Find<Street2WaterTower>("WaterTower");
		// The player stops at z 55, short of the tower's trigger at z 58, so the first burst hits
		// a tower not yet armed.
		Detour(55f);
		Shoot(1f);
		Assert.Equal(tower.MaxHealth, tower.curHealth);
		WalkTo(58f);
		Shoot(1f);
		Assert.True(tower.curHealth < tower.MaxHealth);
	}

	// leaving the phone or dying rolls the objective back; calling again moves it on by one
	[Fact]
	public void Street2LeavingThePhoneOrDyingCancelsTheTaxi()
	{
		LoadLevel(11, "Street_2", StreetScenes.Street2);
		GameObject ring = Find<Street2Phone>("PhoneBooth").objectiveRing;
		// The detour reaches the phone without triggering the earlier objectives. The objective is
		// still "Blow up the barrel", and the call moves it one on.
		Detour(72f);
		Press();
		Assert.Equal("Get into the warehouse", ObjectiveText);
		Assert.True(ring.activeSelf);
		StrafeTo(5f);
		Assert.Equal("Blow up the barrel", ObjectiveText);
		Assert.False(ring.activeSelf);

		StrafeTo(0f);
		Press();
		Assert.Equal("Get into the warehouse", ObjectiveText);
		PlayerHealth.Instance.AdjustCurrentHealth(-1000);
		// 8 s covers the death and respawn before the rolled-back objective is read.
		Host.Run(8f);
		Assert.Equal("Blow up the barrel", ObjectiveText);
		Assert.False(Find<Camera>("TaxiCamera").enabled);
	}

	// leaving a poster before its time leaves it unburnt; the bank's button does nothing before the posters are done
	[Fact]
	public void Street3PostersNeedTheirFullTimeBeforeTheBank()
	{
		LoadLevel(12, "Street_3", StreetScenes.Street3);
		WalkTo(10f);
		Host.Run(2f);
		// Only 2 s are spent at the poster, against the 3.5 s after which the full run sees its
		// cutscene.
		WalkTo(4f);
		Host.Run(3f);
		Assert.False(GUI_ProgresBar.Instance.guiAnchor.activeSelf);
		Assert.Equal(0, Street3PosterController.Instance.CompletedCount);
		Assert.Equal("Burn the first poster", ObjectiveText);

		// The bank is reached round the posters, so both are still unburnt when its button is
		// pressed.
		Detour(46f);
		Press();
		Host.Run(4f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.False(Find<Camera>("BankCamera").enabled);
	}

	[Fact]
	public void Street3CheckpointRestoresTheBurntPosterAndTheTurretsOff()
	{
		LoadLevel(12, "Street_3", StreetScenes.Street3);
		WalkTo(10f);
		// 11 s equal the 3.5 s + 7 s burn and cutscene of the first poster in the full run.
		Host.Run(11f);
		// The detour passes the second poster's zone at z 22, so only the first poster is burnt
		// before the checkpoint.
		Detour(34f);
		Press();
		ContinueFromCheckpoint(12);

		Assert.Null(GameObject.Find("PosterMesh0"));
		Assert.NotNull(GameObject.Find("PosterMesh1"));
		Assert.Equal(1, Street3PosterController.Instance.CompletedCount);
		Assert.Equal("Burn the second poster", ObjectiveText);
		Assert.False(Find<Turret>("Turret").enabled);
	}
}

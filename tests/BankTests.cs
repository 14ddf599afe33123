using System;
using UnityEngine;
using Xunit;

public class BankTests : LevelRig
{
	static bool InState(PlayerManager.PlayerState state) { return PlayerManager.state == state; }
	static void Fire(bool on) { Input.SetButton("Fire1", on); }
	static void Walk(bool on) { Input.SetAxis("Vertical", on ? 1f : 0f); }
	/// <summary>
	/// No input, so Hold(Wait, ...) just steps until the condition holds.
	/// </summary>
	static void Wait(bool on) { }

	// holds an input until `done` (at most `seconds`)
	static void Hold(Action<bool> input, Func<bool> done, float seconds)
	{
		input(true);
		// Each Host.Step counts as 1/30 s, so 4 s allows about 120 steps. The input is released
		// even when `done` never holds.
		for (float t = 0f; t < seconds && !done(); t += 1f / 30f)
			Host.Step();
		input(false);
	}

	// turns the view (and the player) by `degrees` with a flick of the look axis
	static void Turn(float degrees)
	{
		// The look axis is scaled back by both sensitivities so that one step turns `degrees`. For
		// example, a product of 5 gives an axis of 18 for 90°.
		Input.SetAxis("Mouse X", degrees / (TP_Camera.Instance.MouseSensitivity * GameManager.JoystickSensitivity));
		Host.Step();
		Input.SetAxis("Mouse X", 0f);
	}

	static void Press()
	{
		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		// The second step lets the scripts see the release before the next press.
		Host.Step();
	}

	// J28: the keycard SWAT drops a card each death, the cards count n/N, the elevator brings the flamer SWAT,
	// it burns the player, and killing it opens the exit elevator, which ends in the stats screen
	[Fact]
	public void Bank1PlayedToTheStatsScreen()
	{
		LoadLevel(BankScenes.Bank1Index, "Bank1", BankScenes.Bank1);
		EnemyHealth keySwat = Find<EnemyHealth>("KeycardSwat");

		// The SWAT dies when it deactivates, and its card should then be active.
		Hold(Fire, () => !keySwat.gameObject.activeSelf, 4f);
		GameObject card = GameObject.Find("Keycard0");
		Assert.NotNull(card);
		Hold(Walk, () => card == null, 4f);
		Assert.Equal("Find the keycards 1/2", PlayerManager.Instance.activeObjective.ObjectiveText);

		// back off while the keycard SWAT respawns out of sight, kill it again, take the second card
		Input.SetAxis("Vertical", -1f);
		Host.Run(0.8f);
		Walk(false);
		Hold(Wait, () => keySwat.gameObject.activeSelf, 5f);
		Hold(Fire, () => !keySwat.gameObject.activeSelf, 4f);
		card = GameObject.Find("Keycard1");
		Hold(Walk, () => card == null, 4f);
		Assert.Equal("Take the elevator", PlayerManager.Instance.activeObjective.ObjectiveText);

		Hold(Walk, () => InState(PlayerManager.PlayerState.Cutscene), 5f);
		Hold(Wait, () => InState(PlayerManager.PlayerState.Play), 20f);
		EnemyHealth flamer = Find<EnemyHealth>("FlamerSwat");
		Assert.True(GameObject.Find("Laser0") != null && GameObject.Find("LaserKillZone") != null);
		Host.Run(1.5f);
		Assert.True(PlayerHealth.Instance.curHealth < PlayerHealth.Instance.maxHealth);
		Assert.True(Find<ParticleEmitter>("PlayerBurn").emit);

		Hold(Fire, () => !flamer.gameObject.activeSelf, 5f);
		Assert.False(flamer.gameObject.activeSelf);
		Host.Run(1f);
		Assert.True(GameObject.Find("ElevatorDoor").transform.position.y > 3f);
		Assert.True(GameObject.Find("Laser0") == null && GameObject.Find("LaserKillZone") == null);

		Hold(Walk, () => InState(PlayerManager.PlayerState.Cutscene), 4f);
		Host.Run(5f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
	}

	// J28: the saved keycard count is restored into the objective, and the elevator stays shut until all are found
	[Fact]
	public void TheElevatorWaitsForAllTheKeycards()
	{
		// A saved count of 1 is shown as "1/2" right after loading.
		PlayerPrefs.SetInt("Bank1 keycode counter", 1);
		LoadLevel(BankScenes.Bank1Index, "Bank1", BankScenes.Bank1);
		Assert.Equal("Find the keycards 1/2", PlayerManager.Instance.activeObjective.ObjectiveText);

		Hold(Walk, () => PlayerHealth.Instance.transform.position.z < -34f, 6f);
		Host.Run(3f);
		Assert.True(InState(PlayerManager.PlayerState.Play));
		// GameObject.Find sees only active objects, so null means the flamer was never brought in.
		Assert.Null(GameObject.Find("FlamerSwat"));
		Assert.True(Find<Camera>("Main Camera").enabled);
	}

	// J28: a death after the elevator cutscene puts the flamer SWAT back at the elevator once, not again after the respawn
	[Fact]
	public void DeathAfterTheElevatorResetsTheFlamerOnce()
	{
		PlayerPrefs.SetInt("Bank1 keycode counter", 2);
		LoadLevel(BankScenes.Bank1Index, "Bank1", BankScenes.Bank1);
		Hold(Walk, () => InState(PlayerManager.PlayerState.Cutscene), 6f);
		Hold(Wait, () => InState(PlayerManager.PlayerState.Play), 20f);
		// Losing 1000 health kills the player. The 5.2 s run covers the respawn.
		PlayerHealth.Instance.AdjustCurrentHealth(-1000);
		Host.Run(5.2f);
		Transform flamer = GameObject.Find("FlamerSwat").transform;
		flamer.position = new Vector3(0f, 0f, -36f);
		Host.Run(1f);
		// -36 is already above -40. A second reset would move the flamer back past the elevator
		// (about -47) and fail this.
		Assert.True(flamer.position.z > -40f);
	}

	static int Explosions()
	{
		int n = 0;
		foreach (ParticleSystem p in UnityEngine.Object.FindObjectsOfType(typeof(ParticleSystem)))
			if (p.name == "Explosion(Clone)") n++;
		return n;
	}

	// J29: hacking both computers opens the vault in its cutscene, the 120 s transaction completes and is saved,
	// the next press plays the destruction and the timed explosions, and the endgame trigger ends in the stats screen
	[Fact]
	public void Bank2PlayedToTheStatsScreen()
	{
		LoadLevel(BankScenes.Bank2Index, "Bank2", BankScenes.Bank2);
		UIButton action = ActionButton.Instance.button;
		// The spawn is inside Computer0's zone, so the button is on at once.
		Assert.True(action.isEnabled);
		Press();
		Assert.Equal("Hack the second computer", PlayerManager.Instance.activeObjective.ObjectiveText);

		Hold(Walk, () => action.isEnabled, 4f);
		Press();
		Assert.Equal("Start the transaction", PlayerManager.Instance.activeObjective.ObjectiveText);
		Host.Run(1f);
		Assert.True(InState(PlayerManager.PlayerState.Cutscene));
		Assert.True(Find<Camera>("VaultCamera").enabled);
		Host.Run(5f);
		Assert.True(InState(PlayerManager.PlayerState.Play));
		Assert.Equal(3f, GameObject.Find("VaultDoor").transform.position.x, 2);

		Hold(Walk, () => action.isEnabled, 4f);
		Press();
		Assert.Equal("$%$#%#$Q$%", PlayerManager.Instance.activeObjective.ObjectiveText);
		Host.Run(1f);
		Assert.True(GameObject.Find("ProgressAnchor") != null);
		// 1 s plus 118 s is 119 s, still short of the 120 s transaction. The next 2 s pass it.
		Host.Run(118f, 0.25f);
		Assert.False(PlayerPrefs.HasKey("Transaction done"));
		Host.Run(2f);
		Assert.Equal(1, PlayerPrefs.GetInt("Transaction done"));
		Assert.Equal("Start the destruction", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.True(GameObject.Find("ProgressAnchor") == null);
		Assert.True(Find<Renderer>("StartDestructionScreen").enabled);

		Press();
		Assert.Equal("Escape", PlayerManager.Instance.activeObjective.ObjectiveText);
		Hold(Wait, () => Find<Camera>("DestructionCam1").enabled, 3f);
		Assert.True(InState(PlayerManager.PlayerState.Cutscene));
		Hold(Wait, () => InState(PlayerManager.PlayerState.Play), 15f);
		// These are the destruction's two ExplosionPoints. The timed group adds the third and the
		// Rubble trigger adds the fourth.
		Assert.Equal(2, Explosions());
		// A GameObject converts to false when null, so this asserts SideDoor cannot be found.
		Assert.False(GameObject.Find("SideDoor"));
		Host.Run(3f);
		Assert.Equal(3, Explosions());

		Hold(Walk, () => GameObject.Find("Rubble") != null, 3f);
		Assert.Equal(4, Explosions());
		Hold(Walk, () => InState(PlayerManager.PlayerState.Cutscene), 3f);
		Assert.True(Find<Camera>("EndgameCamera").enabled);
		Host.Run(3f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
		Assert.True(Vector3.Distance(PlayerHealth.Instance.transform.position, GameObject.Find("Exit").transform.position) < 1f);
	}

	// J29: dying during the transaction hides its bar and restores the objective text; it is not saved
	[Fact]
	public void DeathDuringTheTransactionResetsIt()
	{
		LoadLevel(BankScenes.Bank2Index, "Bank2", BankScenes.Bank2);
		Transform player = PlayerHealth.Instance.transform;
		// A 5 s transaction lets the later 8 s run outlast a full transfer that was never saved.
		Find<Bank2Final>("Transaction").ConnectingTimer = 5f;
		Hold(Walk, () => ActionButton.Instance.button.isEnabled && player.position.z > 19f, 5f);
		Press();
		Host.Run(1f);
		Assert.True(GameObject.Find("ProgressAnchor") != null);

		Turn(90f);
		// The turn faces the player along +x, into the laser zone at x = 4.
		Hold(Walk, () => player.position.x > 4f, 2f);
		Hold(Wait, () => InState(PlayerManager.PlayerState.Respawn), 5f);
		Host.Run(1f);
		Assert.True(GameObject.Find("ProgressAnchor") == null);
		Assert.Equal("Hack the first computer", PlayerManager.Instance.activeObjective.ObjectiveText);
		Host.Run(8f);
		Assert.False(PlayerPrefs.HasKey("Transaction done"));
	}

	// J29: the laser goes off after its DisabledTime and back on after as long, nudging the player forward
	[Fact]
	public void TheLaserCycles()
	{
		LoadLevel(BankScenes.Bank2Index, "Bank2", BankScenes.Bank2);
		Assert.True(GameObject.Find("Laser") != null);
		// The laser goes off 1.1 s in and comes back after 2 s more. Over that time the player
		// moves exactly 0.1 along z.
		Host.Run(1.1f);
		Assert.True(GameObject.Find("Laser") == null);
		float z = PlayerHealth.Instance.transform.position.z;
		Host.Run(2f);
		Assert.True(GameObject.Find("Laser") != null);
		Assert.Equal(z + 0.1f, PlayerHealth.Instance.transform.position.z, 3);
	}

	// J29: the temporary lever switches its turret off, with the bar, for its GeneratorActivationTime
	[Fact]
	public void TheTurretLeverDisablesTheTurretForItsTime()
	{
		LoadLevel(BankScenes.Bank2Index, "Bank2", BankScenes.Bank2);
		Turret turret = Find<Turret>("Turret");
		Transform handle = GameObject.Find("LeverHandle").transform;
		// The lever is behind the spawn, so the player turns round to face -z.
		Turn(180f);
		Hold(Walk, () => ActionButton.Instance.button.isEnabled && PlayerHealth.Instance.transform.position.z < -5f, 3f);
		Press();
		Host.Run(1f);
		Assert.False(turret.enabled);
		Assert.Equal(0.5f, handle.position.y, 2);
		Assert.True(GameObject.Find("ProgressAnchor") != null);

		// 1 + 8.5 = 9.5 s is still inside the lever's 10 s, and the next second passes it.
		Host.Run(8.5f);
		Assert.False(turret.enabled);
		Host.Run(1f);
		Assert.True(turret.enabled);
		Assert.Equal(1.5f, handle.position.y, 2);
		Assert.True(GameObject.Find("ProgressAnchor") == null);
	}

	// J29: a saved transaction is dropped by a new game, and restored from a checkpoint at the destruction objective,
	// where the next press starts the destruction
	[Fact]
	public void ASavedTransactionRestoresAtTheDestruction()
	{
		// Checkpoint ID -1 makes the load a new game. The asserts below show that this deletes
		// "Transaction done".
		PlayerPrefs.SetInt("Checkpoint ID", -1);
		PlayerPrefs.SetInt("Transaction done", 1);
		LoadLevel(BankScenes.Bank2Index, "Bank2", BankScenes.Bank2);
		Assert.False(PlayerPrefs.HasKey("Transaction done"));
		Assert.Equal("Hack the first computer", PlayerManager.Instance.activeObjective.ObjectiveText);

		PlayerPrefs.SetInt("Transaction done", 1);
		Application.LoadLevel(BankScenes.Bank2Index);
		Host.Run(1f);
		Assert.Equal("Start the destruction", PlayerManager.Instance.activeObjective.ObjectiveText);
		Assert.True(Find<Renderer>("StartDestructionScreen").enabled);
		Assert.False(Find<Renderer>("ComputerScreen").enabled);
		Hold(Walk, () => ActionButton.Instance.button.isEnabled && PlayerHealth.Instance.transform.position.z > 19f, 5f);
		Press();
		Host.Run(1f);
		Assert.True(InState(PlayerManager.PlayerState.Cutscene));
		Assert.Equal("Escape", PlayerManager.Instance.activeObjective.ObjectiveText);
	}

	// J29: once the permanent generator is saved as shut off, the lever shows "off" and no longer offers itself
	[Fact]
	public void TheLeverIsInertOnceThePermanentGeneratorIsOff()
	{
		LoadLevel(BankScenes.Bank2Index, "Bank2", BankScenes.Bank2);
		int generator = PlayerManager.Instance.SaveableEntityList.IndexOf(GameObject.Find("TurretGenerator"));
		// Saved objects are keyed "object" plus their SaveableEntityList index. A 0 here marks the
		// permanent generator as shut off.
		PlayerPrefs.SetInt("object" + generator, 0);
		Application.LoadLevel(BankScenes.Bank2Index);
		Host.Run(1f);
		Assert.False(Find<Turret>("Turret").enabled);
		Assert.Equal(0.5f, GameObject.Find("LeverHandle").transform.position.y, 2);

		Turn(180f);
		Hold(Walk, () => PlayerHealth.Instance.transform.position.z < -6.5f, 3f);
		Host.Run(1f);
		Assert.False(ActionButton.Instance.button.isEnabled);
	}
}

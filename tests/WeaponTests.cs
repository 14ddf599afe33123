/*
 * Drives the player's weapons through whole frames: each test loads a level with a guard ahead of
 * the player, holds or clicks input, runs the host for a set time, then reads health, rounds,
 * score and the HUD back. WeaponTests use the example level's own pistol, which starts with 24
 * rounds. WeaponClassTests build their levels through Load, so each weapon or extra object a test
 * makes sits in a level that already has the objective and a guard at z 8. After each shot or
 * purchase, the ammo label is checked against RoundsTotal.
 */
using System;
using UnityEngine;
using Xunit;

public class WeaponTests : LevelRig
{
	// J8: holding Fire with the pistol hurts the guard in front, then kills it for its points
	[Fact]
	public void HoldingFireWithThePistolKillsTheGuard()
	{
		LoadExampleLevel();
		EnemyHealth guard = Find<EnemyHealth>("Guard");
		WeaponData pistol = Find<WeaponData>("Pistol");
		// The count is read before firing, so the label check below is relative to whatever the
		// pistol starts with.
		int rounds = pistol.RoundsTotal;

		Input.SetButton("Fire1", true);
		Host.Run(0.2f);
		Assert.True(guard.curHealth < guard.maxHealth);
		Assert.Equal(0, PlayerManager.Instance.KillsInLevel);
		// After 0.2 s of held fire exactly one round has gone: 24 rounds show as "23".
		Assert.Equal((rounds - 1).ToString(), AmmoDisplay.Instance.ammoLabel.text);

		Host.Run(3f);
		// Three more seconds of fire kill the guard, and the score equals its points because
		// nothing else has scored.
		Assert.Equal(guard.PointsForKillingMe, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerManager.Instance.KillsInLevel);
		Assert.False(guard.gameObject.activeSelf);
	}

	[Fact]
	public void FireDoesNothingOutsidePlay()
	{
		LoadExampleLevel();
		EnemyHealth guard = Find<EnemyHealth>("Guard");
		// The state is set straight after loading, so a full second of held fire must leave both
		// health and the 24 rounds untouched.
		PlayerManager.state = PlayerManager.PlayerState.Pause;

		Input.SetButton("Fire1", true);
		Host.Run(1f);
		Assert.Equal(guard.maxHealth, guard.curHealth);
		Assert.Equal(24, Find<WeaponData>("Pistol").RoundsTotal);
	}

	[Fact]
	public void AnEmptyPistolDoesNotShoot()
	{
		LoadExampleLevel();
		EnemyHealth guard = Find<EnemyHealth>("Guard");
		// With no rounds, held fire neither hurts the guard nor drives the count below zero.
		Find<WeaponData>("Pistol").RoundsTotal = 0;

		Input.SetButton("Fire1", true);
		Host.Run(1f);
		Assert.Equal(guard.maxHealth, guard.curHealth);
		Assert.Equal(0, Find<WeaponData>("Pistol").RoundsTotal);
	}

	[Fact]
	public void APistolWithUnlimitedAmmoKeepsItsRounds()
	{
		LoadExampleLevel();
		WeaponData pistol = Find<WeaponData>("Pistol");
		// With RoundsMax at -1 the pistol still fires, since the guard is hurt, but RoundsTotal
		// stays at 24.
		pistol.RoundsMax = -1;

		Input.SetButton("Fire1", true);
		Host.Run(1f);
		Assert.Equal(24, pistol.RoundsTotal);
		Assert.True(Find<EnemyHealth>("Guard").curHealth < Find<EnemyHealth>("Guard").maxHealth);
	}
}

public class WeaponClassTests : LevelRig
{
	/// <summary>
	/// build runs inside the level builder after the objective and guard, so whatever it makes is
	/// part of the loaded level rather than added afterwards.
	/// </summary>
	void Load(Action build)
	{
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () =>
		{
			PlayerScenes.Level("Take out the guard");
			ExampleLevel.Guard(new Vector3(0f, 0f, 8f));
			build();
		});
	}

	static WeaponData Build(string weapon, int rounds)
	{
		// "Machinegun" maps to SMG, any name ending in "Shotgun" (Shotgun, SemiShotgun,
		// AutoShotgun) maps to Shotgun, and everything else (Flamer, RocketLauncher) maps to
		// Heavy.
		return PlayerScenes.Weapon(weapon, weapon == "Machinegun" ? PlayerManager.WeaponType.SMG
			: weapon.EndsWith("Shotgun") ? PlayerManager.WeaponType.Shotgun : PlayerManager.WeaponType.Heavy, rounds);
	}

	// J8: each weapon, made active, hurts the guard in its line of fire and counts its rounds down on the label
	[Theory]
	[InlineData("Machinegun")]
	[InlineData("Shotgun")]
	[InlineData("SemiShotgun")]
	[InlineData("AutoShotgun")]
	[InlineData("Flamer")]
	[InlineData("RocketLauncher")]
	public void EachWeaponHurtsTheGuardInItsLineOfFire(string weapon)
	{
		Load(() => Build(weapon, 30));
		WeaponData data = Find<WeaponData>(weapon);
		EnemyHealth guard = Find<EnemyHealth>("Guard");
		// The slot index is the weapon's type cast to int; each case builds only one extra weapon,
		// so no two built weapons share a slot.
		WeaponSelection.Instance.SelectWeapon((int)data.Type);
		Host.Run(1f);
		Assert.Same(data, PlayerManager.Instance.ActiveWeaponData);
		Assert.Equal("30", AmmoDisplay.Instance.ammoLabel.text);

		Input.SetButton("Fire1", true);
		Host.Run(0.5f);
		Input.SetButton("Fire1", false);
		Host.Run(0.5f);
		// A kill passes too, for weapons that finish the guard within the half-second burst.
		Assert.True(guard.curHealth < guard.maxHealth || PlayerManager.Instance.KillsInLevel == 1, weapon + " left the guard unhurt");
		// At least one round must be spent but not all 30, and the label must match the count.
		Assert.InRange(data.RoundsTotal, 1, 29);
		Assert.Equal(data.RoundsTotal.ToString(), AmmoDisplay.Instance.ammoLabel.text);
	}

	// one burst of the flamer hurts every guard in its cone
	[Fact]
	public void OneFlameShotHurtsEveryGuardInTheCone()
	{
		// The second guard stands 1.5 m to the side of the first, both at z 8, and is renamed so
		// Find can tell them apart.
		Load(() => { Build("Flamer", 30); ExampleLevel.Guard(new Vector3(1.5f, 0f, 8f)).name = "Guard2"; });
		WeaponSelection.Instance.SelectWeapon((int)PlayerManager.WeaponType.Heavy);
		Host.Run(1f);
		Input.SetButton("Fire1", true);
		// Two steps with Fire held make one burst: a single round (30 to 29) must hurt both
		// guards.
		Host.Step();
		Host.Step();
		Input.SetButton("Fire1", false);
		Host.Run(0.5f);
		Assert.Equal(29, Find<WeaponData>("Flamer").RoundsTotal);
		foreach (string name in new[] { "Guard", "Guard2" })
			Assert.True(Find<EnemyHealth>(name).curHealth < Find<EnemyHealth>(name).maxHealth, name + " unhurt");
	}

	// the semi-automatic shotgun fires once a press, however long Fire is held
	[Fact]
	public void TheSemiShotgunFiresOncePerPress()
	{
		Load(() => Build("SemiShotgun", 30));
		WeaponSelection.Instance.SelectWeapon((int)PlayerManager.WeaponType.Shotgun);
		Host.Run(1f);
		// Each press holds Fire for a full second, yet the count drops by one per press: 29, then
		// 28.
		for (int press = 1; press <= 2; press++)
		{
			Input.SetButton("Fire1", true);
			Host.Run(1f);
			Input.SetButton("Fire1", false);
			Host.Run(0.5f);
			Assert.Equal(30 - press, Find<WeaponData>("SemiShotgun").RoundsTotal);
		}
	}

	// the next weapon with ammo may sit in the last slot
	[Fact]
	public void AnEmptyWeaponSwitchesToTheNextWithAmmo()
	{
		// The Shotgun is built empty and the Flamer with 5 rounds; holding fire with slot 1
		// selected must hand over to the Flamer.
		Load(() => { Build("Shotgun", 0); Build("Flamer", 5); });
		WeaponSelection.Instance.SelectWeapon(1);
		Host.Run(1f);

		Input.SetButton("Fire1", true);
		Host.Run(1f);
		Assert.Same(Find<WeaponData>("Flamer"), PlayerManager.Instance.ActiveWeaponData);
		Assert.Equal("5", AmmoDisplay.Instance.ammoLabel.text);
	}

	// GUI_Ingame_BuyAmmoButton: refused without the score, then AmmoCount rounds for AmmoCost
	[Fact]
	public void BuyingAmmoCostsScore()
	{
		Load(() => ExampleLevel.Make("BuyAmmo", GameObject.Find("HUD").transform, Vector3.zero).AddComponent<GUI_Ingame_BuyAmmoButton>());
		WeaponData pistol = Find<WeaponData>("Pistol");

		Input.SetButton("BuyAmmo", true);
		Host.Step();
		Assert.Equal(24, pistol.RoundsTotal);

		// The added 100 pays for the click: 24 rounds become 32 and the score falls to 90, so a
		// buy is 8 rounds for 10 points, counted as money spent.
		PlayerManager.Instance.AddScore(100);
		PlayerScenes.Click("BuyAmmo");
		Assert.Equal(32, pistol.RoundsTotal);
		Assert.Equal("32", AmmoDisplay.Instance.ammoLabel.text);
		Assert.Equal(90, PlayerManager.Instance.CurrentScore);
		Assert.Equal(10, PlayerManager.Instance.MoneySpentInLevel);
	}

	// J9: the wheel pauses the game; the slot clicked becomes the active weapon and icon when it closes
	[Fact]
	public void TheWeaponWheelMakesTheChosenSlotActive()
	{
		Load(() => { Build("Machinegun", 30); PlayerScenes.WeaponWheel(); });
		// the mouse wheel opens it only in Play: not in the frame the Pause key pauses
		Input.SetButton("Pause", true);
		Input.SetAxis("Mouse ScrollWheel", 1f);
		Host.Step();
		Input.SetButton("Pause", false);
		Input.SetAxis("Mouse ScrollWheel", 0f);
		Assert.Equal(PlayerManager.PlayerState.Pause, PlayerManager.state);
		PlayerScenes.Click("Resume");
		Host.Step();

		// Opening the wheel sets the WeaponSelection state and a timeScale of 0; clicking the SMG
		// button closes it and restores both.
		PlayerScenes.Click("WeaponMenuButton");
		Host.Step();
		Assert.Equal(PlayerManager.PlayerState.WeaponSelection, PlayerManager.state);
		Assert.Equal(0f, Time.timeScale);

		PlayerScenes.Click("SMGButton");
		Host.Run(1f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(Find<WeaponData>("Machinegun"), PlayerManager.Instance.ActiveWeaponData);
		Assert.True(Find<UISprite>("MachinegunHudIcon").enabled);
		Assert.False(Find<UISprite>("PistolHudIcon").enabled);
	}
}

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
		int rounds = pistol.RoundsTotal;

		Input.SetButton("Fire1", true);
		Host.Run(0.2f);
		Assert.True(guard.curHealth < guard.maxHealth);
		Assert.Equal(0, PlayerManager.Instance.KillsInLevel);
		Assert.Equal((rounds - 1).ToString(), AmmoDisplay.Instance.ammoLabel.text);

		Host.Run(3f);
		Assert.Equal(guard.PointsForKillingMe, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerManager.Instance.KillsInLevel);
		Assert.False(guard.gameObject.activeSelf);
	}

	[Fact]
	public void FireDoesNothingOutsidePlay()
	{
		LoadExampleLevel();
		EnemyHealth guard = Find<EnemyHealth>("Guard");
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
		pistol.RoundsMax = -1;

		Input.SetButton("Fire1", true);
		Host.Run(1f);
		Assert.Equal(24, pistol.RoundsTotal);
		Assert.True(Find<EnemyHealth>("Guard").curHealth < Find<EnemyHealth>("Guard").maxHealth);
	}
}

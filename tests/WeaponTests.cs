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
		Assert.True(pistol.RoundsTotal < rounds);

		Host.Run(3f);
		Assert.Equal(guard.PointsForKillingMe, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerManager.Instance.KillsInLevel);
		Assert.False(guard.gameObject.activeSelf);
	}
}

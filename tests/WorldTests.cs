using UnityEngine;
using Xunit;

public class WorldTests : LevelRig
{
	static Turret turret;
	static TurretGeneratorTrigger lever;

	static void TurretLevel()
	{
		ExampleLevel.Rig("Shut down the turret");
		turret = EnemyScenes.Turret(new Vector3(6f, 1f, 15f));
		lever = EnemyScenes.Lever(turret, Vector3.zero);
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
		Assert.True(PlayerHealth.Instance.curHealth < 90);

		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		int health = PlayerHealth.Instance.curHealth;
		Host.Run(1f);
		Assert.False(turret.enabled);
		Assert.True(PlayerHealth.Instance.curHealth >= health);
		Assert.Equal(40, PlayerManager.Instance.CurrentScore);
		Assert.Equal(40, PlayerManager.Instance.MoneyEarnedInLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(lever.gameObject), 1));
	}
}

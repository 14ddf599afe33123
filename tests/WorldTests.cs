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

	static DoorGeneratorMessage generatorDoor;
	static BarrelWithMessage fuse;

	// a barrel in front of the player; the blast reaches a barrel that opens the generator door
	static void BarrelLevel()
	{
		ExampleLevel.Rig("Blow the door open");
		EnemyScenes.Shake();
		EnemyScenes.Destructible<Barrel>("Barrel", null, new Vector3(0f, 0f, 8f), EnemyScenes.Explosion(false, 10f));
		generatorDoor = ExampleLevel.Make("GeneratorDoor", null, new Vector3(6f, 0f, 8f)).AddComponent<DoorGeneratorMessage>();
		generatorDoor.DoorTransform = ExampleLevel.Visual("Door", generatorDoor.transform, new Vector3(6f, 1f, 10f)).gameObject;
		generatorDoor.DoorTargetPos = ExampleLevel.Make("DoorOpen", generatorDoor.transform, new Vector3(6f, 4f, 10f)).transform;
		generatorDoor.GeneratorTransform = ExampleLevel.Visual("Generator", generatorDoor.transform, new Vector3(6f, 0f, 8f));
		generatorDoor.ReplacementTransform = ExampleLevel.Visual("BrokenGenerator", generatorDoor.transform, new Vector3(6f, 0f, 8f));
		generatorDoor.ObjectPool = ExampleLevel.Make("Pool", null, new Vector3(0f, -50f, 0f)).transform;
		fuse = EnemyScenes.Destructible<BarrelWithMessage>("Fuse", generatorDoor.transform, new Vector3(3f, 0f, 8f), EnemyScenes.Explosion(false, 1f));
		fuse.MaxHealth = 50;
		fuse.Target = fuse.transform;
		fuse.Message = "OpenDoor";
	}

	// J20: pistol fire sets the barrel burning until it explodes: the blast hurts the player, shakes the camera and
	// sets off the barrel whose message opens the generator door; both pay and are saved as done
	[Fact]
	public void ShootingABarrelBlowsItUpAndOpensTheDoor()
	{
		LoadLevel(5, "Barrel", BarrelLevel);
		Barrel barrel = Find<Barrel>("Barrel");
		Input.SetButton("Fire1", true);
		Host.Run(0.5f);
		Assert.InRange(barrel.curHealth, 1, 49);
		Assert.True(barrel.BurnLight.enabled);
		float blur = 0f;
		for (int i = 0; i < 90 && barrel.gameObject.activeSelf; i++)
			Host.Step();
		Input.SetButton("Fire1", false);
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
		Assert.Equal(10, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerManager.Instance.BarrelsDestroyed);
		foreach (GameObject done in new GameObject[] { barrel.gameObject, generatorDoor.gameObject })
			Assert.Equal(0, PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(done), 1));
	}
}


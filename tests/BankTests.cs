using System;
using UnityEngine;
using Xunit;

public class BankTests : LevelRig
{
	static bool InState(PlayerManager.PlayerState state) { return PlayerManager.state == state; }
	static void Fire(bool on) { Input.SetButton("Fire1", on); }
	static void Walk(bool on) { Input.SetAxis("Vertical", on ? 1f : 0f); }
	static void Wait(bool on) { }

	// holds an input until `done` (at most `seconds`)
	static void Hold(Action<bool> input, Func<bool> done, float seconds)
	{
		input(true);
		for (float t = 0f; t < seconds && !done(); t += 1f / 30f)
			Host.Step();
		input(false);
	}

	static void Press()
	{
		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		Host.Step();
	}

	// J28: the keycard SWAT drops a card each death, the cards count n/N, the elevator brings the flamer SWAT,
	// it burns the player, and killing it opens the exit elevator, which ends in the stats screen
	[Fact]
	public void Bank1PlayedToTheStatsScreen()
	{
		LoadLevel(BankScenes.Bank1Index, "Bank1", BankScenes.Bank1);
		EnemyHealth keySwat = Find<EnemyHealth>("KeycardSwat");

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
}

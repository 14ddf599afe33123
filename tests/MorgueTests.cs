using UnityEngine;
using Xunit;

public class MorgueTests : LevelRig
{
	void LoadMorgue()
	{
		PlayerPrefs.SetInt("Checkpoint ID", -1);	// a new start, as the level before ends
		LoadLevel(MorgueScenes.MorgueIndex, "Morgue", MorgueScenes.Morgue);
	}

	/// <summary>
	/// Holds the axis for the given seconds, then runs 0.2 s with it back at zero so the next step
	/// starts from released input.
	/// </summary>
	static void Walk(string axis, float value, float seconds)
	{
		Input.SetAxis(axis, value);
		Host.Run(seconds);
		Input.SetAxis(axis, 0f);
		Host.Run(0.2f);
	}

	/// <summary>
	/// Down for exactly one step and up for one, so the press is a single down/up pair.
	/// </summary>
	static void PressAction()
	{
		Input.SetKey(KeyCode.E, true);
		Host.Step();
		Input.SetKey(KeyCode.E, false);
		Host.Step();
	}

	static string Objective()
	{
		return PlayerManager.Instance.activeObjective.ObjectiveText;
	}

	// J30: the runner flees to its far node; shot dead it drops the key; the key opens the door with the action
	// button; with the key the end trigger plays the end scene and ends in the stats screen
	[Fact]
	public void KillTheRunnerTakeTheKeyOpenTheDoorAndLeave()
	{
		LoadMorgue();
		Morgue_RunnerController runner = Find<Morgue_RunnerController>("Runner");
		Host.Run(0.5f);	// turned to its run, it looks back once at the far node
		Assert.Equal(Morgue_RunnerController.AIState.Patrol, runner.State);
		Assert.Equal(9f, runner.transform.position.z, 1);

		// No aim input is given: the shots rely on the runner standing in the player's line of
		// fire at z 9.
		Input.SetButton("Fire1", true);
		Host.Run(2f);
		Input.SetButton("Fire1", false);
		Morgue_Key key = Find<Morgue_Key>("MorgueKey");
		Assert.False(runner.gameObject.activeSelf);
		Assert.Equal(1, PlayerManager.Instance.KillsInLevel);
		// The key lands where the runner fell: z 9, as asserted above, with x 0.5.
		Assert.Equal(new Vector3(0.5f, 0f, 9f), key.transform.position);
		Assert.Equal("Pick up the key", Objective());

		// 1.5 s forward from the start reaches the key; the next 0.7 s reaches the door.
		Walk("Vertical", 1f, 1.5f);
		Assert.True(key.disabled);
		Assert.False(key.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("morgue_key_1"));
		Assert.Equal("Open the door", Objective());

		Walk("Vertical", 1f, 0.7f);
		PressAction();
		Host.Run(1.2f);
		Assert.Equal("Reach the exit", Objective());
		// The leaf slides from x 0.5 when shut to x 3.5 when open.
		Assert.Equal(3.5f, GameObject.Find("DoorLeaf").transform.position.x, 2);
		Assert.Equal(1, PlayerPrefs.GetInt("morgue_door_open"));

		// One more second forward enters the end trigger.
		Walk("Vertical", 1f, 1f);
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.True(Find<Camera>("EndCamera").enabled);
		Assert.True(Find<Light>("EndLight").enabled);
		Host.Run(4f);
		// After 4 s of the end scene the glow is about 1.5 and the exit door is raised to y 4.5.
		Assert.Equal(1.5f, Find<GlowEffect>("EndCamera").glowIntensity, 1);
		Assert.Equal(4.5f, GameObject.Find("ExitDoor").transform.position.y, 2);
		Assert.True(TP_Controller.Instance.transform.position.z > 21f);
		Assert.True(LevelStats.Instance.LevelStatsCamera.enabled);
	}

	// a runner with no ragdoll assigned, shot dead, still drops the key where it fell
	[Fact]
	public void ARunnerWithoutARagdollStillDropsTheKey()
	{
		LoadMorgue();
		// Clears the ragdoll before any shot, so the drop cannot depend on it.
		Find<Morgue_RunnerHealth>("Runner").Ragdoll = null;
		Input.SetButton("Fire1", true);
		Host.Run(2f);
		Input.SetButton("Fire1", false);
		Assert.Equal(new Vector3(0.5f, 0f, 9f), Find<Morgue_Key>("MorgueKey").transform.position);
		Assert.Equal("Pick up the key", Objective());
	}

	// a burning runner set back to full health can be set on fire again (nothing in the game sets it on fire yet)
	[Fact]
	public void ARunnerResetToFullHealthCanBurnAgain()
	{
		LoadMorgue();
		Morgue_RunnerHealth health = Find<Morgue_RunnerHealth>("Runner");
		health.SetOnFire();
		Host.Run(0.5f);
		// Reset while still burning; the second SetOnFire must take effect again, which only the
		// lost health below shows.
		health.SetHealthToMax();
		health.SetOnFire();
		Host.Run(0.5f);
		Assert.True(health.curHealth < health.maxHealth);
	}

	// a new start forgets the key of the last play; without it the door does not open and the exit does not end the level
	[Fact]
	public void WithoutTheKeyTheDoorAndTheExitStayShut()
	{
		// Stale values from an earlier play, set before the load; LoadMorgue's new start must drop
		// them.
		PlayerPrefs.SetInt("morgue_key_1", 1);
		PlayerPrefs.SetInt("morgue_door_open", 1);
		LoadMorgue();
		Assert.False(Find<Morgue_Key>("MorgueKey").disabled);

		// 2.2 s = 1.5 s to the key spot plus 0.7 s to the door, here with no key taken.
		Walk("Vertical", 1f, 2.2f);
		PressAction();
		Host.Run(1.2f);
		// 0.5 is the shut position.
		Assert.Equal(0.5f, GameObject.Find("DoorLeaf").transform.position.x, 2);
		Assert.Equal("Kill the runner with the key", Objective());

		Walk("Vertical", 1f, 1f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.False(Find<Camera>("EndCamera").enabled);
	}

	// continued from the checkpoint after the key was taken: the key stays taken, the runner dies without dropping
	// it again, and the door opens
	[Fact]
	public void ContinuedFromTheCheckpointTheTakenKeyStillOpensTheDoor()
	{
		LoadMorgue();
		Input.SetButton("Fire1", true);
		Host.Run(2f);
		Input.SetButton("Fire1", false);
		Walk("Vertical", 1f, 1.5f);
		// Taking the key saved checkpoint 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Checkpoint ID"));

		// Reloaded directly, not through LoadMorgue, so Checkpoint ID stays 0 and the level
		// continues from the checkpoint.
		Application.LoadLevel(MorgueScenes.MorgueIndex);
		Host.Run(1f);
		// The key object is inactive here, so it is reached through the door's field.
		Morgue_Key key = Find<Morgue_Door>("MorgueDoor").key;
		Assert.True(key.disabled);
		Assert.False(key.gameObject.activeSelf);
		// Taken before the shots: GameObject.Find finds active objects only, and the dead runner
		// is inactive.
		GameObject runner = GameObject.Find("Runner");
		Input.SetButton("Fire1", true);
		Host.Run(2f);
		Input.SetButton("Fire1", false);
		Assert.False(runner.activeSelf);
		Assert.Equal("Kill the runner with the key", Objective());
		Assert.False(key.gameObject.activeSelf);

		// Same 2.2 s from the start to the door as above.
		Walk("Vertical", 1f, 2.2f);
		PressAction();
		Host.Run(1.2f);
		Assert.Equal(3.5f, GameObject.Find("DoorLeaf").transform.position.x, 2);
	}

	// the crematory switch, looked at from its trigger, slides the body in; it blackens, dissolves and goes
	[Fact]
	public void TheCrematorySwitchBurnsTheBody()
	{
		LoadMorgue();
		// One second left from the start reaches the crematory switch trigger.
		Walk("Horizontal", -1f, 1f);
		Assert.True(ActionButton.Instance.button.isEnabled);
		PressAction();
		Host.Run(1.2f);
		Assert.Equal(8f, GameObject.Find("CrematoryTray").transform.position.z, 2);
		AudioSource audio = Find<AudioSource>("Crematory");
		Assert.True(audio.isPlaying);
		Assert.Equal("crematory", audio.clip.name);
		Assert.False(ActionButton.Instance.button.isEnabled);

		Morgue_Crematory_Ragdoll body = Find<Morgue_Crematory_Ragdoll>("CrematoryBody");
		// Timeline: at 4 s the body is black with alpha still 1, by 7 s alpha is under 0.1, by 9 s
		// the object is inactive.
		Host.Run(4f);
		Assert.True(body.modelRenderer.material.color.r < 0.01f);
		Assert.Equal(1f, body.modelRenderer.material.GetFloat("_Alpha"));
		Host.Run(3f);
		Assert.True(body.modelRenderer.material.GetFloat("_Alpha") < 0.1f);
		Host.Run(2f);
		Assert.False(body.gameObject.activeSelf);
	}

	// shot, the barrel by the corpse pile burns, explodes for its points and blows the pile apart; a level continued
	// from the checkpoint keeps the pile gone
	[Fact]
	public void ShootingTheBarrelBlowsUpTheCorpsePile()
	{
		LoadMorgue();
		// 1.1 s right brings the barrel into the line of fire.
		Walk("Horizontal", 1f, 1.1f);
		Morgue_PileBarrel barrel = Find<Morgue_PileBarrel>("PileBarrel");
		// The first burst only sets the barrel burning; the second below explodes it.
		Input.SetButton("Fire1", true);
		Host.Run(0.5f);
		Input.SetButton("Fire1", false);
		Host.Run(0.1f);
		Assert.True(barrel.BurnParticles.emit);
		Assert.True(barrel.BurnAudio.isPlaying);
		Input.SetButton("Fire1", true);
		Host.Run(0.5f);
		Input.SetButton("Fire1", false);
		Rigidbody limb = Find<Rigidbody>("PileCorpseLimb");
		// Steps until the blast moves the limb, at most 15 steps; its first velocity is kept to
		// check it is not pushed again.
		for (int i = 0; i < 15 && limb.velocity == Vector3.zero; i++)
			Host.Step();
		Vector3 pushed = limb.velocity;
		Host.Run(0.5f);
		Assert.False(barrel.gameObject.activeSelf);
		Assert.Equal(1, PlayerManager.Instance.BarrelsDestroyed);
		Assert.NotNull(GameObject.Find("BarrelExplosion(Clone)"));
		Assert.True(pushed.magnitude > 0f);
		Assert.Equal(pushed, limb.velocity);	// pushed once, not on every frame

		Host.Run(1.2f);
		Assert.False(Find<Renderer>("CorpsePile").enabled);
		Assert.False(Find<Collider>("CorpsePile").enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("morgue_pile_done"));
		Host.Run(2f);
		Assert.Null(GameObject.Find("PileCorpse"));

		// Reloaded without LoadMorgue, keeping the checkpoint, so morgue_pile_done decides the
		// pile's state.
		Application.LoadLevel(MorgueScenes.MorgueIndex);
		Host.Run(1f);
		Assert.Null(GameObject.Find("PileBarrel"));
		Assert.False(Find<Renderer>("CorpsePile").enabled);
	}
}

public class FinalSceneTests : LevelRig
{
	// J31: the player walks, the SWAT open fire at him, his ragdoll falls, the SWAT cheer, and after the fade the
	// scene's levelToLoad (24) loads
	[Fact]
	public void TheFinalCutscenePlaysToTheNextLevel()
	{
		// The scene levelToLoad points to must be registered for the final load to land; it builds
		// nothing.
		Host.RegisterScene(MorgueScenes.AfterFinalIndex, "Ending", () => { });
		LoadLevel(MorgueScenes.FinalIndex, "FinalScene", MorgueScenes.Final);
		FinalScene_PlayerController player = Find<FinalScene_PlayerController>("Player");
		FinalScene_SwatController swat = Find<FinalScene_SwatController>("Swat1");
		Assert.Equal(PlayerManager.PlayerState.Cutscene, PlayerManager.state);
		Assert.True(player.playerAnimator.IsPlaying("walkForward"));
		Assert.Equal(1f, player.transform.position.z, 1);

		// In 3 s the player walks from z 1 to z 3 and stops.
		Host.Run(3f);
		Assert.Equal(3f, player.transform.position.z, 1);
		Assert.True(player.playerAnimator.IsPlaying("idle"));
		int blasts = 0;
		// FindObjectsOfType returns active objects only, so spent explosions are not counted.
		foreach (Transform t in GameObject.FindObjectsOfType(typeof(Transform)))
			if (t.name == "Explosion(Clone)" && t.position.z == 8f) blasts++;
		Assert.Equal(2, blasts);
		Host.Run(3.5f);
		Assert.True(Find<ParticleEmitter>("Fire2").emit);
		Assert.True(swat.weapon.TracerParticles.emittedCount > 0);
		Assert.True(swat.animator.IsPlaying("fire"));
		Assert.Equal(player.transform.position, swat.GetComponent<HeadLookController>().target);
		Assert.True(player.ragdoll.gameObject.activeSelf);
		Assert.False(player.modelMesh.gameObject.activeSelf);
		Assert.True(player.ragdoll.audio.isPlaying);
		Assert.True(player.ragdoll.modelMesh.Find("Spine").position.y < 1.3f);

		// 4 s later the SWAT cheer; 3 s more covers the fade and the load.
		Host.Run(4f);
		Assert.True(swat.animator.IsPlaying("cheer"));
		Host.Run(3f);
		Assert.Equal(MorgueScenes.AfterFinalIndex, Application.loadedLevel);
	}
}

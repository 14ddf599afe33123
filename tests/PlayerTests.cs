using System;
using UnityEngine;
using Xunit;

public class PlayerTests : LevelRig
{
	Transform player;

	void Load()
	{
		// Statics outlive a single test, so they are set before every load.
		GameManager.JoystickSensitivity = 0.5f;
		GameManager.FreeLookJoystick = true;
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, PlayerScenes.Walk);
		player = GameObject.Find("Player").transform;
	}

	static float CameraHeight()
	{
		// Height of the camera above its look target; pitch changes show here.
		return TP_Camera.Instance.transform.position.y - TP_Camera.Instance.TargetLookAt.position.y;
	}

	// J7: keys run the player forward of the camera with "runForward", then "idle"; a finger dragged on the right
	// half turns the camera round TargetLookAt, and the joystick (a finger dragged on the left half) then runs along the new forward
	[Fact]
	public void KeysTouchLookAndJoystickMoveThePlayerRelativeToTheCamera()
	{
		Load();
		Animation animation = Find<Animation>("PlayerMesh");
		Vector3 start = player.position;

		Input.SetAxis("Vertical", 1f);
		Host.Run(0.5f);
		// 2 to 4 units forward in 0.5 s.
		Assert.InRange(player.position.z - start.z, 2f, 4f);
		Assert.Equal(start.y, player.position.y, 2);
		Assert.Equal("runForward", animation.GetCurrentName(0));
		Input.SetAxis("Vertical", 0f);
		Host.Run(0.5f);
		Assert.Equal("idle", animation.GetCurrentName(0));

		// Finger 0 starts on the right half; a 450 px drag to the right turns the yaw 90°.
		Input.SetTouches(new Touch(0, new Vector2(560f, 300f), TouchPhase.Began));
		Host.Step();
		Input.SetTouches(new Touch(0, new Vector2(1010f, 300f), TouchPhase.Ended));
		Host.Step();
		// An extra step after Ended before the camera is checked.
		Host.Step();
		Assert.Equal(90f, TP_Camera.Instance.Yaw, 1);
		// The turn keeps the camera 4 units from its target.
		Assert.Equal(4f, Vector3.Distance(TP_Camera.Instance.transform.position, TP_Camera.Instance.TargetLookAt.position), 2);
		Assert.Equal(90f, player.eulerAngles.y, 1);

		Vector3 before = player.position;
		// Finger 1 starts at x 200, on the left half: it drives the joystick, dragged 100 px up.
		Input.SetTouches(new Touch(1, new Vector2(200f, 200f), TouchPhase.Began));
		Host.Step();
		Input.SetTouches(new Touch(1, new Vector2(200f, 300f), TouchPhase.Moved));
		Host.Run(0.5f);
		// After the 90° yaw, forward is +x, so the run shows on x while z holds.
		Assert.InRange(player.position.x - before.x, 2f, 4f);
		Assert.Equal(before.z, player.position.z, 1);
	}

	// a held touch button (here one that levels the camera) stays down while a finger listed before it lifts
	[Fact]
	public void AHeldButtonStaysDownWhenAnEarlierFingerLifts()
	{
		Load();
		GameObject go = ExampleLevel.Make("LevelButton", null, new Vector3(0.9f, 0.1f, 0f));
		go.AddComponent<GUITexture>().pixelInset = new Rect(-32f, -32f, 64f, 64f);
		go.AddComponent<AudioSource>();
		Button button = go.AddComponent<Button>();
		button.target = TP_Camera.Instance;
		button.message = "ResetY";
		button.buttonDownTexture = new Texture2D(1, 1);
		// Finger 0 is listed before the finger on the button; its lifting must not release the
		// button.
		Input.SetTouches(new Touch(0, new Vector2(200f, 200f), TouchPhase.Began), new Touch(1, new Vector2(920f, 77f), TouchPhase.Began));
		Host.Step();
		Input.SetTouches(new Touch(0, new Vector2(200f, 200f), TouchPhase.Ended), new Touch(1, new Vector2(920f, 77f), TouchPhase.Stationary));
		Host.Step();
		// Two steps after the lift, so the check is not on the lift frame alone.
		Host.Step();
		Assert.Same(button.buttonDownTexture, go.GetComponent<GUITexture>().texture);
		Input.SetTouches(new Touch(1, new Vector2(920f, 77f), TouchPhase.Ended));
		Host.Step();
		// With finger 1 up, the texture goes back to none.
		Assert.Null(go.GetComponent<GUITexture>().texture);
	}

	// in a cutscene or the pause menu neither the keys nor the joystick move the player or turn the camera
	[Theory]
	[InlineData(PlayerManager.PlayerState.Cutscene)]
	[InlineData(PlayerManager.PlayerState.Pause)]
	public void InputMovesNothingOutsidePlay(PlayerManager.PlayerState state)
	{
		Load();
		Vector3 start = player.position;
		// Set after the load, so the state holds from the first input frame.
		PlayerManager.state = state;
		Input.SetAxis("Vertical", 1f);
		Input.SetAxis("Mouse X", 5f);
		Input.SetTouches(new Touch(1, new Vector2(200f, 200f), TouchPhase.Began));
		Host.Step();
		Input.SetTouches(new Touch(1, new Vector2(200f, 300f), TouchPhase.Moved));
		Host.Run(0.5f);
		Assert.Equal(start, player.position);
		Assert.Equal(0f, TP_Camera.Instance.Yaw, 1);
	}

	// moving the mouse up tilts the camera down behind the player, the other way with invert-Y
	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, -1)]
	public void MouseLookPitchFollowsInvertY(int invertY, int sign)
	{
		// Set before the load so the setting is there when the level starts.
		PlayerPrefs.SetInt("Settings_InvertY", invertY);
		Load();
		float level = CameraHeight();
		Input.SetAxis("Mouse Y", 1f);
		Host.Step();
		Input.SetAxis("Mouse Y", 0f);
		Host.Step();
		// sign turns the expected drop into a rise with invert-Y.
		Assert.True(sign * (level - CameraHeight()) > 0.1f);
	}

	// a touch on FreeLookButton turns free look off and levels the camera; without free look the pitch stays
	[Fact]
	public void FreeLookButtonTogglesFreeLookAndLevelsTheCamera()
	{
		Load();
		float level = CameraHeight();
		Input.SetAxis("Mouse Y", 2f);
		Host.Step();
		Input.SetAxis("Mouse Y", 0f);
		Assert.NotEqual(level, CameraHeight(), 2);

		// Lands on the FreeLook button at the top right.
		Input.SetTouches(new Touch(2, new Vector2(940f, 700f), TouchPhase.Began));
		Host.Step();
		Assert.False(GameManager.FreeLookJoystick);
		Assert.Equal(level, CameraHeight(), 2);
		Input.SetAxis("Mouse Y", 2f);
		Host.Step();
		Assert.Equal(level, CameraHeight(), 2);
		// Restored so later tests start with free look on.
		GameManager.FreeLookJoystick = true;
	}
}

public class DamageTests : LevelRig
{
	Transform player;
	PlayerHealth health;

	void Load(Action build)
	{
		// build runs after the rig is made, so it can move or add to its objects.
		LoadLevel(ExampleLevel.Index, ExampleLevel.Name, () => { PlayerScenes.Level("Survive"); build(); });
		player = GameObject.Find("Player").transform;
		health = PlayerHealth.Instance;
	}

	// J10: walking into a KillPlayerTrigger kills the player: the score loses 20 %, the death counts, the death
	// camera shows; after the delay the player is back at the checkpoint with full health, the pistol refilled, in Play
	[Fact]
	public void DeathCostsScoreAndThePlayerRespawnsAtTheCheckpoint()
	{
		Load(() => PlayerScenes.Zone<KillPlayerTrigger>(new Vector3(0f, 1f, 6f)));
		// 100 points; the death takes 20 %, leaving 80.
		PlayerManager.Instance.AddScore(100);
		WeaponData pistol = Find<WeaponData>("Pistol");
		// 3 rounds left; the respawn refills the pistol to 48.
		pistol.RoundsTotal = 3;

		Input.SetAxis("Vertical", 1f);
		Host.Run(1f);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal(PlayerManager.PlayerState.Respawn, PlayerManager.state);
		Assert.Equal(80, PlayerManager.Instance.CurrentScore);
		Assert.Equal(1, PlayerManager.Instance.DeathsInLevel);
		Assert.True(Find<Camera>("DeathCamera").enabled);
		Assert.False(TP_Camera.Instance.camera.enabled);

		// 5 s covers the respawn delay.
		Host.Run(5f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(new Vector3(0f, 1f, 0f), player.position);
		Assert.Equal(health.maxHealth, health.curHealth);
		Assert.Equal(48, pistol.RoundsTotal);
		Assert.Same(pistol, PlayerManager.Instance.ActiveWeaponData);
		Assert.False(Find<Camera>("DeathCamera").enabled);
		Assert.True(TP_Camera.Instance.camera.enabled);
	}

	// fire that burns the health to exactly zero kills; dying before any checkpoint, the player respawns where he started
	[Fact]
	public void BurnedToZeroBeforeACheckpointThePlayerDiesAndRespawnsAtTheStart()
	{
		PlayerPrefs.SetInt("Checkpoint ID", -1);	// a new game
		Load(() =>
		{
			// The checkpoint is moved to z 40, so a respawn at (0, 1, 0) can only be the start.
			GameObject.Find("Checkpoint").transform.position = new Vector3(0f, 0f, 40f);
			// The fire zone is centred on the player's start; 20 damage brings the health to
			// exactly zero within 2.5 s.
			PlayerScenes.Zone<FireDamage>(new Vector3(0f, 1f, 0f)).Damage = 20;
		});
		Host.Run(2.5f);
		Assert.Equal(PlayerManager.PlayerState.Respawn, PlayerManager.state);
		Assert.Equal(1, PlayerManager.Instance.DeathsInLevel);
		Host.Run(5f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.Equal(new Vector3(0f, 1f, 0f), player.position);
		// Still one death: the fire at the start does not kill the respawned player again within
		// the 5 s.
		Assert.Equal(1, PlayerManager.Instance.DeathsInLevel);
	}

	float BlurAfterExplosion(float distance)
	{
		// Placed straight ahead of the camera at the given distance; two steps let the blur
		// respond.
		ExampleLevel.Make("Explosion", null, TP_Camera.Instance.transform.position + new Vector3(0f, 0f, distance)).AddComponent<ExplosionSimple>();
		Host.Step();
		Host.Step();
		return Player_ScreenFX.instance.blurEffect.blurAmount;
	}

	// an explosion close to the camera blurs the view more than one far off
	[Fact]
	public void ANearExplosionBlursMoreThanAFarOne()
	{
		Load(() => { });
		float near = BlurAfterExplosion(3f);
		Assert.True(near > BlurAfterExplosion(30f));
	}

	// enemy fire from a side lights that side's hit indicator, from behind the bottom one
	[Theory]
	[InlineData(6f, 0f, "Right")]
	[InlineData(-6f, 0f, "Left")]
	[InlineData(0f, -6f, "Bottom")]
	public void EnemyFireHurtsAndLightsTheSideOfTheHit(float x, float z, string side)
	{
		Load(() => ExampleLevel.Guard(new Vector3(x, 0f, z)).transform.rotation = Quaternion.LookRotation(new Vector3(-x, 0f, -z)));
		// Up to 150 steps, stopping at the first hit.
		for (int i = 0; i < 150 && health.curHealth == health.maxHealth; i++)
			Host.Step();
		Assert.True(health.curHealth < health.maxHealth);
		Assert.True(Find<UISprite>(side).enabled);
		// Exactly one indicator may be lit.
		Assert.Single(new[] { "Left", "Right", "Bottom" }, n => Find<UISprite>(n).enabled);
	}

	// a hit indicator held by the hit flag fades once the flag has had its frame (nothing in the game sets it yet)
	[Fact]
	public void AHeldHitIndicatorFades()
	{
		Load(() => { });
		// Two units to the player's right.
		ExampleLevel.Make("Explosion", null, player.position + new Vector3(2f, 0f, 0f)).AddComponent<ExplosionSimple>().ExplosionLayers = Physics.DefaultRaycastLayers;
		Host.Run(0.1f);
		Assert.True(health.curHealth < health.maxHealth);
		UISprite lit = Array.Find(GameObject.Find("HitIndicator").GetComponentsInChildren<UISprite>(), s => s.enabled);
		HUD_HitIndicator.Instance.SetHit();
		Host.Run(1f);
		Assert.True(lit.color.a < 0.9f);
	}

	// fire and explosions hurt in Play; in a cutscene the same fire leaves the health alone
	[Theory]
	[InlineData("FireDamage", PlayerManager.PlayerState.Play, true)]
	[InlineData("Explosion", PlayerManager.PlayerState.Play, true)]
	[InlineData("FireDamage", PlayerManager.PlayerState.Cutscene, false)]
	public void FireAndExplosionsHurtOnlyInPlay(string source, PlayerManager.PlayerState state, bool hurts)
	{
		Load(() => { });
		// Set before the source is made, so the first damage frame already sees the state.
		PlayerManager.state = state;
		if (source == "FireDamage")
			PlayerScenes.Zone<FireDamage>(player.position);
		else
			ExampleLevel.Make("Explosion", null, player.position + new Vector3(2f, 0f, 0f)).AddComponent<ExplosionSimple>().ExplosionLayers = Physics.DefaultRaycastLayers;
		Host.Run(1f);
		Assert.Equal(hurts, health.curHealth < health.maxHealth);
	}
}

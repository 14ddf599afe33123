/*
 * Tracks the player's health, regenerates it after a pause since the last hit, and runs the
 * death-and-respawn sequence when health reaches zero. Damage and healing both go through
 * AdjustCurrentHealth, which also tints the health bar. A negative amount sets a hit flag that
 * Update and Heal use to hold off regeneration until ResetIsHit clears it HealDelay seconds later.
 * A lethal hit starts the Respawn coroutine, which swaps to the death camera, resets weapons,
 * fades the kill and spawn planes and returns control once the spawn fade ends.
 * PlayerManager.state gates all of this: health changes apply only in Play, and the Respawn state
 * blocks a second death.
 */
using UnityEngine;
using System.Collections;

public class PlayerHealth : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so Instance returns the most recently awakened component.
	/// </summary>
	private static PlayerHealth _instance;
	
	public int curHealth;
	public int maxHealth;
	/// <summary>
	/// HealDelay is the number of seconds without new damage before isHit is cleared and
	/// regeneration may start; HealRate is the pause between regeneration ticks.
	/// </summary>
	public float HealDelay = 2.0f;
	public float HealRate = 1.5f;
	
	public Transform healthBar;
	public Transform Mesh;
	public Transform boneMeshParent;
	
	public RagdollController Ragdoll;
	public Player_DeathCamera deathCamera;
	public Transform objectPool;
	
	public Material PlayerMaterial;
	public Color PlayerHitColor;
	public Color PlayerStartColor = new Color(0.65f, 0.65f, 0.65f);
	
	public Transform SpawnEffectPlane;
	public Transform KillEffectPlane;
	
	public delegate void EventHandler();
	public event EventHandler onRespawn;
	
	/// <summary>
	/// isHealing keeps Update from starting a second Heal coroutine; isHit blocks healing and is
	/// cleared only by ResetIsHit.
	/// </summary>
	private bool isHealing = false;
	private bool isHit = false;
	private bool isHitPlaneRunning = false;
	/// <summary>
	/// Shared by both spawn-plane fades, so only one of them runs at a time; Respawn polls it
	/// through SpawnPlaneRunning.
	/// </summary>
	private bool isSpawnPlaneRunning = false;
	private bool isKillPlaneRunning = false;
	/// <summary>
	/// Health bar tint: green rises and red falls in proportion to each health change.
	/// </summary>
	private Color healthColor;
	private bool fadingHitColor = false;
	private Transform myTransform;
	/// <summary>
	/// HitPosition minus KillerPosition gives the direction used for both the hit indicator and the
	/// ragdoll push.
	/// </summary>
	public Vector3 HitPosition{get; set;}
	public Vector3 KillerPosition{get; set;}
	private Transform deathCamTarget;
	private AudioListener MainCamAudio;	
	/// <summary>
	/// Captured in Start before any checkpoint move, so it holds the scene-placed position used
	/// when no checkpoint is active.
	/// </summary>
	private Vector3 startPosition;
	private float startYaw;
	public bool SpawnPlaneRunning
	{
		get{return isSpawnPlaneRunning;}
	}
	//******************************
	//		INSTANCE PROPERTY
	//******************************
	public static PlayerHealth Instance
	{
	    get {return _instance;}
	}
	
	void Awake()
	{
		_instance = this;
		// This listener is turned off while the death camera's own listener is in use.
		MainCamAudio = gameObject.GetComponent<AudioListener>(); 
	}
	
	void Start()
	{
		curHealth = maxHealth;
		MainCamAudio.enabled = true;
		StartCoroutine(FadeOutSpawnPlane());
		myTransform = transform;
		startPosition = myTransform.position;
		startYaw = myTransform.eulerAngles.y;
		deathCamTarget = Ragdoll.transform;
		deathCamera.DisableCamera();
		PlayerMaterial.color = PlayerStartColor;
		
		// Set start point for new game...
		if(PlayerManager.Instance.activeCheckpointID != -1)
		{
			// An activeCheckpointID of -1 means no checkpoint; any other value moves the player
			// and the camera yaw to that checkpoint's spawn point.
			myTransform.position = PlayerManager.Instance.CheckpointList[PlayerManager.Instance.activeCheckpointID].PlayerSpawnpoint.transform.position;
			myTransform.rotation = PlayerManager.Instance.CheckpointList[PlayerManager.Instance.activeCheckpointID].PlayerSpawnpoint.transform.rotation;	
			TP_Camera.Instance.Reset(PlayerManager.Instance.CheckpointList[PlayerManager.Instance.activeCheckpointID].PlayerSpawnpoint.transform.eulerAngles.y);
		}
		
		healthColor = new Color(0.1f, 1f, 0f, 0.5f);
		
		// The kill plane stays hidden until a death fades it in.
		KillEffectPlane.renderer.enabled = false;
		
		// A running cutscene keeps its state; any other state becomes Play, so health changes and
		// healing are active.
		if(PlayerManager.state != PlayerManager.PlayerState.Cutscene)
		{
			PlayerManager.state = PlayerManager.PlayerState.Play;
		}
	}
	
	void Update()
	{
		// Outside Play the bar is hidden, and neither healing nor the hit timer advances.
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			healthBar.renderer.enabled = false;
			return;
		}
		else
		{
			healthBar.renderer.enabled = true;
			healthBar.renderer.material.color = healthColor;
		}
		
		// Starts only one Heal coroutine at a time, and only after the hit flag has been cleared.
		if(curHealth < maxHealth && !isHealing && !isHit)
		{
			StartCoroutine(Heal(HealRate));
		}
		
		if(isHit)
		{
			// Scheduled only once; each new hit cancels it in AdjustCurrentHealth, so the
			// HealDelay countdown restarts from the latest hit.
			if(!IsInvoking("ResetIsHit"))
			{
				Invoke("ResetIsHit", HealDelay);
			}
		}
	}
	
	/// <summary>
	/// Each tick heals one point more than the last, so with 4 of 10 health the ticks give 5, 7,
	/// then 10 after clamping, HealRate seconds apart. A hit stops it at once, and ticks outside
	/// Play neither heal nor grow the step.
	/// </summary>
	IEnumerator Heal(float healRate)
	{
		isHealing = true;
		int healAmount = 1;
		while(curHealth < maxHealth)
		{
			if(isHit)
			{
				isHealing = false;
				yield break;
			}
			
			if(PlayerManager.state == PlayerManager.PlayerState.Play)
			{
				AdjustCurrentHealth(healAmount);
				healAmount++;
			}
			
			yield return new WaitForSeconds(healRate);
		}
		
		isHealing = false;
	}
	
	/// <summary>
	/// Health changes only in Play, but the bar colour shifts on every call: with maxHealth 100, a
	/// hit of -20 moves green down and red up by 0.2.
	/// </summary>
	public void AdjustCurrentHealth(int amount)
	{
		if(PlayerManager.state == PlayerManager.PlayerState.Play)
			curHealth += amount;
		
		float lastPercent = (float)amount / (float)maxHealth;
		healthColor.g += lastPercent;
		healthColor.r -= lastPercent;
		healthBar.renderer.material.color = healthColor;
		
		
		if(amount<0)
		{
			// Blocks regeneration; Update reschedules ResetIsHit because any pending call is
			// cancelled here.
			isHit = true;
			HUD_HitIndicator.Instance.ShowIndicator(myTransform, HitPosition - KillerPosition);
			
			if(IsInvoking("ResetIsHit"))
			{
				CancelInvoke("ResetIsHit");
			}
			
			// Skips starting a second flash while one is still running.
			if(!fadingHitColor)
			{
				StartCoroutine(FadeHitColor());
			}
		}
		
		if(curHealth > maxHealth)
			curHealth = maxHealth;
		
		// The Respawn state check keeps further damage from starting a second death while the
		// sequence runs.
		if(curHealth<=0 && PlayerManager.state != PlayerManager.PlayerState.Respawn)
		{
			curHealth = 0;
			
			// Remove player score...
			if(PlayerManager.Instance.CurrentScore > 0)
			{
				// Scores below 10 lose one point; higher scores lose 20 percent, truncated, so 47
				// points lose 9 and leave 38.
				if(PlayerManager.Instance.CurrentScore < 10)
				{
					PlayerManager.Instance.AddScore(-1);
				}
				else
				{
					int lostScore = (int)(PlayerManager.Instance.CurrentScore * 0.2f);
					PlayerManager.Instance.AddScore(-lostScore);
				}
			}
			
			PlayerManager.Instance.TotalDeaths++;
			PlayerManager.Instance.DeathsInLevel++;
			
			if(Ragdoll != null)
			{
				// The ragdoll takes the player's pose and controller velocity, then is pushed
				// upward and along the hit direction.
				Ragdoll.transform.position = transform.position;
				Ragdoll.transform.rotation = transform.rotation;
				Ragdoll.CopyTransformsRecursive(boneMeshParent, Ragdoll.modelMesh, TP_Controller.controller.velocity);
				Ragdoll.EnableRagdoll();
				Ragdoll.SetForceAtPos(myTransform.position, myTransform.up + (HitPosition - KillerPosition).normalized);
			}
			Targeting.Instance.targetEnemy = null;
			StartCoroutine(Respawn());
		}
	}
	
	IEnumerator Respawn()
	{
		// Entering Respawn makes Update hide the health bar and stops further health changes.
		PlayerManager.state = PlayerManager.PlayerState.Respawn;
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		
		MainCamAudio.enabled = false;
		deathCamera.target = deathCamTarget;
		deathCamera.EnableCamera(TP_Camera.Instance.transform);
		TP_Camera.Instance.camera.enabled = false;
		// Waits one frame after the camera switch, then parks the player at the object pool
		// position, out of play.
		yield return null;
		myTransform.position = objectPool.position;
		
		// Equipped weapons not flagged AddOnStart are removed; starting weapons stay and get full
		// ammo reserves.
		foreach(ShopItem item in WeaponShopSelection.Instance.Weapons)
		{
			if(PlayerManager.Instance.EquipedWeaponList.Contains(item.WeaponData))
			{
				if(!item.WeaponData.AddOnStart)
				{
					item.WeaponData.RemoveFromInventory(true);
				}
				else
				{
					item.WeaponData.RoundsTotal = item.WeaponData.RoundsMax;
				}
			}
		}
		
		yield return new WaitForSeconds(2.0f);
		
		// Subtracting 1 from an alpha at or below 1 leaves it at or below zero, so the fade below
		// starts from transparent.
		if(KillEffectPlane.renderer.material.color.a > 0)
		{
			KillEffectPlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
		}
		
		StartCoroutine(FadeKillPlane());
		
		// Starting weapons that are no longer equipped are added back, with CurrentRound set to
		// RoundsTotal.
		foreach(ShopItem item in WeaponShopSelection.Instance.Weapons)
		{
			if(item.WeaponData.AddOnStart && !PlayerManager.Instance.EquipedWeaponList.Contains(item.WeaponData))
			{
				item.WeaponData.AddToInventory();
				item.WeaponData.CurrentRound = item.WeaponData.RoundsTotal;
			}
		}
		
		// Waits for FadeKillPlane to bring the plane to full opacity, hiding the teleport that
		// follows.
		while(KillEffectPlane.renderer.material.color.a < 1)
		{
			yield return null;
		}
		
		// Same -1 rule as in Start: with no checkpoint the player returns to startPosition.
		myTransform.position = PlayerManager.Instance.activeCheckpointID == -1 ? startPosition : PlayerManager.Instance.CheckpointList[PlayerManager.Instance.activeCheckpointID].PlayerSpawnpoint.transform.position;
		
		TP_Camera.Instance.camera.enabled = true;
		deathCamera.DisableCamera();
		MainCamAudio.enabled = true;
		
		
		// Subscribers are notified after the player is back in place and the main camera is
		// restored.
		OnRespawn();
		
		SpawnEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 1f);
		SpawnEffectPlane.renderer.enabled = true;
		
		TP_Camera.Instance.Reset(PlayerManager.Instance.activeCheckpointID == -1 ? startYaw : PlayerManager.Instance.CheckpointList[PlayerManager.Instance.activeCheckpointID].PlayerSpawnpoint.transform.eulerAngles.y);
		KillEffectPlane.renderer.enabled = false;
		StartCoroutine(FadeOutSpawnPlane());
		
		// Control and the GUI return only after the spawn-plane fade has finished.
		while(SpawnPlaneRunning)
		{
			yield return null;
		}
		
		WeaponSelection.Instance.SelectWeapon(0);
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
		
		if(PlayerManager.Instance.activeSector != null)
		{
			LevelManager.Instance.CurrentActiveEnemies = PlayerManager.Instance.activeSector.MinEnemyCount;
			// Enemies of the active sector reactivate after a random delay between 5 and 10
			// seconds.
			LevelManager.Instance.ActivateEnemies(5f + Random.value*5f);
		}
		PlayerManager.state = PlayerManager.PlayerState.Play;
		InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
		
		curHealth = maxHealth;
		healthColor = new Color(0f, 1f, 0f, 0.5f);
	}
	
	//******************************
	//	RESET IS HIT
	//******************************
	private void ResetIsHit()
	{
		isHit = false;
	}
	
	/// <summary>
	/// Flashes the player material from PlayerStartColor to PlayerHitColor in steps of a third of
	/// the gap per frame, then back in fifths. With a red gap of 0.3, red climbs about 0.1 per
	/// frame and falls about 0.06 per frame. Channels where the hit colour is not above the start
	/// colour are not stepped.
	/// </summary>
	IEnumerator FadeHitColor()
	{
		fadingHitColor = true;
		
		float difR = PlayerHitColor.r - PlayerStartColor.r;
		float difG = PlayerHitColor.g - PlayerStartColor.g;
		float difB = PlayerHitColor.b - PlayerStartColor.b;
		
		PlayerMaterial.color = PlayerStartColor;
		
		while(PlayerMaterial.color.r < PlayerHitColor.r || PlayerMaterial.color.g < PlayerHitColor.g || PlayerMaterial.color.b < PlayerHitColor.b)
		{
			if(PlayerMaterial.color.r < PlayerHitColor.r)
				PlayerMaterial.color += new Color((difR/3), 0f, 0f);
			if(PlayerMaterial.color.g < PlayerHitColor.g)
				PlayerMaterial.color += new Color(0f, (difG/3), 0f);
			if(PlayerMaterial.color.b < PlayerHitColor.b)
				PlayerMaterial.color += new Color(0f, 0f, (difB/3));
			yield return null;
		}
		
		while(PlayerMaterial.color.r > PlayerStartColor.r || PlayerMaterial.color.g > PlayerStartColor.g || PlayerMaterial.color.b > PlayerStartColor.b)
		{
			if(PlayerMaterial.color.r >  PlayerStartColor.r)
				PlayerMaterial.color -= new Color((difR/5), 0f, 0f);
			if(PlayerMaterial.color.g > PlayerStartColor.g)
				PlayerMaterial.color -= new Color(0f, (difG/5), 0f);
			if(PlayerMaterial.color.b > PlayerStartColor.b)
				PlayerMaterial.color -= new Color(0f, 0f, (difB/5));
			yield return null;
		}
		// Snaps to the exact start colour, since the last step may overshoot it.
		PlayerMaterial.color = PlayerStartColor;
		
		fadingHitColor = false;
	}
	
	/// <summary>
	/// Shows the plane at raised alpha and lowers it by 0.05 per frame until transparent, about 20
	/// frames from full opacity, with the ammo display hidden meanwhile. Returns at once if a spawn
	/// fade is already running.
	/// </summary>
	public IEnumerator FadeOutSpawnPlane()
	{
		if(isSpawnPlaneRunning)
			yield break;
		
		AmmoDisplay.Instance.DisableDisplay();
		
		isSpawnPlaneRunning = true;
		SpawnEffectPlane.renderer.enabled = true;
		SpawnEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 1f);
		if(SpawnEffectPlane.renderer.material.color.a >= 0.5f)
		{
			while(SpawnEffectPlane.renderer.material.color.a > 0)
			{
				SpawnEffectPlane.renderer.material.color -= new Color(0f, 0f, 0f, 0.05f);
				yield return new WaitForEndOfFrame();
			}
		}
		SpawnEffectPlane.renderer.enabled = false;
		
		AmmoDisplay.Instance.EnableDisplay();
		
		isSpawnPlaneRunning = false;
	}
	
	/// <summary>
	/// Works in the opposite direction: starting from lowered alpha, adds 0.03 per frame until
	/// opaque (about 34 frames from zero), then hides the plane.
	/// </summary>
	public IEnumerator FadeInSpawnPlane()
	{
		if(isSpawnPlaneRunning)
			yield break;
		
		AmmoDisplay.Instance.DisableDisplay();
		
		isSpawnPlaneRunning = true;
		SpawnEffectPlane.renderer.enabled = true;
		SpawnEffectPlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
		
		while(SpawnEffectPlane.renderer.material.color.a < 1f)
		{
			SpawnEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
			yield return new WaitForEndOfFrame();
		}
		
		SpawnEffectPlane.renderer.enabled = false;
		
		AmmoDisplay.Instance.EnableDisplay();
		
		isSpawnPlaneRunning = false;
	}
	
	/// <summary>
	/// Raises the kill plane's alpha by 0.03 per frame to full and leaves the plane visible;
	/// Respawn hides it later.
	/// </summary>
	public IEnumerator FadeKillPlane()
	{
		if(isKillPlaneRunning)
			yield break;
		
		isKillPlaneRunning = true;
		KillEffectPlane.renderer.enabled = true;
		
		if(KillEffectPlane.renderer.material.color.a < 1)
		{
			while(KillEffectPlane.renderer.material.color.a < 1)
			{
				KillEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
				yield return new WaitForEndOfFrame();
			}
		}
		isKillPlaneRunning = false;
	}
	
	//******************************
	// 		  ON RESPAWN
	//******************************
	private void OnRespawn()
	{
		// Null when nothing has subscribed.
		if(onRespawn != null)
			onRespawn();
	}
}

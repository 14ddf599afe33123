using UnityEngine;
using System.Collections;

/// <summary>
/// The flamer weapon. Each shot damages the player for every collider found in the cone, and it can
/// set the player burning.
/// </summary>
public class Bank1SwatFlamer : MonoBehaviour {
	
	#region Variables
	public int Damage = 3;
	public int RandomDamageModifier = 5;
	public float RateOfFire = 0.1f;
	public float RandomROFModifier = 0.8f;
	public string FireAnimationName = "fire1hand";
	public float Range = 30;
	public float Angle = 30;
	
	public Transform WeaponTransform;
	public Transform HandTransform;
	public Transform MuzzleTransform;
	public ParticleSystem FlamerParticles;
	public ParticleEmitter PlayerBurnParticles;
	public Transform SpineTransform;
	public Transform GasTankTransform;
	public LayerMask LayersChecked;
	
	private int currentRound;
	private float singleShotTimer;
	private Transform player;
	private Transform myTransform;
	private AI_Animator animatorScript;
	/// <summary>
	/// -1 means no shot has been fired yet, because a frame count is never negative.
	/// </summary>
	private float lastFrameShot = -1;
	private bool playerBurning;
	#endregion
	#region Initialization methods
	
	private void Awake()
	{
		myTransform = transform;
		player = GameObject.FindWithTag("Player").transform;
		// The AI_Animator is read from the parent, so this object must be a child of the swat.
		animatorScript = transform.parent.GetComponent<AI_Animator>();
	}
	
	private void Start () {
		// The tank and weapon are snapped to the bones and then parented, so they follow the
		// animation.
		GasTankTransform.position = SpineTransform.position;
		GasTankTransform.rotation = SpineTransform.rotation;
		GasTankTransform.parent = SpineTransform;
		
		WeaponTransform.position = HandTransform.position;
		WeaponTransform.rotation = HandTransform.rotation;
		WeaponTransform.parent = HandTransform;
		
		FlamerParticles.enableEmission = false;
		PlayerBurnParticles.emit = false;
		playerBurning = false;
	}
	
	private void OnDisable()
	{
		playerBurning = false;
		PlayerBurnParticles.emit = false;
		StopAllCoroutines();
	}
	#endregion
	#region Runtime methods
	
	private void Update()
	{
		// Check if the gun is firing then show particle system
		if(animatorScript.IsShooting)
		{
			FlamerParticles.enableEmission = true;
		}
		else
		{
			FlamerParticles.enableEmission = false;
		}
		
		// Stopping the coroutines skips the burn's own cleanup, so its flags are reset here.
		if(PlayerHealth.Instance.curHealth <= 0)
		{
			StopAllCoroutines();
			PlayerBurnParticles.emit = false;
			playerBurning = false;
		}
	}
	
	private void LateUpdate()
	{	// Check if a shot has been fired and if yes run the animation
		// Firing shows only in frames where FireSingleShot ran. LateUpdate comes after Update, so
		// a shot in the same frame is seen.
		if(lastFrameShot == Time.frameCount)
		{
			animatorScript.IsShooting = true;
			animatorScript.FireWeapon(FireAnimationName);
		}
		else
		{
			animatorScript.IsShooting = false;
		}
	}
	
	public void FireWeapon()
	{
		if(audio && !IsReloading)
		{
			if(!audio.isPlaying)
			{
				audio.Play();
			}
		}
		IsReloading = false;
		
		// Check if single shot is ready
		if(singleShotTimer < 0)
		{	// Fire single shot
			FireSingleShot();
			// Set new timer
			singleShotTimer = RateOfFire + Random.value * RandomROFModifier;
		}
		// Single shot timer counter
		singleShotTimer -= Time.deltaTime;
	}
	
	private void FireSingleShot()
	{	// Check for targets in a sphere
			// Change layers on raycast sphere so by iterating through only relevant targets
		Collider[] enemies = Physics.OverlapSphere(myTransform.position, Range, LayersChecked);
		
		// Loop through the found enemies
		foreach(Collider enemy in enemies)
		{
			// Use vector.angle to get the angles of the found targets here so we know which targets are inside the cone
			if(Vector3.Angle(myTransform.forward, enemy.transform.position - myTransform.position) < Angle * 0.5f)
			{
				// Damage ranges from -3 down to -8. For example, a random value of 0.5 gives -5.5,
				// and the cast truncates it to -5.
				PlayerHealth.Instance.AdjustCurrentHealth((int)(-Damage - Random.value * RandomDamageModifier));
				if(!playerBurning)
				{
					StartCoroutine(SetPlayerOnFire());
				}
			}
		}
	
		lastFrameShot = Time.frameCount;
	}
	
	// Burns the player over several ticks
	IEnumerator SetPlayerOnFire()
	{
		// playerBurning is set before the first yield, so a second collider in the same shot does
		// not start another burn.
		if(playerBurning)
		{
			yield break;
		}
		
		int ticks = 0;
		PlayerBurnParticles.emit = true;
		playerBurning = true;
		// Five ticks of -5 one second apart, up to 25 damage. It stops early if the player dies.
		while(ticks < 5)
		{
			if(PlayerHealth.Instance.curHealth <= 0)
			{
				break;
			}
			PlayerHealth.Instance.AdjustCurrentHealth(-5);
			yield return new WaitForSeconds(1);
			ticks++;
		}
		PlayerBurnParticles.emit = false;
		playerBurning = false;
	}
	
	#endregion
	#region Properties
	
	public bool IsReloading
	{
		get;
		set;
	}

	#endregion
}

/*
 * Tracks an enemy's health and tints its target arrow from green toward red as damage lands. Each
 * hit also flashes the mesh toward HitColor. On death it updates the player's kill and score
 * counters, launches the ragdoll and raises onDeath. It adds itself to EnemyManager's killable and
 * damageable lists in Start and removes itself in OnDestroy. Kill finishes with SetHealthToMax, so
 * a pooled enemy is back at full health and its original colours, with its coroutines stopped,
 * before it can respawn.
 */
using System.Collections;
using UnityEngine;

public class EnemyHealth : MonoBehaviour, IDamageable<int>, IKillable
{
	public delegate void EventHandler();
	public event EventHandler onDeath;
	
	
	public Transform ObjectPool;
	public GameObject KillstreakBag;
	public GameObject KillstreakParticles;
	public ParticleSystem FireParticles;
	
	public Transform Mesh;
	public Transform boneMesh;
	public RagdollController Ragdoll;
	public Transform ArrowTransform;
	public bool IsHit { get; set; }
	public bool IsOnFire { get; set; }
	public bool IsShielded { get; set; }
	
	//Health
	public int curHealth;
	public int maxHealth;
	public Color HitColor;

	//Scoring
	public int PointsForKillingMe = 10;

	private Transform player;
	private Vector3 hitPosition;
	private Color healthColor;
	private Color originalColor;
	private bool fadingHitColor;
	
	
	private AI_PoolEntity myPoolEntity;
	private Transform _myTransform;
	private EnemyManager _enemyManager;
	private GameObject _myObject;
	private AI_Controller _controller;
	
	public Vector3 HitPosition
	{
		get { return hitPosition; }
		set { hitPosition = value; }
	}

	void Awake()
	{
		_myTransform = transform;
		_myObject = gameObject;
		hitPosition = _myTransform.position;
		myPoolEntity = GetComponent<AI_PoolEntity>();
		_controller = GetComponent<AI_Controller>();
		_enemyManager = FindObjectOfType(typeof( EnemyManager)) as EnemyManager;
		// originalColor is captured before any flash can run, and both FadeHitColor and
		// SetHealthToMax restore it.
		originalColor = Mesh.renderer.material.color;
		player = GameObject.FindWithTag("Player").transform;
	}
	
	void OnEnable()
	{
		if (FireParticles != null)
			FireParticles.Stop();
	}
 
	// Use this for initialization
	void Start()
	{
		_enemyManager.killableList.Add(this);
		_enemyManager.damagableListInt.Add(this);
		
		curHealth = maxHealth;
		ArrowTransform.gameObject.SetActive(false);
		// The arrow colour starts pure green, and AdjustHealth moves it toward red in proportion
		// to damage.
		healthColor = new Color(0, 1, 0);
		ArrowTransform.renderer.material.color = healthColor;
		
		if (FireParticles != null)
			FireParticles.Stop();
	}

	void Update()
	{
		// The arrow is shown only while this enemy is the current target, turned about the
		// vertical axis toward the player.
		if (Targeting.Instance.TargetEnemy == _myTransform)
		{
			ArrowTransform.gameObject.SetActive(true);
			Quaternion rot = Quaternion.LookRotation(player.position - ArrowTransform.position);
			rot.x = 0;
			rot.z = 0;
			ArrowTransform.rotation = Quaternion.Slerp(ArrowTransform.rotation, rot, 10 * Time.deltaTime);
		}
		else
		{
			ArrowTransform.gameObject.SetActive(false);
		}	
	}

	void OnDestroy()
	{
		if(_enemyManager)
		{
			_enemyManager.killableList.Remove(this);
		    _enemyManager.damagableListInt.Remove(this);
		}
	}
	
	//apply positive or negative damage to the health
	public void AdjustHealth(int amount)
	{		
		// A shielded enemy ignores every change, healing included.
		if (IsShielded)
		{
			return;
		}
		
		curHealth += amount;
		
		// Example: with maxHealth 100 and amount -20, the ratio is -0.2, so g goes from 1 to 0.8
		// and r from 0 to 0.2. Five such hits give pure red. This code does not clamp these
		// components.
		float amountNormalized = ((float)amount / (float)maxHealth);
		healthColor.g += amountNormalized;
		healthColor.r -= amountNormalized;

		if (amount < 0 && !IsShielded)
		{
			IsHit = true;
			ArrowTransform.renderer.material.color = healthColor;
			if (!fadingHitColor)
			{
				// A new flash starts only when none is running, so rapid hits do not stack colour
				// steps.
				StartCoroutine(FadeHitColor());
			}
		}
		
		// The clamp comes after the colour shift, so healing past max still moves the colour by
		// the full amount.
		if(curHealth > maxHealth)
		{
			curHealth = maxHealth;
		}
		
		// The Dead check keeps further damage, such as remaining fire ticks, from running Kill a
		// second time.
		if(curHealth <= 0 && _controller.State != AI_Controller.AIState.Dead)
		{
			Kill();
		}
	}

	public void Kill()
	{
		PlayerManager.Instance.KillsInSector++;
		PlayerManager.Instance.AddWeaponTypeKill();
		// The coroutine runs on WeaponShopSelection, so the StopAllCoroutines call inside
		// SetHealthToMax below does not cancel it.
		WeaponShopSelection.Instance.StartCoroutine(WeaponShopSelection.Instance.SetAvailableWeapons(PlayerManager.Instance.ActiveWeaponData.Type));
		PlayerManager.Instance.AddScore(PointsForKillingMe);
		PlayerManager.Instance.TotalKills++;
		PlayerManager.Instance.KillsInLevel++;
		PlayerManager.Instance.MoneyEarnedInLevel += PointsForKillingMe;
		
		
		if (Ragdoll != null)
		{
			Ragdoll.transform.position = transform.position;
			Ragdoll.transform.rotation = transform.rotation;
			// The ragdoll is first posed like the live skeleton and given the agent's velocity, so
			// it carries on from the enemy's current motion.
			Ragdoll.CopyTransformsRecursive(boneMesh, Ragdoll.modelMesh, _controller.SteeringScript.Agent.velocity);
			Ragdoll.EnableRagdoll();
			// The stored push points upward plus away from the player through the hit point. The
			// ragdoll applies it on its next Update.
			Ragdoll.SetForceAtPos(_myTransform.position, _myTransform.up + (hitPosition - player.position).normalized);
		
			// Once more ragdolls are active than maxRagdolls, the bonus is spawned and the static
			// counter restarts at zero.
			if(RagdollController.ActiveInstances > _enemyManager.maxRagdolls)
			{
				InfoText.Instance.ShowNotification("Killstreak bonus!");
				InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);
				Instantiate(KillstreakParticles, _myTransform.position, _myTransform.rotation);
				Instantiate(KillstreakBag, _myTransform.position, _myTransform.rotation);
				RagdollController.ActiveInstances = 0;
			}
		}

		// Clearing the target hides this enemy's arrow on the next Update.
		Targeting.Instance.TargetEnemy = null;
		healthColor = new Color(0, 1, 0);
		ArrowTransform.renderer.material.color = healthColor;
		_controller.SetDead();
		if (_controller.CanRespawn)
		{
			_controller.RespawnAfterDelay();
		}
		if (FireParticles != null)
			FireParticles.Stop();
		
		SetHealthToMax();
		
		//Set players voice
		Audio_PlayerVoiceController.instance.PlayPhrase(Audio_PlayerVoiceController.PhraseState.EnemyHit);

		//Wave system
		OnDeath();
	}

	public Collider GetCollider()
	{
		return _myTransform.collider;
	}
	
	public void SetHitPosition(Vector3 hitPos)
	{
		hitPosition = hitPos;
	}
	
	public void SetHealthToMax()
	{
		StopAllCoroutines();
		IsOnFire = false;
		if (FireParticles != null)
			FireParticles.Stop();
		
		curHealth = maxHealth;
		healthColor = new Color(0, 1, 0);
		ArrowTransform.renderer.material.color = healthColor;
		Mesh.renderer.material.color = originalColor;
		fadingHitColor = false;
	}
	
	public void SetOnFire()
	{
		if (!IsOnFire)
			StartCoroutine("SetFireDamage");
	}
	
	private IEnumerator SetFireDamage()
	{
		IsOnFire = true;
		if (FireParticles != null)
			FireParticles.Play();
		// Ten ticks of -5 deal 50 damage in total. The first tick is immediate and each is
		// followed by a 0.3 s wait, so a burn lasts about 3 s.
		for (int i = 10; i > 0; i--)
		{
			AdjustHealth(-5);
			yield return new WaitForSeconds(0.3f);
		}
		if (FireParticles != null)
			FireParticles.Stop();
		
		IsOnFire = false;

		yield break;
	}
	
	/// <summary>
	/// First raises each colour channel that is below HitColor by a third of its gap per frame,
	/// then lowers it by a fifth per frame. Example: original r 0.2 and hit r 0.8 give a gap of
	/// 0.6. Red rises 0.2 per frame over about 3 frames, then falls 0.12 per frame over about 5.
	/// </summary>
	private IEnumerator FadeHitColor()
	{		
		float difR = HitColor.r - originalColor.r;
		float difG = HitColor.g - originalColor.g;
		float difB = HitColor.b - originalColor.b;
		
		fadingHitColor = true;
		Mesh.renderer.material.color = originalColor;
		
		while (Mesh.renderer.material.color.r < HitColor.r
		    || Mesh.renderer.material.color.g < HitColor.g 
			|| Mesh.renderer.material.color.b < HitColor.b )
		{
			if (Mesh.renderer.material.color.r < HitColor.r)
			{
				Mesh.renderer.material.color += new Color(difR / 3, 0, 0);
			}
			
			if (Mesh.renderer.material.color.g < HitColor.g)
			{
				Mesh.renderer.material.color += new Color(0, difG / 3, 0);
			}
			
			if (Mesh.renderer.material.color.b < HitColor.b)
			{
				Mesh.renderer.material.color += new Color(0, 0, difB / 3);
			}		
			yield return null;
		}
		
		while ( Mesh.renderer.material.color.r > originalColor.r
		    || Mesh.renderer.material.color.g > originalColor.g 
			|| Mesh.renderer.material.color.b > originalColor.b )
		{
			if (Mesh.renderer.material.color.r > originalColor.r)
			{
				Mesh.renderer.material.color -= new Color(difR / 5, 0, 0);
			}
			
			if (Mesh.renderer.material.color.g > originalColor.g)
			{
				Mesh.renderer.material.color -= new Color(0, difG / 5, 0);
			}
			
			if (Mesh.renderer.material.color.b > originalColor.b)
			{
				Mesh.renderer.material.color -= new Color(0, 0, difB / 5);
			}		
			yield return null;
		}
		// Snaps back to the exact original colour, since the fixed steps can overshoot it.
		Mesh.renderer.material.color = originalColor;
		fadingHitColor = false;

		yield break;
	}

	private void OnDeath()
	{
		// With no subscribers nothing is raised.
		if (onDeath != null)
			onDeath();
	}
}

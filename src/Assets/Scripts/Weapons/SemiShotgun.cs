/*
 * Acts as a semi-automatic pellet weapon. A press fires one blast; the _canShoot latch blocks
 * further blasts until Update sees the fire button released. Each blast runs a coroutine that
 * casts BucksPerShot spread rays, each damaging a registered damageable or playing its own impact
 * effect. The rays are spread over several frames. The casing, ammo decrement and muzzle flash
 * come after the last pellet. The cooldown is decremented on every FireWeapon call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SemiShotgun : MonoBehaviour, IWeapon
{
	public Transform MuzzleTransform;
	public ParticleEmitter TracerParticles;
	public ParticleEmitter CasingParticles;
	public Transform[] HitParticles;
	public Transform MuzzleFlash;
	public Light MuzzleLight;
	public LayerMask LayersChecked;
	public AudioClip ShootSound;
	public AudioClip ReloadSound;
	public float MinMuzzleLightIntensity = 5.0f;
	public float MaxMuzzleLightIntensity = 8.0f;
	public int BucksPerShot = 12;
	public float TracerSpeed = 100.0f;
	private float _lastFrameShot = -1;
	
	private AudioSource _audio;
	private EnemyManager _enemyManager;
	private Queue<IDamageable<int>> _hitDamageables;
	private Vector3 _spread;
	/// <summary>
	/// Cleared when a blast starts and set again once the fire button is released, which allows one
	/// blast per press.
	/// </summary>
	private bool _canShoot;
	private float _nextShotTimer = 0f;
	private WeaponData _dataScript;
	
	void Awake ()
	{
		_dataScript = GetComponent<WeaponData>();
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		_audio = audio;
		_hitDamageables = new Queue<IDamageable<int>>();
	}
	
	void Start()
	{
		_canShoot = true;
		TracerParticles.emit = false;
		MuzzleFlash.renderer.enabled = false;
		MuzzleLight.intensity = 0f;
		_nextShotTimer = 0f;
		_lastFrameShot = 0f;
		
		if(PlayerPrefs.HasKey(_dataScript.transform.name+"AmmoCurrent"))
		{
			_dataScript.CurrentRound = PlayerPrefs.GetInt(_dataScript.transform.name+"AmmoCurrent");
		}
		
		if(_dataScript.RoundsTotal > _dataScript.RoundsMax)
		{
			_dataScript.RoundsTotal = _dataScript.RoundsMax;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play) return;
		
		if(!FireButton.Instance.MessageActive)
		{
			// Re-arms the latch on release; the cooldown set in FireWeapon still has to run out
			// before the next blast.
			_canShoot = true;
		}
	}
	
	void LateUpdate()
	{
		// _lastFrameShot is set when the coroutine finishes, so the flash appears on the frame of
		// the last pellet rather than the first.
		if (_lastFrameShot == Time.frameCount)
		{
			MuzzleFlash.renderer.enabled = true;
			MuzzleLight.intensity = Random.Range (MinMuzzleLightIntensity, MaxMuzzleLightIntensity);
			if (_audio)
			{
				_audio.clip = ShootSound;
				_audio.Play();
				_audio.loop = true;
			}
		}
		else
		{
			MuzzleFlash.renderer.enabled = false;
			MuzzleLight.intensity = 0f;
			if(_audio)
			{
				_audio.loop = false;
			}
		}
	}
	
	#region IWeapon implementation
	public void FireWeapon ()
	{
		if(_nextShotTimer <= 0 && _canShoot)
		{
			if(_dataScript.RoundsTotal <= 0)
			{
				_dataScript.RoundsTotal = 0;
				_dataScript.SwitchEmptyWeapon();
				return;
			}
			// Cleared before the coroutine starts, so a held button cannot queue a second blast.
			_canShoot = false;
			
			StartCoroutine(FireSingleShot(BucksPerShot));
			
			_nextShotTimer = _dataScript.RateOfFire;
		}
		// Decremented only while FireWeapon keeps being called, so the cooldown advances only
		// while the button is held.
		_nextShotTimer -= Time.deltaTime;
	}
	
	IEnumerator FireSingleShot(int count)
	{
		while (count > 0)
		{
			// Each pellet draws a fresh spread within plus or minus HSpread and VSpread.
			_spread = new Vector3(Random.Range(-_dataScript.HSpread, _dataScript.HSpread), Random.Range(-_dataScript.VSpread, _dataScript.VSpread), 0f);
			Ray ray = new Ray(MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection(_spread));
			RaycastHit hit;
			// The ray has no length limit; only hits within WeaponData.Distance deal damage or
			// show impacts.
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, LayersChecked))
			{
				Quaternion rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
				// Tracer lifetime is Distance over the emitter's local z velocity; for example, 50
				// and 100 give 0.5 s.
				TracerParticles.Emit(TracerParticles.transform.position + MuzzleTransform.forward * 3, (MuzzleTransform.forward + MuzzleTransform.TransformDirection(_spread)) * TracerSpeed, TracerParticles.minSize, _dataScript.Distance/TracerParticles.localVelocity.z, Color.white);
				if(Vector3.Distance(ray.origin, hit.point) <= _dataScript.Distance)
				{
					foreach(IDamageable<int> damagable in _enemyManager.damagableListInt)
					{
						if(hit.collider == damagable.GetCollider())
						{
							_hitDamageables.Enqueue(damagable);
							break;
						}
					}
					
					if(_hitDamageables.Count > 0)
					{
						IDamageable<int> hitDamageable = _hitDamageables.Dequeue();
						// Each pellet deals its own damage roll, so one enemy hit by several
						// pellets loses health once per pellet.
						hitDamageable.AdjustHealth(-_dataScript.Damage - (int)(Random.value * _dataScript.RandomDamageModifier));
						hitDamageable.SetHitPosition(hit.point);
					}
					else if(HitParticles[count - 1] != null)
					{
						HitParticles[count - 1].position = hit.point;
						HitParticles[count - 1].rotation = rot;
						HitParticles[count - 1].particleSystem.Play();
					}
				}
			}
			// With 12 pellets, the frame breaks after counts 12, 8 and 4, giving 1, 4, 4 and 3
			// pellets across four frames.
			if(count % 4 == 0)
			{
				yield return null;
			}
			count--;
		}
		
		// A round is spent once per blast, not per pellet, and only if the coroutine runs to the
		// end.
		CasingParticles.Emit(1);
		_dataScript.RoundsTotal--;
		AmmoDisplay.Instance.ammoLabel.text = _dataScript.RoundsTotal.ToString();
		_lastFrameShot = Time.frameCount;
	}
	#endregion
	
	void OnEnable()
	{
		if(AmmoDisplay.Instance != null)
		{
			AmmoDisplay.Instance.ammoLabel.text = _dataScript.RoundsTotal.ToString();
		}
	}
	
	void OnDisable()
	{
		// Disabling stops a blast in progress, so its remaining pellets, casing and ammo decrement
		// never happen.
		StopAllCoroutines();
	}
}

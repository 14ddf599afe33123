/*
 * Acts as a projectile weapon. Each accepted FireWeapon call spawns the Missile prefab at the
 * muzzle pose and spends one round. Update counts the cooldown down only while it is positive and
 * only in the Play state, so the cooldown does not depend on how often FireWeapon is called.
 * LateUpdate starts the looping shot sound on the frame of a shot and lets it stop looping
 * afterwards.
 */
using UnityEngine;

public class RocketLauncher : MonoBehaviour, IWeapon
{
	public Transform MuzzleTransform;
	public GameObject Missile;
	public AudioClip ShootSound;
	public AudioClip ReloadSound;

	private float nextShotTimer;
	private Rocket rocketScript;
	private WeaponData dataScript;
	private float lastFrameShot = -1;
	
	void Awake ()
	{
		rocketScript = Missile.GetComponent<Rocket>();
		dataScript = GetComponent<WeaponData>();
	}
	
	void Start()
	{
		// Saved ammo is keyed by the WeaponData object's name plus "AmmoCurrent" and restores
		// CurrentRound.
		if(PlayerPrefs.HasKey(dataScript.transform.name+"AmmoCurrent"))
		{
			dataScript.CurrentRound = PlayerPrefs.GetInt(dataScript.transform.name+"AmmoCurrent");
		}
	}
	
	void Update ()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play) return;

		// The timer is not reset by releasing the button, so the full RateOfFire always passes
		// between rockets.
		if (nextShotTimer > 0)
		{
			nextShotTimer -= Time.deltaTime;
		}
	}
	
	void LateUpdate()
	{
		if (lastFrameShot == Time.frameCount)
		{
			if(audio)
			{
				audio.clip = ShootSound;
				audio.Play();
				audio.loop = true;
			}
		}
		else
		{
			if(audio)
			{
				audio.loop = false;
			}
		}
	}

	#region IWeapon implementation
	public void FireWeapon ()
	{
		if(nextShotTimer <= 0)
		{
			// An empty launcher clamps the count to zero and hands over to WeaponData's weapon
			// switch instead of firing.
			if(dataScript.RoundsTotal <= 0)
			{
				dataScript.RoundsTotal = 0;
				dataScript.SwitchEmptyWeapon();
				return;
			}
			
			FireSingleShot();
			nextShotTimer = dataScript.RateOfFire;
		}
	}
	
	void FireSingleShot ()
	{
		// A new instance is created for every shot, at the muzzle's position and facing.
		Instantiate(Missile, MuzzleTransform.position, MuzzleTransform.rotation);
		dataScript.RoundsTotal--;
		// AmmoDisplay.Instance is used here without the null check that OnEnable has.
		AmmoDisplay.Instance.ammoLabel.text = dataScript.RoundsTotal.ToString();
		lastFrameShot = Time.frameCount;
	}
	#endregion
	
	void OnEnable()
	{
		if(AmmoDisplay.Instance != null)
		{
			AmmoDisplay.Instance.ammoLabel.text = dataScript.RoundsTotal.ToString();
		}
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}
}

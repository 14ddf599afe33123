/*
 * Fires a SWAT unit's weapon in the final scene. FireWeapon, called each frame, counts a timer
 * down and fires when it drops below zero, then resets it to RateOfFire plus up to
 * RandomROFModifier (0.1 to 0.9 s with the defaults). FireSingleShot raycasts along forward plus a
 * random spread; on a hit it emits a tracer and a casing, plays impact particles unless the hit is
 * on the player's or the shooter's layer, and records the frame. LateUpdate uses that frame to
 * show the muzzle flash and loop the audio only on frames with a shot.
 */
using UnityEngine;

public class FinalScene_SwatWeapon : MonoBehaviour
{
	public int			Damage				= 3;
	public int			RandomDamageModifier= 5;
	
	public float		RateOfFire			= 0.1f;
	public float		RandomROFModifier	= 0.8f;
	
	public float		HSpread				= 0.1f;
	public float		VSpread				= 0.1f;

    public Transform WeaponTransform;
    public Transform HandTransform;
	
	public Transform	MuzzleTransform;
	public ParticleEmitter TracerParticles;
	public Transform[]	HitParticles;
	public ParticleEmitter CasingParticles;
	public Transform	MuzzleFlash;
	public LayerMask	LayersChecked;
	
	private Vector3		spread;
	private float		singleShotTimer;
	private Transform	player;
	/// <summary>
	/// Starting at -1 means no frame count matches before the first shot.
	/// </summary>
	private float		lastFrameShot	= -1;
	private Transform	myTransform;
	
	void Awake()
	{
		myTransform = transform;

        TracerParticles.emit = false;
		player = GameObject.FindWithTag("Player").transform;

        MuzzleFlash.position = MuzzleTransform.position;
        MuzzleFlash.rotation = MuzzleTransform.rotation;

		WeaponTransform.position = HandTransform.position;
        WeaponTransform.rotation = HandTransform.rotation;
		// Parenting to the hand makes the weapon follow the hand's animation.
		WeaponTransform.parent = HandTransform;
	}
	
	void LateUpdate()
	{
		// The flash shows only on the exact frame a shot hit something; any other frame hides it
		// and lets the audio stop looping.
		if (lastFrameShot == Time.frameCount)
		{
            MuzzleFlash.renderer.enabled = true;
            if (audio)
            {
                audio.Play();
                audio.loop = true;
            }
		}
		else
		{
            MuzzleFlash.renderer.enabled = false;
            if (audio)
                audio.loop = false;
		}
	}
	
	public void FireWeapon()
	{
		// The timer starts at 0, so the first call only decrements it and the first shot comes on
		// the second call.
		if (singleShotTimer < 0f)
		{
			// Spread is added to the unit forward vector, so 0.1 tilts the shot by at most about
			// 5.7 degrees per axis.
			spread = new Vector3(	Random.Range (-HSpread, HSpread),
									Random.Range (-VSpread, VSpread),
									0f);
			
			FireSingleShot();
			
			singleShotTimer = RateOfFire + Random.value * RandomROFModifier;
		}
		
		singleShotTimer -= Time.deltaTime;
	}
	
    private void FireSingleShot()
    {
        transform.position = WeaponTransform.position;

        Ray ray = new Ray(myTransform.position, myTransform.forward + spread);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, LayersChecked))
        {
            var rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            //Tracer

            TracerParticles.Emit(
                TracerParticles.transform.position,
                (MuzzleTransform.forward + spread) * 100f,
                TracerParticles.minSize,
                2f,
                Color.white
                );

            CasingParticles.Emit(1);

            // Impact effects are skipped on the player's layer and on the shooter's own layer.
            if (hit.transform.gameObject.layer != player.gameObject.layer &&
                hit.transform.gameObject.layer != myTransform.gameObject.layer)
            {
                foreach (Transform hitParticle in HitParticles)
                {
                    if (hitParticle != null)
                    {
                        hitParticle.position = hit.point;
                        hitParticle.rotation = rotation;
                        hitParticle.particleSystem.Play();
                    }
                }
            }

            // Set only when the ray hits, so a shot that hits nothing shows no flash.
            lastFrameShot = Time.frameCount;
        }
    }
}

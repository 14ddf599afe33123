/*
 * A two-state turret. In Seek it sweeps between TargetA and TargetB while casting a forward ray
 * drawn as a laser. When that ray first hits the Player, StartTargeting spins the barrel and
 * switches to Shoot after a delay. In Shoot it turns toward the player and runs FireWeapon while
 * the line to the player is clear. It goes back to Seek through StopTargeting when that line is
 * blocked or the player's health reaches zero. The coroutines coordinate through isTargeting,
 * isShooting and stopRunning. LateUpdate reads lastFrameShot to drive the muzzle flash and firing
 * audio. DisableTurret awards points and turns the component off.
 */
using UnityEngine;
using System.Collections;

public class Turret : MonoBehaviour {

    enum TurretState
    {
        Seek,
        Shoot
    }

    public Transform TurretTransform;
    public Transform MuzzleTransform;

    public Transform SeekRayTransform;

    public iTweenEvent BarrelTween;

    public float SeekingRotationSpeed = 0.5f;
    public float TargetingRotationSpeed = 2.5f;
    public float SeekDistance = 75f;

    public Renderer MuzzleFlash;
    public AudioSource AudioObject;
    public AudioClip ShootSound;
    public AudioClip SeekSound;

    public Transform TargetA;
    public Transform TargetB;

    public float TargetingTimer = 0.5f;
    public int PointsForKillingMe = 10;
    public int Damage = 3;
    public int RandomDamageModifier = 5;
    public float RateOfFire = 0.05f;

    public float HSpread = 0.4f;
    public float VSpread = 0.4f;
    /// <summary>
    /// Replaced in Awake by the object tagged Player, so an inspector value does not survive.
    /// </summary>
    public Transform TargetTransform;

    public LayerMask Layers;

    public ParticleEmitter TracerParticles;
    public Transform HitParticles;

    private float nextShotTimer;
    private int roundsShot;
    private Vector3 spread;

    private Ray seekRay;
    private RaycastHit seekHit;

    private bool isTargeting;
    private bool isShooting;
    /// <summary>
    /// Sweep direction. CheckRotationDiraction sets it, and SeekTarget flips it when the turret
    /// comes within rotTreshold of a target.
    /// </summary>
    public bool rotateToA;
    /// <summary>
    /// Lets only one StopTargeting wait at a time. ShootAtTarget calls it on every blocked frame,
    /// and the repeat calls exit at once.
    /// </summary>
    private bool stopRunning = false;

    /// <summary>
    /// Angle in degrees within which the sweep counts as having reached a target.
    /// </summary>
    private float rotTreshold = 7f;

    /// <summary>
    /// The frame of the latest shot, or -1 for none. LateUpdate compares it with Time.frameCount.
    /// </summary>
    private float lastFrameShot = -1f;

    private TurretState state;

    private LineRenderer lr;


    private void Awake()
    {
        lr = GetComponentInChildren<LineRenderer>();
        TargetTransform = GameObject.FindWithTag("Player").transform;
    }

    private void Start()
    {
        state = TurretState.Seek;
        seekRay = new Ray(SeekRayTransform.position, SeekRayTransform.forward);
        roundsShot = 0;
        MuzzleFlash.renderer.enabled = false;
        CheckRotationDiraction();
        // Started through a method call rather than by name, so StopCoroutine("StopTargeting")
        // cannot cancel this one.
        StartCoroutine(StopTargeting(0.1f));
    }

    private void Update()
    {
        if(state == TurretState.Shoot) {
            ShootAtTarget();
        }
        else if (state == TurretState.Seek) {
            SeekTarget();
        }
    }

    private void LateUpdate()
    {
        DrawLaser();

        if (state == TurretState.Shoot) {
            // The flash shows only on frames where a shot fired. With RateOfFire 0.05 at 60 fps,
            // shots land about every third frame, so the flash flickers.
            if (lastFrameShot == Time.frameCount) {
                MuzzleFlash.renderer.enabled = true;
                if (AudioObject) {
                    AudioObject.Play();
                    AudioObject.loop = true;
                }
            }
            else {
                MuzzleFlash.renderer.enabled = false;
                if (AudioObject) {
                    AudioObject.loop = false;
                }
            }
        }
    }

    public void DisableTurret()
    {
        // The same points go to both the score and the level's money.
        PlayerManager.Instance.AddScore(PointsForKillingMe);
        PlayerManager.Instance.MoneyEarnedInLevel += PointsForKillingMe;

        // Disabling stops Update and LateUpdate, and FireWeapon's loop exits at its next check of
        // enabled. OnDisable then hides the visuals.
        enabled = false;
    }

    private void SeekTarget()
    {
        lr.enabled = true;

        seekRay = new Ray(SeekRayTransform.position, SeekRayTransform.forward);
        // There is no layer mask, so the first collider in range decides. Targeting starts only
        // when that collider is tagged Player, and isTargeting stops it restarting every frame.
        if (Physics.Raycast(seekRay, out seekHit, SeekDistance)) {
            if (seekHit.transform.tag == "Player" && !isTargeting)
            {
                StartCoroutine(StartTargeting(0.5f));
            }
        }

        Quaternion targetRotation;
        if (rotateToA) {
            // Y is set to the turret's height so the sweep stays horizontal.
            targetRotation = Quaternion.LookRotation(new Vector3(TargetA.position.x, TurretTransform.position.y, TargetA.position.z)
                - TurretTransform.position);
            TurretTransform.rotation = Quaternion.Lerp(TurretTransform.rotation, targetRotation, SeekingRotationSpeed * Time.deltaTime);
        }
        else {
            targetRotation = Quaternion.LookRotation(new Vector3(TargetB.position.x, TurretTransform.position.y, TargetB.position.z) 
                - TurretTransform.position);
            TurretTransform.rotation = Quaternion.Lerp(TurretTransform.rotation, targetRotation, SeekingRotationSpeed * Time.deltaTime);
        }

        // Within 7 degrees of A the turret turns toward B, and the reverse for B. The current clip
        // plays at each turn.
        if(Vector3.Angle(TurretTransform.forward, TargetA.position - TurretTransform.position) < rotTreshold) {
            rotateToA = false;
            if (AudioObject) {
                AudioObject.Play();
            }
        }
        if (Vector3.Angle(TurretTransform.forward, TargetB.position - TurretTransform.position) < rotTreshold) {
            rotateToA = true;
            if (AudioObject) {
                AudioObject.Play();
            }
        }
    }

    private void ShootAtTarget()
    {
        lr.enabled = false;

        // A true Linecast means something on Layers lies between the muzzle and the player, so the
        // line of sight is blocked.
        if (Physics.Linecast(MuzzleTransform.position, TargetTransform.position, Layers)) {
            if (isShooting)
            {
                StopCoroutine("FireWeapon");
                isShooting = false;
            }
            if (isTargeting) {
                // Started by name, so a regained line of sight can cancel it below.
                StartCoroutine("StopTargeting", TargetingTimer);
            }
            roundsShot = 0;
            lastFrameShot = -1;
        }
        else if (!isShooting) {
            // FireWeapon is started by name so that StopCoroutine("FireWeapon") can halt it.
            StartCoroutine("FireWeapon", RateOfFire);
            StopCoroutine("StopTargeting");
            // The guard is cleared here so a later loss of sight can start a fresh StopTargeting.
            stopRunning = false;
        }

        // Tracks the full 3D direction while the player lives. At zero health it returns to Seek
        // after 0.5 s.
        if(PlayerHealth.Instance.curHealth > 0) {
            Quaternion toRotation = Quaternion.LookRotation(TargetTransform.position - TurretTransform.position);
            TurretTransform.rotation = Quaternion.Slerp(TurretTransform.rotation, toRotation, TargetingRotationSpeed * Time.deltaTime);
        }
        else {
            StartCoroutine("StopTargeting", 0.5f);
        }
    }

    private IEnumerator StartTargeting(float timer)
    {
        BarrelTween.Play();
        isTargeting = true;
        // The barrel tween runs during this wait before firing begins.
        yield return new WaitForSeconds(timer);

        if (AudioObject) {
            AudioObject.clip = ShootSound;
        }
        // The shooting clip is in place before Shoot starts, so LateUpdate loops it.
        state = TurretState.Shoot;
    }

    private IEnumerator StopTargeting(float timer) {
        if (stopRunning) {
            yield break;
        }
        stopRunning = true;

        yield return new WaitForSeconds(timer);
        if (isShooting)
        {
            StopCoroutine("FireWeapon");
            isShooting = false;
        }

        if(AudioObject) {
            AudioObject.clip = SeekSound;
            AudioObject.loop = false;
        }
        
        state = TurretState.Seek;
        CheckRotationDiraction();
        lastFrameShot = -1;
        isTargeting = false;
        stopRunning = false;
    }

    private IEnumerator FireWeapon(float timer)
    {
        // Fires once at once, then every timer seconds. StopTargeting and ShootAtTarget clear
        // isShooting when they stop this coroutine.
        isShooting = true;

        while(enabled) {
            FireSingleShot();
            yield return new WaitForSeconds(timer);
        }
    }

    private void FireSingleShot()
    {
        // The offsets are in world X and Y and are added to the unit forward vector. On forward
        // (0,0,1), an offset of (0.4,0) aims about 22 degrees off.
        spread = new Vector3(Random.Range(-HSpread, HSpread), Random.Range(-VSpread, VSpread), 0f);

        Ray ray = new Ray(MuzzleTransform.position, MuzzleTransform.forward + spread);
        RaycastHit hit;

        // Any collider at any range counts. lastFrameShot is set even when nothing is hit.
        if(Physics.Raycast(ray, out hit)) 
        {
            roundsShot++;
            Quaternion normalRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            // The tracer moves at 100 times the shot direction and lives 2 s.
            TracerParticles.Emit(TracerParticles.transform.position, (MuzzleTransform.forward + spread) * 100f, TracerParticles.minSize, 2f, Color.white);

            if(hit.transform.tag == "Player") {
                // With Damage 3 and RandomDamageModifier 5, the health change runs from -3 to -7,
                // and reaches -8 only when Random.value is exactly 1.
                hit.transform.BroadcastMessage("AdjustCurrentHealth", -Damage - (int)(Random.value * RandomDamageModifier), SendMessageOptions.DontRequireReceiver);
            }

            if(HitParticles != null) {
                // One shared particle object is moved to each hit point and emits a single
                // particle.
                HitParticles.position = hit.point;
                HitParticles.rotation = normalRotation;
                HitParticles.particleSystem.Emit(1);
            }
        }
        lastFrameShot = Time.frameCount;
    }

    private void DrawLaser()
    {
        lr.SetPosition(0, seekRay.origin);
        // The laser ends at the last seek hit point when that ray hit something, and otherwise at
        // SeekDistance along the ray.
        lr.SetPosition(1, seekHit.collider ? seekHit.point : seekRay.origin + seekRay.direction * SeekDistance);
    }

    void OnDisable()
    {
        lastFrameShot = -1f;
        if(MuzzleFlash != null) {
            MuzzleFlash.enabled = false;
        }

        if(BarrelTween != null) {
            BarrelTween.enabled = false;
            iTween iT = BarrelTween.transform.GetComponent<iTween>();
            if(iT != null) {
                iT.enabled = false;
            }
        }

        if(lr != null) {
            lr.enabled = false;
        }
    }

    private void CheckRotationDiraction()
    {
        // Picks whichever target lies at the smaller angle from the turret's current facing.
        if (Vector3.Angle(TurretTransform.forward, TargetA.position - TurretTransform.position) < Vector3.Angle(TurretTransform.forward, TargetB.position - TurretTransform.position))
        {
            rotateToA = true;
        }
        else
        {
            rotateToA = false;
        }
    }
}

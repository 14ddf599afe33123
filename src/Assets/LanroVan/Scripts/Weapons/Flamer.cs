/*
 * Implements a flamethrower as an IWeapon that damages enemies inside a cone in front of it. Ammo,
 * damage and fire rate come from the WeaponData on the same object. FireWeapon, called from
 * outside, counts down a timer; when the timer runs out it fires one shot that hits each matching
 * enemy and spends one round. Update only drives the flame particles and the flickering muzzle
 * light from the animator's shooting state, and only during the Play state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Flamer : MonoBehaviour, IWeapon
{
    public LayerMask LayersChecked;                                       //隐藏对象的图层导航
    public LayerMask EnemyLayers;

    public Transform SpineTransform, GasTankTransform;						//碗的位置，以世界空间坐标，充什么转变
    public Transform MuzzleTransform;

    public ParticleSystem FlamerParticles;
    public Transform HitParticles;                                       //最适合，

    public Light MuzzleLight;											   //前面的灯光 
    public float MinMuzzleLightIntensity = 5f, MaxMuzzleLightIntensity = 8f;		 //光强

    public float Range = 30f, Angle = 30f;

    private AudioSource _audio;
    private float _nextShotTimer;                                          //最后的镜头
    private Transform _myTransform;

    private EnemyManager _enemyManager;
    /// <summary>
    /// Holds the hits found in one shot so that damage is applied after the scan.
    /// </summary>
    private Queue<IDamageable<int>> _hitDamageables;
    private float _lastFrameShot = -1;                                    //最后一个帧快照，计数器  镜头数
    private WeaponData _dataScript;

    void Awake()
    {
        _dataScript = GetComponent<WeaponData>();
        _myTransform = transform;
        _enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
        _audio = audio;
        _hitDamageables = new Queue<IDamageable<int>>();
    }
    void Start()
    {
        GasTankTransform.position = SpineTransform.position;
        GasTankTransform.rotation = SpineTransform.rotation;
        GasTankTransform.parent = SpineTransform;

        FlamerParticles.enableEmission = false;
        _nextShotTimer = 0f;

        // CurrentRound is restored from a key made of the object's name plus "AmmoCurrent".
        if (PlayerPrefs.HasKey(_dataScript.transform.name + "AmmoCurrent"))
        {
            _dataScript.CurrentRound = PlayerPrefs.GetInt(_dataScript.transform.name + "AmmoCurrent");
        }

        // Clamps the ammo to the maximum; with RoundsMax at -1, any count of 0 or more becomes -1.
        if (_dataScript.RoundsTotal > _dataScript.RoundsMax)
        {
            _dataScript.RoundsTotal = _dataScript.RoundsMax;
        }
    }

    void Update()
    {
        if (PlayerManager.state != PlayerManager.PlayerState.Play)
        {
            return;
        }

        if (TP_Animator.Instance.IsShooting)
        {
            
            FlamerParticles.enableEmission = true;
            // A new random intensity each frame makes the light flicker.
            MuzzleLight.intensity = UnityEngine.Random.Range(MinMuzzleLightIntensity, MaxMuzzleLightIntensity);
        }
        else
        {
            
            FlamerParticles.enableEmission = false;
            MuzzleLight.intensity = 0;
        }
    }
    // 检查，如果武器可以发射，发射功能
    public void FireWeapon()
    {

        // The sound starts on any call, even when the timer blocks a shot or the ammo has run out.
        if (_audio && !_audio.isPlaying)
        {
            _audio.Play();
        }

        // The timer drops by Time.deltaTime per call, so it measures seconds when FireWeapon is
        // called once per frame; with RateOfFire 0.1 at 60 frames per second, a shot comes about
        // every 6 frames.
        if (_nextShotTimer <= 0f)
        {
            // Any value at or below 0, -1 included, counts as empty: the count is set to 0 and
            // another slot is chosen.
            if (_dataScript.RoundsTotal <= 0)
            {
                _dataScript.RoundsTotal = 0;
                _dataScript.SwitchEmptyWeapon();
                return;
            }
            FireSingleShot();
            _nextShotTimer = _dataScript.RateOfFire;
        }

        _nextShotTimer -= Time.deltaTime;
    }

    private void FireSingleShot()
    {
        // Candidates are colliders on EnemyLayers within Range of the weapon's position.
        Collider[] cols = Physics.OverlapSphere(_myTransform.position, Range, EnemyLayers);

        foreach (Collider col in cols)
        {
            // Keeps targets within half of Angle of the forward direction; the default 30 allows
            // 15 degrees to each side.
            if (Vector3.Angle(_myTransform.forward, col.transform.position - _myTransform.position) < Angle * 0.5f)
            {
                // A target is hit only when the line from the weapon to its centre meets something
                // on LayersChecked.
                if (Physics.Linecast(_myTransform.position, col.transform.position, LayersChecked))
                {
                    // Finds the target's IDamageable by comparing colliders; an enemy missing from
                    // the manager's list takes no damage.
                    foreach (IDamageable<int> damageable in _enemyManager.damagableListInt)
                    {
                        if (col.collider == damageable.GetCollider())
                        {
                            _hitDamageables.Enqueue(damageable);
                            break; 
                        }
                    }
                }
            }

        }
        while (_hitDamageables.Count > 0)
        {
            IDamageable<int> hitDamageable = _hitDamageables.Dequeue();
            // Damage is Damage plus a truncated random bonus from 0 up to RandomDamageModifier:
            // Damage 10, a modifier of 5 and a random value of 0.7 remove 10 + 3 = 13 health.
            hitDamageable.AdjustHealth(-_dataScript.Damage - (int)(UnityEngine.Random.value * _dataScript.RandomDamageModifier));
            hitDamageable.SetHitPosition((hitDamageable.GetCollider()).transform.position);
        }
        


        //减少弹药时发射
        _dataScript.RoundsTotal -= 1;
        // One round is spent per shot, however many enemies were hit, and the label is set
        // directly.
        AmmoDisplay.Instance.ammoLabel.text = _dataScript.RoundsTotal.ToString();

        //数据框架过去的镜头发生
        _lastFrameShot = Time.frameCount;
    }

    void OnEnable()
    {
        // The gas tank is shown whenever the weapon is enabled, and OnDisable hides it again.
        GasTankTransform.renderer.enabled = true;
        if (AmmoDisplay.Instance != null)
        {
            AmmoDisplay.Instance.ammoLabel.text = _dataScript.RoundsTotal.ToString();
        }
    }

    void OnDisable()
    {
        if (GasTankTransform != null)
            GasTankTransform.renderer.enabled = false;
        FlamerParticles.enableEmission = false;
        StopAllCoroutines();
    }
}

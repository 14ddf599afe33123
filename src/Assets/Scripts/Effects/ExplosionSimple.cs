/*
 * Damages the player and the registered damageables within a radius, scaling the damage by
 * distance. It then pushes rigidbodies found on a separate layer set, fades a light and destroys
 * itself. Start takes the overlap list once and starts Explode, which handles one collider per
 * frame. Update fades the light with the timer that Explode sets. Enemies are matched by comparing
 * colliders with those in EnemyManager.damagableListInt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionSimple : MonoBehaviour
{
    public LayerMask ExplosionLayers;
    public LayerMask RagdollLayers;
    public Light ExplosionLight;

    public float explosionRadius = 5f;
    public float explosionPower = 10f;
    public float explosionDamage = 100f;
    public float explosionTime = 1f;
    public float PlayerDamageModifier = 0.5f;

    private EnemyManager _enemyManager;
    /// <summary>
    /// Damageables matched by collider wait here. Each collider's step dequeues one entry, so
    /// matches left over are applied at later colliders with those colliders' damage values.
    /// </summary>
    private Queue<IDamageable<int>> _hitDamageables;

    private Collider[] colliders;
    private Vector3 explosionPosition;
    private Transform myTransform;

    private float explosionLightTimer;

    void Awake()
    {
        myTransform = transform;
        _enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
        _hitDamageables = new Queue<IDamageable<int>>();
    }

    void Start()
    {
        CameraShake.Instance.StartShake(myTransform.position);
        explosionPosition = myTransform.position;
        // Targets are captured only here, so anything entering the radius later is not hit.
        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius, ExplosionLayers);

        if (audio) {
            // Shifts the existing pitch by up to ±0.2 so repeated explosions sound different.
            audio.pitch += UnityEngine.Random.Range(-0.2f, 0.2f);
            audio.Play();
        }

        StartCoroutine(Explode());
    }

    void Update()
    {
        if (ExplosionLight && explosionLightTimer >= 0f) {
            // The timer counts down from explosionTime, so the lerp fraction climbs toward 1 and
            // the light dims faster near the end. Explode sets the timer during Start, before the
            // first Update.
            ExplosionLight.intensity = Mathf.Lerp(ExplosionLight.intensity, 0f, 1f - (explosionLightTimer / explosionTime));
            explosionLightTimer -= Time.deltaTime;
        }
    }

    IEnumerator Explode()
    {
        explosionLightTimer = explosionTime;
        foreach (Collider hit in colliders)	{

            if (!hit) {
                continue;
            }

            Vector3 closestPoint = hit.collider.ClosestPointOnBounds(explosionPosition);
            float distance = Vector3.Distance(closestPoint, explosionPosition);
            // Damage falls off linearly from the closest point on the target's bounds. With radius
            // 5 and distance 2, the damage is (1 - 0.4) × 100 = 60. At or beyond the radius it is
            // 0.
            float hitPoints = 1f - Mathf.Clamp01(distance / explosionRadius);
            hitPoints *= explosionDamage;

            if (hit == TP_Controller.Instance.collider) {
                // The player's share is truncated after scaling: -60 × 0.5 gives -30.
                PlayerHealth.Instance.AdjustCurrentHealth((int)(-hitPoints * PlayerDamageModifier));
            }
            else if (hit.gameObject.activeSelf) {
                foreach (IDamageable<int> dmg in _enemyManager.damagableListInt) {
                    if (hit.collider == dmg.GetCollider()) {
                        _hitDamageables.Enqueue(dmg);
                    }
                }
            }

            if (_hitDamageables.Count > 0) {
                IDamageable<int> hitDamageable = _hitDamageables.Dequeue();
                hitDamageable.AdjustHealth((int)-hitPoints);
                hitDamageable.SetHitPosition(closestPoint);
            }
            // Handling one collider per frame spreads the work across frames.
            yield return null;
        }

        // A second pass over RagdollLayers applies force only, never damage.
        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius, RagdollLayers);

        foreach(Collider hit in colliders) {
            if(hit.rigidbody && hit != null) {
                // The upwards modifier of 3 makes the push lift bodies as well as shove them.
                hit.rigidbody.AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3f);
            }
            yield return null;
        }

        // The delay lets the light fade and the sound play on before the object goes.
        Destroy(gameObject, explosionTime);
    }
}

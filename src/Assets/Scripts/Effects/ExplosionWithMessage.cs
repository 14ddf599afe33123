/*
 * Works like the layer-filtered explosion, but with these differences. It overlaps every layer and
 * finds the player by the Player tag. It pushes each rigidbody in the same pass, one frame after
 * that collider's damage. When every collider is done, it sends Message upward from Target. Damage
 * still scales with distance from the bounds and uses EnemyManager's damageable list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionWithMessage : MonoBehaviour
{
    public Transform Target;
    public string Message;
    public Light ExplosionLight;

    public float explosionRadius = 5f;
    public float explosionPower = 10f;
    public float explosionDamage = 100f;
    public float explosionTime = 1f;
    public float PlayerDamageModifier = 0.5f;

    private EnemyManager _enemyManager;
    private Queue<IDamageable<int>> _hitDamageables;

    private Collider[] _colliders;
    private Vector3 _explosionPosition;
    private Transform _player;
    private Transform _myTransform;

    private float explosionLightTimer;

    void Awake()
    {
        _myTransform = transform;
        _enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
        _hitDamageables = new Queue<IDamageable<int>>();
    }

    void Start()
    {
        // Needs an object tagged Player in the scene when Start runs.
        _player = GameObject.FindWithTag("Player").transform;
        CameraShake.Instance.StartShake(_myTransform.position);
        _explosionPosition = _myTransform.position;
        // Without a layer mask, every collider in the radius is considered.
        _colliders = Physics.OverlapSphere(_explosionPosition, explosionRadius);

        if(audio) {
            audio.Play();
        }

        StartCoroutine(Explode());
    }

    void Update()
    {
        if (ExplosionLight && explosionLightTimer >= 0f) {
            ExplosionLight.intensity = Mathf.Lerp(ExplosionLight.intensity, 0f, 1f - (explosionLightTimer / explosionTime));
            explosionLightTimer -= Time.deltaTime;
        }
    }

    IEnumerator Explode()
    {
        explosionLightTimer = explosionTime;
        foreach (Collider hit in _colliders)
        {
            if (!hit) {
                continue;
            }

            Vector3 closestPoint = hit.collider.ClosestPointOnBounds(_explosionPosition);
            float distance = Vector3.Distance(closestPoint, _explosionPosition);
            // Same falloff: radius 5 and distance 4 give (1 - 0.8) × 100 = 20, and the player
            // takes (int)(-20 × 0.5) = -10.
            float hitPoints = 1f - Mathf.Clamp01(distance / explosionRadius);
            hitPoints *= explosionDamage;

            // Compares against the collider on the tagged player object.
            if(hit == _player.collider) {
                PlayerHealth.Instance.AdjustCurrentHealth((int)(-hitPoints * PlayerDamageModifier));
            }
            else {
                // Here inactive objects are not excluded before matching.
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
            // The force below is applied after this yield, on the next frame.
            yield return null;

            if(hit.rigidbody) {
                hit.rigidbody.AddExplosionForce(explosionPower, _explosionPosition, explosionRadius, 3f);
            }
        }
        // SendMessageUpwards calls Message on Target and its ancestors. DontRequireReceiver avoids
        // an error when none handles it. This runs only after the loop, about one frame per
        // collider after Start.
        Target.SendMessageUpwards(Message, SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject, explosionTime);
    }
}

/*
 * Ragdoll that takes over from the player mesh on death and, while calculateForce is set, knocks
 * its bodies about with repeated hits. EnableRagdoll activates it and plays a random death clip;
 * Update fires a hit every 0.1 s from a random point near the root, flipping direction each time;
 * AddForceAtPos turns each hit into an impulse on a body struck within 2 units, or an explosion
 * force around the point when nothing is struck.
 */
using UnityEngine;

public class FinalScene_PlayerRagdoll : MonoBehaviour
{
    public AudioClip[] DieSoundClips;
	public Transform modelMesh;
    public Vector2 forceMultiplier = new Vector2(10f, 20f);

	public bool calculateForce { get; set; }
	
	private Vector3 _hitPos;
	private Vector3 _hitDir;
	
	private float _hitTimer;

	
	void Awake() {
		// Unparenting keeps the ragdoll where it is placed, no longer moving with its former
		// parent.
		transform.parent = null;
	}

    public void EnableRagdoll()
    {
        gameObject.SetActive(true);
        if (audio)
        {
            audio.clip = DieSoundClips[Random.Range(0, DieSoundClips.Length)];
            audio.loop = false;
            audio.Play();
        }

        _hitDir = -transform.forward;
        // With the timer at 0 the first Update only decrements it, so the first hit lands on the
        // second Update.
        _hitTimer = 0;
    }

	public void Update()
	{
		if (calculateForce)
		{
			if (_hitTimer < 0f)
			{
				_hitPos = new Vector3(transform.position.x + Random.insideUnitCircle.x, transform.position.y, transform.position.z + Random.insideUnitCircle.y);
				// Direction alternates each hit; starting from -forward set in EnableRagdoll, the
				// first hit pushes along forward.
				_hitDir = -_hitDir;
				
				_hitTimer = 0.1f;
				
				AddForceAtPos(_hitPos, _hitDir);
			}
			
			_hitTimer -= Time.deltaTime;
		}
	}
	
	void DisableRagdoll()
	{
		gameObject.SetActive(false);
	}

    public void CopyTransformsRecursive(Transform src, Transform dst, Vector3 velocity)
    {
        Rigidbody rigidbody = dst.rigidbody;
        // The body is made kinematic while it is teleported so physics does not react to the jump,
        // then gets the handed-over velocity.
        if (rigidbody != null)
            rigidbody.isKinematic = true;
        dst.position = src.position;
        dst.rotation = src.rotation;
        if (rigidbody != null)
        {
            rigidbody.isKinematic = false;
            rigidbody.velocity = velocity;
            rigidbody.useGravity = true;
        }

        foreach (Transform child in dst)
        {
            // Bones are matched by name under the source; a bone with no match keeps its pose and
            // its children are not visited.
            Transform curSrc = src.Find(child.name);
            if (curSrc)
                CopyTransformsRecursive(curSrc, child, velocity);
        }
    }

	void AddForceAtPos(Vector3 pos, Vector3 direction)
	{
		Ray ray = new Ray(pos, direction);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 2f))
        {
            if (hit.rigidbody)
                hit.rigidbody.AddForce((direction + Vector3.up) * hit.rigidbody.mass * Random.Range(forceMultiplier.x, forceMultiplier.y), ForceMode.Impulse);
        }
        else
        {
            // When the ray hits nothing within 2 units, every rigidbody within a 1-unit sphere
            // gets an explosion force instead.
            Collider[] colliderOnForce = Physics.OverlapSphere(pos, 1.0f);
            foreach (Collider collider in colliderOnForce)
            {
                if (collider.rigidbody)
                    collider.rigidbody.AddExplosionForce(10f * collider.rigidbody.mass * Random.Range(forceMultiplier.x, forceMultiplier.y), pos, 5f);
            }
        }
	}
	
	public void SetForceAtPos(Vector3 pos, Vector3 direction)
	{
		_hitPos = pos;
		_hitDir = direction;
	}
}

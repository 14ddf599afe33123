/*
 * Runs a pooled death ragdoll. EnableRagdoll activates it, plays a random death clip and starts a
 * countdown. The first Update applies the stored hit force, and over the last dissolveTimeFromEnd
 * seconds the shader's _Alpha fades from 1 to 0, after which the object deactivates itself. The
 * static ActiveInstances counts the ragdolls currently enabled and never drops below zero.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour {
	public static int ActiveInstances = 0;

	
	public AudioClip[] DieSoundClips;
	public float dissolveTimeFromEnd = 1.5f;
	public Vector2 forceMultiplier = new Vector2(10, 20);
	public float minForce = 50, maxForce = 200;
	public float killTimer;
	public Transform modelMesh;
	public SkinnedMeshRenderer modelRenderer;
	private Vector3 _hitPos;
	private Vector3 _hitDir;
	private float _timer;
	private bool _forceAdded;
	
	private void Awake()
	{
		// Unparenting means the ragdoll no longer follows its former parent's movement or active
		// state.
		transform.parent = null;
	}
	
	public void EnableRagdoll()
	{
		
		if (killTimer < dissolveTimeFromEnd)
		{
			// killTimer is raised to at least the fade length, so the full fade always plays.
			killTimer = dissolveTimeFromEnd;
		}
		
		gameObject.SetActive(true);
		ActiveInstances++;
		if (audio)
		{
			// When an AudioSource is present, DieSoundClips must hold at least one clip.
			audio.clip = DieSoundClips[Random.Range(0, DieSoundClips.Length)];
			audio.loop = false;
			audio.Play();
		}
	
		modelRenderer.material.SetFloat("_Alpha", 1f);
		_forceAdded = false;
		_timer = killTimer;
	}
	
	public void Update()
	{
		if (!_forceAdded)
		{
			AddForceAtPos(_hitPos, _hitDir);
			_forceAdded = true;
		}
		
		if (_timer <= dissolveTimeFromEnd)
		{		
		// Example: with dissolveTimeFromEnd 1.5 and _timer 0.75, the lerp factor is 1 - 0.5 = 0.5,
		// so _Alpha is 0.5.
		modelRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1f, 0.0f, 1f- (_timer / dissolveTimeFromEnd)));
		}
		
		if (_timer <= 0f)
		{
			
			DisableRagdoll();
		}
		
		_timer -= Time.deltaTime;
	}
	
	private void DisableRagdoll()
	{
		ActiveInstances--;
		if (ActiveInstances < 0) ActiveInstances = 0;
		gameObject.SetActive(false);
	}
	
	public void CopyTransformsRecursive(Transform src, Transform dst, Vector3 velocity)
	{
		Rigidbody rid = dst.rigidbody;
		
		if (rid != null)
		{
			// The rigidbody is kinematic while it is moved to the source pose, then made dynamic
			// again with the given velocity.
			rid.isKinematic = true;
		}
		
		dst.position = src.position;
		dst.rotation = src.rotation;
		
		if (rid != null)
		{
			rid.isKinematic = false;
			rid.velocity = velocity;
			rid.useGravity = true;
		}
		
		foreach (Transform child in dst) {
			// Children are matched by name among the source's direct children, and unmatched ones
			// keep their current pose.
			Transform curSrc = src.Find(child.name);
			if(curSrc)
				CopyTransformsRecursive(curSrc, child, velocity);
		}
	}

	private void AddForceAtPos(Vector3 pos, Vector3 direction)
	{
		Ray forceRay = new Ray(pos, direction);
		RaycastHit hit;
		
		if (Physics.Raycast(forceRay, out hit, 2.0f))
		{
			// With the defaults, Random.Range(10, 20) is always below minForce 50, so the clamp
			// gives 50 times mass times (direction + up).
			if (hit.rigidbody)
				hit.rigidbody.AddForce((direction + Vector3.up) * hit.rigidbody.mass * Mathf.Clamp(Random.Range(forceMultiplier.x, forceMultiplier.y), minForce, maxForce), ForceMode.Impulse);
		}
		else
		{
			// If the 2-unit ray hits nothing, every rigidbody within 1 unit gets an explosion
			// force of radius 5 centred on the hit point.
			Collider[] cols = Physics.OverlapSphere(pos, 1.0f);
			foreach (Collider col in cols) {
				if (col.rigidbody)
					col.rigidbody.AddExplosionForce(10 * col.rigidbody.mass * Random.Range(forceMultiplier.x, forceMultiplier.y), pos, 5);
			}
		}
	}
	
	/// <summary>
	/// Only stores the values. Update applies them once after each EnableRagdoll, so they can be
	/// set just after enabling.
	/// </summary>
	public void SetForceAtPos(Vector3 pos, Vector3 direction)
	{
		_hitPos = pos;
		_hitDir = direction;
	}
}

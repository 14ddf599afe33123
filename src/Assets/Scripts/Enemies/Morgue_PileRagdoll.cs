/*
 * Spawns a detached ragdoll pile that is pushed once by an explosion and then fades out. Start
 * keeps the lifetime at least as long as the fade. The first Update pushes nearby rigidbodies.
 * Over the final dissolveTimeFromEnd seconds the "_Alpha" value drops to zero, and then the object
 * is deactivated.
 */
using UnityEngine;

public class Morgue_PileRagdoll : MonoBehaviour {
	public float killTimer;
	public SkinnedMeshRenderer modelRenderer;
	public Transform explsionTransform;
	public float explosionRadius;
	public float dissolveTimeFromEnd = 1.5f;
	public float explosionForce = 100.0f;

	float _timer;
	bool _forceAdded;

	void Awake() {
		// Unparenting keeps the ragdoll in place and alive when the object that spawned it moves
		// or is disabled.
		transform.parent = null;
	}

	void Start() {
		if (killTimer < dissolveTimeFromEnd) {
			killTimer = dissolveTimeFromEnd;
		}
		modelRenderer.material.SetFloat("_Alpha", 1.0f);
		_forceAdded = false;
		_timer = killTimer;
	}

	void Update() {
		if (!_forceAdded) {
			AddForceAtPos();
			_forceAdded = true;
		}
		if (_timer <= dissolveTimeFromEnd) {
			// Example: with dissolveTimeFromEnd 1.5 and _timer 0.75, the factor is 1 - 0.5 = 0.5,
			// so alpha is 0.5.
			modelRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1.0f, 0.0f, 1.0f - (_timer / dissolveTimeFromEnd)));
		}

		if (_timer <= 0) {
			DisableRagdoll();
		}
		_timer -= Time.deltaTime;
	}

	void DisableRagdoll() {
		gameObject.SetActive(false);
	}



	void AddForceAtPos() {
		// Only colliders within a fixed 2-unit radius of this object get force, whatever
		// explosionRadius is set to.
		Collider[] colliders = Physics.OverlapSphere(transform.position, 2.0f);

		foreach (Collider c in colliders) {
			if (c.rigidbody) {
				c.rigidbody.AddExplosionForce(explosionForce, explsionTransform.position, explosionRadius);
			}
		}
	}
}

/*
 * When DisableKinematic is called by name, the body turns non-kinematic, is pushed away from
 * callerTransform's position by an explosion force, and is optionally destroyed five seconds
 * later.
 */
using UnityEngine;

public class DisableKinematicMessage : MonoBehaviour
{
	public Transform callerTransform;
	public bool DestroyOnTimer;
	public float force=100f;
	public float explosionRadius=30f;
	
	private void DisableKinematic() {
		Vector3 explosionPosition=callerTransform.position;
		if(rigidbody.isKinematic) rigidbody.isKinematic=false;
		
		rigidbody.AddExplosionForce(force, explosionPosition, explosionRadius);
		
		if(DestroyOnTimer) {
			Invoke("DestroyObject", 5f);
		}
	}

	private void DestroyObject() {
		Destroy(gameObject);
	}
}

/*
 * Stops further collisions between this collider and any collider tagged Enemy that it touches.
 */
using UnityEngine;

public class ColliderIgnoreEnemy : MonoBehaviour
{
	void OnCollisionEnter(Collision hit){
		if(hit.collider.tag=="Enemy") {
			Physics.IgnoreCollision(this.collider, hit.collider);
		}
	}
}

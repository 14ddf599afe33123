/*
 * Drives the prison cart, which stays kinematic with its particles hidden until StartCart runs.
 * StartCart shows the start particles for DelayTimer seconds, then pushes the cart under physics
 * until CartTimer runs out. It then freezes the door, spawns Explosion at the cart and deactivates
 * the cart.
 */
using UnityEngine;
using System.Collections;

public class PrisonCartMotor : MonoBehaviour
{
	public float Acceleration = 2.5f;
	public float MaxSpeed = 10.0f;

	public float DelayTimer;
	public float CartTimer = 10.0f;

	public GameObject StartCartParticles;
	public GameObject MoveCartParticles;
	public Collider DoorTrigger;
	
	public Rigidbody Door;
	public GameObject Explosion;
	
	void Start()
	{
		rigidbody.isKinematic = true;
		StartCartParticles.SetActiveRecursively(false);
		MoveCartParticles.SetActiveRecursively(false);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other == DoorTrigger)
		{
			Door.isKinematic = false;
		}
	}

	public IEnumerator StartCart()
	{
		StartCartParticles.SetActiveRecursively(true);
		
		yield return new WaitForSeconds(DelayTimer);
		StartCartParticles.SetActiveRecursively(false);
		rigidbody.isKinematic = false;
		MoveCartParticles.SetActiveRecursively(true);
	
		// CartTimer counts down in place, so the 10 s default gives about 10 s of pushing and ends
		// at or below zero.
		while (CartTimer > 0.0f)
		{
			if (rigidbody.velocity.magnitude < MaxSpeed)
			{
				rigidbody.AddForce(-transform.right * Acceleration);
			}
			yield return new WaitForFixedUpdate();
			CartTimer -= Time.fixedDeltaTime;
		}
	
		MoveCartParticles.SetActiveRecursively(false);
		Door.isKinematic = true;
		
		Instantiate(Explosion, transform.position, Quaternion.identity);
		
		gameObject.SetActiveRecursively(false);

		yield break;
	}

}

/*
 * Breaks the street gates when the Street2Roll wheel passes through. On entry the gate bodies turn
 * dynamic and get an explosion force of 1000 centred on the wheel with radius 50. They are
 * destroyed 5 seconds later.
 */
using UnityEngine;

public class Street2GateTrigger : MonoBehaviour {

	public static Street2GateTrigger Instance;
	public Rigidbody[] Gates;
	public ParticleEmitter HitParticles;
	public GameObject SectorToActivate;
	private Collider Wheel;
	
	void Awake(){
		Instance = this;
	}
	
	void Start () {
		Wheel = Street2Roll.Instance.collider;
		SectorToActivate.SetActiveRecursively(false);
	}

	void OnTriggerEnter(Collider other) {
		
		if(other == Wheel)
		{
			foreach (Rigidbody item in Gates)
			{
				item.isKinematic = false;
				item.AddExplosionForce(1000, Street2Roll.Instance.transform.position, 50);
			}
			HitParticles.Emit();
			Invoke("DestroyGates", 5);
			if(audio)
				audio.Play();
			
		}
	}
	
	void OnTriggerExit(Collider other) {
		// The HitGate flag lets only the wheel's first exit schedule OnFinished, 3 seconds later.
		if(other == Wheel && !Street2Roll.Instance.HitGate)
		{
			Street2Roll.Instance.HitGate = true;
			Street2Roll.Instance.Invoke("OnFinished", 3);
			
		}
		SectorToActivate.SetActiveRecursively(true);
	}
	
	public void DestroyGates(){
		foreach (Rigidbody item in Gates)
		{
			if (item) Destroy(item.gameObject);
		}
	}
}

/*
 * Holds every target body kinematic from Start until Activator enters the trigger, then lets
 * physics move them; with kinematicOnExit they freeze again when Activator leaves.
 */
using UnityEngine;

public class DisableKinematicTrigger : MonoBehaviour
{
	public Rigidbody[] Targets;
	public Collider Activator;
	public bool kinematicOnExit;
	
	// Use this for initialization
	void Start () {
		foreach(Rigidbody rigid in Targets) {
			rigid.isKinematic=true;
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(other == Activator) {

		 foreach(Rigidbody rigid in Targets) {
			if(rigid.isKinematic) rigid.isKinematic=false;
		}
	   }
     }
	
	void OnTriggerExit(Collider other){
		if(!kinematicOnExit) return;
		
		if(other == Activator) {

			foreach(Rigidbody rigid in Targets) {
				rigid.isKinematic=true;
			}
		}
	}
	
}

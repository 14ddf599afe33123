/*
 * Switches Target off, with or without its children, when the third-person controller's collider
 * enters.
 */
using UnityEngine;

public class DeactivateObjectTrigger : MonoBehaviour
{
	public GameObject Target;
	public Collider Activator;
	public bool Recursive;
	
	// Use this for initialization
	void Start () {
		// Replaces any Activator set in the inspector.
		Activator=TP_Controller.Instance.collider;
	}
	
	void OnTriggerEnter(Collider other){
		if(other == Activator) {
			
			if(Recursive)
				Target.SetActiveRecursively(false);
			else
				Target.active=false;			
		}
	}
}

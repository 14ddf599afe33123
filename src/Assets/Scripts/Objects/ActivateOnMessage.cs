/*
 * Hides Target at start and shows it again when an ActivateTarget message arrives.
 */
using UnityEngine;

public class ActivateOnMessage : MonoBehaviour
{
	
	public GameObject Target;

	// Use this for initialization
	void Start ()
	{
		Target.active = false;
	}

	void ActivateTarget()
	{
		Target.active = true;
	}
}

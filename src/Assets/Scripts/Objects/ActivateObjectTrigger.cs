/*
 * Hides Target at start and shows it again when the assigned Activator collider enters this
 * trigger, with its children too when Recursive is set.
 */
using UnityEngine;

public class ActivateObjectTrigger : MonoBehaviour
{
	public GameObject Target;
	public Collider Activator;
	public bool Recursive;

	// Use this for initialization
	void Start ()
	{
		Target.active = false;
	}
	
	void OnTriggerEnter (Collider other)
	{
		if(other == Activator)
		{
			if(Recursive)
			{
				Target.SetActiveRecursively(true);
			}
			else
			{
				Target.active = true;
			}
		}
	}
}

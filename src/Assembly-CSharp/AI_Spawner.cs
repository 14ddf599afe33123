/*
 * Spawn point with an occupancy flag, whose move target defaults to its first child.
 */
using UnityEngine;

public class AI_Spawner :  MonoBehaviour 
{
	public Transform moveTarget;
	public bool occupied = false;	
	
	private void Awake()
	{
		if (!moveTarget){moveTarget = transform.GetChild(0);}
	}
}

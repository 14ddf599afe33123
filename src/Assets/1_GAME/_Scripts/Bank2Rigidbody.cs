/*
 * Stores the pose each time the object is enabled and restores it on disable, so movement while
 * active is undone before the next activation.
 */
using UnityEngine;

public class Bank2Rigidbody : MonoBehaviour
{
	private Vector3 startPos;
	private Quaternion startRot;
	
	private void OnEnable()
	{
		startPos = transform.position;
		startRot = transform.rotation;
	}
	
	private void OnDisable()
	{
		transform.position = startPos;
		transform.rotation = startRot;
	}
}

/*
 * Each time the object is enabled, it is put back at the pose it had in Awake and its TweenName
 * iTween event is replayed from there.
 */
using UnityEngine;

public class Bank2Tween : MonoBehaviour
{
	public string TweenName = "fall";
	private Vector3 startPos;
	private Quaternion startRot;
	
	private void Awake()
	{
		startPos = transform.position;
		startRot = transform.rotation;
	}
	
	private void OnEnable()
	{
		transform.position = startPos;
		transform.rotation = startRot;
        iTweenEvent.GetEvent(gameObject, TweenName).Play();
	}
}

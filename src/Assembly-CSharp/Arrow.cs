/*
 * Shows ArrowTransform only while Targeting.Instance.TargetEnemy is this object, and turns it a
 * little each frame toward the Player-tagged object.
 */
using UnityEngine;

public class Arrow : MonoBehaviour 
{
	public Transform ArrowTransform; 

	private Transform player;
	private Transform myTransform;
	
	private void Awake()
	{
		myTransform = transform;
	}
	
	private void Start()
	{
		ArrowTransform.gameObject.SetActive(false);
		player = GameObject.FindWithTag("Player").transform;
	}
		
	void Update()
	{
		if (Targeting.Instance.TargetEnemy == myTransform)
		{
			ArrowTransform.gameObject.SetActive(true);
			Quaternion rot = Quaternion.LookRotation(player.position - ArrowTransform.position);
			// Zeroing x and z leaves only the y and w parts, so the arrow turns only about the
			// vertical axis.
			rot.x = 0;
			rot.z = 0;
			ArrowTransform.rotation = Quaternion.Slerp(ArrowTransform.rotation, rot, 10 * Time.deltaTime);
		}
		else
		{
			ArrowTransform.gameObject.SetActive(false);
		}	
	}
}

using UnityEngine;
using System.Collections;

public class ArrowScript : MonoBehaviour {
	
	public Transform Arrow;
	private Vector3 targetPos;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(FindClosestObjective());
	}
	
	// Update is called once per frame
	void Update () {
		
		// Look At
		Arrow.LookAt(targetPos);
	}
	
	IEnumerator FindClosestObjective()
	{
		// -1 means nothing measured yet, so the first objective always becomes the target. An
		// empty ObjectiveTransform array leaves targetPos as it was.
		float closestDistance = -1;
		
		for (int i = 0; i < PlayerManager.Instance.activeObjective.ObjectiveTransform.Length; i++) 
		{
			float dist = Vector3.Distance(transform.position, PlayerManager.Instance.activeObjective.ObjectiveTransform[i].position);
			if(closestDistance == -1 || dist < closestDistance)
			{
				closestDistance = dist;
				targetPos = PlayerManager.Instance.activeObjective.ObjectiveTransform[i].position;
				targetPos.y = 0;
			}
		}
		// The search repeats once per second, not every frame.
		yield return new WaitForSeconds(1);
		StartCoroutine(FindClosestObjective());	// again, as the player moves and the objective changes
	}

}

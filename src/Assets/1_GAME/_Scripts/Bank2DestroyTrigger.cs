/*
 * Keeps the debris objects hidden until the player's controller collider enters this trigger. The
 * debris is then activated, and a coroutine spawns ExplosionPrefab at each ExplosionPositions
 * entry, 0.3 seconds apart. Disabling the trigger hides the debris again.
 */
using UnityEngine;
using System.Collections;

public class Bank2DestroyTrigger : MonoBehaviour
{
    public GameObject[] DestroyedObjects;
    public Transform[] ExplosionPositions;
    public GameObject ExplosionPrefab;
	
	private void Start()
	{
		foreach(GameObject go in DestroyedObjects)
		{
			go.SetActive(false);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other == TP_Controller.Instance.collider)
		{
			foreach(GameObject go in DestroyedObjects)
			{
				go.SetActive(true);
			}
			StartCoroutine(StartExplosions());	
		}
	}
	
	private void OnDisable()
	{
		foreach(GameObject go in DestroyedObjects)
		{
			go.SetActive(false);
		}
	}
	
	private IEnumerator StartExplosions()
	{
		foreach(Transform pos in ExplosionPositions)
        {
            Instantiate(ExplosionPrefab, pos.position, pos.rotation);
            yield return new WaitForSeconds(0.3f);
        }
	}
}

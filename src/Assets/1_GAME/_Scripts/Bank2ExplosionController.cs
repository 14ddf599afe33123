/*
 * Sets off timed explosion groups as a singleton when StartExplosions runs as a coroutine. For
 * each group in order, it waits that group's Delay and then spawns ExplosionPrefab at each
 * position, with a random 0 to 0.5 second gap before each one. Other scripts stop it with
 * StopAllCoroutines.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bank2ExplosionGroup
{
	public Transform[] ExplosionPos;
	public float Delay = 5;
}

public class Bank2ExplosionController : MonoBehaviour
{
	public static Bank2ExplosionController Instance;
	public Bank2ExplosionGroup[] ExplosionGroup;
	public GameObject ExplosionPrefab;
	
	private void Awake()
	{
		Instance = this;
	}

	public IEnumerator StartExplosions()
	{
		for(int i = 0; i < ExplosionGroup.Length; i ++)
		{
			yield return new WaitForSeconds(ExplosionGroup[i].Delay);
			for(int j = 0; j < ExplosionGroup[i].ExplosionPos.Length; j ++)
			{
				yield return new WaitForSeconds(Random.value * 0.5f);
				Instantiate(ExplosionPrefab, ExplosionGroup[i].ExplosionPos[j].position, ExplosionGroup[i].ExplosionPos[j].rotation);
			}
		}
	}
}

/*
 * Cycles lasers off and on, with one coroutine for each LaserToDisable entry. Each coroutine first
 * waits DisabledTime × (index + 1), then alternates off and on periods of DisabledTime while this
 * component is enabled. For example, entry 1 with DisabledTime 2 first switches off at 4 seconds,
 * on at 6 and off at 8. Each re-enable nudges the player forward 0.1 units.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LaserToDisable
{
	public GameObject Laser;
	public float DisabledTime;
	
	public void DisableLaser()
	{
		Laser.SetActive(false);
	}
	
	public void EnableLaser()
	{
		Laser.SetActive(true);
		// prevent stucking -->
		TP_Controller.controller.Move(TP_Controller.Instance.transform.forward * 0.1f);
	}
}

public class Bank2LaserDisabler : MonoBehaviour
{
	public static Bank2LaserDisabler Instance;
	
	public LaserToDisable[] Lasers;
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		for(int i = 0; i<Lasers.Length; i++)
		{
			StartCoroutine(Disable(Lasers[i], Lasers[i].DisabledTime * (i+1)));
		}
	}
	
	private IEnumerator Disable(LaserToDisable laser, float delay)
	{
		yield return new WaitForSeconds(delay);
		while(enabled)
		{
			laser.DisableLaser();
			yield return new WaitForSeconds(laser.DisabledTime);
			laser.EnableLaser();
			yield return new WaitForSeconds(laser.DisabledTime);
		}
	}
}

/*
 * Drives the rolling wheel. Activate, which the barrel's Kill calls, frees the rigidbody and keeps
 * its x velocity at least 10. While active, the wheel costs the player 500 health on contact.
 * OnFinished then stops the wheel, advances the objective and stores a PlayerPrefs key. If that
 * key is present on load, the wheel is swapped for FinishedWheel and the gates are removed.
 */
using UnityEngine;
using System.Collections;

public class Street2Roll : MonoBehaviour {

	public static Street2Roll Instance;
	public GameObject FinishedWheel;
	
	bool activated;
	bool finished;
	bool hitGate;
	public bool Finished{
		set{finished = value;}
	}
	public bool HitGate{
		get{return hitGate;}
		set{hitGate = value;}
	}
	
	void Awake(){
		Instance = this;
	}
	
	void Start () {
		
		FinishedWheel.SetActiveRecursively(false);
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			activated = false;	
			finished = false;
			hitGate = false;
			
			if(PlayerPrefs.HasKey("Street2Wheel finished"))
			{
				PlayerPrefs.DeleteKey("Street2Wheel finished");
	         	PlayerPrefs.Save();
			}
		}
		// This relies on Street2GateTrigger.Instance, which is set in that class's Awake; Awake
		// runs before any Start.
		if(PlayerPrefs.HasKey("Street2Wheel finished"))
		{
			finished = true;
			activated = false;
			Street2GateTrigger.Instance.DestroyGates();
			gameObject.SetActiveRecursively(false);
			FinishedWheel.SetActiveRecursively(true);
		}
			
	}
	
	void OnCollisionEnter(Collision hit){
		if(activated)
		{
			if(hit.collider == TP_Controller.Instance.collider)
			{
				PlayerHealth.Instance.AdjustCurrentHealth(-500);
				Street2GateTrigger.Instance.DestroyGates();
			}
		}
	}
	
	public void Activate(){
		StartCoroutine(StartRoll());
	}
	
	IEnumerator StartRoll(){
		activated = true;
		
		yield return null;
		
		rigidbody.isKinematic = false;
		if(audio)
		{
			audio.loop = true;
			audio.Play();
		}
		while (!finished)
		{
			// The check only raises speed. An x velocity of 12 is kept, while 4 is replaced by
			// (10,0,0), which also clears y and z.
			if(rigidbody.velocity.x < 10)
				rigidbody.velocity = new Vector3(10,0,0);
			yield return new WaitForSeconds(0.5f);
		}
		if(audio)
		{
			audio.loop = false;
		}
	}
	
	public void OnFinished(){
		
		// This guard makes the objective advance once, and only after Activate has run.
		if(!finished && activated)
		{
			LevelManager.Instance.SetNextObjective();
			finished = true;
			activated = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.isKinematic = true;
			PlayerPrefs.SetInt("Street2Wheel finished", 1);
		}
	}
}

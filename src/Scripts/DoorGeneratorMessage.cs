/*
 * Opens a door once: it moves the door to DoorTargetPos with iTween, swaps the generator for a
 * replacement model kept at ObjectPool, and records the opening in PlayerPrefs under the object's
 * save index. On load, a saved 0 replays the opening in 0.1 seconds through OpenOnLoad.
 */
using UnityEngine;

public class DoorGeneratorMessage : MonoBehaviour {
	
	public GameObject DoorTransform;
	public Transform DoorTargetPos;
	public AudioClip DoorOpenSound;
	public Transform GeneratorTransform;	
	public Transform ReplacementTransform;	
	public Transform ObjectPool;
	
	public bool isObjective;
	
	private Turret turretScript;
	private bool triggered;
	public float Timer=2f;
	private void Awake() {
		PlayerManager.Instance.SaveableEntityList.Add(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		// The replacement waits at the pool position until an opening moves it onto the generator.
		ReplacementTransform.position=ObjectPool.position;
		triggered=false;
		
		if(PlayerPrefs.HasKey("object"+PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())) 
		{
			if(PlayerPrefs.GetInt("object"+PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())==0) {
				OpenOnLoad();
			}
		}
	}
	
	private void OpenDoor() {
		
		// triggered makes every call after the first do nothing.
		if(!triggered) {
			
			if(isObjective) {
				LevelManager.Instance.SetNextObjective();
			}
			
			triggered=true;
			iTween.MoveTo(DoorTransform, DoorTargetPos.position, Timer);
            if(audio) {
				audio.clip=DoorOpenSound;
				audio.Play();
			}
			
			ReplacementTransform.position=GeneratorTransform.position;
			ReplacementTransform.rotation=GeneratorTransform.rotation;
			// The generator takes the replacement's old place at the pool.
			GeneratorTransform.position=ObjectPool.position;
						
			PlayerPrefs.SetInt("object"+PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
			PlayerPrefs.Save();
		}
	}
	
		private void OpenOnLoad() {
		
			// Skips the objective step and the save, since the saved flag is already 0.
			triggered=true;
			iTween.MoveTo(DoorTransform, DoorTargetPos.position, .1f);
            if(audio) {
				audio.clip=DoorOpenSound;
				audio.Play();
			}
			
			ReplacementTransform.position=GeneratorTransform.position;
			ReplacementTransform.rotation=GeneratorTransform.rotation;
			GeneratorTransform.position=ObjectPool.position;
	}
}

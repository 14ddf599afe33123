/*
 * Plays a one-time camera fly-through when the player walks into this trigger during normal play.
 * Cutscene freezes the player and hides the HUD, waits for the spawn-plane fade, switches to Cam1
 * for its two iTween events, then fades a plane to opaque before restoring control. A PlayerPrefs
 * key records that it played. Start deletes that key when no checkpoint is active (ID -1), so a
 * fresh start replays the cutscene and a checkpoint reload does not.
 */
using UnityEngine;
using System.Collections;

public class Street1PipelineStartCutscene : MonoBehaviour {

	public static Street1PipelineStartCutscene Instance;
	public Camera Cam1;
	public Transform CutsceneFadePlane;
	public float MoveDelay = 1.0f;
	public float RotateDelay = 0.5f;
	public float TweenTime = 4.0f;
	
	bool isTriggered;
	public bool IsTriggered{
		get{return isTriggered;}
		set{isTriggered = value;}
	}
	
	void Awake(){
		Instance = this;
	}
	
	void Start () {
		
		isTriggered = false;
		Cam1.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			PlayerPrefs.DeleteKey("Pipeline Start isTriggered");
		    PlayerPrefs.Save();
		}
		if(PlayerPrefs.HasKey("Pipeline Start isTriggered"))
		{
			isTriggered = true;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		// Cutscene moves the state away from Play as its first step, so entering again while it
		// runs does nothing.
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			return;
		}
		
		if(!isTriggered && other.tag == "Player")
			StartCoroutine(Cutscene());
	}
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		while (PlayerHealth.Instance.SpawnPlaneRunning)
			yield return null;
		
		Cam1.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		yield return new WaitForSeconds(MoveDelay);
		iTweenEvent.GetEvent(Cam1.gameObject, "Camera1move").Play();
		
		yield return new WaitForSeconds(RotateDelay);
		iTweenEvent.GetEvent(Cam1.gameObject, "Camera1rotate").Play();
		
		yield return new WaitForSeconds(TweenTime);
		
		StartCoroutine(FadeCutscene());
		// FadeCutscene lowered alpha before its first yield, which happens inside StartCoroutine;
		// this loop waits for alpha to climb back to 1.
		yield return null;
		while (CutsceneFadePlane.renderer.material.color.a < 1)
			yield return null;
		
		TP_Camera.Instance.camera.enabled = true;
		Cam1.enabled = false;
		isTriggered = true;
		// Start reads this key back on a checkpoint reload.
		PlayerPrefs.SetInt("Pipeline Start isTriggered", 1);
	    PlayerPrefs.Save();
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
		
	}
	
	IEnumerator FadeCutscene(){
		
		CutsceneFadePlane.renderer.enabled = true;
			
		// From an opaque plane, alpha drops to 0 and then climbs 0.05 per frame, so it takes about
		// 20 frames to reach full opacity.
		CutsceneFadePlane.renderer.material.color -= new Color(0,0,0,1);
		while (CutsceneFadePlane.renderer.material.color.a < 1){
			CutsceneFadePlane.renderer.material.color += new Color(0,0,0,0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		CutsceneFadePlane.renderer.enabled = false;
		CutsceneFadePlane.renderer.material.color -= new Color(0,0,0,1);
	}
}

/*
 * Runs the call-elevator objective. The player stands in the trigger and looks at Target within 12
 * units to get the action button; pressing it starts an ArrivalTimer countdown shown on the
 * progress bar. Leaving the trigger, respawning or dying during the countdown calls StopPhone,
 * which resets the timer and steps the objective back by one. When the countdown runs out,
 * TaxiCutscene hides the enemies, moves the player to PlayerStartPos, drives the taxi in, makes
 * the player run to it, fades out and shows the level stats.
 */
using UnityEngine;
using System.Collections;

public class Street2Phone : MonoBehaviour {

	public Transform Target;
	public GameObject objectiveRing;
	public Transform PlayerStartPos;
	public GameObject Taxi;
	public ParticleEmitter[] TaxiParticles;
	public Camera CutsceneCamera;
	public Transform FadeEffectPlane;
	public string fonsText;
	public string CallElevatorText = "Call elevator";
	public string WaitElevatorText = "Wait for elevator to arrive";
	public float ArrivalTimer = 60.0f;
	
	bool triggered;
	bool arrived;
	bool cutsceneActivated;
	float Timer;
	Material startMaterial;
	bool inTrigger;
	Transform player;
	

	void Start () {
		
		triggered = false;
		GUI_ProgresBar.Instance.HideGUI();
		objectiveRing.SetActive(false);
		startMaterial = Target.renderer.material;
        CutsceneCamera.enabled = false;
		foreach (ParticleEmitter item in TaxiParticles)
		{
			item.emit = false;
		}
		Taxi.SetActive(false);
		
		player = GameObject.FindWithTag("Player").transform;
	}
	
	void Update () {
		
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			return;
		}
		
		if(triggered && !arrived)
		{
			if(PlayerHealth.Instance.curHealth <= 0)
			{
				StopPhone();
			}
			
			Timer -= Time.deltaTime;
			// The slider shows the remaining fraction: with ArrivalTimer 60, after 15 seconds
			// Timer is 45 and the bar reads 0.75.
			GUI_ProgresBar.Instance.progress.sliderValue = Timer/ArrivalTimer;
			if(Timer < 0)
			{
				GUI_ProgresBar.Instance.HideGUI();
				arrived = true;
				if(!cutsceneActivated)
				{
					cutsceneActivated = true;
					StartCoroutine(TaxiCutscene());
				}
			}
			
			// A respawn counts as leaving the trigger, so the countdown is cancelled just below.
			if(PlayerManager.state == PlayerManager.PlayerState.Respawn)
			{
				inTrigger = false;
			}
			
			if(!inTrigger)
			{
				StopPhone();
			}
		}
	}
	
	void OnDisable(){
		EventManager.onActionButton -= OnActionButton;
	}
	
	void OnTriggerEnter(Collider other) {
		
		if(other == player.collider)
		{
			inTrigger = true;
			// The handler is added on entry; exit, a press and OnDisable remove it again.
			EventManager.onActionButton += OnActionButton;
		}
		
	}
	
	void OnTriggerStay(){
		
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{return;}
		
		if(inTrigger)
		{
			if(!triggered)
			{
				RaycastHit hit;
				// The button is enabled only while the main camera's forward ray hits Target
				// within 12 units; a ray that hits nothing leaves the button as it was.
				if (Physics.Raycast (Camera.main.transform.position, Camera.main.transform.forward, out hit, 12))
				{
					if(hit.collider == Target.collider)
					{
						ActionButton.Instance.EnableButton();
					}
					else
					{
						ActionButton.Instance.DisableButton();
					}
				}
			}
			else
			{
				ActionButton.Instance.DisableButton();			
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		
		if(other == player.collider)
		{
			ActionButton.Instance.DisableButton();
			EventManager.onActionButton -= OnActionButton;
			inTrigger = false;
		}
		
	}
	
	void OnActionButton()
	{
		Timer = ArrivalTimer;
		triggered = true;
		ActionButton.Instance.DisableButton();
		LevelManager.Instance.SetNextObjective();
		// Unsubscribing here keeps a second press from restarting the countdown; StopPhone
		// subscribes again if the player is still inside.
		EventManager.onActionButton -= OnActionButton;
		StartPhone();
	}
	
	void StopPhone(){
		Timer = ArrivalTimer;
		triggered = false;
		ActionButton.Instance.DisableButton();
		objectiveRing.SetActive(false);
		if(inTrigger)
			EventManager.onActionButton += OnActionButton;
		// Returns to the objective before the one that OnActionButton advanced to.
		LevelManager.Instance.SetObjective(PlayerManager.Instance.activeObjective.ID-1);
		GUI_ProgresBar.Instance.HideGUI();
	}
	
	void StartPhone(){
		GUI_ProgresBar.Instance.ShowGUI(fonsText);
		objectiveRing.SetActive(true);
		
		player.Translate(Vector3.forward*0.01f);
	}
	
	IEnumerator TaxiCutscene(){
		
		GUI_Ingame.Instance.HideGUI();
		objectiveRing.SetActive(false);
		foreach (AI_Controller item in LevelManager.Instance.actualActiveEnemies)
		{
			item.CancelRespawnAfterDelay();
			item.gameObject.SetActive(false);
		}
		
		yield return null;
		
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		Target.renderer.material = startMaterial;
		
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		while (PlayerHealth.Instance.SpawnPlaneRunning)
			yield return null;
		
		Targeting.Instance.TargetEnemy = null;
		TP_Controller.Instance.transform.position = PlayerStartPos.position;
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		yield return new WaitForSeconds(1);
		Taxi.SetActive(true);
		
		foreach (ParticleEmitter item in TaxiParticles)
		{
			item.emit = true;
		}
		
		iTweenEvent.GetEvent(Taxi, "move").Play();
		
		if(audio)
			audio.Play();
		
		yield return new WaitForSeconds(4);
		
		foreach (ParticleEmitter item in TaxiParticles)
		{
			item.emit = false;
		}
		Targeting.Instance.TargetEnemy = null;
			
		// MovePlayer runs alongside this coroutine, walking the player toward the taxi during the
		// following wait and fade.
		StartCoroutine(MovePlayer());
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(FadeCutscene());
		while (FadeEffectPlane.renderer.material.color.a < 1)
			yield return null;
		
		LevelStats.Instance.ShowStats();
		CutsceneCamera.enabled = false;
		// This also stops MovePlayer if the player has not yet reached the taxi.
		StopAllCoroutines();
	}
	
	IEnumerator MovePlayer(){
	
		// Each frame the player moves 0.15 units toward the taxi. The turn is about the vertical
		// axis only, because the look target uses the player's own height. The loop ends within
		// 0.5 units of the taxi.
		while(Vector3.Distance(TP_Controller.Instance.transform.position, Taxi.transform.position) > 0.5f)
		{
			TP_Controller.controller.Move((Taxi.transform.position - player.position).normalized *0.15f);
			player.rotation = Quaternion.Slerp(player.rotation, Quaternion.LookRotation((new Vector3(Taxi.transform.position.x,player.position.y,Taxi.transform.position.z))-player.position), 8*Time.deltaTime);
			Targeting.Instance.targetEnemy = Taxi.transform;
			
			TP_Animator.Instance.MeshTransform.animation["runForward"].speed = 2;
			TP_Animator.Instance.MeshTransform.animation.CrossFade("runForward");
            yield return null;
		}
	}
	
	IEnumerator FadeCutscene(){
		FadeEffectPlane.renderer.enabled = true;
		
		while (FadeEffectPlane.renderer.material.color.a < 1){
			// Alpha rises 0.03 per frame, so from 0 it takes about 34 frames to reach 1.
			FadeEffectPlane.renderer.material.color += new Color(0,0,0,0.03f);
			yield return new WaitForEndOfFrame();
		}
		
		FadeEffectPlane.renderer.enabled = false;
	}
}

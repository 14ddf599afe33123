/*
 * Lets the player call an elevator by looking at the Target collider from inside this trigger and
 * pressing the action button, then counts down ArrivalTimer seconds on a progress bar before
 * opening both elevator doors. Progress survives reloads through the PlayerPrefs keys "Elevator
 * triggered" and "Elevator arrived". Start clears those keys when no checkpoint is active and
 * otherwise replays the door and handle moves they record. The action-button handler is subscribed
 * on trigger entry, removed on exit, press or disable, and re-added by StopElevator if the player
 * is still inside.
 */
using UnityEngine;
using System.Collections;

public class ElevatorActivator : MonoBehaviour 
{
	public Transform					Target;
	public GameObject					Door1, Door2;
	public Transform					Door1Target, Door2Target;
	public Transform					PrisonDoor;
	public Transform					PrisonDoorTarget;
	public GameObject 					Handle;
	public string 						CallElevatorText = "Call elevator";
	public string						WaitElevatorText = "Wait for elevator to arrive";
	public float 						ArrivalTimer = 60;
	public float						DoorTimer = 6;
	public Camera 						CustsceneCamera;
	public GameObject 					SectorTrigger;
	public string						fonsText;
	
	private bool 						triggered = false;
	private bool 						arrived = false;
	private float 						Timer = 0f;
	/// <summary>
	/// Built once in Start and reused by Start and StartElevator so the handle always turns to the
	/// same local x angle of 45 at speed 20.
	/// </summary>
	private Hashtable 					rotateHashtable;
	private Quaternion 					originalHandleRotation;
	private bool 						inTrigger;
	private Transform					player;
	
	private void Start()
	{
		triggered = false;
		GUI_ProgresBar.Instance.HideGUI();
		SectorTrigger.collider.enabled = false;
		CustsceneCamera.enabled = false;
		
		rotateHashtable = new Hashtable();
		rotateHashtable.Add("x", 45f);
		rotateHashtable.Add("islocal", true);
		rotateHashtable.Add("speed", 20f);
		
		// Kept so StopElevator can snap the handle back after a failed wait.
		originalHandleRotation = Handle.transform.rotation;
		player = GameObject.FindWithTag("Player").transform;
		
		//Reset the elevator if there no checkpoints made
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			PlayerPrefs.DeleteKey("Elevator arrived");
			PlayerPrefs.DeleteKey("Elevator triggered");
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("Elevator arrived"))
		{
			triggered = true;
			arrived = true;
			iTween.MoveTo(Door1, Door1Target.position, DoorTimer);
			iTween.MoveTo(Door2, Door2Target.position, DoorTimer);
			iTween.RotateTo(Handle, rotateHashtable);
		}
		
		if(PlayerPrefs.HasKey("Elevator triggered"))
		{
			// The prison door opens again on reload even when the elevator never arrived, because
			// the first press alone saves this key.
			iTween.MoveTo(PrisonDoor.gameObject, PrisonDoorTarget.position, DoorTimer);
		}
	}
	
	private void OnDisable()
	{
		EventManager.onActionButton		-= OnActionButton;
	}
	
	//Elevator trigger
	private void Update()
	{		
		if(triggered && !arrived)
		{
			//Stop the progress is player is dead
			if(PlayerHealth.Instance.curHealth <= 0)
			{
				// There is no return after stopping, so the rest of this frame's block still runs
				// with triggered already false.
				StopElevator();
			}
			
			// Returning before the decrement pauses the countdown during cutscenes or menus, not
			// just its display.
			if(PlayerManager.state != PlayerManager.PlayerState.Play)
				return;
			
			Timer -= Time.deltaTime;
			
			// The slider runs from 1 down to 0; with ArrivalTimer 60, after 15 seconds of play
			// Timer is 45 and the slider shows 0.75.
			GUI_ProgresBar.Instance.progress.sliderValue = Timer / ArrivalTimer;
			
			if(Timer < 0)
			{
				LevelManager.Instance.SetNextObjective();
				GUI_ProgresBar.Instance.HideGUI();
				arrived = true;
				// Saved without PlayerPrefs.Save, so it reaches disk only when something else
				// saves.
				PlayerPrefs.SetInt("Elevator arrived", 1);
				iTween.MoveTo(Door1, Door1Target.position, DoorTimer);
				iTween.MoveTo(Door2, Door2Target.position, DoorTimer);
				
				if(audio)
					audio.Play();
			}
		}
	}
	
	#region Elevator triggers
	//Check collision trigger
	private void OnTriggerEnter(Collider other)
	{
		if(other == player.collider)
		{
			inTrigger = true;
			EventManager.onActionButton += OnActionButton;
		}
	}
	
	private void OnTriggerStay()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if(inTrigger)
		{
			if(!triggered)
			{
				RaycastHit hit;
				// The look ray only reaches 12 units, and when it hits nothing the button keeps
				// whatever state it had last.
				if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 12))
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
	//get out of trigger
	private void OnTriggerExit(Collider other)
	{
		if(other == player.collider)
		{
			ActionButton.Instance.DisableButton();	
			EventManager.onActionButton -= OnActionButton;
			inTrigger = false;
		}
	}
	
	private void OnActionButton()
	{
		// The timer is reset on every press, so a retry after StopElevator starts again from the
		// full ArrivalTimer.
		Timer = ArrivalTimer;
		triggered = true;
		// Unsubscribing here stops further presses from restarting the countdown while it runs.
		EventManager.onActionButton -= OnActionButton;
		ActionButton.Instance.DisableButton();
		
		// Only the first press of a save plays the door cutscene; later presses go straight to
		// StartElevator.
		if(!PlayerPrefs.HasKey("Elevator triggered"))
		{
			StartCoroutine(ElevatorCutscene());
		}
		else
		{
			StartElevator();
		}
	}
	#endregion
	
	//player died, stop the elevator progress
	private void StopElevator()
	{
		Timer = ArrivalTimer;
		triggered = false;
		// Re-subscribing only while the player is inside mirrors OnTriggerEnter, which is
		// otherwise the only place that subscribes.
		if(inTrigger)
			EventManager.onActionButton += OnActionButton;
		
		PlayerManager.Instance.activeObjective.ObjectiveText = CallElevatorText;
		GUI_ProgresBar.Instance.HideGUI();
		SectorTrigger.collider.enabled = false;
		PlayerManager.Instance.activeObjective.PlayFailAudio();
		Handle.transform.rotation = originalHandleRotation;
	}
	
	#region Cutscene
	//Cutscene
	private IEnumerator ElevatorCutscene()
	{
		iTween.MoveTo(PrisonDoor.gameObject, PrisonDoorTarget.position, DoorTimer);
		PlayerPrefs.SetInt("Elevator triggered", 1);
		// The one-frame wait lets the prison-door tween begin before the elevator UI and handle
		// move start.
		yield return null;
		StartElevator();
	}
	#endregion
	
	private void StartElevator()
	{
		SectorTrigger.collider.enabled = true;
		
		PlayerManager.Instance.activeObjective.ObjectiveText = WaitElevatorText;
		GUI_ProgresBar.Instance.ShowGUI(fonsText);
		iTween.RotateTo(Handle, rotateHashtable);
		player.Translate(Vector3.forward * 0.01f);
	}
}

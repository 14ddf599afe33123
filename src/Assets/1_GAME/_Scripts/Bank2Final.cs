/*
 * Runs the bank's final console in stages tracked by triggered, arrived and explosionsStarted. The
 * first action press starts a ConnectingTimer countdown on the progress bar and swaps the active
 * objective's texts. When the countdown runs out, arrived is set, "Transaction done" is saved as 1
 * and the objective advances. A second press starts Bank2DestructionCutscene, activates the
 * destroy triggers and enables the endgame trigger. Dying during the countdown restores the
 * objective texts, and dying after the explosions have started resets the destruction so the
 * second stage can be replayed.
 */
using UnityEngine;

public class Bank2Final : MonoBehaviour
{
	public string WaitConnectionText = "$%$#%#$Q$%";
	public Transform Target;
	public Bank2DestroyTrigger[] DestroyTriggers;
	public Bank2EndgameTrigger EndgameTrigger;
	/// <summary>
	/// Countdown length in seconds; the bar shows Timer/ConnectingTimer, so with 60 of 120 seconds
	/// left it reads 0.5.
	/// </summary>
	public float ConnectingTimer = 120;
	public string fonsText;
	public string WaitConnectionDescription;
	public Objective StartDestructionObjective;
	private bool triggered;
	private bool arrived;
	private bool explosionsStarted;
	private float Timer;
	
	// settings
	private string startObjectiveText;
	private string startObjectiveDescription;
	private Transform player;
	
	private void Start()
	{
		triggered = false;
		Bank2DestructionCutscene.Instance.StartDestructionScreen.renderer.enabled = false;
		Bank2DestructionCutscene.Instance.RunningDestructionScreen.renderer.enabled = false;
		
		// A fresh start with no active checkpoint (ID -1) clears any saved transaction, so the
		// countdown has to be done again.
		if(PlayerManager.Instance.activeCheckpointID == -1 && PlayerPrefs.HasKey("Transaction done"))
		{
			PlayerPrefs.SetInt("Transaction done", 0);
			PlayerPrefs.DeleteKey("Transaction done");
			PlayerPrefs.Save();
		}
		// A saved transaction skips straight to the second stage: both flags are set, the
		// start-destruction screen is shown and the objective is forced to
		// StartDestructionObjective.
		if(PlayerPrefs.HasKey("Transaction done") && PlayerPrefs.GetInt("Transaction done") == 1)
		{
			triggered = true;
			arrived = true;
			Bank2DestructionCutscene.Instance.ComputerScreen.renderer.enabled = false;
			Bank2DestructionCutscene.Instance.StartDestructionScreen.renderer.enabled = true;
			
			if(PlayerManager.Instance.activeObjective.ID != StartDestructionObjective.ID)
				LevelManager.Instance.SetObjective(StartDestructionObjective.ID);
		}
		
		EndgameTrigger.collider.enabled = false;
		foreach(Bank2DestroyTrigger trigger in DestroyTriggers)
		{
			trigger.gameObject.SetActive(false);
		}

		GUI_ProgresBar.Instance.HideGUI();
		player = GameObject.FindWithTag("Player").transform;
	}
	
	private void Update()
	{
		// Death is checked before the Play-state return, so these resets run whatever the player
		// state is.
		if(PlayerHealth.Instance.curHealth <= 0)
		{
			// Death during the countdown drops back to the first stage and restores the objective
			// texts that OnActionButton saved.
			if(triggered && !arrived)
			{
				triggered = false;
				arrived = false;
				GUI_ProgresBar.Instance.HideGUI();
				PlayerManager.Instance.activeObjective.PlayFailAudio();
				PlayerManager.Instance.activeObjective.ObjectiveText = startObjectiveText;
				PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = startObjectiveDescription;
				InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
			}
			if(triggered && arrived && explosionsStarted)
			{
				// The reset waits until the spawn fade plane is above 0.85 alpha and still
				// running, so it happens behind the fade. Clearing explosionsStarted makes this
				// branch run once and allows the second-stage press again.
				if(PlayerHealth.Instance.SpawnEffectPlane.renderer.material.color.a > 0.85f && PlayerHealth.Instance.SpawnPlaneRunning)
				{
					Bank2ExplosionController.Instance.StopAllCoroutines();
					explosionsStarted = false;
					Bank2DestructionCutscene.Instance.EnableSectors();
					Bank2DestructionCutscene.Instance.RunningDestructionScreen.renderer.enabled = false;
					Bank2DestructionCutscene.Instance.StartDestructionScreen.renderer.enabled = true;
					foreach(Bank2DestroyTrigger trigger in DestroyTriggers)
					{
						trigger.gameObject.SetActive(false);
					}
					if(PlayerManager.Instance.activeObjective.ID != StartDestructionObjective.ID)
					LevelManager.Instance.SetObjective(StartDestructionObjective.ID);
				}
			}
		}
		// The countdown pauses whenever the state isn't Play, such as during cutscenes.
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if(triggered && !arrived)
		{
			Timer -= Time.deltaTime;
			GUI_ProgresBar.Instance.progress.sliderValue = Timer/ConnectingTimer;
			// Once Timer drops below zero, the transaction is saved so that a checkpoint reload
			// restores the second stage in Start.
			if(Timer < 0)
			{
				GUI_ProgresBar.Instance.HideGUI();
				arrived = true;
				PlayerPrefs.SetInt("Transaction done", 1);
				PlayerPrefs.Save();
				Bank2DestructionCutscene.Instance.StartDestructionScreen.renderer.enabled = true;
				LevelManager.Instance.SetNextObjective();
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other == player.collider)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}
	
	private void OnTriggerStay()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		// The button is offered in stage one (not yet triggered) and in stage two (arrived,
		// explosions not started), and stays off during the countdown and after the explosions.
		// The 12-unit ray limit means the player must be near Target.
		if(!triggered || (triggered && arrived && !explosionsStarted))
		{
			RaycastHit hit;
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
			else
				ActionButton.Instance.DisableButton();
		}
		else if(triggered || (triggered && arrived && explosionsStarted))
		{
			ActionButton.Instance.DisableButton();
		}
		else
		{
			ActionButton.Instance.DisableButton();
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(other == player.collider)
		{
			ActionButton.Instance.DisableButton();
			EventManager.onActionButton -= OnActionButton;
		}
	}
	
	private void OnActionButton()
	{
		// Timer is reset on every press, including the second-stage press, where it is no longer
		// read.
		Timer = ConnectingTimer;
		ActionButton.Instance.DisableButton();
		// The two ifs never both run on one press, because the first sets triggered but leaves
		// arrived false.
		if(!triggered && !arrived)
		{
			startObjectiveText = PlayerManager.Instance.activeObjective.ObjectiveText;
			startObjectiveDescription = PlayerManager.Instance.activeObjective.ObjectiveDescriptionText;
			PlayerManager.Instance.activeObjective.ObjectiveText = WaitConnectionText;
			PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = WaitConnectionDescription;
			InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
			GUI_ProgresBar.Instance.ShowGUI(fonsText);
			triggered = true;
		}
		// Unsubscribing here stops further presses from restarting the cutscene until the player
		// enters the trigger again.
		if(triggered && arrived && !explosionsStarted)
		{
			explosionsStarted = true;
			Bank2DestructionCutscene.Instance.StartCoroutine(Bank2DestructionCutscene.Instance.StartCutscene());
			foreach(Bank2DestroyTrigger trigger in DestroyTriggers)
			{
				trigger.gameObject.SetActive(true);
			}
			EndgameTrigger.collider.enabled = true;
			EventManager.onActionButton -= OnActionButton;
			LevelManager.Instance.SetNextObjective();
		}
	}
}

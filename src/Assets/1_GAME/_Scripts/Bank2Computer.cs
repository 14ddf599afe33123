/*
 * Runs a hackable computer terminal for a mission step. While its Objective is active and the
 * player stands in its trigger looking at ComputerTransform, the action button is shown. Pressing
 * it advances the objective, adds one to Bank2VaultDoor's computer count and records the hack in
 * PlayerPrefs. The PlayerPrefs key is "object" plus this object's index in PlayerManager's
 * saveable list, so Awake must register the object before Start reads the key. A stored 0 on load
 * marks the computer as already hacked and counts it on the door again.
 */
using UnityEngine;

public class Bank2Computer : MonoBehaviour
{
	public Transform ComputerTransform;
	public Objective Obj;
	private Transform player;
	private bool triggered;
	
	public bool Triggered
	{
		get
		{
			return triggered;
		}
		set
		{
			triggered = value;
		}
	}
	
	private void Awake()
	{
		// Add this object to List of saveable objects for Mission Checkpointing
		PlayerManager.Instance.SaveableEntityList.Add(gameObject);
		
		player = GameObject.FindWithTag("Player").transform;
	}
	
	private void Start()
	{
		triggered = false;
		// The key depends on this object's position in SaveableEntityList, so it stays the same
		// between runs only while the objects register in the same order.
		if(UnityEngine.PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()))
		{
			if(UnityEngine.PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString()) == 0)
			{
				triggered = true;
				Bank2VaultDoor.Instance.AddComputerCount();
			}
		}
	}
	
	private void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(PlayerManager.Instance.activeObjective != Obj)
			return;
		
		// Subscribing here and unsubscribing on exit or after use keeps the handler live only
		// while the player is inside; the !triggered check stops a hacked computer from
		// subscribing again.
		if(other == player.collider && !triggered)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}
	
	private void OnTriggerStay(Collider other)
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if(PlayerManager.Instance.activeObjective != Obj)
			return;
		
		if(other == player.collider)
		{
				RaycastHit hit;
				if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
				{
					// The camera ray has to hit the computer's own collider, not just any point
					// inside the trigger, for the button to show.
					if(hit.collider == ComputerTransform.collider  && !triggered)
					{
						ActionButton.Instance.EnableButton();
					}
					else
					{
						ActionButton.Instance.DisableButton();
					}
				}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(PlayerManager.Instance.activeObjective != Obj)
			return;
		
		if(other == player.collider )
		{
			EventManager.onActionButton -= OnActionButton;
			ActionButton.Instance.DisableButton();
		}
	}
	
	private void OnActionButton()
	{
		LevelManager.Instance.SetNextObjective();
		Bank2VaultDoor.Instance.AddComputerCount();
		triggered = true;
		ActionButton.Instance.DisableButton();
		if(audio)
			audio.Play();
		// Add entry to PlayerPrefs
		UnityEngine.PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
		
		EventManager.onActionButton -= OnActionButton;
	}
}

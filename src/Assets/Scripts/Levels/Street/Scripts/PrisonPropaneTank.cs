/*
 * Makes one propane tank collectable once PrisonCartTrigger is Activated: the player looks at the
 * tank and presses the action button. Collecting raises the trigger's shared ActivePropaneTanks,
 * saves it and the tank's own key, updates the objective text, then deactivates the tank. On
 * Start, a saved key marks the tank as collected and rebuilds the objective text from the
 * trigger's state.
 */
using UnityEngine;

public class PrisonPropaneTank : MonoBehaviour
{
	public Collider PropaneTank;
	public Transform CartTrigger;
	public bool Objective;
	
	private bool triggered;

	private Collider player;
	private PrisonCartTrigger cartScript;
	
	void Start()
	{
		triggered = false;
		
		cartScript = CartTrigger.GetComponent<PrisonCartTrigger>();
		player = GameObject.FindWithTag("Player").collider;
		
		if (PlayerPrefs.HasKey("Tank" + cartScript.PropaneTanks.IndexOf(gameObject).ToString()))
		{
			triggered = true;
			
			if (!cartScript.Triggered && cartScript.Activated)
			{
				// Below the max, the text shows progress such as "2/3"; at or above it, the text
				// switches to the activate-cart text.
				if (cartScript.ActivePropaneTanks < cartScript.MaxPropaneTanks)
				{
					PlayerManager.Instance.activeObjective.ObjectiveText = cartScript.CollectTanksText + " " + cartScript.ActivePropaneTanks.ToString() + "/" + cartScript.MaxPropaneTanks.ToString(); 
					PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = cartScript.CollectTanksDescription + " " + cartScript.ActivePropaneTanks.ToString() + "/" + cartScript.MaxPropaneTanks.ToString();
				}
				else
				{
					PlayerManager.Instance.activeObjective.ObjectiveText = cartScript.ActivateCartText;
					PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = cartScript.ActivateCartDescription;
				}
			}
			InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
		}
	}
	
	void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The tank stays inert until the cart trigger has activated the objective.
		if (!cartScript.Activated)
		{
			return;
		}
		
		if (other == player && !triggered)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (!cartScript.Activated)
		{
			return;
		}
		
	    RaycastHit raycast;
	    if (other == player && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycast))
	    {
		    // The button shows only while the camera ray's first hit is this tank's collider and
		    // the tank is uncollected.
		    if (raycast.collider == PropaneTank && !triggered)
			{
		    	ActionButton.Instance.EnableButton();
		   	}
		    else
			{
				ActionButton.Instance.DisableButton();
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (!cartScript.Activated)
		{
			return;
		}
		
		if (other == player)
		{
			ActionButton.Instance.DisableButton();
			
			if (!triggered)
			{
				EventManager.onActionButton -= OnActionButton;
			}
		}
	}
	
	void OnActionButton()
	{		
		triggered = true;
		
		ActionButton.Instance.DisableButton();
		EventManager.onActionButton -= OnActionButton;

		// This count is shared with PrisonCartTrigger; with the default max of 3, the third
		// collection unlocks the cart.
		cartScript.ActivePropaneTanks++;
		
		PlayerPrefs.SetInt("Active propane tanks", cartScript.ActivePropaneTanks);
		PlayerPrefs.SetInt("Tank" + cartScript.PropaneTanks.IndexOf(gameObject).ToString(), 1);
		
		if (!cartScript.Triggered && cartScript.Activated)
		{
			if (cartScript.ActivePropaneTanks < cartScript.MaxPropaneTanks)
			{
				PlayerManager.Instance.activeObjective.ObjectiveText = cartScript.CollectTanksText + " " + cartScript.ActivePropaneTanks.ToString() + "/" + cartScript.MaxPropaneTanks.ToString(); 
				PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = cartScript.CollectTanksDescription + " " + cartScript.ActivePropaneTanks.ToString() + "/" + cartScript.MaxPropaneTanks.ToString();
			}
			else
			{
				PlayerManager.Instance.activeObjective.ObjectiveText = cartScript.ActivateCartText;
				PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = cartScript.ActivateCartDescription;
			}
			PlayerManager.Instance.activeObjective.PlayAudio();
		}
			
		InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
		
		// Deactivating calls OnDisable, which removes the handler again.
		gameObject.SetActive(false);
	}
}

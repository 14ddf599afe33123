/*
 * Lets the player pull one generator lever. While the player stands in the trigger and looks at
 * the generator, the action button is offered; pressing it rotates the handle and reports the pull
 * to Street2WarehouseGate. The gate calls OnStopTimer to roll the handle back and re-arm the
 * button subscription.
 */
using UnityEngine;

public class Street2WarehouseGateGenerator : MonoBehaviour 
{
	public Transform Handle;
	public Transform GeneratorTransform;

	public GameObject ElectroFence;

	public bool Objective;

	private Transform player;

	private bool triggered, inTrigger;

	void Awake()
	{
		player = GameObject.FindWithTag("Player").transform;
	}

	void Start()
	{
		triggered = false;
	}

	void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other == player.collider)
		{
			if(!triggered)
			{
				// A generator that has already been pulled does not subscribe, so a second press
				// cannot count twice.
				EventManager.onActionButton += OnActionButton;
			}

			inTrigger = true;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;

		if(other == player.collider)
		{
			RaycastHit hit;

			// Aims along the main camera's forward ray; when the ray hits nothing, the button
			// keeps its previous state.
			if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
			{
				if(hit.collider == GeneratorTransform.collider)
				{
					if(!triggered)
					{
						ActionButton.Instance.EnableButton();
					}

					else
					{
						ActionButton.Instance.DisableButton();
					}
				}

				else
				{
					ActionButton.Instance.DisableButton();
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other == player.collider)
		{
			EventManager.onActionButton -= OnActionButton;

			inTrigger = false;

			ActionButton.Instance.DisableButton();
		}
	}

	void OnActionButton()
	{
		if(Objective)
		{
			LevelManager.Instance.SetNextObjective();
		}

		Debug.Log(transform.name + " OnActionButton; t: " + Time.time);

		triggered = true;

		ActionButton.Instance.DisableButton();

		Street2WarehouseGate.Instance.StartOpenTimer();

		// Play animation
		iTweenEvent.GetEvent(Handle.gameObject, "rotate").Play();

		EventManager.onActionButton -= OnActionButton;
	}

	public void OnStopTimer()
	{
		// Play animation
		iTweenEvent.GetEvent(Handle.gameObject, "reset").Play();

		triggered = false;

		// Unsubscribe action buttom
		EventManager.onActionButton -= OnActionButton;

		if(inTrigger)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}
}

/*
 * Runs the prison cart objective and saves its progress in the PlayerPrefs keys "Cart activated",
 * "Cart triggered", "Active propane tanks" and "Tank" plus an index, wiping them in Awake when
 * activeCheckpointID is -1. The player's first entry into the trigger activates the objective and
 * plays TankCutscene, which opens the gas doors and sets the collect objective. PrisonPropaneTank
 * then raises ActivePropaneTanks as tanks are collected. Once the count reaches MaxPropaneTanks,
 * looking at the cart enables the action button, and pressing it plays CartCutscene, which starts
 * PrisonCartMotor.StartCart on the cart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrisonCartTrigger : MonoBehaviour
{
	/// <summary>
	/// The count is compared with &gt;=, so any count at or above this unlocks the cart.
	/// </summary>
	public int MaxPropaneTanks = 3;
	
	public Transform Cart;
	public GameObject InactiveTanks;
	public GameObject ActiveTanks;

	public string CollectTanksText;
	public string CollectTanksDescription;
	public string ActivateCartText;
	public string ActivateCartDescription;

	public List<GameObject> PropaneTanks;
	public GameObject[] TankDoors;
	public Material DefaultTankMaterial;
	public Material ObjectiveTankMaterial;
	
	public Camera CutsceneCamera1;
	public Camera CutsceneCamera2;
	public Camera TankCutsceneCamera;
	public Transform TankCutsceneFadePlane;
	public Transform CartCutsceneFadePlane;
	
	/// <summary>
	/// Number of tanks collected so far. PrisonPropaneTank raises it through ActivePropaneTanks.
	/// </summary>
	private int activePopaneTanks;
	public int ActivePropaneTanks
	{
		get { return activePopaneTanks; }
		set { activePopaneTanks = value; }
	}
	/// <summary>
	/// triggered is set once the cart has been started; activated is set once tank collection has
	/// begun. Both are restored from PlayerPrefs in Start.
	/// </summary>
	private bool triggered;
	public bool Triggered
	{
		get { return triggered; }
		set { triggered = value; }
	}
	private bool activated;
	public bool Activated
	{
		get { return activated; }
		set { activated = value; }
	}
	
	private Collider player;
	private PrisonCartMotor cartScript;
	
	void Awake()
	{
		// Runs in Awake so the keys are gone before any Start reads them.
		if (PlayerManager.Instance.activeCheckpointID == -1)
		{
			ClearSaveData();
		}
	}
	
	void Start()
	{
		CutsceneCamera1.enabled = false;
		CutsceneCamera2.enabled = false;
		TankCutsceneCamera.enabled = false;
		TankCutsceneFadePlane.renderer.enabled = false;
		CartCutsceneFadePlane.renderer.enabled = false;
		
		triggered = false;
		InactiveTanks.SetActive(false);
		ActiveTanks.SetActive(false);
		activePopaneTanks = 0;

		cartScript = Cart.GetComponent<PrisonCartMotor>();
		player = GameObject.FindWithTag("Player").collider;

		foreach (GameObject tank in PropaneTanks)
		{
			if (PlayerPrefs.HasKey("Cart activated"))
			{
				// The key uses the tank's position in PropaneTanks, the same index
				// PrisonPropaneTank builds its key from; for example, the third tank uses "Tank2".
				// A saved key means that tank was already collected.
				if (PlayerPrefs.HasKey("Tank" + PropaneTanks.IndexOf(tank).ToString()))
				{
					tank.SetActive(false);
				}
				else
				{
					// Uncollected tanks get the objective material again, matching what
					// OnTriggerEnter applies on first activation.
					tank.transform.GetChild(0).renderer.material = ObjectiveTankMaterial;
					tank.SetActive(true);
				}
				
				foreach (GameObject tankDoor in TankDoors)
				{
					iTweenEvent.GetEvent(tankDoor, "openGasDoor").Play();
				}
			}
			else
			{
				tank.transform.GetChild(0).renderer.material = DefaultTankMaterial;
			}
		}
		
		if (PlayerPrefs.HasKey("Cart activated"))
		{
			activated = true;
			activePopaneTanks = PlayerPrefs.GetInt("Active propane tanks");
		}
		
		// The cart already ran, so the cart, its door and the door trigger are removed so the
		// sequence cannot replay.
		if (PlayerPrefs.HasKey("Cart triggered"))
		{
			cartScript.Door.gameObject.SetActive(false);
			cartScript.DoorTrigger.enabled = false;
			triggered = true;
			Cart.gameObject.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other == player)
		{
			// The action handler is subscribed only when the cart is ready and not yet started.
			// OnTriggerExit unsubscribes under the same condition, keeping each subscription
			// paired with its removal.
			if (!triggered && activePopaneTanks >= MaxPropaneTanks)
			{
				EventManager.onActionButton += OnActionButton;
			}
			
			// First entry only: "Cart activated" is saved at once, so a reload restores the tank
			// state even if the cutscene is interrupted.
			if (!triggered && !activated)
			{
				activated = true;
				PlayerPrefs.SetInt("Cart activated", 1);
				PlayerPrefs.Save();
				StartCoroutine(TankCutscene());

				foreach (GameObject tank in PropaneTanks)
				{
					tank.transform.GetChild(0).renderer.material = ObjectiveTankMaterial;
				}
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		// Button prompts are suppressed during cutscenes.
		if (PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			return;
		}
		
	    RaycastHit raycast;
	    // A ray is cast from the main camera along its forward axis. The button shows only while
	    // the first thing hit is the cart's collider, the cart is unstarted and enough tanks are
	    // collected.
	    if (other == player && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycast))
	    {
		    if (raycast.collider == Cart.collider && !triggered && activePopaneTanks >= MaxPropaneTanks)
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
		if (other == player)
		{
			ActionButton.Instance.DisableButton();
			
			if (!triggered && activePopaneTanks >= MaxPropaneTanks)
			{
				EventManager.onActionButton -= OnActionButton;
			}
		}
	}
	
	/// <summary>
	/// Swaps the inactive tank objects for the active ones and saves "Cart triggered". It
	/// unsubscribes so a second press cannot start the cutscene again.
	/// </summary>
	void OnActionButton()
	{
		ActionButton.Instance.DisableButton();
		
		InactiveTanks.SetActive(false);
		ActiveTanks.SetActive(true);
	
		triggered = true;
		PlayerPrefs.SetInt("Cart triggered", 1);
		PlayerPrefs.Save();
		
		EventManager.onActionButton -= OnActionButton;
		StartCoroutine(CartCutscene());
	}
	
	/// <summary>
	/// Locks the player into the Cutscene state, waits for the spawn plane fade, then kills every
	/// live enemy in ActiveEnemyList. It then starts the cart and views it through two cameras
	/// before fading back and advancing the objective.
	/// </summary>
	IEnumerator CartCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		GUI_Ingame.Instance.HideGUI();
		
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		
		AmmoDisplay.Instance.DisableDisplay();
		
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		
		while (PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}
		
		Targeting.Instance.TargetEnemy = null;
		foreach (AI_Controller enemy in LevelManager.Instance.ActiveEnemyList)
		{
			if (enemy)
			{
				enemy.SetDead();
			}
		}
		
		// The coroutine runs on the cart's own behaviour, so its countdown proceeds independently
		// of this one.
		cartScript.StartCoroutine(cartScript.StartCart());

		if (audio)
		{
			audio.Play();
		}

		CutsceneCamera1.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		// CartTimer is read before the cart's countdown starts. With the default 10 s this waits
		// 13 s, which does not include the cart's DelayTimer.
		yield return new WaitForSeconds(cartScript.CartTimer + 3.0f);
		
		CutsceneCamera1.enabled = false;
		CutsceneCamera2.enabled = true;
		yield return new WaitForSeconds(4.0f);
		StartCoroutine(FadeCartCutscene());
		yield return null;
		
		// Waits until FadeCartCutscene has taken the plane's alpha to 1.
		while (CartCutsceneFadePlane.renderer.material.color.a < 1.0f)
		{
			yield return null;
		}
		
		GUI_Ingame.Instance.ShowGUI();
		TP_Camera.Instance.camera.enabled = true;
		CutsceneCamera2.enabled = false;
				
		LevelManager.Instance.SetNextObjective();
		
		AmmoDisplay.Instance.EnableDisplay();
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
	}
	
	/// <summary>
	/// The same lock-and-fade sequence as the cart cutscene. After 1 s the gas doors open, after 3
	/// more seconds the view fades, and control returns with the tank count shown in the objective.
	/// </summary>
	IEnumerator TankCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		GUI_Ingame.Instance.HideGUI();
		
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		
		AmmoDisplay.Instance.DisableDisplay();
		
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		
		while (PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}

		foreach (AI_Controller enemy in LevelManager.Instance.ActiveEnemyList)
		{
			if (enemy)
			{
				enemy.SetDead();
			}
		}

		TankCutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;

		yield return new WaitForSeconds(1.0f);

		foreach (GameObject tankDoor in TankDoors)
		{
			iTweenEvent.GetEvent(tankDoor, "openGasDoor").Play();
		}

		yield return new WaitForSeconds(3.0f);
		
		StartCoroutine(FadeTankCutscene());
		yield return null;
		
		while (TankCutsceneFadePlane.renderer.material.color.a < 1.0f)
		{
			yield return null;
		}
		
		TP_Camera.Instance.camera.enabled = true;
		TankCutsceneCamera.enabled = false;
		
		// Stores the count under the key that Start restores when "Cart activated" exists.
		PlayerPrefs.SetInt("Active propane tanks", activePopaneTanks);
		
		AmmoDisplay.Instance.EnableDisplay();
		
		GUI_Ingame.Instance.ShowGUI();
		PlayerManager.state = PlayerManager.PlayerState.Play;
		
		// Builds text as label, count and max; for example, with 0 tanks and the default max of 3
		// it ends in "0/3".
		PlayerManager.Instance.activeObjective.ObjectiveText = CollectTanksText + " " + activePopaneTanks.ToString() + "/" + MaxPropaneTanks.ToString();
		PlayerManager.Instance.activeObjective.ObjectiveDescriptionText = CollectTanksDescription + " " + activePopaneTanks.ToString() + "/" + MaxPropaneTanks.ToString();
		
		InfoText.Instance.ShowNotification(PlayerManager.Instance.activeObjective.ObjectiveText);
	}
	
	/// <summary>
	/// Alpha is lowered by 1 and then raised by 0.05 each frame, so starting from 0 it reaches 1
	/// after about 20 frames. The callers wait on this same alpha. At the end the plane is hidden
	/// and its alpha is lowered by 1 again for the next run.
	/// </summary>
	IEnumerator FadeTankCutscene()
	{
		TankCutsceneFadePlane.renderer.enabled = true;
		TankCutsceneFadePlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		while (TankCutsceneFadePlane.renderer.material.color.a < 1.0f)
		{
			TankCutsceneFadePlane.renderer.material.color += new Color(0.0f, 0.0f, 0.0f, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		TankCutsceneFadePlane.renderer.enabled = false;
		TankCutsceneFadePlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
	}

	IEnumerator FadeCartCutscene()
	{
		CartCutsceneFadePlane.renderer.enabled = true;
		CartCutsceneFadePlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		while (CartCutsceneFadePlane.renderer.material.color.a < 1.0f)
		{
			CartCutsceneFadePlane.renderer.material.color += new Color(0.0f, 0.0f, 0.0f, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		CartCutsceneFadePlane.renderer.enabled = false;
		CartCutsceneFadePlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
	}
	
	/// <summary>
	/// Removes every saved cart key, plus one tank key for each entry in PropaneTanks, using the
	/// same index scheme as Start.
	/// </summary>
	void ClearSaveData()
	{
		PlayerPrefs.DeleteKey("Active propane tanks");
		PlayerPrefs.DeleteKey("Cart triggered");
		PlayerPrefs.DeleteKey("Cart activated");
		
		foreach (GameObject tank in PropaneTanks)
		{
			PlayerPrefs.DeleteKey("Tank" + PropaneTanks.IndexOf(tank).ToString());
		}
		
		PlayerPrefs.Save();
	}
}

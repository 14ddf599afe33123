/*
 * Runs a generator switch that shuts off a turret for a while. Pressing the action button while
 * looking at GeneratorTransform plays Handle's "off" event, disables the Turret component and
 * shows a progress bar counting down GeneratorActivationTime. When the countdown ends, StopTimer
 * turns the turret back on, and player death also calls StopTimer. Once DisableGenerator reports
 * Triggered, this switch stops reacting and hides its bar.
 */
using UnityEngine;

public class Bank2TurretGenerator : MonoBehaviour
{
	public GameObject Handle;
	public Transform TurretTransform;
	public Transform GeneratorTransform;
	public TurretGeneratorTrigger DisableGenerator;
	
	public float GeneratorActivationTime = 30;
	public string fonsText;
	public bool Objective;
	private Transform player;
	private Turret turretScript;
	private bool triggered;
	private float timer;
	
	private void Awake()
	{
		player = GameObject.FindWithTag("Player").transform;
		turretScript = TurretTransform.GetComponent<Turret>();
	}
	
	private void Start()
	{
		triggered = false;
		StopTimer();
		GUI_ProgresBar.Instance.HideGUI();
		// The saved state is read from DisableGenerator's index in the saveable list, not this
		// object's, so a loaded save with that object done starts with the turret off.
		if(UnityEngine.PlayerPrefs.HasKey("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(DisableGenerator.gameObject).ToString()))
		{
			if(UnityEngine.PlayerPrefs.GetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(DisableGenerator.gameObject).ToString()) == 0)
			{
				triggered = true;
				iTweenEvent.GetEvent(Handle, "off").Play();
				turretScript.enabled = false;
			}
		}
	}
	
	private void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}
	
	private void Update()
	{
		// Returning before the death and timer checks means the countdown never turns the turret
		// back on once DisableGenerator is triggered.
		if(DisableGenerator.Triggered)
		{
			if(triggered)
			{
				GUI_ProgresBar.Instance.HideGUI();
				triggered = false;
			}
			return;
		}
		if(PlayerHealth.Instance.curHealth <= 0)
		{
			StopTimer();
		}
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if(triggered)
		{
			GUI_ProgresBar.Instance.progress.sliderValue = timer/GeneratorActivationTime;
			// The check runs before the decrement, so the turret returns one frame after timer
			// reaches zero or below; 30 seconds at 60 fps is about 1800 frames.
			if(timer <= 0)
			{
				StopTimer();
			}
			timer -= Time.deltaTime;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(DisableGenerator.Triggered)
			return;
		
		if(other == player.collider && !triggered)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}
	
	private void OnTriggerStay(Collider other)
	{
		if(DisableGenerator.Triggered)
			return;
		
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if(other == player.collider)
		{
				RaycastHit hit;
				if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
				{
					if(hit.collider == GeneratorTransform.collider  && !triggered)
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
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(DisableGenerator.Triggered)
			return;
		
		if(other == player.collider)
		{
			EventManager.onActionButton -= OnActionButton;
			ActionButton.Instance.DisableButton();
		}
	}
	
	private void OnActionButton()
	{
		if(Objective)
			LevelManager.Instance.SetNextObjective();
		triggered = true;
		iTweenEvent.GetEvent(Handle, "off").Play();
		GUI_ProgresBar.Instance.ShowGUI(fonsText);
		turretScript.enabled = false;
		ActionButton.Instance.DisableButton();
		EventManager.onActionButton -= OnActionButton;
	}
	
	/// <summary>
	/// Start also calls this to set the handle to "on" and reset timer, so each run begins with the
	/// turret active unless the saved state then turns it off.
	/// </summary>
	public void StopTimer()
	{
		if(triggered)
		{
			triggered = false;
		}
		iTweenEvent.GetEvent(Handle, "on").Play();
		timer = GeneratorActivationTime;
		turretScript.enabled = true;
		GUI_ProgresBar.Instance.HideGUI();
	}
}

/*
 * Runs the opening elevator cutscene that brings in the swat enemy, but only once every keycode
 * has been collected. Start hides the swat, lasers and death trigger, disables the swat's scripts
 * and makes the fade plane opaque. The first valid trigger entry runs Cutscene: it arms the
 * lasers, shows the swat, fades in, opens the door and steers the swat toward SwatTargetPoint. It
 * then closes the door, fades out and gives control back to the player. Update opens the door once
 * the swat's health reaches zero.
 */
using UnityEngine;
using System.Collections;

public class Bank1StartElevatorTrigger : MonoBehaviour {
	
	public static Bank1StartElevatorTrigger Instance;
	
	public GameObject			Door;
	public Camera				CutsceneCamera;
	public Transform			CutsceneFadePlane;
	public GameObject			SwatFlamer;
	public Transform			SwatTargetPoint;
	public GameObject[]			Lasers;
	public KillPlayerTrigger	DeathTrigger;
	public AudioClip			ElevatorArrivedSound;
	
	private MonoBehaviour[]		swatBehaviours;
	private AI_Animator			animationScript;
	private EnemyHealth			healthScript;
	private NavMeshAgent		_swatAgent;
	private bool				triggered;
	private bool				swatArrived;
	
	public bool Triggered
	{
		get{ return triggered;}
		set{ triggered = value;}
	}
	
	public bool SwatDead
	{
		get;
		set;
	}
	
	#region Initialization methods
	
	void Awake () {
		Instance = this;
		// Caches every script on the swat. Start disables them all, and MoveSwat enables them
		// again when the swat arrives.
		swatBehaviours = SwatFlamer.GetComponents<MonoBehaviour>();
		animationScript = SwatFlamer.GetComponent<AI_Animator>();
		healthScript = SwatFlamer.GetComponent<EnemyHealth>();
		_swatAgent = SwatFlamer.GetComponent<NavMeshAgent>();
	}
	
	void Start () {
		CutsceneCamera.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
		// Makes the plane opaque, so that FadeInCutscene starts from black.
		CutsceneFadePlane.renderer.material.color += new Color(0, 0, 0, 1);
		
		foreach(MonoBehaviour mono in swatBehaviours)
		{
			mono.enabled = false;
		}
		foreach(GameObject g in Lasers)
		{
			g.SetActive(false);
		}
		DeathTrigger.gameObject.SetActive(false);
		// The animator is re-enabled after the loop, so the swat can animate while its other
		// scripts stay off.
		animationScript.enabled = true;
		SwatDead = false;
		SwatFlamer.SetActive(false);
	}
	#endregion
	#region Update
	
	void Update()
	{
		// Check if player is dead and if triggered and invoke reset swat position
		if(PlayerHealth.Instance.curHealth <= 0 && triggered && !IsInvoking("ResetSwatPosition"))
		{
			// The IsInvoking check keeps a new invoke from being queued on every frame while the
			// player's health stays at or below zero.
			Invoke("ResetSwatPosition", 5); // 5 seconds
		}
		
		// SwatDead makes this door-opening block run only once.
		if(healthScript.curHealth <= 0 && !SwatDead)
		{
			// Run animation to open the doors
			iTweenEvent.GetEvent(Door, "open").Play();
			// Deactivate the lasers
			foreach(GameObject g in Lasers)
			{
				g.SetActive(false);
			}
			// Deactivate the death trigger
			DeathTrigger.gameObject.SetActive(false);
			
			SwatDead = true;
		}
	}
	
	#endregion
	#region Events
	
	void OnTriggerEnter (Collider other) {
		// The cutscene can't start until the keycode counter reaches KeycodeCount.
		if(Bank1SwatKeycode.Instance.KeycodeCounter < Bank1SwatKeycode.Instance.KeycodeCount)
		{
			return;
		}
		// Setting triggered keeps later entries from starting the cutscene again, and it also
		// allows the swat reset in Update.
		if(other == TP_Controller.Instance.collider && !triggered)
		{
			triggered = true;
			StartCoroutine(Cutscene());
		}
	}
		
	IEnumerator Cutscene()
	{	// Start the cutscene :)
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		float timer = 0;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		yield return new WaitForSeconds(1);
		Targeting.Instance.TargetEnemy = null;
		
		// Deactivate all enemies
		foreach(AI_Controller enemy in LevelManager.Instance.ActiveEnemyList)
		{
			enemy.gameObject.SetActive(false);
		}
		// Activate lasers
		foreach(GameObject laser in Lasers)
		{
			laser.SetActive(true);
		}
		// Activate death trigger
		DeathTrigger.gameObject.SetActive(true);
		SwatFlamer.SetActive(true);
		SwatFlamer.GetComponent<EnemyHealth>().FireParticles.Stop();
		SwatFlamer.GetComponent<EnemyHealth>().ArrowTransform.gameObject.SetActive(false);
		
		// Enable Cutscene camera
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		StartCoroutine(FadeInCutscene());
		yield return new WaitForSeconds(1);
		
		// Plays the arrival sound only if this object has an AudioSource.
		if(audio)
		{
			audio.clip = ElevatorArrivedSound;
			audio.Play();
		}
		yield return new WaitForSeconds(1);
		iTweenEvent.GetEvent(Door, "open").Play();
		iTweenEvent.GetEvent(CutsceneCamera.gameObject, "move").Play();
		yield return new WaitForSeconds(2f);
		
		// Steers the swat each frame until MoveSwat reports arrival, or until about 4 s have
		// passed, whichever comes first.
		while(!swatArrived)
		{
			MoveSwat();
			yield return null;
			timer += Time.deltaTime;
			if(timer > 4f)
			{
				break;
			}
		}
		yield return new WaitForSeconds(1);
		// Close doors
		iTweenEvent.GetEvent(Door, "close").Play();
		StartCoroutine(FadeOutCutscene());
		
		// End Cutscene and restore gameplay :)
		while(CutsceneFadePlane.renderer.material.color.a < 0.9f)
		{
			yield return null;
		}
		TP_Camera.Instance.camera.enabled = true;
		CutsceneCamera.enabled = false;
		PlayerManager.state = PlayerManager.PlayerState.Play;
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
	}
	
	#endregion
	#region Methods
	
	void MoveSwat()
	{
		if(swatArrived)
		{
			return;
		}
		// Within 1 unit of the target, the swat counts as arrived and all of its scripts are
		// switched back on.
		if(Vector3.Distance(SwatFlamer.transform.position, SwatTargetPoint.position) > 1f)
		{
			_swatAgent.SetDestination(SwatTargetPoint.position);
		}
		else
		{
			swatArrived = true;
			foreach(MonoBehaviour mono in swatBehaviours)
			{
				mono.enabled = true;
			}
		}
    }
	
	IEnumerator FadeInCutscene()
	{
		CutsceneFadePlane.renderer.enabled = true;
		while(CutsceneFadePlane.renderer.material.color.a > 0)
		{
			// Going from alpha 1 to 0 takes 50 frames. After that the plane is hidden.
			CutsceneFadePlane.renderer.material.color -= new Color(0, 0, 0, 0.02f);
			yield return new WaitForEndOfFrame();
		}
		CutsceneFadePlane.renderer.enabled = false;
	}
	
	IEnumerator FadeOutCutscene()
	{
		CutsceneFadePlane.renderer.enabled = true;
		while(CutsceneFadePlane.renderer.material.color.a < 1)
		{
			CutsceneFadePlane.renderer.material.color += new Color(0, 0, 0, 0.02f);
			yield return new WaitForEndOfFrame();
		}
		CutsceneFadePlane.renderer.enabled = false;
	}
	
	// Force swat to specific baking location
	void ResetSwatPosition()
	{
		// Invoked 5 s after the player dies, this puts the swat back at its target point.
		SwatFlamer.transform.position = SwatTargetPoint.position;
	}
	
	#endregion
}

/*
 * Runs the closing elevator cutscene once the swat enemy has died. Start subscribes OpenDoor to
 * the swat's death event; OpenDoor opens the door, switches off the lasers and death trigger, and
 * arms the trigger. When the player then walks in, Cutscene locks the player in cutscene state,
 * hides enemies and HUD, swaps cameras, closes the door, fades to black and shows the level stats.
 */
using UnityEngine;
using System.Collections;

public class Bank1EndElevatorTrigger : MonoBehaviour {
	
	public static Bank1EndElevatorTrigger Instance;
	
	public GameObject			Door;
	public Camera				CutsceneCamera;
	public Transform			CutsceneFadePlane;
	public Bank1SwatController	swatFlamer;
	public GameObject[]			Lasers;
	public KillPlayerTrigger	DeathTrigger;
	
	private EnemyHealth			_swatHealth;
	private bool				_isEnabled;
	#region Initalization methods
	
	void Awake () {
		_swatHealth = swatFlamer.GetComponent<EnemyHealth>();
		_isEnabled = false;
	}
	
	void Start () {
		CutsceneCamera.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
	
		// Until this death callback runs, _isEnabled stays false, so OnTriggerEnter ignores the
		// player.
		_swatHealth.onDeath += OpenDoor;
	}
	#endregion
	#region Events
	
	void OnTriggerEnter (Collider other) {
		if(other == TP_Controller.Instance.collider && _isEnabled)
		{
			StartCoroutine(Cutscene());
		}
	}
		
	#endregion
	#region Cutscene methods
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		Targeting.Instance.TargetEnemy = null;
		
		foreach(AI_Controller enemy in LevelManager.Instance.ActiveEnemyList)
		{
			// Each active enemy is moved to the pool position before it is deactivated, so none
			// stays in view of the cutscene camera.
			enemy.transform.position = PlayerHealth.Instance.objectPool.position;
			enemy.gameObject.SetActive(false);
		}
		
		// Enable camera
		CutsceneFadePlane.renderer.enabled = false;
		// Lowers alpha by one full step so that FadeCutscene starts from a transparent plane.
		CutsceneFadePlane.renderer.material.color -= new Color(0, 0, 0, 1);
		TP_Camera.Instance.camera.enabled = false;
		CutsceneCamera.enabled = true;
		
		// Start moving the player
		StartCoroutine(MovePlayer());
		
		// Timeline after this frame: the door closes at 1 s, the fade starts at 2.5 s and the
		// stats show at 4 s.
		yield return null;
		yield return new WaitForSeconds(1f);
		// Close doors
		iTweenEvent.GetEvent(Door, "close").Play();
		yield return new WaitForSeconds(1.5f);
		// Fade out
		StartCoroutine(FadeCutscene());
		
		// End Level
		yield return new WaitForSeconds(1.5f);
		LevelStats.Instance.ShowStats();
		CutsceneCamera.enabled = false;
	}
	
	IEnumerator FadeCutscene()
	{
		CutsceneFadePlane.renderer.enabled = true;
		// Adds 0.03 per frame, so going from alpha 0 to 1 takes 34 frames.
		while(CutsceneFadePlane.renderer.material.color.a < 1)
		{
			CutsceneFadePlane.renderer.material.color += new Color(0, 0, 0, 0.03f);
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator MovePlayer()
	{
		while(true)
		{
			TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
			// MovePlayer never exits its loop. Each frame it eases the player's yaw toward the
			// cutscene camera, using only the camera's x and z.
			TP_Controller.Instance.transform.rotation = Quaternion.Slerp(TP_Controller.Instance.transform.rotation, Quaternion.LookRotation(new Vector3(CutsceneCamera.transform.position.x, TP_Controller.Instance.transform.position.y, CutsceneCamera.transform.position.z) - TP_Controller.Instance.transform.position), 8 * Time.deltaTime);
			yield return null;
		}
	}
	
	#endregion
	#region Methods
	
	private void OpenDoor()
	{		// Run animation to open the doors
		iTweenEvent.GetEvent(Door, "open").Play();
		// Deactivate the lasers
		foreach(GameObject g in Lasers)
		{
			g.SetActive(false);
		}
		// Deactivate the death trigger
		DeathTrigger.gameObject.SetActive(false);
		
		_isEnabled = true;
	}
	
	#endregion
}

/*
 * Plays the opening prison cutscene on a fresh start (no active checkpoint) or jumps straight to
 * its end state when a checkpoint is reloaded. The Cutscene coroutine hands the view from Cam1 to
 * Cam2 to Cam3, timed by Time1 and Time2. After a fade-in of EffectPlane, the player's pistol
 * fires at Barrel, the barrel is damaged, Cam3 shakes and control returns to the player. Awake
 * finds the EnemyManager, which Start needs in order to give it PatrolNodes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Prison1StartCutscene : MonoBehaviour 
{	
	public Camera Cam1;
	public Camera Cam2;
	public Camera Cam3;
	public float Time1 = 7;
	public float Time2 = 5;
	
	public Transform EffectPlane;
	
	public BarrelWithMessage Barrel;
	public GameObject PistolModel;
	public GameObject Guard;
	
	private HeadLookController 	_lookController;
	public List<Transform> 		PatrolNodes;
	public Pistol 				weaponScript;
	
	private EnemyManager 		_enemyManager;
	private bool 				_isPlaneRunning;
	
	
	private void Awake()
	{
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
	}
	
	//Get everything ready and start the cutscene
	private void Start () 
	{
		_lookController = TP_Controller.Instance.gameObject.GetComponent<HeadLookController>();
		
		Cam1.enabled = false;
		Cam2.enabled = false;
		Cam3.enabled = false;
		
		_enemyManager.ActivePatrolPoints = PatrolNodes;
		
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			StartCoroutine(Cutscene());
		}
		else
		{
			SkipCutscene();
		}
	}
	
	//Where the guard stants shooting the guy in the cell of the prison room
	private IEnumerator Cutscene()
	{
		//Hide all the HUD related stuff
		GUI_Ingame.Instance.HideGUI();
		
		// Waiting one frame lets the HUD hide before the state switches to cutscene.
		yield return null;
		
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		
		// The gameplay camera is placed at Cam3's pose now and again later, so the view is
		// continuous when control passes back from Cam3.
		TP_Camera.Instance.transform.position = Cam3.transform.position;
		TP_Camera.Instance.transform.rotation = Cam3.transform.rotation;
		Cam1.enabled = true;
		StartCoroutine(FadePlane());
		TP_Camera.Instance.camera.enabled = false;
		_lookController.target = Barrel.transform.position;
		
		iTweenEvent.GetEvent(Cam1.gameObject, "camera1move").Play();
		iTweenEvent.GetEvent(Cam1.gameObject, "camera1rotate").Play();

		yield return new WaitForSeconds(Time1);
		
		Destroy(Guard);
		
		Cam2.enabled = true;
		Cam1.enabled = false;

		iTweenEvent.GetEvent(Cam2.gameObject, "camera2move").Play();
		iTweenEvent.GetEvent(Cam2.gameObject, "camera2rotate").Play();
		yield return new WaitForSeconds(Time2);

		Cam3.enabled = true;
		Cam2.enabled = false;
		TP_Camera.Instance.transform.position = Cam3.transform.position;
		TP_Camera.Instance.transform.rotation = Cam3.transform.rotation;
		
		WeaponSelection.Instance.SelectWeapon(0);
		Destroy(PistolModel);
		
		yield return new WaitForSeconds(1.0f);
		TP_Animator.Instance.FireWeapon(PlayerManager.Instance.ActiveWeaponData.ShootAnimation);
		
		yield return null;
		
		yield return new WaitForSeconds(1f);
		// The first shot comes after 0.05 seconds and then one every 0.5 seconds; cancelling one
		// second later leaves shots at 0.05 and 0.55, so two.
		weaponScript.InvokeRepeating("FireWeapon", 0.05f, 0.5f);
		TP_Camera.Instance.camera.enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		// The barrel takes 95 damage here, while SkipCutscene applies 99 for the same scene
		// skipped.
		Barrel.AdjustHealth(-95);
		StartCoroutine(CamShake(Cam3,0.75f,0.25f));
		TP_Animator.Instance.FireToIdle();
		
		yield return new WaitForSeconds(0.5f);
		weaponScript.CancelInvoke("FireWeapon");
		
		yield return new WaitForSeconds(0.5f);
		Cam3.enabled = false;
		PlayerManager.state = PlayerManager.PlayerState.Play;
		
		// Runs only after the state returns to Play.
		TP_Controller.Instance.transform.Translate(Vector3.forward * 0.01f);
		GUI_Ingame.Instance.ShowGUI();
	}
	
	//Rotate the player while the cutscene is running
	private IEnumerator RotatePlayer(Vector3 rotPos)
	{
		Transform player = TP_Controller.Instance.transform;
		while(true)
		{
			Quaternion targetRotation = Quaternion.LookRotation(rotPos - player.position);
			targetRotation.y = player.rotation.y;
			player.rotation = Quaternion.Slerp(player.rotation, targetRotation, 20*Time.deltaTime);
			yield return null;
		}
	}
	
	#region EffectPlane methods
	//Fade the plane to hide the current camera angle
	public IEnumerator FadePlane()
	{
		// Guards against overlapping runs fighting over the same material alpha.
		if(_isPlaneRunning)
			yield break;
		_isPlaneRunning = true;
		
		EffectPlane.renderer.enabled = true;
		// Fades only a plane that is at least half opaque, at 0.03 per frame, so a fade from alpha
		// 1 takes 34 frames; a fainter plane is simply hidden.
		if(EffectPlane.renderer.material.color.a >= 0.5f)
		{
			while(EffectPlane.renderer.material.color.a>0)
			{
				EffectPlane.renderer.material.color -= new Color(0,0,0,0.03f);
				yield return new WaitForEndOfFrame();
			}
		}
		EffectPlane.renderer.enabled = false;
		
		_isPlaneRunning = false;
	}
	
	//Shake the camera when the guard executes the guy
	private IEnumerator CamShake(Camera cam, float startShakeAmount, float attenuation)
	{
		Vector3 startPosition = cam.transform.localPosition;
		float shakeAmount = startShakeAmount;
		
		// Each step removes a random amount up to attenuation; with 0.75 and 0.25 that is at least
		// three steps and about six on average.
		while(shakeAmount > 0)
		{
			// The offset is added in world space, but the camera is restored through localPosition
			// after 0.05 seconds, so each jolt is brief.
			cam.transform.position += new Vector3(Random.Range(-shakeAmount, shakeAmount), 
													Random.Range(-shakeAmount, shakeAmount) * 0.8f, 
													0);
			shakeAmount -= Random.value * attenuation;
			
			yield return new WaitForSeconds(0.05f);
			cam.transform.localPosition = startPosition;
		}
		
		// Restores the start position once more in case the loop never ran, which happens when
		// startShakeAmount is 0 or less.
		cam.transform.localPosition = startPosition;
	}
	#endregion
	
	//Checkpoint reloading while in the prison
	private void SkipCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Play;
		// Applies the barrel damage the cutscene would have dealt, so the room matches its
		// post-cutscene state.
		Barrel.AdjustHealth(-99);
		Destroy(Guard);
		Destroy(PistolModel);
		TP_Controller.Instance.transform.Translate(Vector3.forward * 0.01f);
	}
}

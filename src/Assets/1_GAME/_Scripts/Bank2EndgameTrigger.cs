/*
 * Ends the level when the player's controller collider enters this trigger. The timed bank
 * explosions stop, and a coroutine switches to CutsceneCamera at the game camera's current pose.
 * It then runs the player toward MoveTarget while FadePlane fades to opaque, and finally shows the
 * level stats. Bank2Final keeps this collider disabled until the destruction sequence begins.
 */
using UnityEngine;
using System.Collections;

public class Bank2EndgameTrigger : MonoBehaviour
{
	public Camera CutsceneCamera;
	public Transform FadePlane;
	public Transform MoveTarget;
	private Transform player;
	
	private void Awake()
	{
		player = GameObject.FindWithTag("Player").transform;
	}
	
	private void Start()
	{
		CutsceneCamera.enabled = false;
		FadePlane.renderer.enabled = false;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other == TP_Controller.Instance.collider)
		{
			StartCoroutine(Cutscene());
			Bank2ExplosionController.Instance.StopAllCoroutines();
		}
	}
	
	private IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		// Copying the game camera's pose keeps the view from jumping when the cameras swap.
		CutsceneCamera.transform.position = TP_Camera.Instance.transform.position;
		CutsceneCamera.transform.rotation = TP_Camera.Instance.transform.rotation;
		
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		Targeting.Instance.TargetEnemy = MoveTarget;
		
		StartCoroutine(MovePlayer());
		StartCoroutine(FadeOutCutscene());
		
		while(FadePlane.renderer.material.color.a < 1f)
		{
			yield return null;
		}
		LevelStats.Instance.ShowStats();
	}
	
	private IEnumerator FadeOutCutscene()
	{
		FadePlane.renderer.enabled = true;
		
		// Subtracting a full unit of alpha starts the fade from transparent or below, whatever
		// alpha the material had stored.
		FadePlane.renderer.material.color -= new Color(0, 0, 0, 1);
		
		while(FadePlane.renderer.material.color.a < 1f)
		{
			FadePlane.renderer.material.color += new Color(0,0,0,0.03f);
			yield return new WaitForEndOfFrame();
		}
		FadePlane.renderer.enabled = false;
	}
	
	private IEnumerator MovePlayer()
	{
		// Each frame moves a fixed 0.15 units toward the target and turns toward it at 8 ×
		// deltaTime, stopping once within 0.5 units.
		while(Vector3.Distance(TP_Controller.Instance.transform.position, MoveTarget.position) > 0.5f)
		{
			TP_Controller.controller.Move((MoveTarget.position - player.position).normalized * 0.15f);
			player.rotation = Quaternion.Slerp(player.rotation,
					Quaternion.LookRotation(new Vector3(MoveTarget.position.x,player.position.y,MoveTarget.position.z) - player.position),
					2*4 * Time.deltaTime);
			Targeting.Instance.targetEnemy = MoveTarget;
			TP_Animator.Instance.MeshTransform.animation["runForward"].speed = 2;
			TP_Animator.Instance.MeshTransform.animation.CrossFade("runForward");
			yield return null;
		}
	}
}

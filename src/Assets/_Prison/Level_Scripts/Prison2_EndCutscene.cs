/*
 * Ends the level when the player enters the trigger: switches to the cutscene camera, removes the
 * active enemies, walks the player toward MoveTarget and fades to black, then after 3 s shows the
 * level stats.
 */
using UnityEngine;
using System.Collections;

public class Prison2EndCutscene : MonoBehaviour
{
	public Camera CutsceneCamera;
	public Transform FadeEffectPlane;
	public Transform MoveTarget;
	
	private Transform player;

	void Start ()
	{
		CutsceneCamera.enabled = false;
		// Subtracting 1 makes the plane start transparent for the later fade.
		FadeEffectPlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
		FadeEffectPlane.renderer.enabled = false;
		
		player = GameObject.FindWithTag("Player").transform;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other == player.collider) {
			StartCoroutine(Cutscene());
		}
	}
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;

		GUI_Ingame.Instance.HideGUI();
		
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		Targeting.Instance.TargetEnemy = null;
		foreach (AI_Controller ai in LevelManager.Instance.ActiveEnemyList) {
			// Each active enemy is moved to the object pool position and deactivated, so none act
			// during the cutscene.
			ai.transform.position = PlayerHealth.Instance.objectPool.position;
			ai.gameObject.SetActive(false);
		}
		
		StartCoroutine(MovePlayer());
		
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(FadeCutscene());
		
		yield return new WaitForSeconds(2f);
		
		// This stops MovePlayer and FadeCutscene wherever they are; at 0.03 per frame the fade
		// needs about 34 frames to finish.
		StopAllCoroutines();
		
		LevelStats.Instance.ShowStats();
		
		CutsceneCamera.enabled = false;
	}
	
	IEnumerator FadeCutscene()
	{
		FadeEffectPlane.renderer.enabled = true;
		while (FadeEffectPlane.renderer.material.color.a < 1f) {
			FadeEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator MovePlayer()
	{
		// The player is moved 0.15 units per frame, not scaled by frame time, until within 0.5
		// units of MoveTarget.
		while (Vector3.Distance(TP_Controller.Instance.transform.position, MoveTarget.position) > 0.5f) {
			TP_Controller.controller.Move((MoveTarget.position - player.position).normalized * 0.15f);
			
			player.rotation = Quaternion.Slerp(player.rotation, Quaternion.LookRotation(new Vector3(MoveTarget.position.x, player.position.y, MoveTarget.position.z) - player.position), 8f * Time.deltaTime);
			Targeting.Instance.targetEnemy = MoveTarget;
			
			TP_Animator.Instance.MeshTransform.animation["runForward"].speed = 2f;
			TP_Animator.Instance.MeshTransform.animation.CrossFade("runForward");
			
			yield return null;
		}
	}
}

/*
 * Plays the end-of-street cutscene when the player enters the trigger. It switches to the cutscene
 * camera, moves every active enemy to the object pool and hides it, and runs the player toward
 * MoveTarget while the fade plane darkens. It shows level stats once the fade passes 0.85 alpha.
 */
using UnityEngine;
using System.Collections;

public class Street1EndCutscene : MonoBehaviour
{
	public Camera CutsceneCamera;
	public Transform FadeEffectPlane;
	public Transform MoveTarget;
	
	private Transform player;
	
	void Start()
	{
		CutsceneCamera.enabled = false;
		FadeEffectPlane.renderer.enabled = false;
		// Lowers alpha by 1 so the fade starts from about 0 when the material's alpha is 1.
		FadeEffectPlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
		player = GameObject.FindWithTag("Player").transform;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other == player.collider)
		{
			StartCoroutine(Cutscene());
		}
	}
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		CutsceneCamera.enabled = true;
		GUI_Ingame.Instance.HideGUI();
		
		Targeting.Instance.TargetEnemy = null;
		foreach (AI_Controller enemy in LevelManager.Instance.ActiveEnemyList)
		{
			enemy.transform.position = PlayerHealth.Instance.objectPool.position;
			enemy.gameObject.SetActive(false);
		}
		
		StartCoroutine(MovePlayer());
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(FadeCutscene());
	
		// At 0.03 per frame from 0, this threshold is passed after about 29 frames, before the
		// fade completes.
		while (FadeEffectPlane.renderer.material.color.a < 0.85f)
		{
			yield return null;
		}

		LevelStats.Instance.ShowStats();
		CutsceneCamera.enabled = false;
	}

	IEnumerator FadeCutscene()
	{
		FadeEffectPlane.renderer.enabled = true;
	
		while (FadeEffectPlane.renderer.material.color.a < 1.0f)
		{
			FadeEffectPlane.renderer.material.color += new Color(0.0f, 0.0f, 0.0f, 0.03f);
			yield return new WaitForEndOfFrame();
		}
		
		FadeEffectPlane.renderer.enabled = false;
	}

	IEnumerator MovePlayer()
	{
		// Each frame the player moves 0.15 units toward the target and stops within 0.5 units. The
		// look rotation uses the player's own height, so the player turns only horizontally.
		while (Vector3.Distance(TP_Controller.Instance.transform.position, MoveTarget.position) > 0.5f)
		{
			TP_Controller.controller.Move((MoveTarget.position - player.position).normalized * 0.15f);
			player.rotation = Quaternion.Slerp(player.rotation, Quaternion.LookRotation(new Vector3(MoveTarget.position.x, player.position.y, MoveTarget.position.z) - player.position), 8.0f * Time.deltaTime);
			Targeting.Instance.targetEnemy = MoveTarget;
			
			TP_Animator.Instance.MeshTransform.animation["runForward"].speed = 2.0f;
			TP_Animator.Instance.MeshTransform.animation.CrossFade("runForward");
			
			yield return null;
		}
	}
}

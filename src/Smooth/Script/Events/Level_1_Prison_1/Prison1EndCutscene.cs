/*
 * When the player's collider enters this trigger, runs the end-of-level sequence. It switches to
 * the cutscene state, hides the HUD and parks every active enemy at the object pool, deactivated.
 * It then swaps to the cutscene camera, turns the player toward it, moves the elevator doors back
 * to the positions recorded in Start, fades the screen to black and shows the level stats.
 */
using UnityEngine;
using System.Collections;

public class Prison1EndCutscene : MonoBehaviour 
{
	public Camera CutsceneCamera;
	public Transform CutsceneFadePlane;
	
	public ElevatorActivator ElevatorScript;
	
	private Collider player;
	
	private Vector3 door1Pos;
	private Vector3 door2Pos;
	
	
	// Use this for initialization
	void Start () 
	{
		CutsceneCamera.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
		player = GameObject.FindWithTag("Player").collider;
		
		// Positions are read in Start, before any later door tweens, so the cutscene can return
		// the doors to them.
		door1Pos = ElevatorScript.Door1.transform.position;
		door2Pos = ElevatorScript.Door2.transform.position;
	}

	
	private void OnTriggerEnter(Collider other)
	{
		if(other == player)
		{
			StartCoroutine(Cutscene());
		}	
	}
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		Targeting.Instance.TargetEnemy = null;
		
		foreach(AI_Controller npc in LevelManager.Instance.ActiveEnemyList)
		{
			npc.transform.position = PlayerHealth.Instance.objectPool.position;
			npc.gameObject.SetActive(false);
		}
		
		CutsceneFadePlane.renderer.enabled = false;
		// Lowers alpha by 1, so a plane saved at full alpha starts clear for FadeCutscene to
		// darken.
		CutsceneFadePlane.renderer.material.color -= new Color(0,0,0,1);
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		// Started without being stopped, it keeps turning the player every frame for as long as
		// this component runs.
		StartCoroutine(MovePlayer());
		
		yield return null;
		
		yield return new WaitForSeconds(1.0f);
		iTween.MoveTo(ElevatorScript.Door1, door1Pos, 3);
		iTween.MoveTo(ElevatorScript.Door2, door2Pos, 3);
		
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(FadeCutscene());

		yield return new WaitForSeconds(1.5f);
		LevelStats.Instance.ShowStats();
		CutsceneCamera.enabled = false;
	}
	
	IEnumerator FadeCutscene()
	{
		CutsceneFadePlane.renderer.enabled = true;
		// At 0.03 alpha per frame, a fade from 0 reaches 1 after 34 frames.
		while(CutsceneFadePlane.renderer.material.color.a<1)
		{
			CutsceneFadePlane.renderer.material.color += new Color(0,0,0,0.03f);
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator MovePlayer()
	{
		while(true)
		{
			TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
			// The camera's height is replaced with the player's, so only yaw changes, blending at
			// 8 times the frame delta.
			player.transform.rotation = Quaternion.Slerp(player.transform.rotation, 
				Quaternion.LookRotation(
			new Vector3(CutsceneCamera.transform.position.x,player.transform.position.y,CutsceneCamera.transform.position.z) 
			- player.transform.position), 8*Time.deltaTime);
			yield return null;
		}
	}
}

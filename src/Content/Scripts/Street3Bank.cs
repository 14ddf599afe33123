/*
 * Ends the level at the bank. Once every poster objective is completed, the player can press the
 * action button here. That starts a cutscene which clears enemies, runs the player toward
 * StartPoint, fades the screen and shows the level stats. OnTriggerEnter and OnTriggerExit manage
 * the button subscription, and OnActionButton starts EndCutscene.
 */
using UnityEngine;
using System.Collections;

public class Street3Bank : MonoBehaviour 
{
	public static Street3Bank Instance;

	public Transform StartPoint;
	public Transform TargetPoint;

	public Camera EndCutsceneCamera;
	public Transform FadeEffectPlane;

	private bool triggered, arrived;
	private bool cutsceneActivated;
	
	private Transform player;

	void Awake()
	{
		// Added in Awake so the PlayerManager save list includes the bank.
		PlayerManager.Instance.SaveableEntityList.Add(gameObject);
		player = GameObject.FindWithTag("Player").transform;
	}

	void Start()
	{
		triggered = false;
	
		EndCutsceneCamera.enabled = false;
		FadeEffectPlane.renderer.enabled = false;
	}

	void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}

	void OnTriggerEnter(Collider other)
	{
		// Check if mission is completed
		if(Street3PosterController.Instance.CompletedCount < Street3PosterController.Instance.PosterObjectives.Count)
			return;

		if(other == player.collider && !triggered)
		{
			EventManager.onActionButton += OnActionButton;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;

		// Check if mission is completed
		if(Street3PosterController.Instance.CompletedCount < Street3PosterController.Instance.PosterObjectives.Count)
			return;

		if(other == player.collider)
		{
			RaycastHit hit;

			// Any hit enables the button; what the ray hits is not checked.
			if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit))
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
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other == player.collider)
		{
			EventManager.onActionButton -= OnActionButton;

			ActionButton.Instance.DisableButton();
		}
	}

	void OnActionButton()
	{
		triggered = true;

		ActionButton.Instance.DisableButton();

		StartCoroutine(EndCutscene());

		EventManager.onActionButton -= OnActionButton;
	}

	IEnumerator EndCutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;

		GUI_Ingame.Instance.HideGUI();

		EndCutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;

		Targeting.Instance.TargetEnemy = null;

		foreach(AI_Controller ai in LevelManager.Instance.ActiveEnemyList)
		{
			// Each active enemy is moved to the object pool position and deactivated before the
			// camera move.
			ai.transform.position = PlayerHealth.Instance.objectPool.position;
			ai.gameObject.SetActiveRecursively(false);
		}

		yield return new WaitForSeconds(1f);

		// Started by name so the string form of StopCoroutine below can stop it, since Unity stops
		// only name-started coroutines that way; the run lasts two seconds or ends within 0.5
		// units of StartPoint.
		StartCoroutine("MovePlayer");

		yield return new WaitForSeconds(2f);

		StopCoroutine("MovePlayer");

		StartCoroutine(FadeCutscene());
	
		// Stats appear at 0.95 alpha, a few frames before the plane is fully opaque; this fade
		// leaves the plane enabled.
		while(FadeEffectPlane.renderer.material.color.a < 0.95f)
		{
			yield return null;
		}

		LevelStats.Instance.ShowStats();

		EndCutsceneCamera.enabled = false;
	}

	IEnumerator MovePlayer()
	{
		TP_Controller.controller.slopeLimit = 80f;

		while(Vector3.Distance(TP_Controller.Instance.transform.position, StartPoint.position) > 0.5f)
		{
			// Steps 0.15 units per frame regardless of frame time, so the distance covered in two
			// seconds depends on frame rate: about 18 units at 60 frames per second.
			TP_Controller.controller.Move((StartPoint.position - player.position).normalized * 0.15f);
			
			player.rotation = Quaternion.Slerp(player.rotation, 
			                                   Quaternion.LookRotation(new Vector3(StartPoint.position.x, player.position.y, StartPoint.position.z) - player.position), 
			                                   8f * Time.deltaTime);
			
			Targeting.Instance.targetEnemy = StartPoint;
			
			TP_Animator.Instance.MeshTransform.animation["runForward"].speed = 2f;
			TP_Animator.Instance.MeshTransform.animation.CrossFade("runForward");
			
			yield return null;
		}
	}

	IEnumerator FadeCutscene()
	{
		FadeEffectPlane.renderer.enabled = true;

		while(FadeEffectPlane.renderer.material.color.a < 1f)
		{
			FadeEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
			
			yield return new WaitForEndOfFrame();
		}
	}
}

/*
 * Plays a one-time destruction cutscene, recorded in the PlayerPrefs key "Pipeline End
 * isTriggered", which is cleared when activeCheckpointID is -1. If the key exists, Start shows the
 * destroyed state and hides the crates. Otherwise StartCutscene runs the sequence: lock the
 * player, swap OriginalTarget for DestroyedTarget, play dust and audio, fade out, then save both
 * pipeline keys and return control.
 */
using UnityEngine;
using System.Collections;

public class Street1PipelineEndCutscene : MonoBehaviour
{
	public Camera Cam1;
	public Transform CutsceneFadePlane;
	
	public GameObject OriginalTarget;
	public GameObject DestroyedTarget;
	
	public GameObject[] ExplosiveCrates;
	
	public ParticleEmitter DustParticles;
	
	public float Delay = 1.0f;
	public float Timer = 3.0f;
	
	void Start()
	{
		DestroyedTarget.SetActive(false);
		
		Cam1.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
		
		if (PlayerManager.Instance.activeCheckpointID == -1)
		{
			PlayerPrefs.DeleteKey("Pipeline End isTriggered");
		}
		
		if (PlayerPrefs.HasKey("Pipeline End isTriggered"))
		{
			OriginalTarget.SetActive(false);
			DestroyedTarget.SetActive(true);
			
			// The destroyed version's mesh colliders are enabled in both the restore path and the
			// cutscene path.
			foreach (MeshCollider meshCol in DestroyedTarget.GetComponentsInChildren<MeshCollider>())
			{
				meshCol.enabled = true;
			}
			
			foreach (GameObject box in ExplosiveCrates)
			{
				box.SetActive(false);
			}
		}
	}
	
	public void StartCutscene()
	{
		// Once saved, the cutscene cannot be started again.
		if (!(PlayerPrefs.HasKey("Pipeline End isTriggered")))
		{
			StartCoroutine(Cutscene());
		}
	}
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		
		AmmoDisplay.Instance.DisableDisplay();
		
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		
		foreach (GameObject box in ExplosiveCrates)
		{
			box.SetActive(false);
		}
		
		while (PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}
		
		GUI_Ingame.Instance.HideGUI();
		
		Cam1.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		// With the defaults, the target is swapped after 1 s and the fade starts after 3 more
		// seconds.
		yield return new WaitForSeconds(Delay);
		
		OriginalTarget.SetActive(false);
		DestroyedTarget.SetActive(true);
		
		if (audio)
		{
			audio.Play();
		}
		
		foreach (MeshCollider col in DestroyedTarget.GetComponentsInChildren<MeshCollider>())
		{
			col.enabled = true;
		}
		
		DustParticles.Emit();
		
		yield return new WaitForSeconds(Timer);
		
		StartCoroutine(FadeCutscene());
		yield return null;
		
		while (CutsceneFadePlane.renderer.material.color.a < 1.0f)
		{
			yield return null;
		}

		TP_Camera.Instance.camera.enabled = true;
		Cam1.enabled = false;
		
		TP_Camera.Instance.camera.enabled = true;
		Cam1.enabled = false;
		GUI_Ingame.Instance.ShowGUI();
		
		if (!Street1PipelineStartCutscene.Instance.IsTriggered)
		{
			Street1PipelineStartCutscene.Instance.IsTriggered = true;
		}
		
		// Both keys are saved, so a reload skips this cutscene and restores the destroyed state.
		PlayerPrefs.SetInt("Pipeline Start isTriggered", 1);
		PlayerPrefs.SetInt("Pipeline End isTriggered", 1);
		PlayerPrefs.Save();

		AmmoDisplay.Instance.EnableDisplay();
		PlayerManager.state = PlayerManager.PlayerState.Play;
	}
	
	IEnumerator FadeCutscene()
	{
		CutsceneFadePlane.renderer.enabled = true;
		// Alpha starts about 1 lower and climbs by 0.05 each frame, so from 0 it reaches 1 in
		// about 20 frames; Cutscene waits on this alpha.
		CutsceneFadePlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		while (CutsceneFadePlane.renderer.material.color.a < 1.0f)
		{
			CutsceneFadePlane.renderer.material.color += new Color(0.0f, 0.0f, 0.0f, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		CutsceneFadePlane.renderer.enabled = false;
		CutsceneFadePlane.renderer.material.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f);
	}
}

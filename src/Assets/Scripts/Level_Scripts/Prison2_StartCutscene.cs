/*
 * Plays an opening cutscene when the level starts fresh, or just opens the doors when resuming
 * from a checkpoint. Start chooses the path from PlayerManager.Instance.activeCheckpointID.
 * Cutscene fades out a black plane, switches to a cutscene camera placed on the main camera's
 * pose, shakes it, tweens both doors to their targets and then hands control back. FadeCutscene
 * and CamShake run as their own coroutines alongside Cutscene.
 */
using System;
using System.Collections;
using UnityEngine;

public class Prison2StartCutscene : MonoBehaviour
{
	public Camera CutsceneCamera;
	public Transform FadeEffectPlane;
	public GameObject Door1, Door2;
	public Transform Door1Target, Door2Target;
	public AudioClip ElevatorSound;
	public AudioClip DoorOpenSound;
	
	void Awake()
	{
		// Raising alpha by 1 covers the screen before the first frame, so the level never shows
		// before the fade starts.
		FadeEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 1f);
	}

	void Start ()
	{
		CutsceneCamera.enabled = false;
		
		TP_Camera.Instance.Reset(TP_Controller.Instance.transform.eulerAngles.y);

		// Only an activeCheckpointID of -1 plays the cutscene; any other value goes straight to
		// SkipCutscene.
		if (PlayerManager.Instance.activeCheckpointID == -1)
			StartCoroutine(Cutscene());
		else
			SkipCutscene();
	}
	
	IEnumerator Cutscene()
	{
		CutsceneCamera.enabled = true;
		StartCoroutine(FadeCutscene());
		GUI_Ingame.Instance.HideGUI();

        if (audio)
        {
            audio.clip = ElevatorSound;
            audio.Play();
        }

		yield return new WaitForSeconds(1f);
		
		// Copying the main camera's pose first means the switch of cameras on the next line shows
		// no jump.
		CutsceneCamera.transform.rotation = Camera.main.transform.rotation;
		CutsceneCamera.transform.position = Camera.main.transform.position;
		TP_Camera.Instance.camera.enabled = false;
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;

		yield return new WaitForSeconds(2.5f);

		// The shake starts at 0.75 and each 0.05 s step subtracts a random amount up to 0.25, so
		// it lasts at least three steps.
		StartCoroutine(CamShake(CutsceneCamera, 0.75f, 0.25f));

		yield return new WaitForSeconds(1f);

		iTween.MoveTo(Door1, Door1Target.position, 3f);
		iTween.MoveTo(Door2, Door2Target.position, 3f);

        if (audio)
        {
            audio.clip = DoorOpenSound;
            audio.Play();
        }

		TP_Camera.Instance.camera.enabled = true;
		PlayerManager.state = PlayerManager.PlayerState.Play;
		CutsceneCamera.enabled = false;

		GUI_Ingame.Instance.ShowGUI();
	}
	
	IEnumerator FadeCutscene()
	{
		FadeEffectPlane.renderer.enabled = true;
		FadeEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 1f);
		// Alpha falls by 0.03 per frame, so from 1 it takes about 34 frames to reach zero.
		while (FadeEffectPlane.renderer.material.color.a > 0f) {
			FadeEffectPlane.renderer.material.color -= new Color(0f, 0f, 0f, 0.03f);
			yield return new WaitForEndOfFrame();
		}
		FadeEffectPlane.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		FadeEffectPlane.renderer.enabled = false;
	}
	
	IEnumerator CamShake(Camera cam, float startShakeAmount, float attenuation)
	{
		Vector3 startPosition = cam.transform.localPosition;
		float shakeAmount = startShakeAmount;
		while (shakeAmount > 0f) {
			// The offset is undone after each wait by restoring the local start position, so steps
			// never add up.
			cam.transform.position += new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount) * 0.8f, 0f);

			shakeAmount -= UnityEngine.Random.value * attenuation;
			yield return new WaitForSeconds(0.05f);
			cam.transform.localPosition = startPosition;
		}
		cam.transform.localPosition = startPosition;
	}
	
	/// <summary>
	/// Doors still tween, in 2 s instead of 3, and the plane made opaque in Awake is hidden so the
	/// level is visible at once.
	/// </summary>
	void SkipCutscene()
	{
		iTween.MoveTo(Door1, Door1Target.position, 2f);
		iTween.MoveTo(Door2, Door2Target.position, 2f);
		FadeEffectPlane.renderer.enabled = false;
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
	}
}

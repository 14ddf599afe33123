/*
 * Plays the cutscene that follows the first elevator button press and exposes the doors it opens.
 * The single instance registers itself in Start, so readers of Instance or Doors in their own
 * Start rely on this Start having run first. PlayCutscene freezes the player, hides the GUI and
 * waits for the spawn plane. It then shows Cam1 with its move and rotate tweens for 6 seconds and
 * cuts to Cam2 as its fade plane clears. It opens the doors, and after 3 seconds fades back to
 * black before returning control.
 */
using UnityEngine;
using System.Collections;

public class Prison3ElevatorCutscene : MonoBehaviour {
	
	public static Prison3ElevatorCutscene Instance;
	
	public Camera Cam1;
	public Camera Cam2;
	public Transform Cam2FadePlane;
	public GameObject[] Doors;
	
	private void Start() {
		Instance = this;
		this.Cam1.enabled = false;
		this.Cam2.enabled = false;
		this.Cam2FadePlane.renderer.enabled = false;
		return;
	}
	
	public IEnumerator PlayCutscene() {
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		LevelManager.Instance.SetNextObjective();
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		GUI_Ingame.Instance.HideGUI();
		AmmoDisplay.Instance.DisableDisplay();
		while (PlayerHealth.Instance.SpawnPlaneRunning) {
			yield return null;
		}
		this.Cam1.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		yield return new WaitForSeconds(1.0f);
		iTweenEvent.GetEvent(this.Cam1.gameObject, "camMove").Play();
		iTweenEvent.GetEvent(this.Cam1.gameObject, "camRotate").Play();
		yield return new WaitForSeconds(6.0f);
		StartCoroutine(FadeInCutscene());
		this.Cam2.enabled = true;
		this.Cam1.enabled = false;
		// Waits until FadeInCutscene has taken the plane fully transparent before opening the
		// doors.
		while (this.Cam2FadePlane.renderer.material.color.a > 0) {
			yield return null;
		}
		foreach (GameObject door in this.Doors) {
			iTweenEvent.GetEvent(door, "openRestes").Play();
		}
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(FadeOutCutscene());
		while (this.Cam2FadePlane.renderer.material.color.a < 1f) {
			yield return null;
		}
		TP_Camera.Instance.camera.enabled = true;
		this.Cam2.enabled = false;
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
		PlayerManager.state = PlayerManager.PlayerState.Play;
	}
	
	private IEnumerator FadeOutCutscene() {
		this.Cam2FadePlane.renderer.enabled = true;
		this.Cam2FadePlane.renderer.material.color -= new Color(0, 0, 0, 1.0f);
		while (this.Cam2FadePlane.renderer.material.color.a < 1.0f) {
			this.Cam2FadePlane.renderer.material.color += new Color(0, 0, 0, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		this.Cam2FadePlane.renderer.enabled = false;
		this.Cam2FadePlane.renderer.material.color -= new Color(0, 0, 0, 1.0f);
	}
	
	/// <summary>
	/// Forces the plane opaque by adding 1 to alpha, lowers it by 0.05 per frame to zero, then
	/// hides the renderer and adds 1 back so the plane is opaque for its next use.
	/// </summary>
	private IEnumerator FadeInCutscene() {
		this.Cam2FadePlane.renderer.enabled = true;
		this.Cam2FadePlane.renderer.material.color += new Color(0, 0, 0, 1.0f);
		while (this.Cam2FadePlane.renderer.material.color.a > 0.0f) {
			this.Cam2FadePlane.renderer.material.color -= new Color(0, 0, 0, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		this.Cam2FadePlane.renderer.enabled = false;
		this.Cam2FadePlane.renderer.material.color += new Color(0, 0, 0, 1.0f);
	}
}

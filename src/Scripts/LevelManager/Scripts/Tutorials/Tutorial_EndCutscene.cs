/*
 * Plays the tutorial's closing cutscene when the player's collider enters this trigger, then
 * unlocks and loads the next level. Start hides the cutscene camera and fade plane and records
 * both elevator door positions, which Cutscene later tweens the doors back to. Cutscene runs as a
 * coroutine. It saves state and clears the HUD and enemies, then switches cameras and starts
 * MovePlayer and FadeCutscene alongside itself, before writing PlayerPrefs and loading the level.
 */
using System.Collections;
using UnityEngine;

public class Tutorial_EndCutscene : MonoBehaviour {

	public Camera	CutsceneCamera;
	public Transform	CutsceneFadePlane;
	public ElevatorActivator	ElevatorScript;
	public int	prison1LevelID;

	private Collider	player;
	private Vector3	door1Pos;
	private Vector3	door2Pos;
	
	void Start() {
		CutsceneCamera.enabled = false;
		CutsceneFadePlane.renderer.enabled = false;
		// Caches the collider of the object tagged Player. OnTriggerEnter compares against it by
		// reference, so only that exact collider starts the cutscene.
		player = GameObject.FindWithTag("Player").collider;
		this.door1Pos = ElevatorScript.Door1.transform.position;
		this.door2Pos = ElevatorScript.Door2.transform.position;
	}
	
	void OnTriggerEnter( Collider other ) {
		if ( other == player ) {
			StartCoroutine(Cutscene());	
		}
	}
	
	private IEnumerator Cutscene() {
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		
		SaveGame_Helper.ClearLevelStats();
		SaveGame_Helper.ResetLevelState();
		SaveGame_Helper.SavePlayerState();
		
		PlayerManager.Instance.ClearLists();
		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();
		Targeting.Instance.TargetEnemy = null;
		foreach ( AI_Controller enemy in LevelManager.Instance.ActiveEnemyList ) {
			// Each active enemy is moved to the player's object pool position before it is
			// deactivated.
			enemy.transform.position = PlayerHealth.Instance.objectPool.position;
			enemy.gameObject.SetActive(false);
		}
		CutsceneFadePlane.renderer.enabled = false;
		// Lowers the fade plane's alpha by one, so FadeCutscene, which raises alpha by 0.03 per
		// frame while it is below 1, starts from a transparent plane.
		CutsceneFadePlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		StartCoroutine(MovePlayer());
		yield return null;
		
		yield return new WaitForSeconds(1f);
		iTween.MoveTo(ElevatorScript.Door1, this.door1Pos, 3f);
		iTween.MoveTo(ElevatorScript.Door2, this.door2Pos, 3f);
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(FadeCutscene());
		yield return new WaitForSeconds(1.5f);
		// Increments the prison1LevelID field itself and uses the result, so a value of 3 unlocks
		// and loads level index 4.
		PlayerManager.Instance.lastUnlockedLevel = prison1LevelID += 1;
		PlayerPrefs.SetInt("Last Unlocked Level", PlayerManager.Instance.lastUnlockedLevel);
		PlayerPrefs.SetInt("Tutorial done", 1);
		PlayerPrefs.Save();
		Debug.Log("Tutorial done set");
		Application.LoadLevel(PlayerManager.Instance.lastUnlockedLevel);
		CutsceneCamera.enabled = false;
	}
	
	IEnumerator FadeCutscene() {
		CutsceneFadePlane.renderer.enabled = true;
		while(CutsceneFadePlane.renderer.material.color.a < 1) {
			CutsceneFadePlane.renderer.material.color += new Color(0,0,0,0.03f);
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator MovePlayer() {
		while ( true ) {
			TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
			// Aims only on the horizontal plane by giving the target the player's own y. The
			// factor 8 * deltaTime eases the turn a little each frame. The loop has no exit and
			// keeps running until the level changes.
			player.transform.rotation = Quaternion.Slerp(player.transform.rotation, Quaternion.LookRotation( new Vector3( CutsceneCamera.transform.position.x , player.transform.position.y, CutsceneCamera.transform.position.z) - player.transform.position), 8 * Time.deltaTime);
			yield return null;
		}
	}
}

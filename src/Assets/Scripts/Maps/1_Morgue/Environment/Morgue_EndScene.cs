/*
 * Plays the level ending when the player enters this trigger after collecting the key. Cutscene
 * sets _sceneStarted and puts the player into the Cutscene state. While that flag is set, Update
 * walks the player toward MoveTarget and ramps up the cutscene camera's glow. The coroutine opens
 * every door, waits glowFadeTime, starts FadeCutscene and shows level stats once the fade plane's
 * alpha reaches 0.85. Start has to run first: it caches the glow and hides the camera and the
 * plane.
 */
using UnityEngine;
using System.Collections;

public class Morgue_EndScene : MonoBehaviour {

	public Morgue_Key key;
	public Camera CutsceneCamera;
	public Transform FadeEffectPlane;
	public Transform MoveTarget;
	public GameObject[] doors;
	public string tweenName;
	public Light endLight;
	public float glowFadeTime = 2f;
	public float glowTargetIntensity = 1.5f;

	private float _glowTimer;
	private GlowEffect _glow;
	private Transform _player;
	private bool _sceneStarted;

	void Start () {
		_glow = CutsceneCamera.GetComponent<GlowEffect>();
		
		CutsceneCamera.enabled = false;
		FadeEffectPlane.renderer.enabled = false;
		// Lowers alpha by 1, which makes an opaque material fully transparent so FadeCutscene
		// fades up from zero.
		FadeEffectPlane.renderer.material.color -= new Color(0, 0, 0, 1f);
		_player = GameObject.FindWithTag("Player").transform;
		_glow.enabled = false;
		_glow.glowIntensity = 0;
		_glowTimer = glowFadeTime;
	}

	void Update () {
		if (_sceneStarted) {
			MovePlayer();
			endLight.enabled = true;
			_glow.enabled = true;

			if (_glowTimer >= 0) {
				// Example with glowFadeTime 2 and glowTargetIntensity 1.5: after one second
				// _glowTimer is 1 and the intensity is 0.75.
				_glow.glowIntensity = Mathf.Lerp(0f, glowTargetIntensity, 1f - _glowTimer / glowFadeTime);
				_glowTimer -= Time.deltaTime;
			}
		}
	}

	void OnTriggerEnter (Collider other) {
		if (!key.disabled) return;
		if (other == _player.collider && !_sceneStarted) {
			StartCoroutine(Cutscene());
		}
	}

	IEnumerator Cutscene () {
		_sceneStarted = true;
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		CutsceneCamera.enabled = true;
		GUI_Ingame.Instance.HideGUI();
		Targeting.Instance.TargetEnemy = null;

		foreach (GameObject door in doors) {
			iTweenEvent.GetEvent(door, tweenName).Play();
		}

		yield return new WaitForSeconds(glowFadeTime);

        StartCoroutine(FadeCutscene());

        // Starting from zero alpha, 0.85 is passed after 29 steps of 0.03, so the stats appear
        // before the fade reaches full opacity.
        while (FadeEffectPlane.renderer.material.color.a < 0.85f) {
            yield return null;
        }

		LevelStats.Instance.ShowStats();
		CutsceneCamera.enabled = false;
	}

    IEnumerator FadeCutscene()
    {
        FadeEffectPlane.renderer.enabled = true;

        while (FadeEffectPlane.renderer.material.color.a < 1f)
        {
            // From zero alpha, 34 frames at 0.03 each reach opacity.
            FadeEffectPlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
            yield return new WaitForEndOfFrame();
        }

        FadeEffectPlane.renderer.enabled = false;
    }

    void MovePlayer() {
		// Walks the player at 1 unit per second until within 0.5 of MoveTarget. The turn is around
		// the vertical axis only, because the look point uses the player's own height.
		if (Vector3.Distance(TP_Controller.Instance.transform.position, MoveTarget.position) > 0.5f) {
            TP_Controller.controller.Move((MoveTarget.position - _player.position).normalized * 1f * Time.deltaTime);
            _player.rotation = Quaternion.Slerp(_player.rotation, Quaternion.LookRotation(new Vector3(MoveTarget.position.x, _player.position.y, MoveTarget.position.z) - _player.position), 8f * Time.deltaTime);
            Targeting.Instance.targetEnemy = MoveTarget;
            TP_Animator.Instance.MeshTransform.animation["walkForward"].speed = 2f;
			TP_Animator.Instance.MeshTransform.animation.CrossFade("walkForward");
		}
	}
}

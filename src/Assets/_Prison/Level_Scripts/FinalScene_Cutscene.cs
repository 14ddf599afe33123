/*
 * Runs the closing scene as three coroutines started together from Start. FadeInCutscene fades in,
 * then spawns explosions and lights fires one by one; MoveCamera plays each camPoints stage's
 * iTween events on cam and waits its tweenTime. Cutscene times the player's walk, the SWAT volley,
 * the player's death and the cheer against the tweenTime of camPoints[0] and camPoints[1], and
 * ends with FadeOutCutscene, which loads levelToLoad.
 */
using System.Collections;
using UnityEngine;

public class FinalScene_Cutscene : MonoBehaviour
{
    /// <summary>
    /// One camera stage: every tween named here starts at once, and the next stage begins after
    /// tweenTime seconds.
    /// </summary>
    [System.Serializable]
    public class CameraPoints
    {
        public string[] tweenNames;
        public float tweenTime;
    }

	public int			levelToLoad			= 24;
	public CameraPoints[] camPoints;
	public GameObject	cam;
	public Transform	FadePlane;
	public Transform[]	ExplosionPosition;
	public GameObject	ExplosionPrefab;
	public float		ExplosionDelay		= 2f;
	
	public FinalScene_PlayerController player;
	public FinalScene_SwatController[] swat;
	public ParticleEmitter[] Fire;
	
	private FinalScene_PlayerRagdoll _playerRagdoll;
	private bool _lastCamPointDone;
	private bool _fadingOut;
	
	void Awake() {
		// Fires stay off until FadeInCutscene turns them on after the explosions.
		foreach (ParticleEmitter emitter in Fire) {
			emitter.emit = false;
		}
		
		_fadingOut = false;
		_lastCamPointDone = false;
	}
	
	void Start()
	{
		_playerRagdoll = player.ragdoll;
		
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		
		StartCoroutine(FadeInCutscene());
		StartCoroutine(MoveCamera());
		StartCoroutine(Cutscene());
	}
	
	IEnumerator FadeOutCutscene()
	{
		_fadingOut = true;
		
		FadePlane.renderer.enabled = true;
		FadePlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
		while (FadePlane.renderer.material.color.a < 1f) {
			FadePlane.renderer.material.color += new Color(0f, 0f, 0f, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		// The level loads only once the plane is fully opaque.
		Application.LoadLevel(levelToLoad);
		
		FadePlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
	}
	
	IEnumerator FadeInCutscene()
	{
		FadePlane.renderer.enabled = true;
		FadePlane.renderer.material.color += new Color(0f, 0f, 0f, 1f);
		while (FadePlane.renderer.material.color.a > 0f) {
			FadePlane.renderer.material.color -= new Color(0f, 0f, 0f, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(ExplosionDelay);
		
		foreach (Transform t in ExplosionPosition)
		{
			// Explosions spawn 0.5 s apart in array order.
			Instantiate(ExplosionPrefab, t.position, t.rotation);
			yield return new WaitForSeconds(0.5f);
		}
		
		foreach (ParticleEmitter emitter in Fire) {
			emitter.emit = true;
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	IEnumerator MoveCamera()
	{
		for (int i = 0; i < camPoints.Length; i++)
		{
			foreach (string tween in camPoints[i].tweenNames) {
				iTweenEvent.GetEvent(cam, tween).Play();
			}
			yield return new WaitForSeconds(camPoints[i].tweenTime);
		}
		_lastCamPointDone = true;
	}
	
	IEnumerator Cutscene()
	{
		player.SetIsMoving();
		// Requires at least two camPoints. With camPoints[0].tweenTime of 4 the player walks for 3
		// s.
		yield return new WaitForSeconds(camPoints[0].tweenTime * 0.75f);
		player.CancelIsMoving();
		
		// With camPoints[1].tweenTime of 10, firing starts 5 s after the walk ends, the player
		// dies 2 s later and the ragdoll is pushed for another 8 s.
		yield return new WaitForSeconds(camPoints[1].tweenTime * 0.5f);
		
		foreach (FinalScene_SwatController swatUnit in swat) {
			swatUnit.FireWeapon();
		}
		
		yield return new WaitForSeconds(camPoints[1].tweenTime * 0.2f);
		
		player.SetDead();
		_playerRagdoll.calculateForce = true;
		
		yield return new WaitForSeconds(camPoints[1].tweenTime * 0.8f);
		_playerRagdoll.calculateForce = false;
		
		foreach (FinalScene_SwatController swatUnit in swat) {
			swatUnit.CancelFireWeapon();
			// Yielding inside the loop stops one unit per frame, so they do not all change
			// together.
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
		foreach (FinalScene_SwatController swatUnit in swat) {
			swatUnit.Cheer();
			yield return null;
		}
		
		yield return new WaitForSeconds(2f);
		
		StartCoroutine(FadeOutCutscene());
	}
}

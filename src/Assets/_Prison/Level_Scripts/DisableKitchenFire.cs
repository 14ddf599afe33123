/*
 * Lets the player put out the kitchen fire: standing in the trigger and looking at Target, they
 * press the action button to run a cutscene. The result is kept in PlayerPrefs under "Kitchen fire
 * disabled", so a checkpoint restart restores the finished state in Start, while a fresh start
 * (checkpoint -1) deletes the key first. OnActionButton is subscribed on trigger entry and removed
 * on exit, on use and on disable. Cutscene freezes the player, plays water and smoke, swaps
 * sectors, fades, advances the objective and returns control.
 */
using UnityEngine;
using System.Collections;

public class DisableKitchenFire : MonoBehaviour
{
	public Transform Target;
	public ParticleEmitter Fire;
	public ParticleEmitter Water;
	public ParticleEmitter Smoke;
	
	public Level_LightFlicker flickerLight;
	
	public GameObject ParticleRoot;
	public GameObject SectorToActivate;
	public GameObject SectorToDeactivate;
	
	public Material OutlineMaterial;
	private Material OriginalMaterial;
	
	public Camera CutsceneCamera;
	public Transform KitchenCutsceneFadePlane;
	
	private bool triggered;
	private iTweenEvent rot;
	private Transform player;
	
	void Awake()
	{
		rot = Target.GetComponent<iTweenEvent>();
		// The iTweenEvent stays disabled until OnActionButton enables it.
		rot.enabled = false;
		
		player = GameObject.FindWithTag("Player").transform;
	}
	
	void Start()
	{
		// Only a fresh start clears the saved state; any checkpoint keeps it.
		if (PlayerManager.Instance.activeCheckpointID == -1) {
			PlayerPrefs.DeleteKey("Kitchen fire disabled");
			PlayerPrefs.Save();
		}
		
		// The real material is kept so it can be put back once the fire is out; until then the
		// outline marks the target.
		OriginalMaterial = Target.renderer.material;
		Target.renderer.material = OutlineMaterial;
		
		triggered = false;
		
		SectorToActivate.SetActive(false);
		SectorToDeactivate.SetActive(true);
		
		CutsceneCamera.enabled = false;
		KitchenCutsceneFadePlane.renderer.enabled = false;
		
		Fire.gameObject.SetActive(true);
		Water.gameObject.SetActive(false);
		Smoke.gameObject.SetActive(false);
		// This check comes after the defaults so a saved key overrides every one of them.
		if (PlayerPrefs.HasKey("Kitchen fire disabled"))
		{
			triggered = true;
			
			Target.renderer.material = OriginalMaterial;
			
			Fire.gameObject.SetActive(false);
			Water.gameObject.SetActive(false);
			Smoke.gameObject.SetActive(false);
			ParticleRoot.SetActive(false);
			SectorToActivate.SetActive(true);
			SectorToDeactivate.SetActive(false);
			flickerLight.gameObject.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		EventManager.onActionButton -= OnActionButton;
	}
	
	void OnActionButton()
	{
		rot.enabled = true;
		
		triggered = true;
		
		ActionButton.Instance.DisableButton();
		
		Target.renderer.material = OriginalMaterial;
		
		StartCoroutine(Cutscene());
		
		// Removing the handler here means later presses do nothing, and triggered stops
		// OnTriggerEnter from adding it again.
		EventManager.onActionButton -= OnActionButton;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other == player.collider) {
			// Each entry while not triggered adds one subscription and each exit removes one, so
			// they stay balanced.
			if (!triggered)
				EventManager.onActionButton += OnActionButton;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if (PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if (other == player.collider) {
			RaycastHit hit;
			// If the ray hits nothing, the button keeps whatever state it had; it is enabled only
			// when the ray hits Target itself.
			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit)) {
				if (hit.collider == Target.collider && !triggered)
					ActionButton.Instance.EnableButton();
				else
					ActionButton.Instance.DisableButton();
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other == player.collider) {
			if (!triggered)
				EventManager.onActionButton -= OnActionButton;
			
			ActionButton.Instance.DisableButton();
		}
	}
	
	IEnumerator Cutscene()
	{
		PlayerManager.state = PlayerManager.PlayerState.Cutscene;
		GUI_Ingame.Instance.HideGUI();
		
		TP_Motor.Instance.MoveVector = Vector3.zero;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");
		
		// The cutscene camera takes over only once PlayerHealth's spawn plane has finished fading
		// in.
		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		while (PlayerHealth.Instance.SpawnPlaneRunning) {
			yield return null;
		}
		
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		// The key is set before the effects play, so the fire counts as out from here on.
		PlayerPrefs.SetInt("Kitchen fire disabled", 1);
		
		yield return new WaitForSeconds(1f);
		
		Water.gameObject.SetActive(true);
		Smoke.gameObject.SetActive(true);
		Water.emit = true;
		Smoke.emit = true;
		
		yield return new WaitForSeconds(1f);
		
		Fire.emit = false;
		
		yield return new WaitForSeconds(3f);
		
		SectorToActivate.SetActive(true);
		SectorToDeactivate.SetActive(false);
		StartCoroutine(FadeCutscene());
		
		yield return null;
		
		// The cleanup below runs once the fade plane is fully opaque, so it happens behind a
		// covered screen.
		while (KitchenCutsceneFadePlane.renderer.material.color.a < 1f) {
			yield return null;
		}
		
		LevelManager.Instance.SetNextObjective();
		
		TP_Camera.Instance.camera.enabled = true;
		CutsceneCamera.enabled = false;
		
		Fire.gameObject.SetActive(false);
		Water.gameObject.SetActive(false);
		Smoke.gameObject.SetActive(false);
		flickerLight.gameObject.SetActive(false);
		ParticleRoot.SetActive(false);
		
		GUI_Ingame.Instance.ShowGUI();
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
	}
	
	IEnumerator FadeCutscene()
	{
		KitchenCutsceneFadePlane.renderer.enabled = true;
		// Subtracting 1 starts the plane transparent; adding 0.05 per frame reaches full opacity
		// in about 20 frames.
		KitchenCutsceneFadePlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
		while (KitchenCutsceneFadePlane.renderer.material.color.a < 1f) {
			KitchenCutsceneFadePlane.renderer.material.color += new Color(0f, 0f, 0f, 0.05f);
			yield return new WaitForEndOfFrame();
		}
		KitchenCutsceneFadePlane.renderer.enabled = false;
		KitchenCutsceneFadePlane.renderer.material.color -= new Color(0f, 0f, 0f, 1f);
	}
}

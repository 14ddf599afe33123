/*
 * Makes a water tower a damageable target that ignores hits until its trigger activates it. Once
 * active, it shows its remaining health on the progress bar and plays a destruction cutscene when
 * health reaches zero. It joins the EnemyManager damage and kill lists in Start and leaves them in
 * OnDestroy. Destruction is saved in PlayerPrefs, so a checkpoint reload restores the wrecked
 * tower without the cutscene.
 */
using UnityEngine;
using System.Collections;

public class Street2WaterTower : MonoBehaviour, IDamageable<int>, IKillable 
{
	public static Street2WaterTower Instance;

	public Camera CutsceneCamera;
	public Transform FadePlane;

	public GameObject TowerMesh;
	public GameObject DestroyedTower;
	public GameObject KillTrigger;

	public AudioClip[] HitSound;
	public AudioClip WaterSound;

	public Material OutlineMaterial;
	/// <summary>
	/// Captured in Start, before the trigger swaps in OutlineMaterial, so the cutscene can restore
	/// the tower's original look.
	/// </summary>
	private Material startMaterial;

	public ParticleEmitter[] FlameParticles;
	public ParticleEmitter DestroyParticles;
	public ParticleEmitter WaterParticles;

	public Level_LightFlicker flickerLight;

	public int curHealth;
	public int MaxHealth = 800;

	private EnemyManager _enemyManager;

	private bool _activated, _destroyed;
	public bool Activated { get { return _activated; } set { _activated = value; } }
	public bool Destroyed { get { return _destroyed; } set { _destroyed = value; } }

	public string fonsText;

	private bool _inCutscene;

	void Awake()
	{
		Instance = this;
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
	}

	void Start () 
	{
		_enemyManager.killableList.Add(this);
		_enemyManager.damagableListInt.Add(this);

		foreach(ParticleEmitter p in FlameParticles)
		{
			p.emit = true;
		}
	
		DestroyParticles.emit = false;
		WaterParticles.emit = false;
		DestroyedTower.SetActive(false);

		CutsceneCamera.enabled = false;
		FadePlane.renderer.enabled = false;

		curHealth = MaxHealth;
		startMaterial = TowerMesh.renderer.material;

		// A checkpoint ID of -1 clears the saved destruction, so the tower starts intact.
		if(PlayerManager.Instance.activeCheckpointID == -1)
		{
			PlayerPrefs.DeleteKey("Street2WaterTower destroyed");
		}
	
		if(PlayerPrefs.HasKey("Street2WaterTower destroyed"))
		{
			// Both flags are set, so AdjustHealth ignores hits and the trigger will not reactivate
			// the tower.
			_activated = true;
			_destroyed = true;

			Destroy(KillTrigger);
			TowerMesh.SetActive(false);
			DestroyedTower.SetActive(true);
			flickerLight.gameObject.SetActive(false);
			
			foreach(ParticleEmitter p in FlameParticles)
			{
				p.gameObject.SetActive(false);
			}
		}
	}

	void Update()
	{
		if(!_destroyed && _activated)
		{
			// With MaxHealth 800 and curHealth 600 the slider reads 0.75; the float casts avoid
			// integer division, which would give 0.
			GUI_ProgresBar.Instance.progress.sliderValue = (float)curHealth / (float)MaxHealth;
		}
	}

	void OnDestroy()
	{
		if(_enemyManager)
		{
			_enemyManager.killableList.Remove(this);
			_enemyManager.damagableListInt.Remove(this);
		}
	}

	public void AdjustHealth(int amount)
	{
		if(!_activated || _destroyed)
			return;

		// Only negative amounts lower health; positive ones heal and are capped at MaxHealth
		// below.
		curHealth += amount;

		if(audio)
		{
			// Random.Range with int arguments excludes the upper bound, so the index stays inside
			// HitSound.
			audio.clip = HitSound[Random.Range(0, HitSound.Length)];
			audio.loop = false;
			audio.Play();
		}

		if(curHealth > MaxHealth)
		{
			curHealth = MaxHealth;
		}
	
		if(curHealth <= 0)
		{
			PlayerPrefs.SetInt("Street2WaterTower destroyed", 1);
			PlayerPrefs.Save();

			// _destroyed stays false until the cutscene ends, so hits keep arriving; this guard
			// stops a second cutscene from starting.
			if(!_inCutscene)
			{
				StartCoroutine(TowerCutscene());
			}		
		}
	}

	/// <summary>
	/// Empty to satisfy IKillable; the tower is destroyed through AdjustHealth instead.
	/// </summary>
	public void Kill()
	{}

	public void SetHitPosition(Vector3 hitPos) 
	{

	}

	public Collider GetCollider() 
	{ 
		return transform.collider; 
	}

	public IEnumerator TowerCutscene()
	{
		_inCutscene = true;

		GUI_ProgresBar.Instance.HideGUI();

		yield return null;

		AmmoDisplay.Instance.DisableDisplay();
		GUI_Ingame.Instance.HideGUI();

		yield return null;

		PlayerManager.state = PlayerManager.PlayerState.Cutscene;

		TP_Motor.Instance.MoveVector = Vector3.zero;
		
		TP_Animator.Instance.State = TP_Animator.AnimationState.Idle;
		TP_Animator.Instance.MeshTransform.animation.CrossFade("idle");

		PlayerHealth.Instance.StartCoroutine(PlayerHealth.Instance.FadeInSpawnPlane());
		
		while(PlayerHealth.Instance.SpawnPlaneRunning)
		{
			yield return null;
		}
		
		CutsceneCamera.enabled = true;
		TP_Camera.Instance.camera.enabled = false;
		
		TowerMesh.renderer.material = startMaterial;

		yield return new WaitForSeconds(1f);

		DestroyParticles.Emit();
		WaterParticles.emit = true;
		
		// Play some water going with sound
		if(audio)
		{
			audio.clip = WaterSound;
			audio.Play();
		}

		TowerMesh.SetActive(false);
		DestroyedTower.SetActive(true);

		yield return new WaitForSeconds(1f);

		foreach(ParticleEmitter p in FlameParticles)
		{
			p.emit = false;
		}

		flickerLight.gameObject.SetActive(false);

		Destroy(KillTrigger);

		yield return new WaitForSeconds(2f);

		WaterParticles.emit = false;

		yield return new WaitForSeconds(2f);

		_destroyed = true;

		TP_Camera.Instance.camera.enabled = true;
		CutsceneCamera.enabled = false;

		WaterParticles.gameObject.SetActive(false);

		foreach(ParticleEmitter p in FlameParticles)
		{
			p.gameObject.SetActive(false);
		}

		StartCoroutine(FadeCutscene());
		
		while(FadePlane.renderer.material.color.a < 1f)
		{
			yield return null;
		}
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
		LevelManager.Instance.SetNextObjective();
	
		GUI_Ingame.Instance.ShowGUI();
		AmmoDisplay.Instance.EnableDisplay();
		GUI_ProgresBar.Instance.HideGUI();

		yield return null;

		// Waits one frame after restoring the UI, then deactivates the tower object, which also
		// stops any coroutine still running on it.
		gameObject.SetActive(false);
	}
	
	IEnumerator FadeCutscene()
	{
		FadePlane.renderer.enabled = true;
		
		while(FadePlane.renderer.material.color.a < 1f)
		{
			FadePlane.renderer.material.color += new Color(0f, 0f, 0f, 0.03f);
			
			yield return new WaitForEndOfFrame();
		}
		
		FadePlane.renderer.enabled = false;
	}
}

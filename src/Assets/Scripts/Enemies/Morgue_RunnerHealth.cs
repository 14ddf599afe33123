/*
 * Tracks health for a runner enemy and reacts to damage, fire, targeting and death. Start
 * registers the component with EnemyManager's killable and damageable lists, and OnDestroy removes
 * it. AdjustHealth is the single path for every health change. It shifts the target arrow's colour
 * toward red, starts a hit flash, and calls Kill at zero. Kill awards score and kill counts,
 * spawns a ragdoll or a killstreak bag, and hands death to the controller. It may also release
 * this level's key.
 */
using UnityEngine;
using System.Collections;

public class Morgue_RunnerHealth : MonoBehaviour, IDamageable<int>, IKillable {
	public Transform ObjectPool;
	public GameObject KillstreakBag;
	public GameObject KillstreakParticles;
	public Morgue_Key key;
	public ParticleSystem FireParticles;
	public Transform Mesh;
	public Transform boneMesh;
	public RagdollController Ragdoll;
	public Transform ArrowTransform;

	public int PointsForKillingMe = 10;
	public int curHealth;
	public int maxHealth;
	public Color HitColor;
	Transform _player;

	Vector3 _hitPosition;
	Color _healthColor;
	Color _originalColor;
	bool _fadingHitColor;

	Transform _myTransform;
	GameObject _myObject;
	EnemyManager _enemyManager;
	Morgue_RunnerController _controller;

	public bool IsHit { get; set; }
	public bool IsOnFire { get; set; }
	public bool IsShielded { get; set; }

	public Vector3 HitPosition {
		get { return _hitPosition; }
		set { _hitPosition = value; }
	}

	void Awake() {
		_myTransform = transform;
		_myObject = gameObject;
		_hitPosition = _myTransform.position;
		_controller = GetComponent<Morgue_RunnerController>();

		// Needs an object tagged "Player" and an EnemyManager in the scene when Awake runs.
		_player = GameObject.FindWithTag("Player").transform;
		_enemyManager = (EnemyManager)FindObjectOfType(typeof(EnemyManager));
	}

	void OnEnable() {
		if (FireParticles != null) FireParticles.Stop();
	}

	void Start() {
		_enemyManager.killableList.Add(this);
		_enemyManager.damagableListInt.Add(this);
		curHealth = maxHealth;
		ArrowTransform.gameObject.SetActive(false);

		_healthColor = new Color(0, 1, 0);
		ArrowTransform.renderer.material.color = _healthColor;
		_originalColor = Mesh.renderer.material.color;

		if (FireParticles != null) FireParticles.Stop();
	}

	void Update() {

		if (Targeting.Instance.TargetEnemy == _myTransform) {
			ArrowTransform.gameObject.SetActive(true);
			Quaternion rot = Quaternion.LookRotation(_player.position - ArrowTransform.position);
			// Zeroing the x and z components keeps the arrow turning mostly about the vertical
			// axis.
			rot.x = 0;
			rot.z = 0;
			ArrowTransform.rotation = Quaternion.Slerp(ArrowTransform.rotation, rot, 10 * Time.deltaTime);
		}
		else {
			ArrowTransform.gameObject.SetActive(false);
		}
	}

	void OnDestroy() {
		if (_enemyManager) {
			if (_enemyManager.killableList.Contains(this)) _enemyManager.killableList.Remove(this);
			if (_enemyManager.damagableListInt.Contains(this)) _enemyManager.damagableListInt.Remove(this);
		}

	}

	public void AdjustHealth(int amount) {
		if (IsShielded) { return; }

		curHealth += amount;
		// Healing moves the arrow's colour toward green and damage moves it toward red. For
		// example, -5 with maxHealth 100 gives -0.05, so green drops and red rises by 0.05.
		float percentage = (float)amount / (float)maxHealth;
		_healthColor.g += percentage;
		_healthColor.r -= percentage;

		// Only negative amounts mark the runner as hit, which wakes the controller. A new flash
		// starts only if none is already running.
		if (amount < 0) {
			IsHit = true;
			ArrowTransform.renderer.material.color = _healthColor;
			if (!_fadingHitColor) {
				StartCoroutine(FadeHitColor());
			}

		}
		// Healing is clamped to maxHealth, but a health value below zero is left as it is.
		if (curHealth > maxHealth) { curHealth = maxHealth; }
		if (curHealth <= 0) { Kill(); }
	}

	public void Kill() {
		PlayerManager.Instance.KillsInSector++;
		PlayerManager.Instance.AddWeaponTypeKill();
		WeaponShopSelection.Instance.StartCoroutine(WeaponShopSelection.Instance.SetAvailableWeapons(PlayerManager.Instance.ActiveWeaponData.Type));
		PlayerManager.Instance.AddScore(PointsForKillingMe);
		PlayerManager.Instance.TotalKills++;
		PlayerManager.Instance.KillsInLevel++;
		PlayerManager.Instance.MoneyEarnedInLevel += PointsForKillingMe;

		if (Ragdoll != null) {
			// Once the number of active ragdolls reaches the manager's cap, a killstreak bag and
			// particles are spawned instead of a ragdoll.
			if (RagdollController.ActiveInstances < _enemyManager.maxRagdolls) {
				Ragdoll.transform.position = transform.position;
				Ragdoll.transform.rotation = transform.rotation;
				// Copies the live bone pose and passes the agent's velocity so the ragdoll
				// continues the runner's motion.
				Ragdoll.CopyTransformsRecursive(boneMesh, Ragdoll.modelMesh, _controller.steeringScript.Agent.velocity);
				Ragdoll.EnableRagdoll();
				// The push goes up and away from the player, through the last recorded hit
				// position.
				Ragdoll.SetForceAtPos(_myTransform.position, _myTransform.up + (_hitPosition - _player.position).normalized);
			}
			else {
				//SPAWN KILLSTREAK BAG
				InfoText.Instance.ShowNotification("Killstreak bonus!");
				InfoText.Instance.ShowNotification(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].ObjectiveText);

				Instantiate(KillstreakParticles, _myTransform.position, _myTransform.rotation);
				Instantiate(KillstreakBag, _myTransform.position, _myTransform.rotation);

			}
		}

		Targeting.Instance.TargetEnemy = null;

		_healthColor = new Color(0, 1, 0);
		ArrowTransform.renderer.material.color = _healthColor;

		_controller.SetDead();
		if (FireParticles != null) FireParticles.Stop();

		// The key is placed and the objective advanced only while the preference "morgue_key_"
		// plus the key's ID is absent.
		if (!PlayerPrefs.HasKey("morgue_key_" + key.ID)) { // if key does not exist, spawn it
			key.transform.position = _myTransform.position;
			LevelManager.Instance.SetNextObjective();
			key.gameObject.SetActive(true);
		}

		Audio_PlayerVoiceController.instance.PlayPhrase(Audio_PlayerVoiceController.PhraseState.EnemyHit);
	}

	public void SetHitPosition(Vector3 hitPos) {
		_hitPosition = hitPos;
	}

	public void SetHealthToMax() {
		// This stops the fire and flash coroutines, so their flags and colours are reset by hand
		// below.
		StopAllCoroutines();
		IsOnFire = false;
		if (FireParticles != null) FireParticles.Stop();
		// Adding maxHealth always clamps to full health, and a positive amount does not set IsHit.
		AdjustHealth(maxHealth);
		_healthColor = new Color(0, 1, 0);
		ArrowTransform.renderer.material.color = _healthColor;
		Mesh.renderer.material.color = _originalColor;
		_fadingHitColor = false;
	}

	public void SetOnFire() {
		// It is started by name, and IsOnFire stops a second burn from stacking on one already
		// running.
		if (!IsOnFire) { StartCoroutine("SetFireDamage"); }
	}

	public Collider GetCollider() {
		return _myTransform.collider;
	}

	IEnumerator SetFireDamage() {
		IsOnFire = true;
		if (FireParticles != null) FireParticles.Play();
		// Ten ticks of -5 spaced 0.3 seconds apart deal 50 damage over about three seconds.
		for (int i = 10; i > 0; i--) {
			AdjustHealth(-5);
			yield return new WaitForSeconds(0.3f);
		}
		if (FireParticles != null) FireParticles.Stop();
		IsOnFire = false;
	}

	IEnumerator FadeHitColor() {
		float difR = HitColor.r - _originalColor.r;
		float difG = HitColor.g - _originalColor.g;
		float difB = HitColor.b - _originalColor.b;

		_fadingHitColor = true;
		Mesh.renderer.material.color = _originalColor;

		// Channels rise by a third of their difference per frame, then fall by a fifth. With r
		// going from 0.2 to 0.8, the step is 0.2 up over 3 frames and 0.12 down over 5.
		while (Mesh.renderer.material.color.r < HitColor.r || Mesh.renderer.material.color.g < HitColor.g || Mesh.renderer.material.color.b < HitColor.b) {
			if (Mesh.renderer.material.color.r < HitColor.r) {
				Mesh.renderer.material.color += new Color(difR / 3.0f, 0, 0);
			}
			if (Mesh.renderer.material.color.g < HitColor.g) {
				Mesh.renderer.material.color += new Color(0, difG / 3.0f, 0);
			}
			if (Mesh.renderer.material.color.b < HitColor.b) {
				Mesh.renderer.material.color += new Color(0, 0, difB / 3.0f);
			}

			yield return null;
		}

		while (Mesh.renderer.material.color.r > _originalColor.r || Mesh.renderer.material.color.g > _originalColor.g || Mesh.renderer.material.color.b > _originalColor.b) {

			if (Mesh.renderer.material.color.r > _originalColor.r) {
				Mesh.renderer.material.color -= new Color(difR / 5.0f, 0, 0);
			}
			if (Mesh.renderer.material.color.g > _originalColor.g) {
				Mesh.renderer.material.color -= new Color(0, difG / 5.0f, 0);
			}

			if (Mesh.renderer.material.color.b > _originalColor.b) {
				Mesh.renderer.material.color -= new Color(0, 0, difB / 5.0f);
			}
			yield return null;
		}
		// Snapping to the original colour removes any overshoot left by the last step.
		Mesh.renderer.material.color = _originalColor;
		_fadingHitColor = false;

	}

}

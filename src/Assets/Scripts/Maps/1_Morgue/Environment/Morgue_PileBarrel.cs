/*
 * Explosive barrel that registers with EnemyManager as killable and damageable. AdjustHealth
 * clamps health to 0..MaxHealth and flashes the mesh toward HitColor. Below StartBurnHealth,
 * Update starts the fire effects, and StartBurn drains one point every 0.3 seconds. At zero health
 * Kill runs after 0.4 seconds: it deactivates the barrel, awards score and money, spawns the
 * explosion and makes pileController dissolve the pile.
 */
using UnityEngine;
using System.Collections;

public class Morgue_PileBarrel : MonoBehaviour, IKillable, IDamageable<int> {

	public Morgue_PileController pileController;
	public GameObject BarrelMesh;
	public ParticleEmitter BurnParticles;
	public ParticleEmitter BurnParticles2;
	public ParticleEmitter BurnParticlesSmoke;
	public Transform Explosion;
	public Color HitColor;
	public AudioSource BurnAudio;
	public AudioClip[] HitSound;
	public int MaxHealth;
	public int StartBurnHealth = 50;
	public int PointsForKillingMe = 5;
	
	private Transform _myTransform;
	private EnemyManager _enemyManager;
	public int _curHealth;
	private bool _isBurning;
	private Color _originalColor;
	private bool _fadingHitColor;

	void Awake () {
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		_myTransform = transform;
	}
	
	void Start () {
		_enemyManager.killableList.Add(this);
		_enemyManager.damagableListInt.Add(this);

		// A saved morgue_pile_done means the pile was cleared earlier, so the barrel is hidden.
		if (PlayerPrefs.HasKey("morgue_pile_done")) {
			gameObject.SetActive(false);
		}

		_curHealth = MaxHealth;
		BurnParticles.emit = false;
		BurnParticles2.emit = false;
		BurnParticlesSmoke.emit = false;
		_originalColor = BarrelMesh.renderer.material.color;
	}
	
	void Update () {
		// StartBurn sets _isBurning before its first yield, which happens inside StartCoroutine,
		// so this block runs only once.
		if (_curHealth < StartBurnHealth && !_isBurning) {
			if (BurnAudio) {
				BurnAudio.enabled = true;
				BurnAudio.loop = true;
				BurnAudio.Play();
			}
			BurnParticles.emit = true;
			BurnParticles2.emit = true;
			BurnParticlesSmoke.emit = true;
			StartCoroutine(StartBurn(0.3f));
		}

		// IsInvoking keeps Kill from being queued again on each frame of the 0.4 second delay.
		if (_curHealth <= 0 && !IsInvoking("Kill")) {
			Invoke("Kill", 0.4f);
		}
	}
	
	void OnDestroy () {
		if (_enemyManager) {
			_enemyManager.killableList.Remove(this);
			_enemyManager.damagableListInt.Remove(this);
		}
	}
	
	public void AdjustHealth (int amount) {
		_curHealth += amount;
		if (amount < 0) {
			if (audio) {
				// The integer Random.Range excludes its upper bound, so every entry of HitSound
				// can be chosen.
				audio.clip = HitSound[Random.Range(0, HitSound.Length)];
				audio.loop = false;
				audio.Play();
			}
			StartCoroutine(FadeHitColor());
		}
		// Example: MaxHealth 100, health 95 and amount +10 give 105, which is clamped to 100.
		if (_curHealth > MaxHealth) {
			_curHealth = MaxHealth;
		}
		if (_curHealth < 0) {
			_curHealth = 0;
		}
	}
	
	public IEnumerator StartBurn (float timer)
	{
		_isBurning = true;
		// Example: from 49 health the first decrement is immediate, so zero is reached after 48
		// waits, about 14.4 seconds, unless damage gets there sooner.
		while (_curHealth > 0) {
			_curHealth--;
			yield return new WaitForSeconds(timer);
		}
		audio.loop = false;
	}
	
	public void Kill()
	{
		if (BurnAudio) {
			BurnAudio.loop = false;
			BurnAudio.Stop();
			BurnAudio.enabled = true;
		}
		gameObject.SetActive(false);
		BarrelMesh.SetActive(false);
		BurnParticles.emit = false;
		BurnParticles2.emit = false;
		BurnParticlesSmoke.emit = false;
		// Uses the key scheme object plus list index that DoorGeneratorTrigger uses, with 0
		// marking the barrel as done.
		PlayerPrefs.SetInt("object" + PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
		PlayerManager.Instance.AddScore(PointsForKillingMe);
		PlayerManager.Instance.MoneyEarnedInLevel += PointsForKillingMe;
		PlayerManager.Instance.BarrelsDestroyed++;
		Instantiate(Explosion, _myTransform.position, _myTransform.rotation);
        pileController.DestroyPile();
	}

	/// <summary>
	/// The barrel makes no use of hit positions.
	/// </summary>
	public void SetHitPosition (Vector3 hitPos) {}
	
	public Collider GetCollider () {
		return _myTransform.collider;
	}

	IEnumerator FadeHitColor()
	{
		// The colour rises by a third of the gap per frame and falls by a fifth, so the flash
		// takes about three frames up and five down. Channels where HitColor is not brighter than
		// the original are left unchanged.
		float difR = HitColor.r - _originalColor.r;
		float difG = HitColor.g - _originalColor.g;
		float difB = HitColor.b - _originalColor.b;

		_fadingHitColor = true;
		// Starting from the original colour means a new hit restarts the flash from the bottom.
		BarrelMesh.renderer.material.color = _originalColor;

		while (BarrelMesh.renderer.material.color.r < HitColor.r || BarrelMesh.renderer.material.color.g < HitColor.g || BarrelMesh.renderer.material.color.b < HitColor.b)
		{
			if (BarrelMesh.renderer.material.color.r < HitColor.r)
			{
				BarrelMesh.renderer.material.color += new Color(difR/3, 0, 0);
			}
			if (BarrelMesh.renderer.material.color.g < HitColor.g)
			{
				BarrelMesh.renderer.material.color += new Color(0, difG/3, 0);
			}
			if (BarrelMesh.renderer.material.color.b < HitColor.b)
			{
				BarrelMesh.renderer.material.color += new Color(0, 0, difB/3);
			}
			yield return null;
		}
		while (BarrelMesh.renderer.material.color.r > _originalColor.r || BarrelMesh.renderer.material.color.g > _originalColor.g || BarrelMesh.renderer.material.color.b > _originalColor.b)
		{
			if (BarrelMesh.renderer.material.color.r > _originalColor.r)
			{
				BarrelMesh.renderer.material.color -= new Color(difR/5, 0, 0);
			}
			if (BarrelMesh.renderer.material.color.g > _originalColor.g)
			{
				BarrelMesh.renderer.material.color -= new Color(0, difG/5, 0);
			}
			if (BarrelMesh.renderer.material.color.b > _originalColor.b)
			{
				BarrelMesh.renderer.material.color -= new Color(0, 0, difB/5);
			}
			yield return null;
		}

		BarrelMesh.renderer.material.color = _originalColor;
		_fadingHitColor = false;
	}
}

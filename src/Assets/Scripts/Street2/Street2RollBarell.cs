/*
 * A damageable barrel that sets the Street2Roll wheel rolling once it is destroyed. It registers
 * with the scene's EnemyManager lists so damage can reach it through AdjustHealth. When health
 * falls below StartBurnHealth, Update starts the flames, smoke and StartBurn, which drains one
 * point every 0.3 seconds. Reaching zero runs Kill, which activates the wheel, hides the barrel,
 * adds score and spawns an explosion. If the wheel's finished key is stored while a checkpoint is
 * active, the barrel starts hidden.
 */
using UnityEngine;
using System.Collections;

public class Street2RollBarell : MonoBehaviour, IDamageable<int>, IKillable {

	public GameObject BarrelMesh;
	public ParticleEmitter BurnParticles, BurnParticles2, SmokeParticles;
	public Transform Explosion;
	public Color HitColor;
	public AudioSource BurnAudio;
	public AudioClip[] HitSound;
	public int StartBurnHealth = 50;
	public int PointsForKillingMe = 5;
	public int MaxHealth;

	AudioSource _audio;
	EnemyManager _enemyManager;
	Transform _myTransform;
	Color _originalColor;
	int _curHealth;
	bool _isBurning;
	bool _fadingHitColor;

	void Awake(){
		
		_myTransform = transform;
		_audio = audio;
		_enemyManager = FindObjectOfType(typeof (EnemyManager)) as EnemyManager;
	}
	
	void Start () {
		
		_enemyManager.killableList.Add(this);
		_enemyManager.damagableListInt.Add(this);
		_curHealth = MaxHealth;
		BurnParticles.emit = false;
		BurnParticles2.emit = false;
		SmokeParticles.emit = false;
		_originalColor = BarrelMesh.renderer.material.color;
		
		if(PlayerManager.Instance.activeCheckpointID == -1 && PlayerPrefs.HasKey("Street2Wheel finished"))
		{
			PlayerPrefs.DeleteKey("Street2Wheel finished");
	        PlayerPrefs.Save();
		}
		if(PlayerPrefs.HasKey("Street2Wheel finished"))
		{
			gameObject.SetActive(false);
		}
	}
	
	void Update () {
		
		// StartBurn sets _isBurning before its first yield, so this branch runs once. Example:
		// with MaxHealth 100 and StartBurnHealth 50, a hit of -60 leaves 40 and starts the burn,
		// which then needs 40 ticks, about 12 seconds, to reach 0.
		if(_curHealth < StartBurnHealth && !_isBurning)
		{
			if(BurnAudio)
			{BurnAudio.enabled = true;
			BurnAudio.loop = true;
			BurnAudio.Play();
			}
			BurnParticles.emit = true;
			BurnParticles2.emit = true;
			SmokeParticles.emit = true;
			StartCoroutine(StartBurn(0.3f));
		}
		
		if(_curHealth <= 0)
		{
			Kill();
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
	
	public void AdjustHealth(int amount) {
			
		_curHealth += amount;
		
		if(amount < 0)
		{
			if(_audio && !_isBurning)
			{
				_audio.clip = HitSound[Random.Range(0,HitSound.Length)];
				_audio.loop = false;
				_audio.Play();
			}
			StartCoroutine(FadeHitColor());
		}
		
		// Health is clamped to the range 0 to MaxHealth after the change, so overkill leaves 0 and
		// healing stops at MaxHealth.
		if(_curHealth > MaxHealth)
		{_curHealth = MaxHealth;}
		
		if(_curHealth < 0)
		{_curHealth = 0;}
	}
	
	public IEnumerator StartBurn(float timer){
		_isBurning = true;
		if(audio)
		{
			audio.Play();
			audio.loop = true;
		}
		// The burn decrements health directly, bypassing AdjustHealth, so it plays no hit sound
		// and no flash.
		while(_curHealth > 0){
			_curHealth -- ;
			yield return new WaitForSeconds(timer);
		}
		
		if(audio)
		{
			audio.loop=false;
		}
	}
	
	public void Kill()
	{
		if(BurnAudio)
		{
			BurnAudio.loop = false;
			BurnAudio.Stop();
			BurnAudio.enabled = true;
		}
		Street2Roll.Instance.Activate();
		gameObject.SetActive(false);
		BarrelMesh.SetActive(false);
		BurnParticles.emit = false;
		BurnParticles2.emit = false;
		SmokeParticles.emit = false;
		PlayerManager.Instance.AddScore(PointsForKillingMe);
		Instantiate(Explosion, _myTransform.position, _myTransform.rotation);
	}
	
	public void SetHitPosition(Vector3 hitPos) {}
	
	public Collider GetCollider() {
		return _myTransform.collider;
	}
	
	IEnumerator FadeHitColor()
	{
		// Each step is a fraction of the gap between HitColor and the original colour. With
		// original red 0.2 and hit red 0.8, the gap of 0.6 rises 0.2 per frame, reaching 0.8 in
		// about 3 frames. It then falls 0.12 per frame, back in about 5 frames.
		float difR =(HitColor.r- _originalColor.r);
        float difG = (HitColor.g - _originalColor.g);
        float difB = (HitColor.b - _originalColor.b);
		
		_fadingHitColor = true;
	
		BarrelMesh.renderer.material.color = _originalColor;
		
		while((BarrelMesh.renderer.material.color.r < HitColor.r || BarrelMesh.renderer.material.color.g < HitColor.g || BarrelMesh.renderer.material.color.b < HitColor.b))
		{
			
			if(BarrelMesh.renderer.material.color.r < HitColor.r)
			{
				BarrelMesh.renderer.material.color += new Color(difR/3.0f,0,0);
			}
			if(BarrelMesh.renderer.material.color.g < HitColor.g)
			{
				BarrelMesh.renderer.material.color += new Color(0,difG/3.0f,0);	
			}
			if(BarrelMesh.renderer.material.color.b < HitColor.b)
			{
				BarrelMesh.renderer.material.color += new Color(0,0,difB/3.0f);	
			}
			yield return null;
		}
		
		while(BarrelMesh.renderer.material.color.r > _originalColor.r || BarrelMesh.renderer.material.color.g > _originalColor.g || BarrelMesh.renderer.material.color.b > _originalColor.b)
		{
			if(BarrelMesh.renderer.material.color.r > _originalColor.r)
			{
				BarrelMesh.renderer.material.color -= new Color(difR/5.0f,0,0);
			}
			if(BarrelMesh.renderer.material.color.g > _originalColor.g)
			{
				BarrelMesh.renderer.material.color -= new Color(0,difG/5.0f,0);
			}
			if(BarrelMesh.renderer.material.color.b > _originalColor.b)
			{
				BarrelMesh.renderer.material.color -= new Color(0,0,difB/5.0f);
			}
			yield return null;
		}
		// The colour snaps back exactly, since the last step can overshoot below the original.
		BarrelMesh.renderer.material.color = _originalColor;
		_fadingHitColor = false;
	}
}

/*
 * Runs a destructible barrel that registers with the scene's EnemyManager as damageable and
 * killable, takes hits through AdjustHealth, and starts burning once health drops below
 * StartBurnHealth. While it burns, a coroutine drains one health point every 0.3 seconds and
 * Update flickers the light. At zero health Update schedules Kill, which hides the object, records
 * it as destroyed in PlayerPrefs and awards points, and on the next load Start reads that record
 * and keeps the barrel inactive.
 */
using UnityEngine;
using System.Collections;

public class Barrel : MonoBehaviour, IDamageable<int>, IKillable
{
	private Transform _myTransform;
	private EnemyManager _enemyManager;

	public GameObject BarrelMesh;
	public ParticleEmitter BurnParticles;
	public ParticleEmitter BurnParticles2;
	public ParticleEmitter BurnParticlesSmoke;
	public Light BurnLight;
	public float MinLightIntensity=2f;
	public float MaxLightIntensity=5f;
	
	public Transform Explosion;
	
	public Color HitColor;
	
	public AudioSource BurnAudio;
	public int MaxHealth;
	public int StartBurnHealth=50;
	public int PointsForKillingMe=5;
	public int curHealth;
	private bool isBurning;
	private Color originalColor;
	private bool fadingHitColor;
	
	public AudioClip[] HitSound;
	
	private float changeLightIntensityTimer;
	private float lastChangeLightIntensityTime;
	private float randomLightIntensity=5f;
	
	private void Awake() {
		// Registering in Awake gives the barrel its save index before any Start runs; the
		// PlayerPrefs key "object"+index only finds the same barrel again if the list fills in the
		// same order on every load.
		PlayerManager.Instance.SaveableEntityList.Add(gameObject);
		_enemyManager=FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		_myTransform=transform;
	}
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey("object"+PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())) 
		{
			// A stored value of 0 means Kill ran for this barrel in an earlier session.
			if(PlayerPrefs.GetInt("object"+PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString())==0) {
				gameObject.SetActive(false);
			}
		}
		_enemyManager.killableList.Add(this);	
		_enemyManager.damagableListInt.Add(this);	
		
		curHealth=MaxHealth;
		
		BurnParticles.emit=false;
		BurnParticles2.emit=false;
		BurnParticlesSmoke.emit=false;
		BurnLight.enabled=false;
		// Cached once so each hit tint fades back to this starting color rather than to a
		// half-faded one.
		originalColor=BarrelMesh.renderer.material.color;
	}
	
	private void OnDestroy() {
		if(_enemyManager) {
		if(_enemyManager.killableList.Contains(this)) {
			_enemyManager.killableList.Remove(this);
		}
		if(_enemyManager.damagableListInt.Contains(this)) {
			_enemyManager.damagableListInt.Remove(this);
		}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// StartBurn sets isBurning before its first yield, and StartCoroutine runs it up to that
		// point at once, so this block fires only once.
		if(curHealth<StartBurnHealth && !isBurning) {
			
			if(BurnAudio){
				BurnAudio.enabled=true;
				BurnAudio.loop=true;
				BurnAudio.Play();
			}
			
			BurnParticles.emit=true;
			BurnParticles2.emit=true;
			BurnParticlesSmoke.emit=true;
			BurnLight.enabled=true;
			// Each flicker picks a period of 0 to 0.5 seconds and a target intensity; the lerp
			// factor 1 - timer/period climbs from 0 toward 1 as the timer counts down, e.g. period
			// 0.4 with 0.1 s elapsed gives 0.25.
			changeLightIntensityTimer=(Random.value*0.5f);
			lastChangeLightIntensityTime=changeLightIntensityTimer;
			randomLightIntensity=Random.Range(MinLightIntensity, MaxLightIntensity);
			
			StartCoroutine(StartBurn(.3f));
		}
		
		if(isBurning) {
			if(changeLightIntensityTimer<0) {
				changeLightIntensityTimer=(Random.value*0.5f);
				lastChangeLightIntensityTime=changeLightIntensityTimer;
				randomLightIntensity=Random.Range(MinLightIntensity, MaxLightIntensity);
			}
			
			BurnLight.intensity=Mathf.Lerp(BurnLight.intensity, randomLightIntensity, 1-(changeLightIntensityTimer/lastChangeLightIntensityTime));
			changeLightIntensityTimer-=Time.deltaTime;
		}
		
		
		if(curHealth <= 0) {
			// Update sees zero health on every frame, so the IsInvoking check keeps it from
			// queuing more than one delayed Kill.
			if(!IsInvoking("Kill")) {
			  Invoke("Kill", .4f);
			}
		}
		
	}
	
	public void AdjustHealth(int amount)
	{
		// Negative amounts are damage; the result is clamped to 0..MaxHealth only after the sound
		// and tint start.
		curHealth += amount;
		if(amount<0)
		{
			if(audio)
			{
				this.audio.clip = this.HitSound[Random.Range(0, HitSound.Length)];
				this.audio.loop = false;
				this.audio.Play();
			}
			StartCoroutine(FadeHitColor());
		}
		if(curHealth > MaxHealth)
		{
			    curHealth = MaxHealth;
		}
		
		if(curHealth < 0)
		{
			curHealth = 0;
		}
			
	}
	
	public void SetHitPosition(Vector3 hitPos)
	{
	}
	
	/// <summary>
	/// Drains one point per timer interval until zero, e.g. 49 health at 0.3 s takes about 14.7
	/// seconds; Update then sees zero and schedules Kill.
	/// </summary>
	public IEnumerator StartBurn(float timer) {
		isBurning=true;
			while(curHealth>0) {
				curHealth-=1;
				yield return new WaitForSeconds(timer);
			}
		if(audio)
			audio.loop=false;
	}
	
	public void Kill()
	{
		if(BurnAudio)
		{
		BurnAudio.loop=false;
		BurnAudio.Stop();
		BurnAudio.enabled=true;
		}
		// Deactivating the GameObject stops Update and the coroutines on this component.
		gameObject.SetActive(false);
		BarrelMesh.SetActive(false);
				
		BurnParticles.emit=false;
		BurnParticles2.emit=false;
		BurnParticlesSmoke.emit=false;
		BurnLight.enabled=false;
				
		// Marks this barrel destroyed under its save index so Start deactivates it on the next
		// load.
		PlayerPrefs.SetInt("object"+PlayerManager.Instance.SaveableEntityList.IndexOf(gameObject).ToString(), 0);
		PlayerPrefs.Save();
		
		PlayerManager.Instance.AddScore(PointsForKillingMe);
		PlayerManager.Instance.MoneyEarnedInLevel+=PointsForKillingMe;
		PlayerManager.Instance.BarrelsDestroyed++;
		Instantiate(Explosion, _myTransform.position, _myTransform.rotation);
		
	}
	
	public Collider GetCollider() {
		return _myTransform.collider;
	}
	

	IEnumerator FadeHitColor()
	{
		float difR=HitColor.r-originalColor.r;
		float difG=HitColor.g-originalColor.g;
		float difB=HitColor.b-originalColor.b;
		
		fadingHitColor=true;
		BarrelMesh.renderer.material.color=originalColor;
		// Raises each channel below HitColor by a third of its gap per frame, e.g. red 0.2 toward
		// 0.8 rises 0.2 per frame and arrives in about three frames; the second loop steps back
		// down in fifths.
		while(BarrelMesh.renderer.material.color.r<HitColor.r || BarrelMesh.renderer.material.color.g<HitColor.g || BarrelMesh.renderer.material.color.b<HitColor.b)
		{
			if(BarrelMesh.renderer.material.color.r<HitColor.r)
				BarrelMesh.renderer.material.color+=new Color((difR/3),0,0);
			if(BarrelMesh.renderer.material.color.g<HitColor.g)
				BarrelMesh.renderer.material.color+=new Color(0,(difG/3),0);
			if(BarrelMesh.renderer.material.color.b<HitColor.b)
				BarrelMesh.renderer.material.color+=new Color(0,0,(difB/3));
			
			yield return null;
		}
		
		while(BarrelMesh.renderer.material.color.r>originalColor.r || BarrelMesh.renderer.material.color.g>originalColor.g || BarrelMesh.renderer.material.color.b>originalColor.b)
		{
			if(BarrelMesh.renderer.material.color.r>originalColor.r)
				BarrelMesh.renderer.material.color-=new Color((difR/5),0,0);
			if(BarrelMesh.renderer.material.color.g>originalColor.g)
				BarrelMesh.renderer.material.color-=new Color(0,(difG/5),0);
			if(BarrelMesh.renderer.material.color.b>originalColor.b)
				BarrelMesh.renderer.material.color-=new Color(0,0,(difB/5));
			
			yield return null;
		}
		
		
		BarrelMesh.renderer.material.color=originalColor;
		fadingHitColor=false;
	}
}

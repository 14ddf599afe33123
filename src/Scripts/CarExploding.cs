/*
 * Runs a destructible car that registers with the EnemyManager, takes damage through AdjustHealth
 * and starts burning below StartBurnHealth, with StartBurn draining a point every 0.3 seconds and
 * Update flickering the light. At zero health Update calls Kill, which swaps the car mesh for the
 * hidden ExplodedReplacement, awards points, spawns the explosion and disables this component. Its
 * GameObject stays active and nothing is written to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Rigidbody))]
public class CarExploding : MonoBehaviour, IDamageable<int>, IKillable
{
	private Transform _myTransform;
	private EnemyManager _enemyManager;

	public GameObject CarMesh;
	public ParticleEmitter BurnParticles;
	public ParticleEmitter BurnParticles2;
	public ParticleEmitter BurnParticlesSmoke;
	public Light BurnLight;
	public float MinLightIntensity=2f;
	public float MaxLightIntensity=5f;
	
	public Transform Explosion;
	
	public Transform ExplodedReplacement;
	public AudioSource BurnAudio;
	public AudioClip[] HitSound;
	
	public Color HitColor;
	public int MaxHealth;
	public int StartBurnHealth=50;
	public int PointsForKillingMe=10;
	public int curHealth;
	private bool isBurning;
	private Color originalColor;
	private bool fadingHitColor;
	
	private float changeLightIntensityTimer;
	private float lastChangeLightIntensityTime;
	private float randomLightIntensity=5f;
	
	
	// Use this for initialization
	void Awake () {
		_enemyManager=(EnemyManager)FindObjectOfType(typeof(EnemyManager));
		_myTransform=transform;
	}
	
	// Use this for initialization
	void Start () {
		_enemyManager.killableList.Add(this);	
		_enemyManager.damagableListInt.Add(this);	
		
		curHealth=MaxHealth;
		
		BurnParticles.emit=false;
		BurnParticles2.emit=false;
		BurnParticlesSmoke.emit=false;
		// The wrecked model stays hidden until Kill shows it.
		ExplodedReplacement.renderer.enabled=false;
		BurnLight.enabled=false;
		originalColor=CarMesh.renderer.material.color;
	}
	
	private void OnDestroy() {
		if(_enemyManager) {
		_enemyManager.killableList.Remove(this);	
		_enemyManager.damagableListInt.Remove(this);
		}
		else {
			// Logs when Awake found no EnemyManager, since the lists cannot then be updated.
			Debug.LogError(_myTransform.name+" has no enemyManager reference; t: "+Time.time);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// StartBurn sets isBurning before its first yield, so this block runs once.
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
			
			// The lerp factor 1 - timer/period goes from 0 to 1 across each random flicker period
			// of up to 0.5 s, e.g. 0.2 s into a 0.4 s period it is 0.5.
			BurnLight.intensity=Mathf.Lerp(BurnLight.intensity, randomLightIntensity, 1-(changeLightIntensityTimer/lastChangeLightIntensityTime));
			changeLightIntensityTimer-=Time.deltaTime;
		}
		
		
		// Kill ends with enabled=false, which stops Update, so this call happens once.
		if(curHealth <= 0) {
				Kill();
		}
	}
	
	public void AdjustHealth(int amount)
	{
		// While not burning, an amount above curHealth - StartBurnHealth sets health to exactly
		// StartBurnHealth and skips sound and tint; with 100 health and StartBurnHealth 50, damage
		// of -30 gives 70, while +60 exceeds 50 and sets 50.
		if(!isBurning && amount>curHealth-StartBurnHealth) {
			curHealth=StartBurnHealth;
			return;
		}
		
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
			curHealth = 0;
					
	}
	
	/// <summary>
	/// Reaching zero here does not call Kill; Update does.
	/// </summary>
	public IEnumerator StartBurn(float timer) {
		isBurning=true;
			while(curHealth>0) {
				curHealth-=1;
				yield return new WaitForSeconds(timer);
			}
	}
	
	public void Kill()
	{
		if(BurnAudio)
		{
		BurnAudio.loop=false;
		BurnAudio.Stop();
		BurnAudio.enabled=true;
		}
		
		// Only the renderer is hidden, so the car's collider and other components stay in place
		// under the replacement.
		CarMesh.renderer.enabled=false;
		ExplodedReplacement.renderer.enabled=true;
		BurnParticles.emit=false;
		BurnParticles2.emit=false;
		BurnParticlesSmoke.emit=false;
		BurnLight.enabled=false;
		PlayerManager.Instance.AddScore(PointsForKillingMe);
		PlayerManager.Instance.MoneyEarnedInLevel+=PointsForKillingMe;
		
		Instantiate(Explosion, _myTransform.position, _myTransform.rotation);
		
		// Disables this script only; the GameObject stays active.
		enabled=false;
	}
	
	public Collider GetCollider() {
		return _myTransform.collider;
	}
	
	public void SetHitPosition(Vector3 hitPos)
	{
	}

	IEnumerator FadeHitColor()
	{
		float difR=HitColor.r-originalColor.r;
		float difG=HitColor.g-originalColor.g;
		float difB=HitColor.b-originalColor.b;
		
		fadingHitColor=true;
		CarMesh.renderer.material.color=originalColor;
		// Channels rise by a third of their gap to HitColor per frame, e.g. green 0.1 toward 0.7
		// steps 0.3, 0.5, 0.7, then fall back in fifths of the gap.
		while(CarMesh.renderer.material.color.r<HitColor.r || CarMesh.renderer.material.color.g<HitColor.g || CarMesh.renderer.material.color.b<HitColor.b)
		{
			if(CarMesh.renderer.material.color.r<HitColor.r)
				CarMesh.renderer.material.color+=new Color((difR/3),0,0);
			if(CarMesh.renderer.material.color.g<HitColor.g)
				CarMesh.renderer.material.color+=new Color(0,(difG/3),0);
			if(CarMesh.renderer.material.color.b<HitColor.b)
				CarMesh.renderer.material.color+=new Color(0,0,(difB/3));
			
			yield return null;
		}
		
		while(CarMesh.renderer.material.color.r>originalColor.r || CarMesh.renderer.material.color.g>originalColor.g || CarMesh.renderer.material.color.b>originalColor.b)
		{
			if(CarMesh.renderer.material.color.r>originalColor.r)
				CarMesh.renderer.material.color-=new Color((difR/5),0,0);
			if(CarMesh.renderer.material.color.g>originalColor.g)
				CarMesh.renderer.material.color-=new Color(0,(difG/5),0);
			if(CarMesh.renderer.material.color.b>originalColor.b)
				CarMesh.renderer.material.color-=new Color(0,0,(difB/5));
			
			yield return null;
		}
		
		
		CarMesh.renderer.material.color=originalColor;
		fadingHitColor=false;
	}
}

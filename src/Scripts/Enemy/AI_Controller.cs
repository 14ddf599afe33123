/*
 * Base class for enemy AI. It caches the health and steering components, the player and the
 * EnemyManager, and each Update runs whatever FState delegate a subclass has put in stateMethod.
 * It also owns the death and respawn cycle: it moves the enemy between LevelManager's active and
 * waiting-respawn lists and releases its spawner's occupied flag. It kills the enemy when
 * PlayerHealth raises onRespawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_Controller : MonoBehaviour, IEnemy {
	public enum AIState {
		Idle,
		Patrol,
		Wander,
		Follow,
		Attack,
		SeekCover,
		Dead,
		Spawn
	}
	
	public AIState State;
	
	public bool UsedInCutscenes;
	
	public AI_Spawner spawner {
		get; set;
	}
	
	public AI_Steering SteeringScript {
		get {
			return steeringScript;
		}
	}
	
	public EnemyHealth HealthScript {
		get {
			return healthScript;
		}
	}

	protected EnemyHealth healthScript;
	protected AI_Steering steeringScript;
	protected Transform player;
	protected EnemyManager enemyManager;
	
	protected AIState originalState;
	protected FState stateMethod;
	/// <summary>
	/// Signature of every per-frame state method; subclasses must assign stateMethod before the
	/// first Update.
	/// </summary>
	protected delegate void FState();
	
	//SPAWNS
	public float RespawnDelay = 3.0f;
	protected Transform myTransform;
	
	public AI_Spawner spawnerFoDEbug; 

	public bool CanRespawn = true;
	
	
	
	public virtual void Awake() {
		healthScript = GetComponent<EnemyHealth>();
		steeringScript = GetComponent<AI_Steering>();
		player = GameObject.FindWithTag("Player").transform;
		myTransform = transform;
		enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
	}
	
	public virtual void Start() {
		PlayerHealth.Instance.onRespawn += new PlayerHealth.EventHandler(KillOnPlayerDeath);
	}

	void OnDestroy() {
		// Removal with a new delegate works because delegates compare equal by target and method.
		PlayerHealth.Instance.onRespawn -= new PlayerHealth.EventHandler(KillOnPlayerDeath);
	}
	
	public virtual void Update() {
		// Outside Play, unless the enemy is used in cutscenes, navigation is cancelled every frame
		// and no state runs; a Dead enemy also skips its state.
		if(PlayerManager.state != PlayerManager.PlayerState.Play && !UsedInCutscenes) {
			steeringScript.CancelNavigationRequest();
			return;
		}
		else {
			if(State != AIState.Dead) {
				stateMethod();
			}
		}
		
		spawnerFoDEbug = spawner;
	}
	
	/// <summary>
	/// Needs spawner to be set: the enemy is placed at the spawner, healed, reactivated and listed
	/// as active.
	/// </summary>
	protected virtual void Respawn() {
		LevelManager.Instance.enemiesWaitingRespawn.Remove(this);
		myTransform.position = spawner.transform.position;
		healthScript.SetHealthToMax();
		gameObject.SetActive(true);
		LevelManager.Instance.actualActiveEnemies.Add(this);
	}
	
	public void Spawn() {
		Respawn();
	}
	
	/// <summary>
	/// Frees the spawner before dropping the reference so the spawner can be reused.
	/// </summary>
	public void SetDead() {
		if(spawner != null) {
			spawner.occupied = false;
			spawner = null;
		}
		steeringScript.CancelNavigationRequest();
		State = AIState.Dead;
		gameObject.SetActive(false);
		LevelManager.Instance.actualActiveEnemies.Remove(this);
	}
	
	void RequestRespawn() {
		LevelManager.Instance.RequestRespawn(this);
	}
	
	public void RespawnAfterDelay() {
		// Only one delayed request is kept pending; further calls while it waits do nothing.
		if(!IsInvoking("RequestRespawn")) {
			Invoke("RequestRespawn", RespawnDelay);
		}
	}
	
	public void CancelRespawnAfterDelay() {
		if(spawner != null) {
			spawner.occupied = false;
			spawner = null;
		}
		if(IsInvoking("RequestRespawn")) {
			CancelInvoke("RequestRespawn");
		}
	}
	
	public AI_Controller GetController() {
		return this;
	}
	
	public EnemyHealth GetHealth() {
		return healthScript;
	}
	
	void KillOnPlayerDeath() {
		// When CanRespawn is set, a pending respawn is always dropped, but only an active enemy is
		// killed.
		if(CanRespawn) {
			CancelRespawnAfterDelay();					
			if(gameObject.activeSelf) {
				SetDead();
			}
		}
	}
}

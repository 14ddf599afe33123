/*
 * Switches the level's enemy setup when the player walks into this sector's trigger. Awake gathers
 * the direct children of EnemyPatrolPointList as patrol points, and Start hands the sector's pool
 * entities to AI_Pool. OnTriggerEnter pushes spawn points, patrol points, enemy limits and kill
 * counters into LevelManager and EnemyManager, then activates the sector's enemies. Re-entering
 * the sector that is already active does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SectorController : MonoBehaviour {
	public List<AI_PoolEntity> SectorEnemyList;
	public List<AI_Spawner> EnemySpawnPointList;
	public Transform EnemyPatrolPointList;
	private List<Transform> _enemyPatrolPoints;
	private Queue<AI_Controller> _enemiesToRemove;
	private EnemyManager _enemyManager;
	
	private Transform _player;
	public int MinEnemyCount = 2;
	public int MaxEnemyCount = 4;
	public int AddEnemyKills = 10;
	public float minRespawnDistance = 25.0f;

	private void Awake () {
		_enemyPatrolPoints = new List<Transform>();
		_enemiesToRemove = new Queue<AI_Controller>();
		_player = GameObject.FindWithTag("Player").transform;
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		if (this.EnemyPatrolPointList != null) {
			for (int i = 0; i < this.EnemyPatrolPointList.childCount; i++) {
				this._enemyPatrolPoints.Add(this.EnemyPatrolPointList.GetChild(i));
			}
		}
	}
	
	private void Start () {
		AI_Pool.Instance.PopulateAvailableList(SectorEnemyList);
	}

	private void OnTriggerEnter (Collider other) {
		if (LevelManager.Instance == null) {
			return;
		}
		if (PlayerManager.Instance.activeSector == this) {
			return;
		}
		if (other == this._player.collider) {
			if (this.EnemySpawnPointList != null) {
				LevelManager.Instance.enemySpawnPointList.Clear();
				foreach(AI_Spawner spawner in this.EnemySpawnPointList) {
					LevelManager.Instance.enemySpawnPointList.Add(spawner);
				}
			}
			if ((this._enemyPatrolPoints != null) && (this._enemyPatrolPoints.Count > 0)) {
				this._enemyManager.ActivePatrolPoints = this._enemyPatrolPoints;
			}
			LevelManager.Instance.CurrentActiveEnemies = MinEnemyCount;
			LevelManager.Instance.MaxActiveEnemies = MaxEnemyCount;
			PlayerManager.Instance.KillsInSector = 0;
			LevelManager.Instance.NextUnlockKills = AddEnemyKills;
			// Pending respawns from the previous sector are cancelled here, and their list is
			// cleared further down.
			if ((LevelManager.Instance.enemiesWaitingRespawn != null) && (LevelManager.Instance.enemiesWaitingRespawn.Count > 0)) {
				foreach (AI_Controller enemy in LevelManager.Instance.enemiesWaitingRespawn) {
					enemy.CancelRespawnAfterDelay();
				}
			}
			foreach (AI_Controller enemy in LevelManager.Instance.actualActiveEnemies) {
				if (enemy == null || !enemy.gameObject.activeSelf) {
					continue;
				}
				// Enemies that pass CheckCameraPoints and are more than minRespawnDistance away by
				// path (25 by default) are queued. They are killed after the loop, so SetDead
				// never runs while actualActiveEnemies is being walked.
				if (LevelManager.Instance.CheckCameraPoints(enemy.transform) && LevelManager.Instance.GetPathDistanceToPlayer(enemy) > minRespawnDistance) {
					this._enemiesToRemove.Enqueue(enemy);
				}
			}
			while(_enemiesToRemove.Count > 0) {
				this._enemiesToRemove.Dequeue().SetDead();
			}
			this._enemiesToRemove.Clear();
			LevelManager.Instance.ActiveEnemyList.Clear();
			LevelManager.Instance.enemiesWaitingRespawn.Clear();
			// ActiveEnemyList is rebuilt from this sector's pool entities only; an entity whose
			// controller is already listed is not added twice.
			foreach (AI_PoolEntity enemy in SectorEnemyList) {
				if (!LevelManager.Instance.ActiveEnemyList.Contains(enemy.Controller)) {
					LevelManager.Instance.ActiveEnemyList.Add(enemy.Controller);
				}
			}
			LevelManager.Instance.ActivateEnemies();
			PlayerManager.Instance.activeSector = this;
		}
	}
}

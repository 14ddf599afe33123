using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {

	public static LevelManager Instance;

	// Bag Spawning
	public Transform BagSpawners;
	public LayerMask BagLayer;
	public float BaseBagTimer = 30f;
	public float RandomBagTimer = 5f;

	// Enemy Spawning
	public LayerMask VisibilityLayers;
	public LayerMask EnemyLayers;
	public List<AI_Controller> ActiveEnemyList;
	public List<AI_Controller> actualActiveEnemies;
	public int MaxActiveEnemies;
	public int CurrentActiveEnemies = 2;

	// Objectives
	public Objective[] Objectives;
	public int CurrentObjectiveID;
	public float RemindObjectiveDelay = 40f;
	
	// Extra Life Unlock
	public int NextUnlockKills {get; set;}

	// Private Variables
	Transform[] BagSpawnPoints;
	List<Transform> ValidBagPointList;

	List<AI_Spawner> _enemySpawnPointList;
	List<Transform> ValidEnemyPointList;
	List<AI_Controller> _enemiesWaitingRespawn;
	public int levelID;
	public List<AI_Spawner> enemySpawnPointList
	{
		get
		{
			return _enemySpawnPointList;
		}
	}

	public List<AI_Controller> enemiesWaitingRespawn
	{
		get
		{
			return _enemiesWaitingRespawn;
		}
	}

	Transform player;
	
	/// <summary>
	/// An activeCheckpointID of -1 marks a fresh start, which forces objective 0 and resets the
	/// saved level state.
	/// </summary>
	void Awake () {
		Instance = this;
		levelID = Application.loadedLevel;
		player = GameObject.FindWithTag("Player").transform;
		SaveGame_Helper.LoadPlayerState();

		// Falls back to objective 0 when no ID has been saved.
		if (PlayerPrefs.HasKey("objective ID")) CurrentObjectiveID = PlayerPrefs.GetInt ("objective ID");
		else CurrentObjectiveID = 0;
		
		if (PlayerManager.Instance.activeCheckpointID == -1)
		{
			CurrentObjectiveID = 0;
			SaveGame_Helper.ResetLevelState();
		}
		
		_enemiesWaitingRespawn = new List<AI_Controller>();
		ValidEnemyPointList = new List<Transform>();
		_enemySpawnPointList = new List<AI_Spawner>();

		actualActiveEnemies = new List<AI_Controller>();
	}
	
	/// <summary>
	/// Every enemy in ActiveEnemyList starts disabled (null slots skipped), so enemies only appear
	/// through RequestRespawn.
	/// </summary>
	void Start () {
		// always at least one objective in every level
		if (Objectives != null && Objectives.Length > 0) SetObjective (CurrentObjectiveID);
		
		BagSpawnPoints = new Transform[BagSpawners.childCount];
		
		for (int i = 0; i < BagSpawnPoints.Length; i++)
		{
			BagSpawnPoints[i] = BagSpawners.GetChild (i);
		}

		foreach (AI_Controller enemy in ActiveEnemyList)
		{
			if (enemy!=null)enemy.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each time KillsInSector passes NextUnlockKills, the threshold rises by AddEnemyKills and one
	/// more enemy slot opens, capped by the sector's MaxEnemyCount. With AddEnemyKills 5 and a
	/// start of 0, the 1st kill opens a slot (threshold 5), the 6th opens the next (threshold 10);
	/// at most one slot opens per frame.
	/// </summary>
	void Update () {
		if (PlayerManager.Instance.activeSector != null)
		{
			if (PlayerManager.Instance.KillsInSector > NextUnlockKills &&
			    CurrentActiveEnemies < PlayerManager.Instance.activeSector.MaxEnemyCount)
			{
				NextUnlockKills += PlayerManager.Instance.activeSector.AddEnemyKills;
				CurrentActiveEnemies ++;
				ActivateEnemies();
			}
		}
	}
	
	public IEnumerator SpawnBag (Transform BagToSpawn)
	{
		// Waits between BaseBagTimer and BaseBagTimer + RandomBagTimer seconds; with the defaults
		// that is 30 to 35 s.
		yield return new WaitForSeconds(BaseBagTimer + RandomBagTimer * Random.value);
		
		ValidBagPointList = new List<Transform>();	// A list of valid Bagspawners that have not been rejected by the criterias below
		foreach (Transform spawner in BagSpawnPoints)
		{
			// The spawningpoint must not be visible to player neither can it have another bag within the distance of the sphere
			if (Physics.Linecast (spawner.position, player.position, VisibilityLayers) && !Physics.CheckSphere (spawner.position, 1f, BagLayer))
			{	
				ValidBagPointList.Add (spawner);
			}
		
			yield return null;						// DONT REMOVE --- Frame based Loop rejects points each frame
		}
		
		if (ValidBagPointList.Count == 0) { StartCoroutine (SpawnBag (BagToSpawn)); yield break; }	// no hidden free point yet: try again after the timer
		// The integer Random.Range excludes its maximum, so the index always falls inside the
		// list.
		int randomIndexer = Random.Range (0, ValidBagPointList.Count);
		BagToSpawn.position = ValidBagPointList[randomIndexer].position;
	}
	
	/// <summary>
	/// Only the first CurrentActiveEnemies entries of ActiveEnemyList may respawn; others cancel
	/// their pending respawn. When no free hidden spawner exists, the request repeats every second.
	/// </summary>
	public void RequestRespawn (AI_Controller e)
	{
		
		
		
		//remove extra enemies from manager list
		if (!ActiveEnemyList.Contains(e)) 
		{
			e.CancelRespawnAfterDelay();
			
			return;
		}
		
		//remove enemies beyond current count from manager list
		if (ActiveEnemyList.IndexOf(e) > CurrentActiveEnemies-1 ) 
		{
			e.CancelRespawnAfterDelay();

			return;
		}
		
		
		// if already attached to spawner, don't bother
		if (e.spawner != null) return;

		// repeating delay coroutine in case all spawners are occupied
		foreach (AI_Spawner spawner in _enemySpawnPointList)
		{
			// The enemy is moved onto each candidate before the test because CheckCameraPoints
			// checks the enemy's own collider and position. If no spawner passes, it is left at
			// the last one tried.
			e.transform.position = spawner.transform.position;
			
			// Spawner must not be occupied and camera must not be able to see it
			if (!spawner.occupied && CheckCameraPoints (e.transform))
			{
				// Setting e.spawner and occupied before Spawn makes any repeat request for this
				// enemy return early above.
				_enemiesWaitingRespawn.Add(e);
				
				e.spawner = spawner;
				spawner.occupied = true;

				e.Spawn();
				return;
			}
		}

		StartCoroutine (WaitForEmptySpawner(e));
	}
	
	IEnumerator WaitForEmptySpawner (AI_Controller e)
	{
		yield return new WaitForSeconds(1);
		
		RequestRespawn (e);
	}

	public void RequestRespawn (AI_Controller e, float delay)
	{
		StartCoroutine (RequestRespawnDelayed(e, delay));
	}

	IEnumerator RequestRespawnDelayed (AI_Controller e, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		RequestRespawn (e);
	}

	/// <summary>
	/// Searches within 2.5 units on all areas (mask -1); returns Vector3.zero when no NavMesh point
	/// is found.
	/// </summary>
	Vector3 GetPosOnNavMesh (Vector3 randPos)
	{
		NavMeshHit hit;
		if (NavMesh.SamplePosition(randPos, out hit, 2.5f, -1)) return hit.position;

		return Vector3.zero;
	}

	/// <summary>
	/// Walks only the first CurrentActiveEnemies slots and asks each inactive one to respawn.
	/// </summary>
	public void ActivateEnemies()
	{
		for (int i = 0; i < CurrentActiveEnemies && i < ActiveEnemyList.Count; i++)
		{
			
			// Stops once actualActiveEnemies holds at least as many entries as ActiveEnemyList.
			if (actualActiveEnemies.Count>ActiveEnemyList.Count-1) break;

			
			if (!ActiveEnemyList[i].gameObject.activeSelf) 
			{
				RequestRespawn(ActiveEnemyList[i]);
			}
		}
	}
	
	
	/// <summary>
	/// Same walk as ActivateEnemies(), but every respawn request starts after delay seconds.
	/// </summary>
	public void ActivateEnemies(float delay)
	{
		for (int i = 0; i < CurrentActiveEnemies && i < ActiveEnemyList.Count; i++)
		{
			if (actualActiveEnemies.Count>ActiveEnemyList.Count-1) break;

			if (!ActiveEnemyList[i].gameObject.activeSelf) 
			{
				
				StartCoroutine (RequestRespawnDelayed(ActiveEnemyList[i], delay));
			}
		}
	}

	/// <summary>
	/// Recycles only active enemies that CheckCameraPoints reports as hidden; ForceRespawnEnemies
	/// ignores visibility.
	/// </summary>
	public void RespawnEnemies ()
	{
		foreach (AI_Controller e in ActiveEnemyList)
		{
			if (e.gameObject.activeSelf && CheckCameraPoints(e.transform))
			{
				e.RespawnAfterDelay();
			}
		}
	}
	
	public void ForceRespawnEnemies ()
	{
		foreach (AI_Controller e in ActiveEnemyList)
		{
			if (e.gameObject.activeSelf)
			{
				e.RespawnAfterDelay();
			}
		}
	}
	
	public void RespawnEnemy (AI_Controller enemy)
	{
		// Requires the line to the player to be blocked and a distance over 30 units.
		if (Physics.Linecast (enemy.transform.position, player.position, VisibilityLayers) && Vector3.Distance (player.position, enemy.transform.position) > 30f)
		{
			enemy.RespawnAfterDelay();
		}
	}

	/// <summary>
	/// An out-of-range ID keeps the current objective but still re-announces it and restarts its
	/// reminder. The lines after the range check need an active objective.
	/// </summary>
	public void SetObjective (int objectiveID)
	{
		if (PlayerManager.Instance.activeObjective != null)
		{
			// change renderers on 'current' objective to original mats
			PlayerManager.Instance.activeObjective.ChangeToOriginal();
			// Stopping the old objective's coroutines keeps its reminder from running alongside
			// the new one.
			PlayerManager.Instance.activeObjective.StopAllCoroutines();
		}

		if (objectiveID < Objectives.Length) 
		{
			PlayerManager.Instance.activeObjective = Objectives[objectiveID];
			CurrentObjectiveID = objectiveID;
		}
		
		InfoText.Instance.ShowNotification (PlayerManager.Instance.activeObjective.ObjectiveText);
		PlayerManager.Instance.activeObjective.StartCoroutine (PlayerManager.Instance.activeObjective.RemindObjective(RemindObjectiveDelay));
		
		// change renderers on NEW objective to deadly colored mats
		PlayerManager.Instance.activeObjective.ChangeToOutline();
	}
	
	/// <summary>
	/// The finished objective's audio plays even after the last objective. Past the end,
	/// activeObjective stays the finished one, with its outline removed and reminders stopped.
	/// </summary>
	public void SetNextObjective () 
	{
		PlayerManager.Instance.activeObjective.ChangeToOriginal();
		PlayerManager.Instance.activeObjective.StopAllCoroutines();

		int nextObjective = CurrentObjectiveID + 1;
		
		PlayerManager.Instance.activeObjective.PlayAudio();
		
		if (nextObjective >= Objectives.Length) return;	// the final objective is done: nothing left to announce
		CurrentObjectiveID = nextObjective;
		PlayerManager.Instance.activeObjective = Objectives[nextObjective];
		
		InfoText.Instance.ShowNotification (PlayerManager.Instance.activeObjective.ObjectiveText);
		PlayerManager.Instance.activeObjective.StartCoroutine (PlayerManager.Instance.activeObjective.RemindObjective(RemindObjectiveDelay));
		
		// change renderers on NEW objective to deadly colored mats
		PlayerManager.Instance.activeObjective.ChangeToOutline();
		
		// phrases are not used in every level - but are in most
		Audio_PlayerVoiceController.instance.PlayPhrase(Audio_PlayerVoiceController.PhraseState.Objective);
	}
	
	/// <summary>
	/// Returns true only when the target's bounds are outside the camera frustum and at least one
	/// line to the player or a near-clip corner is blocked. Bounds inside the frustum always give
	/// false, even behind a wall.
	/// </summary>
	public bool CheckCameraPoints (Transform target)
	{	
		Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(TP_Camera.Instance.camera);
		
		// Check to see if this enemy is visible to camera..Performance/If behind wall or on screen..no spawn
		if (!GeometryUtility.TestPlanesAABB(frustumPlanes, target.collider.bounds))
		{
			// Corners of the near clip plane, taken from the camera position.
			TP_Helper.ClipPlanePoints clipPoints = TP_Helper.ClipPlaneAtNear(TP_Camera.Instance.transform.position);
			
			// If the point in the distance isn't colliding with WALL and is out of view..spawn at this point
			if (Physics.Linecast (target.position, player.position, VisibilityLayers) ||
			    Physics.Linecast (target.position, clipPoints.LowerLeft, VisibilityLayers) || 
			    Physics.Linecast (target.position, clipPoints.LowerRight, VisibilityLayers) ||
			    Physics.Linecast (target.position, clipPoints.UpperLeft, VisibilityLayers) ||
			    Physics.Linecast (target.position, clipPoints.UpperRight, VisibilityLayers) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Straight-line distance, not a NavMesh path length.
	/// </summary>
	public float GetPathDistanceToPlayer (AI_Controller e)
	{
		return Vector3.Distance(e.transform.position, player.position);
	}
}

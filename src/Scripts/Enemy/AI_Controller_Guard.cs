/*
 * Guard behaviour built on AI_Controller's delegate loop as Enter, State and Exit triples. An
 * Enter method records State and installs the matching per-frame State method. That method decides
 * each frame whether to call an Exit method, which cancels navigation where needed and installs
 * the next Enter method for the following frame. Two coroutines refresh playerDistance and
 * canSeePlayer on fixed ticks, a third refreshes canAttackPlayer while attacking, and the state
 * methods only read these cached values. The State set in the inspector picks the starting branch
 * and is also where a spawned guard goes once it reaches its spawner's move target.
 */
using UnityEngine;
using System.Collections;

public class AI_Controller_Guard : AI_Controller {
	public EnemyPistol WeaponScript;
	public Transform TargetingStartPoint;
	
	//PlayerInfo
	float playerDistance;
	public float PlayerFollowTimer = 5.0f;
	float followTimer;
	
	public float AttackDistance = 50.0f;
	
	public float TargetingRotationSpeed = 9.5f;
	
	public float CalculateDistanceTick=0.3f;
	public float CheckPlayerVisibleTick=0.5f;
	
	bool canSeePlayer;
	bool canAttackPlayer;
	public LayerMask VisibilityLayers;

	public override void Awake() {
		base.Awake();
		followTimer = PlayerFollowTimer;
		originalState = State;
		// GetTargetState turns the inspector choice into its Enter method, which runs on the first
		// Update.
		stateMethod = new FState(GetTargetState(originalState));
	}
	
	public override void Start() {
		base.Start();
	}
	
	public override void Update () {
		base.Update();
	}
	
	protected override void Respawn() {
		base.Respawn();
		// Enters the spawn state at once rather than waiting for the next Update.
		stateMethod = new FState(EnterState_Spawn);
		stateMethod();
	}
	
	void OnEnable() {
		StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
		StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
	}
	
	void EnterState_Spawn() {
		State = AIState.Spawn;
		NavMeshHit hit;
		// Snaps to the nearest NavMesh point within 2.5 units of the spawner, across all areas
		// (mask -1); if none is found, the position set by Respawn stays.
		if(NavMesh.SamplePosition(spawner.transform.position, out hit, 2.5f, -1)) {
			myTransform.position = hit.position;
		}
		myTransform.rotation = spawner.transform.rotation;
		StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
		StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
		
		// Reused here as a spawn timeout, so State_Spawn stops walking after about 2 seconds.
		followTimer = 2.0f;
		
		stateMethod = new FState(State_Spawn);
	}
	
	void State_Spawn() {
	steeringScript.MoveToPosition(spawner.moveTarget.position);
	steeringScript.Face(spawner.moveTarget);
		// Leaves once within 1.5 units of the move target or when the timeout goes negative, and
		// returns to the original state's Enter method.
		if(Vector3.Distance(myTransform.position, spawner.moveTarget.position) < 1.5f || followTimer < 0) {
			ExitState_Spawn(GetTargetState(originalState));
		}

		followTimer -= Time.deltaTime;
	}
	
	void ExitState_Spawn(FState targetState) {
		steeringScript.CancelNavigationRequest();
		// The spawner is released only here, so it stays occupied for the whole walk out.
		spawner.occupied = false;
		spawner = null;	
		stateMethod = new FState(targetState);
	}

	void EnterState_Idle() {
		State = AIState.Idle;
		stateMethod = new FState(State_Idle);
	}

	void State_Idle() {
	steeringScript.Face(player);
	// Being hit also counts as detection, so a guard shot from out of view still gives chase.
	if(canSeePlayer || healthScript.IsHit) {
		ExitState_Idle(EnterState_FollowPlayer);
	}
}
	
	void ExitState_Idle(FState targetState) {
		stateMethod = new FState(targetState);
	}
	
	void EnterState_Patrol() {
		State = AIState.Patrol;
		steeringScript.CancelNavigationRequest();
		steeringScript.patrolNodes.Clear();
		// Copies the manager's current points into the steering list, then starts from whichever
		// node is nearest.
		foreach(Transform node in enemyManager.ActivePatrolPoints) {
			steeringScript.patrolNodes.Add(node);
		}
		FindClosestPatrolNode();
		stateMethod = new FState(State_Patrol);
	}
	
	void State_Patrol() {
		steeringScript.Patrol();

		if(canSeePlayer || healthScript.IsHit) {
			ExitState_Patrol(EnterState_FollowPlayer);
		}
	}
	
	void ExitState_Patrol(FState targetState) {
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(targetState);
	}
	
	void EnterState_Wander() {
		State = AIState.Wander;
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(State_Wander);
	}
	
	void State_Wander() {
		if(PlayerManager.state !=PlayerManager.PlayerState.Play) {
			return;
		}
		steeringScript.Wander();
		
		if(canSeePlayer || healthScript.IsHit) {
			ExitState_Wander(EnterState_FollowPlayer);
		}
		// Clears the hit flag once health is at or below zero.
		if(healthScript.curHealth <= 0) {
			healthScript.IsHit = false;
		}
	}
	
	void ExitState_Wander(FState targetState) {
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(targetState);
	}
	
	void EnterState_FollowPlayer() {
		State = AIState.Follow;
		followTimer = PlayerFollowTimer;
		stateMethod = new FState(State_FollowPlayer);
	}
	
	void State_FollowPlayer() {
		if(PlayerManager.state == PlayerManager.PlayerState.Play) {
			steeringScript.MoveToPosition(player.position);
			steeringScript.Face(player);
		}

		// Switches to attacking only when the player is both within AttackDistance and visible.
		if(playerDistance <= AttackDistance && canSeePlayer) {
			ExitState_FollowPlayer(EnterState_AttackPlayer);
		}
	}
	
	void ExitState_FollowPlayer(FState targetState) {
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(targetState);
	}
	
	void EnterState_AttackPlayer() {
		State = AIState.Attack;
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(State_AttackPlayer);
		// Started by name so ExitState_AttackPlayer can stop it with StopCoroutine(string), which
		// only matches coroutines started that way.
		StartCoroutine("CheckShootingCone", 0.3f);
	}
	
	void State_AttackPlayer() {
		if(PlayerManager.state !=PlayerManager.PlayerState.Play) {
			return;
		}
		TargetTransform(player);

		// The exit only swaps the delegate; the rest of this call still runs, so the fire check
		// below still happens this frame.
		if(!canSeePlayer || playerDistance > AttackDistance) {
			ExitState_AttackPlayer(EnterState_FollowPlayer);
		}
		
		if(!canAttackPlayer) {
			CheckDirection();
		}
		else {
			WeaponScript.FireWeapon();
		}
	}
	
	void ExitState_AttackPlayer(FState targetState) {
		StopCoroutine("CheckShootingCone");
		stateMethod = new FState(targetState);
	}
	
	IEnumerator CalculatePlayerDistance(float timer) {
		// Runs until the component is disabled, sampling at the interval passed in from
		// CalculateDistanceTick.
		while(enabled) {
			playerDistance = Vector3.Distance(myTransform.position, player.position);
			yield return new WaitForSeconds(timer);
		}
	}
	
	IEnumerator CheckPlayerVisible(float timer) {
		while(enabled) {
			RaycastHit hit;
			if(Physics.Linecast(myTransform.position, player.position, out hit, VisibilityLayers)) {
				// The player counts as visible only when the first collider hit is the player
				// itself and the player lies within 90 degrees of the guard's forward, that is, in
				// front of it. If the linecast hits nothing, canSeePlayer keeps its old value.
				if(hit.transform == player && Vector3.Angle(myTransform.forward, player.position - myTransform.position) < 90.0f) {
					canSeePlayer = true;
				}
				else {
					canSeePlayer = false;
				}
			}
			yield return new WaitForSeconds(timer);
		}
	}
	
	IEnumerator CheckShootingCone(float timer) {
		// Ends as soon as State is no longer Attack, checked before each probe. The probe runs
		// from TargetingStartPoint against all layers and updates canAttackPlayer only while the
		// player is seen.
		if(State != AIState.Attack) {
			yield break;
		}
		while(true) {
			if(State != AIState.Attack) {
				yield break;
			}

			RaycastHit hit;
			if(Physics.Linecast(TargetingStartPoint.position, player.position, out hit)) {
				if(canSeePlayer) {
					if(hit.transform != player) {
						canAttackPlayer = false;
					}
					else {
						canAttackPlayer = true;
					}
				}
			}
			yield return new WaitForSeconds(timer);
		}
	}
	
	void CheckDirection() {
		float distance;
		RaycastHit hit;
		Vector3 direction;
		if(Physics.Raycast(myTransform.position, myTransform.right, out hit, 2)) {
			distance = Vector3.Distance(myTransform.position, hit.point);
			direction = -myTransform.right;
			if(Physics.Raycast(myTransform.position, -myTransform.right, out hit, 2)) {
				if(Vector3.Distance(myTransform.position, hit.point) > distance) {
					direction = myTransform.right;
				}
			}
		}
		else {
			if(Physics.Raycast(myTransform.position, -myTransform.right + myTransform.forward, out hit, 2)) {
				direction = (myTransform.right+myTransform.forward).normalized;
			}
			else {
				direction = (-myTransform.right+myTransform.forward).normalized;
			}
		}
	}
	
	/// <summary>
	/// Turning the body is left to steering, while the weapon transform is pointed straight at the
	/// target.
	/// </summary>
	public void TargetTransform(Transform target) {
		steeringScript.Face(target);
		WeaponScript.transform.LookAt(target);
	}
	
	public void TargetPoint(Vector3 point) {
		steeringScript.Face(point);
		WeaponScript.transform.LookAt(point);
	}
	
	void FindClosestPatrolNode() {
		// -1 marks that no node has been measured yet, so the first node keeps index 0. With
		// distances 5, 3 and 7 the result is index 1; an empty list leaves index 0.
		float distance = -1;
		int closestNodeIndex = 0;
		foreach(Transform node in steeringScript.patrolNodes) {
			float nodeDistance = Vector3.Distance(myTransform.position, node.position);
			if(distance == -1) {
				distance = nodeDistance;
			}
			else if(nodeDistance < distance) {
				distance = nodeDistance;
				closestNodeIndex = steeringScript.patrolNodes.IndexOf(node);
			}
		}
		steeringScript.CurrentPatrolNodeIndex = closestNodeIndex;
	}
	
	/// <summary>
	/// Follow and every other state (Attack, SeekCover, Dead, Spawn) start with
	/// EnterState_FollowPlayer.
	/// </summary>
	FState GetTargetState(AIState state) {
		if(state == AIState.Idle) {
			return EnterState_Idle;
		}
		else if(state == AIState.Patrol) {
			return EnterState_Patrol;
		}
		else if(state == AIState.Wander) {
			return EnterState_Wander;
		}
		else if(state == AIState.Follow) {
			return EnterState_FollowPlayer;
		}
		else
			return EnterState_FollowPlayer;
	}
}

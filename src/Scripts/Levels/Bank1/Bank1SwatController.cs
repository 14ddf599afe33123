using UnityEngine;
using System.Collections;

/// <summary>
/// A state machine for the swat flamer. stateMethod holds the current state. Each EnterState_ sets
/// the next state and runs its first tick at once.
/// </summary>
public class Bank1SwatController : AI_Controller {
	
	#region Variables
	
	public Bank1SwatFlamer	WeaponScript;
	public Transform		TargetingStartPoint;
	public bool				CanPatrol;
	public float			PlayerFollowTime = 5;
	public float			FindNewCoverTime = 5;
	public float			WanderTime = 5;
	public float			AttackDistance = 50;
	public float			StopDistance = 20;
	public float			TargetingRotationSpeed = 9.5f;
	public float			CalculateDistanceTick = 0.3f;
	public float			CheckPlayerVisibleTick = 0.5f;
	public LayerMask		VisibilityLayers;
	public LayerMask		CoverLayer;
	
	private HeadLookController	_headLookController;
	private float				_playerDistance;
	private float				_followTimer;
	private bool				_isTargeted;
	private Vector3				_avoidTargetedDirection;
	private bool				_canSeePlayer;
	private bool				_canAttackPlayer;
	#endregion
	#region Init methods
	
	public override void Awake () {
		base.Awake();
		_headLookController = GetComponent<HeadLookController>();
		_followTimer = PlayerFollowTime;
		// Set after base.Awake, so the base setup runs first.
		myTransform = transform;
	}
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		// Remembered so that FollowPlayer can return to this state when it gives up.
		originalState = State;
		// Setup more possible states
		if(State == AIState.Idle)
		{
			stateMethod = new FState(EnterState_Idle);
		}
		// Patrol is used only when CanPatrol is set. Otherwise stateMethod keeps the value
		// base.Start gave it.
		if(State == AIState.Patrol && CanPatrol)
		{
			stateMethod = new FState(EnterState_Patrol);
		}
		if(State == AIState.Wander)
		{
			stateMethod = new FState(EnterState_Wander);
		}
		if(State == AIState.Follow)
		{
			stateMethod = new FState(EnterState_FollowPlayer);
		}
		
		// Distance and visibility are polled at these ticks, so they can be up to 0.3 s and 0.5 s
		// old.
		StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
		StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
	}
	
	#endregion
	#region Update
	
	// Update is called once per frame
	public override void Update () {
		// Outside Play, navigation is always cancelled. If the player is dead, the hit flag is
		// also cleared, the swat goes idle and ResetPosition is scheduled once, 2 seconds later.
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			if(PlayerHealth.Instance.curHealth <= 0)
			{
				healthScript.IsHit = false;
				stateMethod = new FState(EnterState_Idle);
				if(!IsInvoking("ResetPosition"))
				{
					Invoke("ResetPosition", 2);
				}
			}
			steeringScript.CancelNavigationRequest();
			return;
		}
		
		// Returning to Play before the 2 seconds pass cancels the pending reset.
		if(IsInvoking("ResetPosition"))
		{
			CancelInvoke("ResetPosition");
		}
		// Update the function that is set as state
		stateMethod();
		
		// Check if swat is dead then activate the enemies
		if(healthScript.curHealth <= 0)
		{
			// This runs every frame while the swat's health is at or below zero, and
			// ActivateEnemies is called once per listed enemy.
			foreach(AI_Controller enemy in LevelManager.Instance.ActiveEnemyList)
			{
				LevelManager.Instance.ActivateEnemies();
			}
		}
	}
	
	/// <summary>
	/// OnDisable stops all coroutines, so re-enabling has to restart both polls.
	/// </summary>
	void OnEnable () {
		StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
		StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
	}
	
	void OnDisable () {
		StopAllCoroutines();
	}
	
	#endregion
	#region States
	
	void EnterState_Idle()
	{
		State = AIState.Idle;
		stateMethod = new FState(State_Idle);
		stateMethod();
	}
	
	void State_Idle()
	{
		steeringScript.Face(player);
		if(_canSeePlayer || healthScript.IsHit)
		{
			stateMethod = new FState(EnterState_FollowPlayer);
			ExitState_Idle();
		}
	}
	
	void ExitState_Idle()
	{	
	}
	
	// START PATROL STATE
	
	void EnterState_Patrol()
	{
		State = AIState.Patrol;
		steeringScript.CancelNavigationRequest();
		steeringScript.patrolNodes.Clear();
		foreach(Transform t in enemyManager.ActivePatrolPoints)
        {
            steeringScript.patrolNodes.Add(t);
        }
		FindClosestPatrolNode();
		stateMethod = new FState(State_Patrol);
		stateMethod();
	}

	void State_Patrol()
	{
		steeringScript.Patrol();
		if(_canSeePlayer || healthScript.IsHit)
		{
			stateMethod = new FState(EnterState_FollowPlayer);
			ExitState_Patrol();
		}
		if(healthScript.curHealth <= 0)
		{
			healthScript.IsHit = false;
		}
	}
	
	void ExitState_Patrol()
	{
	}
	// END PATROL STATE
	// START WANDER STATE
	
	void EnterState_Wander()
	{
		State = AIState.Wander;
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(State_Wander);
		stateMethod();
	}
	
	void State_Wander()
	{	
		steeringScript.Wander();
		if(_canSeePlayer || healthScript.IsHit)
		{
			stateMethod = new FState(EnterState_FollowPlayer);
			ExitState_Wander();
		}
		if(healthScript.curHealth <= 0)
		{
			healthScript.IsHit = false;
		}
	}
	
	void ExitState_Wander()
	{	steeringScript.CancelNavigationRequest();
	}
	
	// END WANDER STATE
	// START FOLLOW PLAYER STATE
	
	void EnterState_FollowPlayer()
	{
		State = AIState.Follow;
		_followTimer = PlayerFollowTime;
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(State_FollowPlayer);
		stateMethod();
	}
	
	void State_FollowPlayer()
	{
		if(PlayerManager.state == PlayerManager.PlayerState.Play)
		{
			steeringScript.MoveToPosition(player.position);
		}
		// The give-up timer runs only while the player is unseen. A swat whose original state is
		// Follow never gives up.
		if(!_canSeePlayer && originalState != AIState.Follow)
		{
			// The timer is refilled only by EnterState_FollowPlayer, not by seeing the player
			// again.
			_followTimer -= Time.deltaTime;
			// Restore to original state and stop following player
			if(_followTimer <= 0)
			{
				healthScript.IsHit = false;
				if(originalState == AIState.Patrol)
				{
					stateMethod = new FState(EnterState_Patrol);
				}
				else if(originalState == AIState.Wander)
				{
					stateMethod = new FState(EnterState_Wander);
				}
				else
				{
					stateMethod = new FState(EnterState_Idle);
				}
				ExitState_FollowPlayer();
			}
		}
		// This is checked after the give-up branch. If both hold, attack wins because it is
		// assigned last.
		if(_playerDistance <= AttackDistance && _canSeePlayer)
		{
			stateMethod = new FState(EnterState_AttackPlayer);
			ExitState_FollowPlayer();
		}
	}
	
	void ExitState_FollowPlayer()
	{
	}
	
	// END FOLLOW PLAYER STATE
	// START 	ATTACK PLAYER STATE
	
	void EnterState_AttackPlayer()
	{
		State = AIState.Attack;
		steeringScript.CancelNavigationRequest();
		stateMethod = new FState(State_AttackPlayer);
		// Started by name so that ExitState_AttackPlayer can stop it by name.
		StartCoroutine("CheckShootingCone", 0.3f);
		stateMethod();
	}
	
	void State_AttackPlayer()
	{
		TargetTransform(player);
		if(_canAttackPlayer)
		{
			WeaponScript.FireWeapon();
		}
		else
		{
			steeringScript.AvoidTargeting();
		}
	
		// Beyond StopDistance the swat chases. Inside it the swat holds position, and dodges if
		// the player targets it.
		if(_playerDistance >= StopDistance)
		{
			steeringScript.Chase();
		
		}
		else
		{	
			steeringScript.CancelNavigationRequest();
			if(_isTargeted)
			{
				// _isTargeted clears 2 seconds later, and SetTargeted then checks again.
				if(!IsInvoking("ResetIsTargeted"))
				{
					Invoke("ResetIsTargeted", 2);
				}
				steeringScript.AvoidTargeting();
			}
			else
			{
				SetTargeted();
			}
		}
		if(!_canSeePlayer || _playerDistance > AttackDistance)
		{
			stateMethod = new FState(EnterState_FollowPlayer);
			ExitState_AttackPlayer();
		}
	}
	
	void ExitState_AttackPlayer()
	{
		StopCoroutine("CheckShootingCone");
		// Aiming one unit ahead leaves the head and weapon facing forward after the attack.
		TargetPoint(myTransform.position + myTransform.forward);
	}
	
	#endregion
	#region Dynamic methods
	
	// Calculate distance towards the player from the AI enemy
	IEnumerator CalculatePlayerDistance(float timer)
	{
		while(enabled)
		{
			_playerDistance = Vector3.Distance(myTransform.position, player.position);
			yield return new WaitForSeconds(timer);
		}
	}
	
	// Check if the player is visible with a linecast where only objects on the visibility layers can be hit
	IEnumerator CheckPlayerVisible(float timer)
	{
		while (enabled)
		{
			RaycastHit hit;
			
			// If the line hits nothing, _canSeePlayer keeps its last value. A hit counts only
			// within 90 degrees of forward, which gives a 180 degree view.
			if(Physics.Linecast (myTransform.position, player.position, out hit, VisibilityLayers)) 
			{
				if(hit.transform == player && Vector3.Angle(myTransform.forward, player.position - myTransform.position) < 90)
				{
					_canSeePlayer = true;
				}
				else
				{
					_canSeePlayer = false;
				}
			} 
			yield return new WaitForSeconds(timer);
		}
	}
	
	IEnumerator CheckShootingCone(float timer)
	{
		while(true)
		{	
			RaycastHit hit;
			// This line checks all layers. _canAttackPlayer changes only when the line hits and
			// the player is visible, and otherwise keeps its last value.
			if(Physics.Linecast (TargetingStartPoint.position, player.position, out hit) && _canSeePlayer)
			{
				if(hit.transform != player)
				{
					_canAttackPlayer = false;
				}
				else
				{
					_canAttackPlayer = true;
				}
			}
			yield return new WaitForSeconds(timer);
		}
	}

	public void TargetTransform(Transform target)
	{
		// Target the head towards the player
		_headLookController.target = target.position;
		steeringScript.Face(target);
		WeaponScript.transform.LookAt(target);
	}
	
	public void TargetPoint(Vector3 point)
	{
		// Target the head towards the player
		_headLookController.target = point;
		steeringScript.Face(point);
		WeaponScript.transform.LookAt(point);
	}
	// Scan each node and locate closes one to myTransform
	void FindClosestPatrolNode()
	{	// Distance variables
		// -1 marks that no node has been measured yet. The first node keeps index 0, which is also
		// the result when the list is empty.
		float dist = -1;
		int index = 0;
		// Loop through each node in node collection
		foreach(Transform t in steeringScript.patrolNodes)
		{	// Calculate distance
			float tempDist = Vector3.Distance(myTransform.position, t.position);
			// Check if null first otherwise check if distance < dist
			if(dist == -1)
			{
				dist = tempDist;
			}
			else if(tempDist < dist)
			{	// Update variables
				dist = tempDist;
				// IndexOf returns the first match, so a duplicated node maps to its first
				// position.
				index = steeringScript.patrolNodes.IndexOf(t);
			}
		}
		// Set index of closest node
		steeringScript.CurrentPatrolNodeIndex = index;
	}

	void ResetPosition()
	{	// Check if the position is on the NavMesh
			NavMeshHit hit;
			// Samples within 3 units on all areas (-1). If no NavMesh point is found, the swat
			// stays where it is.
			if(NavMesh.SamplePosition(Bank1StartElevatorTrigger.Instance.SwatTargetPoint.position, out hit, 3f, -1))
			{
				myTransform.position = hit.position;
			}
	}
	
	// Find a free direction to move in while targeted
	Vector3 CheckDirection()
	{	// Check if the right of the AI is blocked
		RaycastHit hit;
		Vector3 direction;
		if(Physics.Raycast(myTransform.position, myTransform.right, out hit, 6))
		{	// Check if the left of the AI is blocked
			direction = -myTransform.right;
			if(Physics.Raycast(myTransform.position, -myTransform.right, out hit, 6))
			{	// Check if the front-right is blocked
				direction = myTransform.right + myTransform.forward;
				if(Physics.Raycast(myTransform.position, myTransform.right + myTransform.forward, out hit, 6))
				{	// Check if the front-left is blocked
					direction = -myTransform.right + myTransform.forward;
					if(Physics.Raycast(myTransform.position, -myTransform.right + myTransform.forward, out hit, 6))
					{	// Check if the back-left is blocked
						direction = -myTransform.right - myTransform.forward;
						if(Physics.Raycast(myTransform.position, -myTransform.right - myTransform.forward, out hit, 6))
						{	// We have checked all sides so choose back-right
							direction = myTransform.right - myTransform.forward;
						}
					}
				}
			}
		}
		else
		{
			direction = myTransform.right;
		}
			// Return the direction and ignore the up direction
		direction.y = 0;
		return direction;
	}

	void SetTargeted()
	{	// If enemy is target set isTargeted = true
		if(Targeting.Instance.targetEnemy == myTransform)
		{
			_isTargeted = true;
		}
		else
		{
			_isTargeted = false;
		}
	}
	
	void ResetIsTargeted()
	{
		_isTargeted = false;
	}
	#endregion
}

/*
 * Drives a guard through a delegate-based state machine: stateMethod holds the current state and
 * Update calls it every frame. Entering patrol copies the inspector patrolNodes into the steering
 * script, then swaps stateMethod to State_Patrol, which moves the guard along them each frame.
 * Awake, Start and Respawn all reset the state to EnterState_Patrol, and Start and Respawn run it
 * at once.
 */
using UnityEngine;

public class Prison1_AI_Controller_Guard : AI_Controller 
{
	public EnemyPistol 		WeaponScript;
	public Transform 		TargetingStartPoint;
	public Transform[] 		patrolNodes;
	public LayerMask 		VisibilityLayers;
	public float 			PlayerFollowTimer = 5f;
	public float			AttackDistance = 50;
	public float 			TargetingRotationSpeed = 9.5f;
	public float 			CalculateDistanceTick = 0.3f;
	public float 			CheckPlayerVisibleTick = 0.5f;
	
	
	private float 			playerDistance;
	private float 			followTimer;
	private bool 			canSeePlayer;
	private bool 			canAttackPlayer;
	
	//Get the basic variables
	public override void Awake()
	{
		base.Awake();
		followTimer = PlayerFollowTimer;
		originalState = State;
		// Set here so Update has a state to call even before Start runs.
		stateMethod = new FState(EnterState_Patrol);
	}

	// Use this for initialization
	public override void Start () 
	{
		base.Start();
		stateMethod = new FState(EnterState_Patrol);
		stateMethod();
	}
	
	public override void Update()
	{
		stateMethod();
	}
	
	#region Behave methods
	//Respawn the guard after he dies
	protected override void Respawn()
	{
		base.Respawn();
		
		stateMethod = new FState(EnterState_Patrol);
		stateMethod();
	}
	
	private void OnEnable () 
	{	
		
	}
	
	//Start the patroling states
	private void EnterState_Patrol()
	{
		State = AIState.Patrol;
		
		// The pending request is cancelled and the node list rebuilt, so a respawn starts a fresh
		// route at the first node rather than resuming an old one.
		steeringScript.CancelNavigationRequest();
		steeringScript.patrolNodes.Clear();
		for(int i=0;i<patrolNodes.Length;i++)
		{
			steeringScript.patrolNodes.Add(patrolNodes[i]);
		}
		
		steeringScript.CurrentPatrolNodeIndex = 0;

		stateMethod = new FState(State_Patrol);
	}
	
	private void State_Patrol()
	{		
		steeringScript.Patrol();
	}
	
	private void ExitState_Patrol(FState targetState)
	{
		// Only swaps the delegate; the target state's own entry method must set State.
		stateMethod = new FState(targetState);
	}
	#endregion
}

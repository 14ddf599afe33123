/*
 * Drives a NavMeshAgent to chase, patrol, wander or step aside, and sends a new destination only
 * after the previous request counts as complete. m_bNavRequestCompleted is the gate shared by all
 * of this. Each move method closes it after SetDestination and loads _timer with its replan
 * interval. Update reopens it once the agent is within stopping distance or the timer has run out.
 * A move method called every frame therefore replans at most once per arrival or interval.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_Steering :  MonoBehaviour 
{
	public GameObject chaseObject;
	public List<Transform> patrolNodes; 
	public float chaseReplanInterval = 0.5f;
	public float wanderReplanInterval = 0.5f;
	/// <summary>
	/// With float.MaxValue the patrol timer never runs out in practice, so a patrol moves on to the
	/// next node only when the agent arrives.
	/// </summary>
	public float patrolReplanInterval = float.MaxValue;
	public float WanderDistanceRadius = 10.0f;
	public float m_rotationSpeed = 4.0f;
	
	NavMeshAgent m_agent;
	bool m_bNavRequestCompleted;
	int m_currentPatrolNodeGoalIndex;
	Transform myTransform;
	
	private float _timer;
	
	public int CurrentPatrolNodeIndex
	{
		get {return m_currentPatrolNodeGoalIndex;}
		set {m_currentPatrolNodeGoalIndex = value;}
	}
	
	public NavMeshAgent Agent
	{
		get { return m_agent; }
	}

	void Awake()
	{
		m_agent = GetComponent<NavMeshAgent>();
		if (chaseObject == null)
			chaseObject = GameObject.FindWithTag("Player");
		
		// patrolNodes is empty after Awake, whatever the inspector held. Nodes have to be added
		// after Awake before Patrol can move the agent.
		patrolNodes = new List<Transform>();
		myTransform = transform;
	}
	
	// Use this for initialization
	void Start () 
	{
		m_currentPatrolNodeGoalIndex = 0;
		m_bNavRequestCompleted = true;
	}
	
	// Update is called once per frame
	void Update () 	
	{		
		// _timer counts down only while a request is pending. It is tested before the decrement,
		// so an expired timer reopens the gate on the frame after it drops below zero.
		if (!m_bNavRequestCompleted)
		{
			if (m_agent.remainingDistance <= m_agent.stoppingDistance)
			{
				m_bNavRequestCompleted = true;
			}
			if (_timer < 0)			
			{
				m_bNavRequestCompleted = true;	
			}
			_timer -= Time.deltaTime;
		} 
	}
	
	/// <summary>
	/// Reopening the gate on enable and on disable lets a reused agent replan on its first move
	/// call.
	/// </summary>
	void OnEnable()
	{
		m_bNavRequestCompleted = true;
	}
	
	void OnDisable()
	{
		m_bNavRequestCompleted = true;
	}
	
	public void Chase()
	{
		Face(chaseObject.transform);
		MoveToGameObject(chaseObject);
	}
	
	public void ChaseDirect()
	{

	}
	
	public void Face(Transform target)
	{
		Vector3 direction = target.position - myTransform.position;
		direction.y = 0;
  		Quaternion rot = Quaternion.LookRotation(direction);
 		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, m_rotationSpeed * Time.deltaTime);
	}
	
	public void Face(Vector3 target)
	{
		Vector3 direction = target - myTransform.position;
		direction.y = 0;
  		Quaternion rot = Quaternion.LookRotation(direction);
 		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, m_rotationSpeed * Time.deltaTime);
	}
	
	public void FaceMoveDirection()
	{
		// Path corner 0 is the current start, so corner 1 is the next waypoint. Velocity is used
		// only when the path has no second corner.
		Vector3 direction = m_agent.velocity;
		if (m_agent.path.corners.Length > 1)
		{
			direction = m_agent.path.corners[1] - myTransform.position;
		}
		direction.y = 0;

		// Very short directions are skipped, since LookRotation would give no useful heading for
		// them.
		if (direction.magnitude < 0.3f)
		{ 
			return; 
		}
		
  		Quaternion rot = Quaternion.LookRotation(direction);
 		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, m_rotationSpeed * Time.deltaTime);
	}

	public void Patrol()
	{
		if (patrolNodes == null || patrolNodes.Count <= 0)
		{
			Debug.LogError("No patrol nodes are set");
			return;
		}
		
		if ( m_bNavRequestCompleted )
		{
			_timer = patrolReplanInterval;
			// The index is advanced before moving and Start sets it to 0, so with 3 nodes the
			// agent visits 1, 2, 0, 1 and so on. With a single node it always targets node 0.
			m_currentPatrolNodeGoalIndex = (m_currentPatrolNodeGoalIndex + 1) % patrolNodes.Count;
			
			Vector3 dest = GetPatrolNodePosition(m_currentPatrolNodeGoalIndex);	
			m_agent.SetDestination(dest);
			m_bNavRequestCompleted = false;
		}
		
		FaceMoveDirection();
	}
	
	Vector3 GetPatrolNodePosition(int index) 
	{
		if (patrolNodes == null || patrolNodes.Count <= 0)
		{
			Debug.LogError("No patrol nodes are set");
			return myTransform.position;
		}
		
		if (index < 0 || index >= patrolNodes.Count)
		{
			Debug.LogError("PatrolNode index out of bounds");
			return myTransform.position;
		}
		
		Vector3 result = patrolNodes[index].transform.position;	
		return result;
	}
	
	public void Wander()
	{
		if ( m_bNavRequestCompleted  )
		{
			_timer = wanderReplanInterval;
			Vector3 wanderPos = ChooseRandomDestination();	
			// The gate closes only when SetDestination accepts the point. Otherwise the next call
			// picks a fresh random point.
			if(m_agent.SetDestination(wanderPos)) m_bNavRequestCompleted = false;
		}
	}
	
	Vector3 ChooseRandomDestination()
	{
		Vector3 result = myTransform.position;
		Vector2 randomCircle = Random.insideUnitCircle;
		// Picks a random point on the horizontal plane within WanderDistanceRadius. It is snapped
		// to the NavMesh within 2 units across all areas (mask -1), or falls back to the current
		// position.
		Vector3 randomDest = myTransform.position + new Vector3(randomCircle.x * WanderDistanceRadius, 0, randomCircle.y * WanderDistanceRadius);

		
		NavMeshHit hit;
	    if (NavMesh.SamplePosition(randomDest, out hit, 2, -1))
		{
			result = hit.position; 
		}
		
		return result; 
	}
	
	public void MoveToPosition(Vector3 pos)
	{
		if ( m_bNavRequestCompleted  )
		{
			_timer = chaseReplanInterval;
			m_agent.SetDestination(pos);
			m_bNavRequestCompleted = false;
		}
	}
	
	public void MoveToGameObject(GameObject target)
	{
		if ( m_bNavRequestCompleted)
		{
			_timer = chaseReplanInterval;
			m_agent.SetDestination(target.transform.position);
			m_bNavRequestCompleted = false;
		}
	}
	
	/// <summary>
	/// Tries points 5 units to the right, then the left, then behind, each snapped to the NavMesh
	/// within 2 units. If none is found the result stays at the current position and no move is
	/// issued.
	/// </summary>
	public void AvoidTargeting()
	{
		Vector3 result = myTransform.position;
		
		if (m_bNavRequestCompleted)
		{
			_timer = chaseReplanInterval;
			NavMeshHit hit;
		    if (NavMesh.SamplePosition(myTransform.position + myTransform.right * 5.0f, out hit, 2, -1))
			{
				result = hit.position;
			}		
			else if (NavMesh.SamplePosition(myTransform.position - myTransform.right * 5.0f, out hit, 2, -1))
			{
				result = hit.position;
			}
			else if (NavMesh.SamplePosition(myTransform.position - myTransform.forward * 5.0f, out hit, 2, -1))
			{
				result = hit.position;
			}
			
			if (result != myTransform.position)
			{
				m_agent.SetDestination(result);
				m_bNavRequestCompleted = false;
			}
		}
	}
	
	/// <summary>
	/// Both navigation callbacks reopen the gate, just as arrival does in Update.
	/// </summary>
	void OnNavigationRequestSucceeded()
	{
		m_bNavRequestCompleted = true;
	}	

	void OnNavigationRequestFailed()
	{
		m_bNavRequestCompleted = true;
	}	

	/// <summary>
	/// Reopens the gate and zeroes the velocity, then stops the agent only when it has a path.
	/// </summary>
	public void CancelNavigationRequest()
	{
		m_bNavRequestCompleted = true;
		m_agent.velocity = Vector3.zero; 
		if(m_agent.hasPath)
			 m_agent.Stop();
	}
}

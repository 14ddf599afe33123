using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Wraps a NavMeshAgent for facing, patrolling and moving. One request is in flight at a time,
/// tracked by m_bNavRequestCompleted.
/// </summary>
public class Morgue_RunnerSteering : MonoBehaviour {

	/// <summary>
	/// The target to chase. Set by Controller class upon instantiation
	/// </summary>
	public GameObject chaseObject;

	/// <summary>
	/// The rotation speed.
	/// </summary>
	public float m_rotationSpeed = 4f;

	/// <summary>
	/// The patrol nodes, if enemy is a patroller
	/// </summary>
	public List<Transform> patrolNodes;

	/// <summary>
	/// Nav agent.
	/// </summary>
	private NavMeshAgent m_agent;

	/// <summary>
	/// Nav request complete.
	/// </summary>
	private bool m_bNavRequestCompleted;

	int _patrolDirection = 1;
	int m_currentPatrolNodeGoalIndex;

	Transform myTransform;

	float _timer;

	/*
	 *  These are delay periods between recalculating a path
	 * you can change these in editor via the inspector
	 */
	public float chaseReplanInterval = 0.5f;
	public float wanderReplanInterval = 0.5f;
	public float patrolReplanInterval = float.MaxValue;
	public float WanderDistanceRadius = 10f;

	public float MaxSpeed {
		get { return m_agent.speed; }
		set { m_agent.speed = value; }
	}

	public int CurrentPatrolNodeIndex {
		get { return m_currentPatrolNodeGoalIndex; }
		set { m_currentPatrolNodeGoalIndex = value; }
	}

	public NavMeshAgent Agent {
		get { return m_agent; }
	}

	void Awake() {
		m_agent = GetComponent<NavMeshAgent>();

		if (chaseObject == null)
			chaseObject = GameObject.FindWithTag("Player");

		myTransform = transform;
	}

	void Start() {
		m_currentPatrolNodeGoalIndex = 0;
		m_bNavRequestCompleted = true;
	}

	void Update() {
		if (m_bNavRequestCompleted == false) {
			// A request counts as done once the agent is within its stopping distance.
			if (m_agent.remainingDistance <= m_agent.stoppingDistance) {
				this.m_bNavRequestCompleted = true;
			}
		}

	}

	void OnEnable() {
		m_bNavRequestCompleted = true;
	}

	void OnDisable() {
		m_bNavRequestCompleted = true;
	}

	/// <summary>
	/// Face the specified target.
	/// </summary>
	/// <param name="target">Target.</param>
	public void Face(Transform target) {
		Vector3 direction = target.position - myTransform.position;
		// Flattened so the rotation is yaw only.
		direction.y = 0;
		Quaternion rotate = Quaternion.LookRotation(direction);
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotate, this.m_rotationSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Face the specified target.
	/// </summary>
	/// <param name="target">Target.</param>
	public void Face(Vector3 target) {
		Vector3 direction = target - myTransform.position;
		direction.y = 0;
		Quaternion rotate = Quaternion.LookRotation(direction);
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotate, this.m_rotationSpeed * Time.deltaTime);
	}

	public void FaceMoveDirection() {
		Vector3 direction = m_agent.velocity;

		// corners[0] is the current position, so corners[1] is the next waypoint to face.
		if (m_agent.path.corners.Length > 1) {
			direction = m_agent.path.corners[1] - myTransform.position;
		}

		direction.y = 0;
		// Below 0.3 the current facing is kept, avoiding a near-zero look direction.
		if (direction.magnitude < 0.3F) {
			return;
		}

		Quaternion rotate = Quaternion.LookRotation(direction);
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotate, this.m_rotationSpeed * Time.deltaTime);

	}

	public void Patrol() {
		if (patrolNodes != null && patrolNodes.Count > 0) {
			if (m_bNavRequestCompleted) {
				_timer = patrolReplanInterval;

				/*
				* first we step the current node goal in the patrol direction
				* and wrap around when we pass either end of the list
				* so that we can continue patrolling
				*/
				m_currentPatrolNodeGoalIndex += _patrolDirection;
				// Wraps both ways: with 4 nodes, 3 + 1 gives 0 and 0 - 1 gives 3.
				if (m_currentPatrolNodeGoalIndex >= patrolNodes.Count) {
					m_currentPatrolNodeGoalIndex = 0;
				}
				if (m_currentPatrolNodeGoalIndex < 0) {
					m_currentPatrolNodeGoalIndex = patrolNodes.Count - 1;
				}

				// Turns toward the chase target once as each new leg is issued.
				Face(this.chaseObject.transform);

				//* get the patrol node position and move towards it
				Vector3 goal = GetPatrolNodePosition(m_currentPatrolNodeGoalIndex);

				m_agent.SetDestination(goal);
				this.m_bNavRequestCompleted = false;
			}
			FaceMoveDirection();
		}
		else {
			Debug.LogError("No patrol nodes are set");
		}
	}

	public void ChangeDirection() {
		// Forcing the flag makes the following Patrol issue a new goal in the reversed direction
		// at once.
		m_bNavRequestCompleted = true;
		_patrolDirection = -_patrolDirection;
		Patrol();
	}

	/// <summary>
	/// Gets the patrol node position.
	/// </summary>
	/// <returns>The patrol node position.</returns>
	/// <param name="index">Index.</param>
	Vector3 GetPatrolNodePosition(int index) {
		if (patrolNodes != null && patrolNodes.Count > 0) {
			if (index >= 0 && index < patrolNodes.Count) {
				return patrolNodes[index].transform.position;
			}
			else {
				Debug.LogError("PatrolNode index out of bounds");
				return myTransform.position;
			}
		}
		else {
			Debug.LogError("No patrol nodes are set");
			return myTransform.position;
		}
	}

	/// <summary>
	/// Moves to position.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void MoveToPosition(Vector3 pos) {
		// A new destination is set only after the previous one completed or was cancelled.
		if (m_bNavRequestCompleted) {
			_timer = chaseReplanInterval;
			m_agent.SetDestination(pos);
			m_bNavRequestCompleted = false;
		}
	}

	/// <summary>
	/// Moves to GameObject.
	/// </summary>
	/// <param name="target">Target.</param>
	public void MoveToGameObject(GameObject target) {
		if (m_bNavRequestCompleted) {
			_timer = chaseReplanInterval;
			m_agent.SetDestination(target.transform.position);
			m_bNavRequestCompleted = false;
		}
	}

	/// <summary>
	/// Handles the navigation request succeeded event.
	/// </summary>
	void OnNavigationRequestSucceeded() {
		m_bNavRequestCompleted = true;
	}

	/// <summary>
	/// Handles the navigation request failed event.
	/// </summary>
	void OnNavigationRequestFailed() {
		m_bNavRequestCompleted = true;
	}

	/// <summary>
	/// Cancels the navigation request.
	/// </summary>
	public void CancelNavigationRequest() {
		// Marking completed lets the next Move or Patrol call plan immediately.
		m_bNavRequestCompleted = true;

		if (m_agent.hasPath) {
			m_agent.Stop();
		}
	}

}

/*
 * Runs a runner enemy as a small state machine built on a delegate. Each Enter method records
 * State and swaps stateMethod to a per-frame method, and Update calls it only while the player is
 * in the Play state. Two coroutines started in OnEnable refresh the player distance and a
 * visibility flag on their own ticks. The state methods read that flag together with the health
 * script's IsHit. Movement goes through the sibling steering script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Morgue_RunnerController : MonoBehaviour {
	public enum AIState {
		Idle,
		Patrol,
		Dead
	}

	public delegate void FState();


	public AIState State;
	public LayerMask VisibilityLayers;
	public FState stateMethod;

	public float PlayerFollowTimer = 5F;
	public float avoidDistance = 50F;
	public float CalculateDistanceTick = 0.3f;
	public float CheckPlayerVisibleTick = 0.5f;


	Transform _player;
	Transform _myTransform;

	Morgue_RunnerSteering _steeringScript;
	Morgue_RunnerHealth _healthScript;

	float _playerDistance;
	float _followTimer;

	bool _canSeePlayer;

	public Morgue_RunnerSteering steeringScript {
		get { return _steeringScript; }
	}


	public void Awake() {
		_steeringScript = GetComponent<Morgue_RunnerSteering>();
		_healthScript = GetComponent<Morgue_RunnerHealth>();
		_myTransform = transform;

		// A GameObject tagged "Player" must exist when Awake runs, or reading its transform
		// throws.
		_player = GameObject.FindWithTag("Player").transform;
		_followTimer = PlayerFollowTimer;

		_steeringScript.chaseObject = _player.gameObject;

		// Idle is entered on the first Update call rather than here.
		stateMethod = new FState(EnterState_Idle);
	}

	public void Start() {
	}

	public void Update() {
		if (PlayerManager.state==PlayerManager.PlayerState.Play) {
			stateMethod();
		}
	}


	void OnEnable() {
		StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
		StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
	}

	#region Idle State
	void EnterState_Idle() {
		State = AIState.Idle;
		stateMethod = new FState(State_Idle);
	}

	void State_Idle() {
		_steeringScript.Face(_player);

		// Being hit also wakes the runner, even if the player was never seen.
		if (_canSeePlayer || _healthScript.IsHit) {
			ExitState_Idle(new FState(EnterState_Patrol));
		}

	}

	void ExitState_Idle(FState targetState) {
		stateMethod = targetState;
	}
	#endregion Idle State

	#region Patrol State
	void EnterState_Patrol() {
		State = AIState.Patrol;
		_steeringScript.CancelNavigationRequest();

		FindClosestPatrolNode();

		stateMethod = new FState(State_Patrol);
	}

	void State_Patrol() {
		_steeringScript.Patrol();

		if (_canSeePlayer || _healthScript.IsHit) {
			// The runner reverses when the player lies within 60 degrees of the direction to its
			// next patrol node. This turns it away from a player standing on its route.
			if (Vector3.Angle(_player.position - _myTransform.position, _steeringScript.patrolNodes[_steeringScript.CurrentPatrolNodeIndex].position - _myTransform.position) < 60) {
				steeringScript.ChangeDirection();
			}
		}
	}

	void ExitState_Patrol(FState targetState) {
		_steeringScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion Patrol State

	#region Coroutines
	IEnumerator CalculatePlayerDistance(float timer) {

		// These loops end when the component is disabled, and OnEnable starts them again.
		while (enabled) {
			_playerDistance = Vector3.Distance(_myTransform.position, _player.position);

			yield return new WaitForSeconds(timer);
		}
	}

	IEnumerator CheckPlayerVisible(float timer) {

		while (enabled) {
			RaycastHit hit;
			// The player counts as seen only when the first hit on VisibilityLayers is the player
			// and the player is within 90 degrees of forward, a 180-degree cone. If the line hits
			// nothing, the previous result is kept.
			if (Physics.Linecast(_myTransform.position, _player.position, out hit, VisibilityLayers)) {
				if (hit.transform == _player && Vector3.Angle(_myTransform.forward, _player.position - _myTransform.position) < 90) {
					_canSeePlayer = true;
				}
				else {
					_canSeePlayer = false;
				}
			}
			yield return new WaitForSeconds(timer);
		}
	}

	// walljump when hit an obstacle
	void CheckDirection() {
		float dist;
		RaycastHit hit;
		Vector3 jumpDirection;

		if (Physics.Raycast(_myTransform.position, _myTransform.right, out hit, 2f)) {
			dist = Vector3.Distance(_myTransform.position, hit.point);

			jumpDirection = -_myTransform.right;

			if (Physics.Raycast(_myTransform.position, -_myTransform.right, out hit, 2f) && Vector3.Distance(_myTransform.position, hit.point) > dist) {
				jumpDirection = _myTransform.right;
			}
		}
		else if (Physics.Raycast(_myTransform.position, -_myTransform.right + _myTransform.forward, out hit, 2f)) {
			jumpDirection = (_myTransform.right + _myTransform.forward).normalized;
		}
		else {
			jumpDirection = (-_myTransform.right + _myTransform.forward).normalized;
		}
	}
	#endregion Coroutines


	// finds the closest patrol node to this AI 
	void FindClosestPatrolNode() {
		// -1 marks that no node has been measured yet, so the first node is taken as the starting
		// best at index 0.
		float closestDistance = -1.0f;
		int closestIndex = 0;

		foreach (Transform node in _steeringScript.patrolNodes) {
			float distance = Vector3.Distance(_myTransform.position, node.position);

			if (closestDistance == -1.0f) {
				closestDistance = distance;
			}
			else {
				if (distance < closestDistance) {
					closestDistance = distance;
					// IndexOf returns the first matching entry, so a node listed twice resolves to
					// its earlier index. With an empty list the index stays 0.
					closestIndex = _steeringScript.patrolNodes.IndexOf(node);
				}
			}
		}
		_steeringScript.CurrentPatrolNodeIndex = closestIndex;
	}

	FState GetTargetState(AIState state) {
		switch (state) {
			case AIState.Idle:
				return new FState(EnterState_Idle);
			case AIState.Patrol:
				return new FState(EnterState_Patrol);
			default:
				return new FState(EnterState_Idle);
		}
	}

	public void SetDead() {

		steeringScript.CancelNavigationRequest();
		State = AIState.Dead;

		// Deactivating the whole hierarchy also stops this script's coroutines.
		gameObject.SetActiveRecursively(false);

	}
}

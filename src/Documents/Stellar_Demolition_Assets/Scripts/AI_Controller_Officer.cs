/*
 * Drives an enemy through spawn, idle, patrol, wander, follow and attack states. Each state has an
 * Enter method that sets State and installs its per-tick method in stateMethod, and an Exit method
 * that installs the next Enter method, so the next call of stateMethod makes the switch. Two
 * coroutines sample the player's distance and visibility on fixed ticks into playerDistance and
 * canSeePlayer, which the tick methods read instead of raycasting every frame. While attacking, a
 * third coroutine refreshes canAttackPlayer from a line-of-fire test. The State present at Awake
 * is kept as originalState, and both the spawn exit and the follow timeout return there through
 * GetTargetState.
 */
using System;
using System.Collections;
using UnityEngine;

public class AI_Controller_Officer : AI_Controller
{
    HeadLookController headLookController;
    public EnemyPistol WeaponScript;

    public Transform TargetingStartPoint;
    /// <summary>
    /// Seconds of not seeing the player that follow allows before giving up. It is reloaded on each
    /// entry into follow.
    /// </summary>
    public float PlayerFollowTime = 5;
    public float FindNewCoverTime = 5;
    public float WanderTime = 5;
    /// <summary>
    /// Follow switches to attack at or inside this range while the player is visible. Attack falls
    /// back to follow beyond it.
    /// </summary>
    public float AttackDistance = 50;
    /// <summary>
    /// Inside this range attack stops chasing and holds or sidesteps.
    /// </summary>
    public float StopDistance = 20;
    public float TargetingRotationSpeed = 9.5f;
    /// <summary>
    /// Seconds between the coroutine samples. playerDistance and canSeePlayer can lag the true
    /// values by up to these intervals.
    /// </summary>
    public float CalculateDistanceTick = 0.3f;
    public float CheckPlayerVisibleTick = 0.5f;
    float playerDistance;
    /// <summary>
    /// A shared countdown: spawn uses it as a 2 second timeout, and follow uses it as the give-up
    /// timer.
    /// </summary>
    float followTimer;
    /// <summary>
    /// Set by SetTargeted when the Targeting singleton's targetEnemy is this transform. It is
    /// cleared 2 seconds later by ResetIsTargeted.
    /// </summary>
    bool isTargeted;
    public LayerMask VisibilityLayers;
    public LayerMask CoverLayer;
    Vector3 avoidTargetedDirection;
    bool canSeePlayer;
    /// <summary>
    /// Written only by CheckShootingCone, and only while canSeePlayer is true.
    /// </summary>
    bool canAttackPlayer;

    public override void Awake()
    {
        base.Awake();
        headLookController = GetComponent<HeadLookController>();
        followTimer = PlayerFollowTime;

        //Set Initial State
        originalState = State;
        // The State value present at Awake becomes the home state. GetTargetState turns it into
        // its Enter method, so the first state call performs that entry.
        stateMethod = GetTargetState(originalState);
    }

    public override void Start()
    {
        base.Start();
        StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
        StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
    }

    public override void Update()
    {
        base.Update();
    }

    #region OnEnable/OnDisable

    protected override void Respawn()
    {
        base.Respawn();
        // Runs the spawn entry at once rather than on the next state call, so position and
        // rotation snap to the spawner immediately.
        stateMethod = EnterState_Spawn;
        stateMethod();
    }

    private void OnEnable()
    {
        // OnDisable stops all coroutines, so the sampling loops must be started again when the
        // component is re-enabled.
        StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
        StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
    }

    private void OnDisable()
    {
        // Also stops CheckShootingCone, which otherwise loops forever.
        StopAllCoroutines();
    }

    #endregion

    #region State Management //----------------------------------------

        #region Spawn State ---------------------------------------------

        void EnterState_Spawn()
        {
            State = AIState.Spawn;

            //Move to the nearest navmesh point at the spawner
            NavMeshHit hit;
            // Snaps to the closest NavMesh point within 2.5 units of the spawner on any area (mask
            // -1). If none is found, the position stays as it is, but the rotation is still
            // copied.
            if (NavMesh.SamplePosition(spawner.transform.position, out hit, 2.5f, -1))
            {
                myTransform.position = hit.position;
            }
            myTransform.rotation = spawner.transform.rotation;
            StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
            StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
            followTimer = 2;
            stateMethod = State_Spawn;
        }

        void State_Spawn()
        {
            steeringScript.MoveToPosition(spawner.moveTarget.position);
            steeringScript.Face(spawner.moveTarget);
            // Leaves when within 1.5 units of moveTarget or once the 2 second budget is spent. For
            // example, an agent blocked 3 units away leaves after about 2 seconds of ticks.
            if (Vector3.Distance(myTransform.position, spawner.moveTarget.position) < 1.5f || followTimer < 0)
            {
                ExitState_Spawn(GetTargetState(originalState));
            }
            followTimer -= Time.deltaTime;
        }

        void ExitState_Spawn(FState targetState)
        {
            steeringScript.CancelNavigationRequest();
            // Frees the spawner for reuse and drops the reference. State_Spawn dereferences
            // spawner, so it must not run after this.
            spawner.occupied = false;
            spawner = null;
            stateMethod = targetState;
        }
        #endregion

        #region Idle State ----------------------------------------------
        void EnterState_Idle()
        {
            State = AIState.Idle;
            stateMethod = State_Idle;
        }

        void State_Idle()
        {
            steeringScript.Face(player);
            // Being hit wakes an idle unit even if the player is out of sight.
            if (canSeePlayer || healthScript.IsHit)
            {
                ExitState_Idle(EnterState_FollowPlayer);
            }
        }

        void ExitState_Idle(FState targetState)
        {
            stateMethod = targetState;
        }

        #endregion

        #region Patrol State --------------------------------------------

        void EnterState_Patrol()
        {
            State = AIState.Patrol;
            steeringScript.CancelNavigationRequest();

            //Needed in case the active patrol points have changed
            steeringScript.patrolNodes.Clear();
            foreach (Transform t in enemyManager.ActivePatrolPoints)
            {
                steeringScript.patrolNodes.Add(t);
            }
            // Starts the rebuilt route at the nearest node rather than at a stale index.
            FindClosestPatrolNode();
            stateMethod = State_Patrol;
        }

        void State_Patrol()
        {
            steeringScript.Patrol();
            headLookController.target = myTransform.forward;
            if (canSeePlayer || healthScript.IsHit)
            {
                ExitState_Patrol(EnterState_FollowPlayer);
            }

            // At zero or less health the hit flag is cleared, so later ticks no longer trigger
            // follow from it.
            if (healthScript.curHealth <= 0)
            {
                healthScript.IsHit = false;
            }
        }

        void ExitState_Patrol(FState targetState)
        {
            steeringScript.CancelNavigationRequest();
            stateMethod = targetState;
        }

        #endregion

        #region Wander State --------------------------------------------

        void EnterState_Wander()
        {
            State = AIState.Wander;
            steeringScript.CancelNavigationRequest();
            stateMethod = State_Wander;
        }

        void State_Wander()
        {

            steeringScript.Wander();
            headLookController.target = myTransform.forward;
            if (canSeePlayer || healthScript.IsHit)
            {
                ExitState_Wander(EnterState_FollowPlayer);
            }

            if (healthScript.curHealth <= 0)
            {
                healthScript.IsHit = false;
            }
        }

        void ExitState_Wander(FState targetState)
        {
            stateMethod = targetState;
        }

        #endregion

        #region Chase State ---------------------------------------------

        void EnterState_FollowPlayer() //FOLLOW
        {
            State = AIState.Follow;
            steeringScript.CancelNavigationRequest();
            followTimer = PlayerFollowTime;
            stateMethod = State_FollowPlayer;
        }

        void State_FollowPlayer() //FOLLOW
        {
            if (PlayerManager.state == PlayerManager.PlayerState.Play)
            {
                steeringScript.MoveToPosition(player.position);
                steeringScript.Face(player);
                headLookController.target = player.position;
            }

            // Units whose home state is Follow never time out.
            if (!canSeePlayer && originalState != AIState.Follow)
            {
                // The timer is not reset when the player reappears, so hidden stretches add up.
                // With PlayerFollowTime 5, being hidden 3 s, seen 2 s, then hidden 2 s gives up.
                followTimer -= Time.deltaTime;
                if (followTimer <= 0)
                {
                    // Cleared first; otherwise the home state's IsHit check would send the unit
                    // straight back into follow.
                    healthScript.IsHit = false;
                    ExitState_FollowPlayer(GetTargetState(originalState));
                }
            }

            if (playerDistance <= AttackDistance && canSeePlayer)
            {
                ExitState_FollowPlayer(EnterState_AttackPlayer);
            }
        }

        void ExitState_FollowPlayer(FState targetState)
        {
            steeringScript.CancelNavigationRequest();
            stateMethod = targetState;
        }

        #endregion

        #region Attack State --------------------------------------------

        void EnterState_AttackPlayer() //SHOOT
        {
            State = AIState.Attack;
            steeringScript.CancelNavigationRequest();
            stateMethod = State_AttackPlayer;
            // Started by name so that StopCoroutine("CheckShootingCone") in the exit method can
            // stop it. It samples every 0.3 s.
            StartCoroutine("CheckShootingCone", 0.3f);
        }

        void State_AttackPlayer() //SHOOT
        {
            TargetTransform(player);
            // Fires in both branches. When the line of fire is blocked, the unit also steps aside
            // through AvoidTargeting.
            if (canAttackPlayer)
            {
                WeaponScript.FireWeapon();
            }
            else
            {
                WeaponScript.FireWeapon();
                steeringScript.AvoidTargeting();
            }
            // Distance bands with StopDistance 20: at 20 or more the unit chases. Below 20 and
            // targeted, it faces the player and sidesteps only beyond 5 units. Below 20 and not
            // targeted, it polls SetTargeted and stops moving.
            if (playerDistance >= StopDistance)
            {
                steeringScript.Chase();
            }
            else if(isTargeted) 
            {
                // The guard keeps one pending reset, so isTargeted clears 2 s after it was first
                // seen rather than being pushed back every frame.
                if (!IsInvoking("ResetIsTargeted"))
                {
                    Invoke("ResetIsTargeted", 2);
                }
                if (playerDistance > 5)
                {
                    steeringScript.AvoidTargeting();
                }
                steeringScript.Face(player);
            }
            else
            {
                SetTargeted();
                steeringScript.CancelNavigationRequest();
            }

            if (!canSeePlayer || playerDistance > AttackDistance)
            {
                ExitState_AttackPlayer(EnterState_FollowPlayer);
            }
            
        }

        void ExitState_AttackPlayer(FState targetState)
        {
            StopCoroutine("CheckShootingCone");
            // Aims one unit ahead along the current forward, so the head and weapon stop tracking
            // the player.
            TargetPoint(myTransform.position + myTransform.forward);
            stateMethod = targetState;
        }
        #endregion


        #endregion //----------------------------------------

    #region Coroutines

    IEnumerator CalculatePlayerDistance(float timer)
    {
        // Loops until the component is disabled, checked once per tick.
        while (enabled)
        {
            playerDistance = Vector3.Distance(myTransform.position, player.position);
            yield return new WaitForSeconds(timer);
        }
        yield break;
    }

    IEnumerator CheckPlayerVisible(float timer)
    {
        while (enabled)
        {
            RaycastHit hit;

            // Only VisibilityLayers are tested. If the linecast hits nothing, canSeePlayer keeps
            // its previous value.
            if (Physics.Linecast(myTransform.position, player.position, out hit, VisibilityLayers))
            {
                // An angle below 90 degrees means the player is in the front half of the view.
                if (hit.transform == player && Vector3.Angle(myTransform.forward, player.position - myTransform.position) < 90.0f)
                {
                    canSeePlayer = true;
                }
                else
                {
                    canSeePlayer = false;
                }
            }
            yield return new WaitForSeconds(timer);
        }
        yield break;
    }

    IEnumerator CheckShootingCone(float timer)
    {
        while (true)
        {
            RaycastHit hit;

            // Tests all layers from the weapon's start point, so any collider between the weapon
            // and the player blocks the shot.
            if (Physics.Linecast(TargetingStartPoint.position, player.position, out hit))
            {
                if (canSeePlayer)
                {
                    if (hit.transform != player)
                    {
                        canAttackPlayer = false;
                    }
                    else
                    {
                        canAttackPlayer = true;
                    }
                }

            }
            yield return new WaitForSeconds(timer);
        }

    }

    #endregion

    #region Helper Methods //----------------------------------------

    /// <summary>
    /// Points the head, body and weapon at the target. TargetPoint does the same for a fixed
    /// position.
    /// </summary>
    public void TargetTransform(Transform target)
    {
        headLookController.target = target.position;
        steeringScript.Face(target);
        WeaponScript.transform.LookAt(target);
    }

    public void TargetPoint(Vector3 point)
    {
        headLookController.target = point;
        steeringScript.Face(point);
        WeaponScript.transform.LookAt(point);
    }

    void FindClosestPatrolNode()
    {
        // -1 marks that no distance has been taken yet. The first node keeps index 0, and later
        // nodes replace it only when strictly closer. Distances 8, 3, 5 give index 1. An empty
        // list gives 0.
        float minDistance = -1;
        int index = 0;

        foreach (Transform t in steeringScript.patrolNodes)
        {
            float tempDistance = Vector3.Distance(myTransform.position, t.position);

            if(minDistance == -1)
            {
                minDistance = tempDistance;
                continue;
            }

            if (tempDistance < minDistance)
            {
                minDistance = tempDistance;
                index = steeringScript.patrolNodes.IndexOf(t);
            }
        }
        steeringScript.CurrentPatrolNodeIndex = index;
    }

    /// <summary>
    /// Maps a home state to its Enter method. Any other value, such as Spawn or Attack, falls back
    /// to follow.
    /// </summary>
    FState GetTargetState(AIState targetState)
    {
        switch (targetState)
        {
            case AIState.Idle:
                return EnterState_Idle;
            case AIState.Patrol:
                return EnterState_Patrol;
            case AIState.Wander:
                return EnterState_Wander;
            case AIState.Follow:
                return EnterState_FollowPlayer;
        }
        return EnterState_FollowPlayer;
    }

    void SetTargeted()
    {
        if (Targeting.Instance.targetEnemy == myTransform)
        {
            isTargeted = true;
        }
        else
        {
            isTargeted = false;
        }
    }
    /// <summary>
    /// Called through Invoke by name after 2 s, so that while close the unit polls SetTargeted
    /// again.
    /// </summary>
    void ResetIsTargeted()
    {
        isTargeted = false;
    }
    #endregion

}

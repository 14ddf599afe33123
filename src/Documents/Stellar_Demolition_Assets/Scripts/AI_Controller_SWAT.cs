/*
 * Drives an enemy through spawn, idle, patrol, wander, follow and attack states. Each Enter method
 * sets State and installs a tick method in stateMethod, and each Exit method installs the next
 * Enter method. Distance and visibility coroutines write _playerDistance and _canSeePlayer on
 * fixed ticks for the tick methods to read. Attack alternates shooting and reloading on
 * _reloadTimer, aims at the player's last visible position when sight is lost, raises the shield
 * when HasShield is set, and slows the agent to AttackMoveSpeed while firing. _maxSpeed, read from
 * the agent in Start, is restored on entering patrol or follow and on leaving attack.
 */
using System;
using System.Collections;
using UnityEngine;

public class AI_Controller_SWAT : AI_Controller
{

    public EnemyPistol WeaponScript;
    HeadLookController _headLookController;
    AI_Animator _animationScript;
    public Transform TargetingStartPoint;
    /// <summary>
    /// Copied into _followTimer in Awake. Spawn overwrites it with 2, and only spawn counts it
    /// down.
    /// </summary>
    public float PlayerFollowTimer = 5;
    public float AttackDistance = 50;
    /// <summary>
    /// Within this range attack stops navigating and stands still.
    /// </summary>
    public float StopDistance = 5;
    /// <summary>
    /// Agent speed while firing. It replaces _maxSpeed until attack exits.
    /// </summary>
    public float AttackMoveSpeed = 3;
    public float TargetingRotationSpeed = 9.5f;
    public float CalculateDistanceTick = 0.3f;
    public float CheckPlayerVisibleTick = 0.5f;
    float _playerDistance;
    float _followTimer;
    /// <summary>
    /// The agent's configured speed, captured in Start and used to undo AttackMoveSpeed.
    /// </summary>
    float _maxSpeed;
    bool _canSeePlayer;
    bool _canAttackPlayer;
    /// <summary>
    /// When set, the shield is raised while firing at a player in front. Within this class it is
    /// lowered only on reload ticks and on attack exit.
    /// </summary>
    public bool HasShield;
    /// <summary>
    /// Name of the clip played through MeshTransform.animation on every reload tick.
    /// </summary>
    public string reloadAnimation;
    /// <summary>
    /// Updated every attack tick while the player is visible. Used as the aim point once sight is
    /// lost.
    /// </summary>
    private Vector3 _lastKnownPlayerPosition;
    /// <summary>
    /// Stays true from the first attack tick on which the player is visible until a reload tick or
    /// attack exit. Firing and shield raising depend on it.
    /// </summary>
    private bool _playerSeenOnLastFrame;
    public LayerMask VisibilityLayers;
    /// <summary>
    /// Seconds of shooting before a reload, with reloadTime the length of the reload. With 5 and 2,
    /// the unit shoots about 5 s and reloads about 2 s in a repeating cycle.
    /// </summary>
    public float attackPlayerTime = 5;
    public float reloadTime = 2;
    private float _reloadTimer;
    private bool _isReloading;

    #region Init //--------------------------------

    public override void Awake()
    {
        base.Awake();
        _headLookController = GetComponent<HeadLookController>();
        _animationScript = GetComponent<AI_Animator>();
        _followTimer = PlayerFollowTimer;
        //Set Initial State
        originalState = State;
        stateMethod = GetTargetState(originalState);
    }

    public override void Start()
    {
        base.Start();
        StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
        StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
        // Read after base.Start so the speed set on the agent is the one restored later.
        _maxSpeed = steeringScript.Agent.speed;
    }

    public override void Update()
    {
        base.Update();
    }

    protected override void Respawn()
    {
        base.Respawn();
        // Runs the spawn entry immediately so the unit snaps to the spawner.
        stateMethod = EnterState_Spawn;
        stateMethod();
    }

    private void OnEnable()
    {
        StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
        StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
    }
    #endregion

    #region State Management //--------------------------------

        #region Spawn State ---------------------------------------------

        void EnterState_Spawn()
        {
            State = AIState.Spawn;

            //Move to the nearest navmesh point at the spawner
            NavMeshHit hit;
            // Moves to the nearest NavMesh point within 2.5 units on any area. If none is found,
            // the position is kept but the rotation is still copied.
            if(NavMesh.SamplePosition(spawner.transform.position, out hit, 2.5f, -1))
            {
                myTransform.position = hit.position;
            }
            myTransform.rotation = spawner.transform.rotation;
            StartCoroutine(CalculatePlayerDistance(CalculateDistanceTick));
            StartCoroutine(CheckPlayerVisible(CheckPlayerVisibleTick));
            // Reuses the follow timer as a 2 second cap on walking to moveTarget.
            _followTimer = 2;
            stateMethod = State_Spawn;
        }

        void State_Spawn()
        {
            SteeringScript.MoveToPosition(spawner.moveTarget.position);
            SteeringScript.Face(spawner.moveTarget);
            // Leaves at 1.5 units from moveTarget or after the 2 seconds, whichever comes first.
            if(Vector3.Distance(myTransform.position, spawner.moveTarget.position) < 1.5f || _followTimer < 0)
            {
                ExitState_Spawn(GetTargetState(originalState));
            }
            _followTimer -= Time.deltaTime;

        }

        void ExitState_Spawn(FState targetState)
        {
            steeringScript.CancelNavigationRequest();
            // Releases the spawner and clears the reference. State_Spawn dereferences spawner, so
            // it cannot run after this.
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
            SteeringScript.Face(player);
            if(_canSeePlayer || healthScript.IsHit)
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
            // Restores full speed in case the unit arrives with AttackMoveSpeed still set.
            steeringScript.Agent.speed = _maxSpeed;

            //Needed in case the active patrol points have changed
            SteeringScript.patrolNodes.Clear();
            foreach (Transform t in enemyManager.ActivePatrolPoints)
            {
                SteeringScript.patrolNodes.Add(t);
            }
            // Starts the route at the node nearest the unit's current position.
            FindClosestPatrolNode();
            stateMethod = State_Patrol;
        }

        void State_Patrol()
        {
            // Outside the Play state the unit freezes in place, and neither movement nor the sight
            // checks run.
            if(PlayerManager.state != PlayerManager.PlayerState.Play)
            {
                return;
            }
            SteeringScript.Patrol();
            _headLookController.target = myTransform.forward;
            if (_canSeePlayer || healthScript.IsHit)
            {
                ExitState_Patrol(EnterState_FollowPlayer);
            }

            // At zero or less health the hit flag is cleared, so later ticks do not trigger follow
            // from it.
            if(healthScript.curHealth <= 0)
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
            SteeringScript.CancelNavigationRequest();
            stateMethod = State_Wander;
        }

        void State_Wander()
        {
            if(PlayerManager.state != PlayerManager.PlayerState.Play)
            {
                return;
            }
           
            SteeringScript.Wander();
            _headLookController.target = myTransform.forward;
            if (_canSeePlayer || healthScript.IsHit)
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
            SteeringScript.CancelNavigationRequest();
            // Resets the speed and the timer on every entry, including the return from attack.
            steeringScript.Agent.speed = _maxSpeed;
            _followTimer = PlayerFollowTimer;
            stateMethod = State_FollowPlayer;
        }

        void State_FollowPlayer() //FOLLOW
        {
            if(PlayerManager.state == PlayerManager.PlayerState.Play)
            {
                SteeringScript.MoveToPosition(player.position);
                steeringScript.Face(player);
                _headLookController.target = player.position;
            }
          
            // The only way out of this state is to attack, when the player is visible within
            // AttackDistance.
            if (_playerDistance <= AttackDistance && _canSeePlayer)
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

            SteeringScript.CancelNavigationRequest();
            stateMethod = State_AttackPlayer;
            // Started by name so that StopCoroutine with the same name in the exit method can stop
            // it.
            StartCoroutine("CheckShootingCone", 0.3f);
            // Seeds the aim point so TargetPoint has a valid position before the first visible
            // tick.
            _lastKnownPlayerPosition = player.position;

            // Each attack starts with a full shooting phase and not mid-reload.
            _reloadTimer = attackPlayerTime;
            _isReloading = false;
        }

        void State_AttackPlayer() //SHOOT
        {
            if (PlayerManager.state != PlayerManager.PlayerState.Play)
            {
                return;
            }
         
            // Counts down in both phases. It lands slightly below zero by up to one frame before
            // flipping.
            _reloadTimer -= Time.deltaTime;
            if (_isReloading)
            {
                // The reload ends, but this tick still plays the animation and returns. Shooting
                // resumes on the next tick.
                if(_reloadTimer < 0)
                {
                    _reloadTimer = attackPlayerTime;
                    _isReloading = false;
                }

                if(HasShield)
                {
                    healthScript.IsShielded = false;
                }
 
                _animationScript.MeshTransform.animation.Play(reloadAnimation);
                // Cleared so that firing waits for a fresh sighting after the reload.
                _playerSeenOnLastFrame = false;
                SteeringScript.CancelNavigationRequest();
                // Returning here skips movement, aiming, firing and the exit checks for the whole
                // reload.
                return;
            }
            else
            {
                if(_reloadTimer < 0)
                {
                    // Entering reload does not return, so this tick still fires if the player was
                    // seen, but chasing is skipped.
                    _reloadTimer = reloadTime;
                    _isReloading = true;
                }
            }

            #region Shooting handlers
            // Movement and aim only update inside AttackDistance. Beyond it, the exit check below
            // takes over.
            if (_playerDistance < AttackDistance)
            {
                if (_playerDistance > StopDistance)
                {
                    if (!_isReloading)
                    {
                        SteeringScript.Chase();
                    }
                }
                else
                {
                    SteeringScript.CancelNavigationRequest();
                }

                if (!_canSeePlayer)
                {
                    // Aims at the last known position only after the player has been seen in this
                    // shooting phase.
                    if(_playerSeenOnLastFrame)
                    {
                        TargetPoint(_lastKnownPlayerPosition);
                    }
                }
                else 
                {
                    TargetTransform(player);
                }            
            }

            if(_playerSeenOnLastFrame) //Has player already been seen
            {
                // A positive dot product means the player is in the front half-space, so the
                // shield faces them.
                if(Vector3.Dot(myTransform.forward, player.position - myTransform.position) > 0 && HasShield)
                {
                    healthScript.IsShielded = true;
                }
                // The unit moves at AttackMoveSpeed and fires every tick once the player has been
                // seen, whether or not the player is visible now.
                steeringScript.Agent.speed = AttackMoveSpeed;
                WeaponScript.FireWeapon();
            }
            #endregion


            // The reloading branch returned earlier, so _isReloading is true here only on the tick
            // a reload begins, and that tick never exits for lack of a sighting.
            if(!_canSeePlayer)
            {
                //If we are not reloading and have not seen the player last frame,
                //or the player is out of range, time to chase the player again
                if((!_isReloading && !_playerSeenOnLastFrame) 
                   || _playerDistance > AttackDistance)  
                {
                    ExitState_AttackPlayer(EnterState_FollowPlayer);
                }
            }
            else
            {
                // Refreshes the aim point each visible tick for use when sight is lost.
                _lastKnownPlayerPosition = player.position;
                if (!_playerSeenOnLastFrame)
                {
                    _playerSeenOnLastFrame = true;
                }
            }       
        }

        void ExitState_AttackPlayer(FState targetState)
        {
            // Lowers the shield so it is not left raised outside attack.
            if(HasShield)
            {
                healthScript.IsShielded = false;
            }

            _playerSeenOnLastFrame = false;
            _isReloading = false;
            // Restores normal speed and aims straight ahead before handing over to the next state.
            steeringScript.Agent.speed = _maxSpeed;
            TargetPoint(myTransform.position + myTransform.forward);
            StopCoroutine("CheckShootingCone");
            stateMethod = targetState;
        }
        #endregion
    #endregion

    #region Coroutines

    #region Calculate Player Distance -------------------------------

        IEnumerator CalculatePlayerDistance(float timer)
        {
            while (enabled)
            {
                // Sampled every CalculateDistanceTick seconds while the component is enabled, so
                // range checks can lag by that much.
                _playerDistance = Vector3.Distance(myTransform.position, player.position);
                yield return new WaitForSeconds(timer);
            }
            yield break;
        }

        IEnumerator CheckPlayerVisible(float timer)
        {
            while (enabled)
            {
                RaycastHit hit;

                // Only VisibilityLayers are tested. A linecast that hits nothing leaves
                // _canSeePlayer unchanged.
                if (Physics.Linecast(myTransform.position, player.position, out hit, VisibilityLayers))
                {
                    if (hit.transform == player && Vector3.Angle(myTransform.forward, player.position - myTransform.position) < 90.0f)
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
            yield break;
        }

        IEnumerator CheckShootingCone(float timer)
        {
            while (true)
            {
                // Ends itself once the unit is out of attack, in addition to the StopCoroutine
                // call in the exit method.
                if (State != AIState.Attack)
                {
                    yield break;
                }
                RaycastHit hit;

                // Tests all layers from the weapon's start point, and updates only while the
                // player is visible.
                if (Physics.Linecast(TargetingStartPoint.position, player.position, out hit))
                {
                    if (_canSeePlayer)
                    {
                        if (hit.transform != player)
                        {
                            _canAttackPlayer = false;
                        }
                        else
                        {
                            _canAttackPlayer = true;
                        }
                    }
                                        
                }
                yield return new WaitForSeconds(timer);
            }

        }
        #endregion
    #endregion

    #region Helper Methods //----------------------------------------

    void CheckDirection()
    {
        float distance;
        RaycastHit hit;
        Vector3 direction;

        if(Physics.Raycast(myTransform.position, myTransform.right, out hit, 2))
        {
           distance = Vector3.Distance(myTransform.position, hit.point);
            direction = -myTransform.right;
            if(Physics.Raycast(myTransform.position, -myTransform.right, out hit, 2))
            {
                if (Vector3.Distance(myTransform.position, hit.point) > distance)
                {
                    direction = myTransform.right;
                }
            }
        }
        else if(Physics.Raycast(myTransform.position, -myTransform.right + myTransform.forward, out hit, 2))
        {
            direction = (myTransform.right + myTransform.forward).normalized;
        }
        else
        {
            direction = (-myTransform.right + myTransform.forward).normalized;
        }
    }

    /// <summary>
    /// Points the head, body and weapon at a moving transform. TargetPoint does the same for a
    /// fixed position.
    /// </summary>
    public void TargetTransform(Transform target)
    {
      _headLookController.target = target.position;
        SteeringScript.Face(target);
        WeaponScript.transform.LookAt(target);
    }

    public void TargetPoint(Vector3 point)
    {
        _headLookController.target = point;
        SteeringScript.Face(point);
        WeaponScript.transform.LookAt(point);
    }

    void FindClosestPatrolNode()
    {
        // -1 marks that no distance has been taken yet. Only strictly closer later nodes replace
        // index 0. Distances 6, 2, 2 give index 1. An empty list gives 0.
        float minDistance = -1;
        int index = 0;

        foreach (Transform t in SteeringScript.patrolNodes)
        {
            float tempDistance = Vector3.Distance(myTransform.position, t.position);

            if (minDistance == -1)
            {
                minDistance = tempDistance;
                continue;
            }

            if (tempDistance < minDistance)
            {
                minDistance = tempDistance;
                index = SteeringScript.patrolNodes.IndexOf(t);
            }
        }
        SteeringScript.CurrentPatrolNodeIndex = index;
    }

    /// <summary>
    /// Spawn and Attack home states, or any unmapped value, fall back to follow.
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
    #endregion

}

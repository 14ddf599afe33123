/*
 * Drives a legacy Animation component from a NavMeshAgent's motion. Each Update turns the agent's
 * velocity into a local Direction, maps it to a MovementState and crossfades the matching walk,
 * run or strafe clip at a speed scaled to the agent's speed. Fire clips started through FireWeapon
 * play looped on layer 10 and move only the BottomSpine hierarchy, so they lie over the locomotion
 * beneath. When IsShooting goes false, the fire clip is clamped and FireToIdle returns it to layer
 * 0 half a second later. While the player is respawning, idle is replaced by one of three randomly
 * chosen cheer clips.
 */
using UnityEngine;

public class AI_Animator : MonoBehaviour {
	public enum MovementState {
		Idle,
		WalkForward,
		WalkBackward,
		WalkLeft,
		WalkRight,
		WalkLeftForward,
		WalkRightForward,
		WalkLeftBackward,
		WalkRightBackward
	}
	
	public enum Direction {
		Stationary,
		Forward,
		Backward,
		Left,
		Right,
		LeftForward,
		RightForward,
		LeftBackward,
		RightBackward
	}
	
	/// <summary>
	/// Both must be assigned before Awake runs: MeshTransform holds the Animation component every
	/// clip is read from, and BottomSpine is the bone the fire and reload clips are limited to.
	/// </summary>
	public Transform MeshTransform;
	public Transform BottomSpine;
	/// <summary>
	/// When false, forward and backward motion always uses the run clips; when true, the walk clips
	/// are used below 4 units per second.
	/// </summary>
	public bool CanWalk = false;
	
	Transform myTransform;
	NavMeshAgent m_agent;
	EnemyHealth healthScript;
	EnemyPistol weaponScript;
	
	/// <summary>
	/// Name of the last clip passed to FireWeapon; FireToIdle and the IsPlaying checks in Update
	/// and OnEnable read it.
	/// </summary>
	string shootAnimationName;
	
	/// <summary>
	/// Filled in Awake in the order cheer3, cheer2, cheer1; Update relies on index 1 (cheer2) to
	/// fire the weapon while that clip plays.
	/// </summary>
	AnimationState[] cheerAnimations;
	int cheerRandom;

	/// <summary>
	/// Set by Idle while the player is respawning, and cleared by Update once that phase ends,
	/// which is when a fresh cheer is picked.
	/// </summary>
	bool IsCheering = false;
	
	public Direction MoveDirection {
		get; set;
	}
	
	public MovementState State {
		get; set;
	}
	
	public bool IsShooting {
		get; set;
	}
	
	void Awake() {
		myTransform = transform;
		// Runs before the cheer lookups so the fire and reload clips are masked before anything
		// plays.
		SetMixingTransforms();
		m_agent = GetComponent<NavMeshAgent>();
		healthScript = GetComponent<EnemyHealth>();
		weaponScript = GetComponentInChildren<EnemyPistol>();
		
		cheerAnimations = new AnimationState[3];
		cheerAnimations[0] = MeshTransform.animation["cheer3"];
		cheerAnimations[1] = MeshTransform.animation["cheer2"];
		cheerAnimations[2] = MeshTransform.animation["cheer1"];
	}
	
	void Start() {
		// Starts the chosen cheer at a random point in its clip; for example, a 2-second clip with
		// Random.value 0.25 begins at 0.5 s.
		cheerRandom = Random.Range(0, cheerAnimations.Length);
		MeshTransform.animation[cheerAnimations[cheerRandom].name].time = MeshTransform.animation[cheerAnimations[cheerRandom].name].length * Random.value;
	}
	
	void OnEnable() {
		// If the object is re-enabled in the middle of a shot, the fire clip is sent straight back
		// to layer 0 and idle.
		if(IsShooting && MeshTransform.animation.IsPlaying(shootAnimationName)) {
			FireToIdle();
		}
	}
	
	void OnDisable() {
		IsShooting = false;
	}
	
	void Update () {
		DetermineMoveDirection();
		DetermineCurrentState();
		ProcessCurrentState();
		
		// Shooting has stopped but the looped fire clip still plays. Clamping it ends the loop on
		// its last frame, and a single FireToIdle is queued 0.5 s later; the IsInvoking check
		// keeps later frames from stacking more calls.
		if(!IsShooting && MeshTransform.animation.IsPlaying(shootAnimationName)) {
			MeshTransform.animation[shootAnimationName].wrapMode = WrapMode.ClampForever;
			if(!IsInvoking("FireToIdle")) {
				Invoke("FireToIdle", 0.5f);
			}
		}
		if(IsCheering && MeshTransform.animation.IsPlaying(cheerAnimations[1].name) && weaponScript != null) {
			weaponScript.FireWeapon();
		}
		// Runs on the first Update after the player leaves Respawn. It picks the next cheer with a
		// random start offset, sets it to 1.5 speed and clears the flag, so this happens once per
		// respawn phase.
		if(PlayerManager.state != PlayerManager.PlayerState.Respawn && IsCheering) {
			cheerRandom = Random.Range(0, cheerAnimations.Length);			
			MeshTransform.animation[cheerAnimations[cheerRandom].name].time = MeshTransform.animation[cheerAnimations[cheerRandom].name].length * Random.value;
			MeshTransform.animation[cheerAnimations[cheerRandom].name].speed = 1.5f;
			IsCheering = false;
		}
	}
	
	void SetMixingTransforms() {
		// The indexer gives null for a clip the Animation lacks, and AnimationState converts to
		// false then, so absent clips are skipped. AddMixingTransform limits each clip to
		// BottomSpine and its children.
		if(MeshTransform.animation["fire1hand"]) {
			MeshTransform.animation["fire1hand"].AddMixingTransform(BottomSpine);
		}
		if(MeshTransform.animation["fireSPAS"]) {
			MeshTransform.animation["fireSPAS"].AddMixingTransform(BottomSpine);
		}
		if(MeshTransform.animation["fireSweeper"]) {
			MeshTransform.animation["fireSweeper"].AddMixingTransform(BottomSpine);
		}
		if(MeshTransform.animation["fireRifle"]) {
			MeshTransform.animation["fireRifle"].AddMixingTransform(BottomSpine);
		}
		if(MeshTransform.animation["fireAA12M14"]) {
			MeshTransform.animation["fireAA12M14"].AddMixingTransform(BottomSpine);
		}
		if(MeshTransform.animation["reloadRifle"]) {
			MeshTransform.animation["reloadRifle"].AddMixingTransform(BottomSpine);
		}
		if(MeshTransform.animation["reload1hand"]) {
			MeshTransform.animation["reload1hand"].AddMixingTransform(BottomSpine);
		}
	}
	
	/// <summary>
	/// A speed of 1 unit per second or less always gives Stationary. Otherwise each local axis
	/// counts past ±0.1, and a diagonal needs the sideways part past ±0.3. A local direction of
	/// (0.5, 0, 0.87) gives RightForward, while (0.2, 0, 0.98) gives plain Forward. Forward or
	/// backward motion wins over pure sideways motion.
	/// </summary>
	public void DetermineMoveDirection() {
		bool forward = false;
		bool backward = false;
		bool left = false;
		bool right = false;
		
		// Direction of travel in body space: z runs along the body's forward axis and x along its
		// right.
		Vector3 localVelocity = myTransform.InverseTransformDirection(m_agent.velocity.normalized);
		
		if(m_agent.velocity.magnitude > 1.0f) {
			if(localVelocity.z > 0.1f) {
				forward = true;
			}
			if(localVelocity.z < -0.1f) {
				backward = true;
			}
			if(localVelocity.x > 0.1f) {
				right = true;
			}
			if(localVelocity.x < -0.1f) {
				left = true;
			}
		}
		
		if(forward) {
			if(left && localVelocity.x < -0.3f) {
				MoveDirection = Direction.LeftForward;
			}
			else if(right && localVelocity.x > 0.3f) {
				MoveDirection = Direction.RightForward;
			}
			else {
				MoveDirection = Direction.Forward;
			}
		}
		else if(backward) {
			if(left && localVelocity.x < -0.3f) {
				MoveDirection = Direction.LeftBackward;
			}
			else if(right && localVelocity.x > 0.3f) {
				MoveDirection = Direction.RightBackward;
			}
			else {
				MoveDirection = Direction.Backward;
			}
		}
		else if(left) {
			MoveDirection = Direction.Left;
		}
		else if(right) {
			MoveDirection = Direction.Right;
		}
		else {
			MoveDirection = Direction.Stationary;
		}
	}
	
	void DetermineCurrentState() {
		switch(MoveDirection) {
		case Direction.Stationary:
			State = MovementState.Idle;
			break;
		case Direction.Forward:
			State = MovementState.WalkForward;
			break;
		case Direction.Backward:
			State = MovementState.WalkBackward;
			break;
		case Direction.Left:
			State = MovementState.WalkLeft;
			break;
		case Direction.Right:
			State = MovementState.WalkRight;
			break;
		case Direction.LeftForward:
			State = MovementState.WalkLeftForward;
			break;
		case Direction.RightForward:
			State = MovementState.WalkRightForward;
			break;
		case Direction.LeftBackward:
			State = MovementState.WalkLeftBackward;
			break;
		case Direction.RightBackward:
			State = MovementState.WalkRightBackward;
			break;
		}
	}
	
	void ProcessCurrentState() {
		switch(State) {
		case MovementState.Idle:
			Idle();
			break;
		case MovementState.WalkForward:
			WalkForward();
			break;
		case MovementState.WalkBackward:
			WalkBackward();
			break;
		case MovementState.WalkLeft:
			WalkLeft();
			break;
		case MovementState.WalkRight:
			WalkRight();
			break;
		case MovementState.WalkLeftForward:
			WalkLeftForward();
			break;
		case MovementState.WalkRightForward:
			WalkRightForward();
			break;
		case MovementState.WalkLeftBackward:
			WalkRightForward();
			break;
		case MovementState.WalkRightBackward:
			WalkLeftForward();
			break;
		}
	}
	
	void Idle() {
		// While the player is respawning, any fire clip is sent back to idle, and the cheer chosen
		// in Start or Update is crossfaded instead of idle.
		if(PlayerManager.state == PlayerManager.PlayerState.Respawn) {
			if(MeshTransform.animation.IsPlaying(shootAnimationName)) {
				FireToIdle();
			}
			if(IsCheering == false) {
				IsCheering = true;
			}
			MeshTransform.animation.CrossFade(cheerAnimations[cheerRandom].name);
		}
		else {
			MeshTransform.animation.CrossFade("idle");
		}
	}
	
	void WalkForward() {
		// Clip speed is twice the ratio of actual to configured agent speed. Moving at 3 with
		// agent.speed 6 plays at 1.0; full speed plays at 2.0.
		if(m_agent.velocity.magnitude < 4.0f && CanWalk) {
			MeshTransform.animation.CrossFade("walkForward");
			MeshTransform.animation["walkForward"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
		}
		else {
			MeshTransform.animation.CrossFade("runForward");
			MeshTransform.animation["runForward"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
		}
	}
	
	void WalkBackward() {
		if(m_agent.velocity.magnitude < 4.0f && CanWalk) {
			MeshTransform.animation.CrossFade("walkBackward");
			MeshTransform.animation["walkBackward"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
		}
		else {
			MeshTransform.animation.CrossFade("runBackward");
			MeshTransform.animation["runBackward"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
		}
	}
	
	void WalkLeft() {
		MeshTransform.animation.CrossFade("strafeLeft");
		MeshTransform.animation["strafeLeft"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
	}
	
	void WalkRight() {
		MeshTransform.animation.CrossFade("strafeRight");
		MeshTransform.animation["strafeRight"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
	}
	
	void WalkLeftForward() {
		MeshTransform.animation.CrossFade("strafeLeftForward");
		MeshTransform.animation["strafeLeftForward"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
	}
	
	void WalkRightForward() {
		MeshTransform.animation.CrossFade("strafeRightForward");
		MeshTransform.animation["strafeRightForward"].speed = (m_agent.velocity.magnitude / m_agent.speed) * 2.0f;
	}
	
	/// <summary>
	/// Any pending FireToIdle is cancelled first, so a queued return to idle can't cut off this new
	/// shot.
	/// </summary>
	public void FireWeapon(string animationName) {
		if(IsInvoking("FireToIdle")) {
			CancelInvoke("FireToIdle");
		}
		
		shootAnimationName = animationName;
		
		// Rewinding only when the clip isn't already looping means that calling this every frame
		// while firing keeps one continuous loop instead of restarting it.
		if(MeshTransform.animation[animationName].wrapMode != WrapMode.Loop) {
			MeshTransform.animation.Rewind(animationName);
		}
		MeshTransform.animation[animationName].wrapMode = WrapMode.Loop;
		// Layer 10 puts the fire clip above the layer-0 locomotion clips; FireToIdle resets it.
		MeshTransform.animation[animationName].layer = 10;
		MeshTransform.animation.CrossFade(animationName);
		
		// Clears IsShooting once the clip's time has reached its length.
		if(MeshTransform.animation[animationName].time >= MeshTransform.animation[animationName].length) {
			IsShooting = false;
		}
	}
	
	/// <summary>
	/// Reads shootAnimationName, so it must only run after FireWeapon has set it.
	/// </summary>
	void FireToIdle() {
		MeshTransform.animation[shootAnimationName].layer = 0;
		MeshTransform.animation.CrossFade("idle");
	}
}

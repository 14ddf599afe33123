using UnityEngine;
using System.Collections;

// Player animation (the player's twin of AI_Animator). In Play it picks "idle" or "runForward" from
// the motion, plays the active weapon's shoot clip (layer 10, looping) while IsShooting is set, and
// clears IsShooting once firing stops, going back to idle 0.5 s later. Outside Play the cutscenes
// drive MeshTransform's animation themselves.
public class TP_Animator : MonoBehaviour
{
	// nested on purpose: inside this class "AnimationState" means this enum, not UnityEngine.AnimationState
	public enum AnimationState
	{
		Idle,
		RunForward,
	}
	
	public static TP_Animator Instance;
	
	public Transform MeshTransform;
	// below this input length the player stands
	public float MoveThreshold = 0.1f;
	// "runForward" speed at full input
	public float RunAnimationSpeed = 2f;
	
	public AnimationState State { get; set; }
	
	public bool IsShooting
	{
		get { return _isShooting; }
		set
		{
			_isShooting = value;
			if(value)
				_shootingSetFrame = Time.frameCount;
		}
	}
	
	private bool _isShooting;
	private int _shootingSetFrame = -1;
	private string shootAnimationName;
	private bool _wasInPlay;
	
	void Awake()
	{
		Instance = this;
		State = AnimationState.Idle;
	}
	
	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}
	
	void OnEnable()
	{
		if(IsShooting && IsShootClipPlaying())
			FireToIdle();
	}
	
	void OnDisable()
	{
		IsShooting = false;
	}
	
	void Update()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		DetermineCurrentState();
		ProcessCurrentState();
	}
	
	// after every Update, so FireButton's IsShooting of this frame is known
	void LateUpdate()
	{
		bool inPlay = PlayerManager.state == PlayerManager.PlayerState.Play;
		
		if(!inPlay)
		{
			// leaving Play while firing: drop the shoot pose, the cutscene takes over
			if(_wasInPlay)
			{
				_isShooting = false;
				if(IsInvoking("FireToIdle"))
					CancelInvoke("FireToIdle");
				if(IsShootClipPlaying())
					FireToIdle();
			}
			_wasInPlay = false;
			return;
		}
		_wasInPlay = true;
		
		// FireButton sets IsShooting every frame the trigger is held, and not on release
		if(_isShooting && _shootingSetFrame != Time.frameCount)
			_isShooting = false;
		
		if(_isShooting)
		{
			WeaponData weapon = PlayerManager.Instance != null ? PlayerManager.Instance.ActiveWeaponData : null;
			if(weapon != null)
				FireWeapon(weapon.ShootAnimation);
		}
		else if(IsShootClipPlaying())
		{
			MeshTransform.animation[shootAnimationName].wrapMode = WrapMode.ClampForever;
			if(!IsInvoking("FireToIdle"))
				Invoke("FireToIdle", 0.5f);
		}
	}
	
	void DetermineCurrentState()
	{
		Vector3 move = TP_Motor.Instance != null ? TP_Motor.Instance.MoveVector : Vector3.zero;
		move.y = 0f;
		
		if(move.magnitude > MoveThreshold)
			State = AnimationState.RunForward;
		else
			State = AnimationState.Idle;
	}
	
	void ProcessCurrentState()
	{
		if(MeshTransform == null)
			return;
		
		switch(State)
		{
		case AnimationState.Idle:
			MeshTransform.animation.CrossFade("idle");
			break;
		case AnimationState.RunForward:
			Vector3 move = TP_Motor.Instance.MoveVector;
			move.y = 0f;
			MeshTransform.animation["runForward"].speed = Mathf.Clamp01(move.magnitude) * RunAnimationSpeed;
			MeshTransform.animation.CrossFade("runForward");
			break;
		}
	}
	
	// A new weapon has its own shoot clip: the old one stops at once.
	public void SwitchWeapon()
	{
		if(IsInvoking("FireToIdle"))
			CancelInvoke("FireToIdle");
		
		_isShooting = false;
		
		if(IsShootClipPlaying())
			FireToIdle();
	}
	
	public void FireWeapon(string animationName)
	{
		if(MeshTransform == null || string.IsNullOrEmpty(animationName) || MeshTransform.animation[animationName] == null)
			return;
		
		if(IsInvoking("FireToIdle"))
			CancelInvoke("FireToIdle");
		
		// the previous weapon's clip goes back to the base layer
		if(shootAnimationName != null && shootAnimationName != animationName && MeshTransform.animation[shootAnimationName] != null)
			MeshTransform.animation[shootAnimationName].layer = 0;
		
		shootAnimationName = animationName;
		
		if(MeshTransform.animation[animationName].wrapMode != WrapMode.Loop)
			MeshTransform.animation.Rewind(animationName);
		
		MeshTransform.animation[animationName].wrapMode = WrapMode.Loop;
		MeshTransform.animation[animationName].layer = 10;
		MeshTransform.animation.CrossFade(animationName);
	}
	
	public void FireToIdle()
	{
		if(MeshTransform == null)
			return;
		
		if(shootAnimationName != null && MeshTransform.animation[shootAnimationName] != null)
			MeshTransform.animation[shootAnimationName].layer = 0;
		
		MeshTransform.animation.CrossFade("idle");
	}
	
	bool IsShootClipPlaying()
	{
		return MeshTransform != null && shootAnimationName != null && MeshTransform.animation.IsPlaying(shootAnimationName);
	}
}

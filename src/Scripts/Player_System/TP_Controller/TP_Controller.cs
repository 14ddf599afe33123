using UnityEngine;
using System.Collections;

// Player root: reads the move input (on-screen joystick or the "Horizontal"/"Vertical" axes)
// while the player is in Play and lets TP_Motor move the CharacterController.
// Outside Play it leaves the player alone: cutscenes move it through controller.Move themselves.
[RequireComponent(typeof(CharacterController))]
public class TP_Controller : MonoBehaviour
{
	public static TP_Controller Instance;
	public static CharacterController controller;
	
	// input below this (per axis) counts as no input
	public float DeadZone = 0.1f;
	
	private Joystick _joystick;
	
	void Awake()
	{
		Instance = this;
		controller = GetComponent<CharacterController>();
	}
	
	void Start()
	{
		FindJoystick();
	}
	
	void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
			controller = null;
		}
	}
	
	void Update()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
			return;
		
		if(TP_Motor.Instance == null)
			return;
		
		TP_Motor.Instance.MoveVector = GetLocomotionInput();
		TP_Motor.Instance.UpdateMotor();
	}
	
	// x = strafe (right positive), z = forward, relative to the camera; length at most 1
	Vector3 GetLocomotionInput()
	{
		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		
		if(_joystick == null)
			FindJoystick();
		
		if(_joystick != null && _joystick.gameObject.activeInHierarchy)
		{
			Vector3 stick = _joystick.GetAxis();
			horizontal += stick.x;
			vertical += stick.y;
		}
		
		Vector3 move = Vector3.zero;
		
		if(horizontal > DeadZone || horizontal < -DeadZone)
			move.x = horizontal;
		
		if(vertical > DeadZone || vertical < -DeadZone)
			move.z = vertical;
		
		if(move.magnitude > 1f)
			move = move.normalized;
		
		return move;
	}
	
	void FindJoystick()
	{
		_joystick = FindObjectOfType(typeof(Joystick)) as Joystick;
	}
}

using UnityEngine;
using System.Collections;

// Moves the player's CharacterController by MoveVector (set by TP_Controller), relative to the
// camera's yaw, at RunSpeed, with gravity, and turns the player with the camera.
// It acts only when TP_Controller calls UpdateMotor (in Play).
public class TP_Motor : MonoBehaviour
{
	public static TP_Motor Instance;
	
	public float RunSpeed = 6f;
	public float Gravity = 21f;
	public float TerminalVelocity = 20f;
	// downward speed kept while grounded, so the controller stays on the ground
	public float GroundedVelocity = 1f;
	
	// local move input: x = strafe, z = forward (length at most 1)
	public Vector3 MoveVector { get; set; }
	
	private Transform myTransform;
	private float _verticalVelocity;
	private int _lastMotorFrame = -10;
	
	void Awake()
	{
		Instance = this;
		myTransform = transform;
		MoveVector = Vector3.zero;
	}
	
	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}
	
	public void UpdateMotor()
	{
		CharacterController controller = TP_Controller.controller;
		if(controller == null)
			return;
		
		// falling speed does not carry over a cutscene, the shop or a respawn
		if(Time.frameCount - _lastMotorFrame > 1)
			_verticalVelocity = 0f;
		_lastMotorFrame = Time.frameCount;
		
		float yaw = GetCameraYaw();
		
		AlignWithCamera(yaw);
		
		Vector3 move = MoveVector;
		move.y = 0f;
		if(move.magnitude > 1f)
			move = move.normalized;
		
		Vector3 velocity = Quaternion.Euler(0f, yaw, 0f) * move * RunSpeed;
		
		_verticalVelocity -= Gravity * Time.deltaTime;
		if(_verticalVelocity < -TerminalVelocity)
			_verticalVelocity = -TerminalVelocity;
		velocity.y = _verticalVelocity;
		
		CollisionFlags flags = controller.Move(velocity * Time.deltaTime);
		
		if((flags & CollisionFlags.Below) != 0)
			_verticalVelocity = -GroundedVelocity;
		else if((flags & CollisionFlags.Above) != 0 && _verticalVelocity > 0f)
			_verticalVelocity = 0f;
	}
	
	float GetCameraYaw()
	{
		// the orbit's yaw, not the camera transform: a cutscene may have posed the camera elsewhere
		if(TP_Camera.Instance != null)
			return TP_Camera.Instance.Yaw;
		
		if(Camera.main != null)
			return Camera.main.transform.eulerAngles.y;
		
		return myTransform.eulerAngles.y;
	}
	
	// the player faces where the camera looks (the crosshair is the screen centre)
	void AlignWithCamera(float yaw)
	{
		Vector3 euler = myTransform.eulerAngles;
		myTransform.rotation = Quaternion.Euler(euler.x, yaw, euler.z);
	}
}

using UnityEngine;
using System.Collections;

// The gameplay camera (tagged MainCamera): orbits TargetLookAt (a child of the player) at Distance,
// following it every frame (so CameraShake's jitter of TargetLookAt shows).
// In Play the look input turns the orbit: the "Mouse X"/"Mouse Y" axes and a finger dragged on the
// right half of the screen (the left half is the move Joystick), scaled by the sensitivity setting,
// pitch inverted by the invert-Y setting, pitch locked level while free look is off.
// During cutscenes it leaves its transform to the cutscene and keeps its orbit for the return;
// it keeps running while its camera is disabled.
[RequireComponent(typeof(Camera))]
public class TP_Camera : MonoBehaviour
{
	public static TP_Camera Instance;
	
	public Transform TargetLookAt;
	
	public float Distance = 4f;
	public float DefaultPitch = 10f;
	public float MinPitch = -40f;
	public float MaxPitch = 70f;
	// degrees per unit of the "Mouse X"/"Mouse Y" axes, at sensitivity 1
	public float MouseSensitivity = 10f;
	// degrees per pixel dragged (on a 1024 pixels wide screen), at sensitivity 1
	public float TouchSensitivity = 0.4f;
	
	private float _yaw;
	private float _pitch;
	private bool _orbitSet;
	
	private int _lookFingerId = -1;
	private Vector2 _lastLookPosition;
	
	// the orbit's yaw (degrees); the player turns with it
	public float Yaw
	{
		get { return _yaw; }
	}
	
	void Awake()
	{
		Instance = this;
		_pitch = DefaultPitch;
		
		LoadSettings();
		EventManager.onSettingsSensitivity += LoadSettings;
	}
	
	void Start()
	{
		// a spawn point or level script may already have placed the orbit
		if(_orbitSet)
			return;
		
		if(TP_Controller.Instance != null)
			Reset(TP_Controller.Instance.transform.eulerAngles.y);
		else if(TargetLookAt != null)
			Reset(TargetLookAt.eulerAngles.y);
		else
			Reset(transform.eulerAngles.y);
	}
	
	void OnDestroy()
	{
		EventManager.onSettingsSensitivity -= LoadSettings;
		
		if(Instance == this)
			Instance = null;
	}
	
	void LateUpdate()
	{
		if(PlayerManager.state == PlayerManager.PlayerState.Play && camera.enabled)
			HandlePlayerInput();
		else
			_lookFingerId = -1;
		
		if(PlayerManager.state != PlayerManager.PlayerState.Cutscene)
			UpdatePosition();
	}
	
	// Puts the camera behind the given yaw (degrees), at the default pitch, at once.
	public void Reset(float yAngle)
	{
		_yaw = yAngle;
		_pitch = DefaultPitch;
		_orbitSet = true;
		_lookFingerId = -1;
		
		UpdatePosition();
	}
	
	// Levels the vertical look.
	public void ResetY()
	{
		_pitch = DefaultPitch;
	}
	
	void HandlePlayerInput()
	{
		float sensitivity = GameManager.JoystickSensitivity;
		
		float deltaX = Input.GetAxis("Mouse X") * MouseSensitivity * sensitivity;
		float deltaY = Input.GetAxis("Mouse Y") * MouseSensitivity * sensitivity;
		
		Vector2 drag = GetLookDrag() * TouchSensitivity * sensitivity * GUI_Helper.CalculateJoystickSensitivity();
		deltaX += drag.x;
		deltaY += drag.y;
		
		_yaw = Mathf.Repeat(_yaw + deltaX, 360f);
		
		if(GameManager.FreeLookJoystick)
		{
			// looking up (positive input) lowers the pitch, unless inverted
			if(GameManager.InvertJoystickAxis)
				_pitch += deltaY;
			else
				_pitch -= deltaY;
			
			_pitch = Mathf.Clamp(_pitch, MinPitch, MaxPitch);
		}
	}
	
	// Pixels moved this frame by the finger that began on the right half of the screen.
	Vector2 GetLookDrag()
	{
		Vector2 drag = Vector2.zero;
		bool fingerFound = false;
		
		foreach(Touch touch in Input.touches)
		{
			if(_lookFingerId == -1 && touch.phase == TouchPhase.Began && touch.position.x >= Screen.width / 2 && !IsOnFreeLookButton(touch.position))
			{
				_lookFingerId = touch.fingerId;
				_lastLookPosition = touch.position;
				fingerFound = true;
				continue;
			}
			
			if(touch.fingerId != _lookFingerId)
				continue;
			
			fingerFound = true;
			drag += touch.position - _lastLookPosition;
			_lastLookPosition = touch.position;
			
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				_lookFingerId = -1;
		}
		
		if(!fingerFound)
			_lookFingerId = -1;
		
		return drag;
	}
	
	bool IsOnFreeLookButton(Vector2 position)
	{
		if(FreeLookButton.Instance == null || FreeLookButton.Instance.GUI == null)
			return false;
		
		return FreeLookButton.Instance.GUI.enabled && FreeLookButton.Instance.GUI.HitTest(position);
	}
	
	void UpdatePosition()
	{
		if(TargetLookAt == null)
			return;
		
		Quaternion rotation = Quaternion.Euler(_pitch, _yaw, 0f);
		transform.position = TargetLookAt.position + rotation * new Vector3(0f, 0f, -Distance);
		transform.rotation = rotation;
	}
	
	// Sensitivity and invert-Y come from the settings (main menu and pause menu).
	void LoadSettings()
	{
		if(PlayerPrefs.HasKey("Settings_Sensitivity"))
			GameManager.JoystickSensitivity = PlayerPrefs.GetFloat("Settings_Sensitivity");
		
		GameManager.InvertJoystickAxis = PlayerPrefs.GetInt("Settings_InvertY") == 1;
	}
}

/*
 * Turns a touch on the left half of the screen into a virtual stick. Update latches a finger that
 * begins a touch there and records its start point. It then tracks the offset from that point
 * until the finger ends or is cancelled. GetAxis returns that offset divided by radius, or zero
 * inside the dead zone. Any state other than Play, or a frame with no touches, resets the stick.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
	private static bool enumeratedJoysticks = false;
	public Color DownColor;
	
	static Joystick[] joysticks = null;	// Static reference to all joysticks
	
	public float radius;
	public float deadZoneRadius;
	
	Vector2 startingPosition = Vector2.zero;
	Vector2 touchDistance = Vector2.zero;
	
	Vector2 touchBeganPos;
	
	/// <summary>
	/// -1 means no finger is latched.
	/// </summary>
	int latchedFingerId = -1;
	
	void Awake (){
		
	}
	
	void Start(){
		startingPosition = Vector2.zero;
		touchDistance = Vector2.zero;
	}
	
	void Update()
	{	
		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
			ResetJoystick();	
			return;
		}
		
		int fingerCount = Input.touchCount;
		
		if(fingerCount == 0)
		{
			ResetJoystick();
			return;
		}
		
		foreach (Touch touch in Input.touches)
		{
			//checks which is the left joystick
			if(touch.position.x < Screen.width/2)
			{
				if(touch.phase == TouchPhase.Began)
				{
					touchBeganPos = touch.position;
					
					// This is true whenever the ids differ, so a newer left-half touch always
					// takes over the stick. The start point is overwritten by any left-half touch
					// that begins.
					if(latchedFingerId == -1 || touch.fingerId != latchedFingerId)
					{
						latchedFingerId = touch.fingerId;
						
					}
				}
			}
			
			if(latchedFingerId == touch.fingerId)
			{
				touchDistance = touch.position - touchBeganPos;
				
				if((touch.phase==TouchPhase.Ended)||(touch.phase==TouchPhase.Canceled))
				{
					ResetJoystick();
				}
			}
		}
	}
	
	public Vector3 GetAxis()
	{
		Vector3 axis = new Vector3(touchDistance.x, touchDistance.y, 0) 
			- new Vector3(startingPosition.x, startingPosition.y, 0);
		
		// The dead zone is in screen pixels, measured before scaling.
		if(axis.magnitude < deadZoneRadius)
			return Vector3.zero;
		
		// The result is not clamped: with radius 100, an offset of (150, 0) gives (1.5, 0, 0).
		// startingPosition is only ever set to zero here, so the offset passes through unchanged.
		return axis / radius;
	}
	
	private void Enable()
	{
		this.gameObject.active = true;
		
		enumeratedJoysticks = true;
	}
	
	private void ResetJoystick()
	{
		// Release the finger control and set the joystick back to the default position
		startingPosition = Vector2.zero;
		touchDistance = Vector2.zero;
		latchedFingerId = -1;
	}
	
	bool IsFingerDown()
	{
		return (latchedFingerId != -1);
	}
	
	void LatchedFinger(int fingerId)
	{
		// If another joystick has latched this finger, then we must release it
		if(latchedFingerId == fingerId)
			ResetJoystick();
	}
}

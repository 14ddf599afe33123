/*
 * Flashes one of three damage-direction sprites. ShowIndicator picks left, right or bottom from
 * the hit direction relative to the main camera and sets that sprite's alpha to full. Update fades
 * each sprite toward zero alpha and disables a sprite once its alpha is zero. The fade is skipped
 * on a frame where SetHit raised the hit flag. Update clears that flag every frame, so it must be
 * set again each frame to hold the sprites. Awake publishes the instance.
 */
using UnityEngine;

public class HUD_HitIndicator : MonoBehaviour {
	
	
	private static HUD_HitIndicator _instance;
    public static HUD_HitIndicator Instance
    {
        get { return _instance; }
    }
	
	public UISprite Left;
	public UISprite Right;
	public UISprite Bottom;
	
	bool hit = false;
	public float FadeRate = 0.5f;
	
	void Awake ()
	{
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		Left.enabled = false;
		Right.enabled = false;
		Bottom.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!hit)
		{
			FadeIndicator(Left, FadeRate);
			FadeIndicator(Right, FadeRate);
			FadeIndicator(Bottom, FadeRate);
		}
		// Cleared every frame, so a single SetHit pauses fading for one frame only.
		hit = false;
	}
	
	public void ShowIndicator(Transform playerTransform, Vector3 hitDirection)
	{
		if(!Camera.main) return;
		
		//look based direction cross hit dir
		Vector3 dir = Vector3.Cross(Camera.main.transform.forward, hitDirection);
		// The sign of the cross product along the player's up axis tells which side the hit came
		// from. Below -0.5 shows Right, above 0.5 shows Left, and anything between shows Bottom.
		float dot = Vector3.Dot(dir, playerTransform.up);
		
		//meaning our hit direction is not coming from behind
		float flatDotProduct = Vector3.Dot(Camera.main.transform.forward, hitDirection.normalized);
		// A dot below -0.5 means the hit direction points back against the camera's forward by
		// more than 120 degrees; no sprite is shown then.
		if(flatDotProduct < -.5f)
		{
			return;
		}

		
        if (dot < -0.5f)
        {
			EnableGUI(Right);
        }
		
		else if (dot > 0.5f)
		{
			EnableGUI(Left);
		}
		else
        {
			EnableGUI(Bottom);
        }
	}
	
	
	void FadeIndicator(UISprite gui, float fadeRate)
	{
		if(gui.color.a > 0)
		{
			// Each frame alpha moves toward 0 by the fraction fadeRate*deltaTime. With 0.5 at 60
			// fps, that is about 0.8% of the remaining alpha per frame.
			gui.color = new Color(gui.color.r, gui.color.g, gui.color.b, 
				Mathf.Lerp(gui.color.a, 0, fadeRate*Time.deltaTime));
		}
		else
		{
			gui.enabled = false;
		}
	}
	
	void EnableGUI(UISprite gui)
	{
		gui.color = new Color(gui.color.r, gui.color.g, gui.color.b, 1);
		gui.enabled = true;
	}


	
	public void SetHit()
	{
		hit = true;
	}
	
}

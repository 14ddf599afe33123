/*
 * Routes taps on this GUITexture and releases of the Space key to OnActionButton, but only while
 * the player is in the Shop state.
 */
using UnityEngine;

public class WeaponShopArrow : MonoBehaviour
{
	public Transform WeaponShopTransform;
	public bool Forward = true;

	private GUITexture gui;

	void Start ()
	{
		gui = GetComponent<GUITexture>();
	}

	void Update ()
	{
		if (PlayerManager.state != PlayerManager.PlayerState.Shop) {
			return;
		}
		// Each touch that begins inside the texture counts, so two simultaneous taps call
		// OnActionButton twice.
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch(i);
			if ((t.phase == TouchPhase.Began) &&
				(gui.HitTest(t.position))) {
				OnActionButton();
			}
		}
		
		if(Input.GetKeyUp (KeyCode.Space))
		{
			OnActionButton ();    
		}
	}

	void OnMouseDown ()
	{
	}

	void OnActionButton () 
	{
	}
}

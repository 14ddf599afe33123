/*
 * Turns a GUI texture into a touch button that moves on to the next scene. Awake shifts the button
 * sideways for a few exact screen widths. Update then latches onto the first touch found over the
 * texture. When that touch ends or is cancelled after a Began phase was seen, Update increments
 * the shared level id and loads that scene, or scene 0 once the id passes the last scene.
 */
using UnityEngine;

public class nextLevel : MonoBehaviour
{
	public int level;
	public int maxLevels = 3;
	private GUITexture gui;
	private bool touchBegan = false;
	private int touchIndex = -1;

	void Awake()
	{
		gui = GetComponent<GUITexture>();
		
		// Only insets right of x 240 are shifted; for example, on a 1024-wide screen an inset at x
		// 300 moves to x 844.
		if(gui.pixelInset.x > 240)
		{
			if(Screen.width == 1024)
			{
				gui.pixelInset = new Rect(gui.pixelInset.x + 544, gui.pixelInset.y, gui.pixelInset.width, gui.pixelInset.height);
			}
			else if(Screen.width == 768)
			{
				gui.pixelInset = new Rect(gui.pixelInset.x + 288, gui.pixelInset.y, gui.pixelInset.width, gui.pixelInset.height);
			}
			else if(Screen.width == 320)	// faking it a bit for 3.5 inch devices
			{
				gui.pixelInset = new Rect(gui.pixelInset.x - 160, gui.pixelInset.y, gui.pixelInset.width, gui.pixelInset.height);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		Touch touch;
		// A value of -1 means no touch is tracked; the first touch over the texture is latched and
		// followed by its index on later frames.
		if(touchIndex == -1)
		{
			for (int a = 0; a < Input.touchCount; ++a)
		    {
				touch = Input.GetTouch(a);
				if(gui.HitTest(touch.position))
				{
					touchIndex = a;
					break;
				}
			}
		}
		
		// The bounds check drops the tracked touch once fewer touches remain than its index, and
		// the else branch clears the state.
		if(touchIndex != -1 && touchIndex < Input.touchCount)
		{
			touch = Input.GetTouch(touchIndex);
			if(touch.phase == TouchPhase.Began)
			{
				touchBegan = true;
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// Without a Began phase seen on the tracked touch, ending it only resets state and
				// loads nothing.
				if(touchBegan)
				{
					// The pre-increment stores the new id in LevelManager before loading; with id
					// 2 and 3 scenes it becomes 3, which is out of range, so scene 0 loads.
					int i = ++LevelManager.Instance.levelID;
					if(i < Application.levelCount)
					{
						Application.LoadLevel(i);
					}
					else
					{
						Application.LoadLevel(0);
					}
				}
				touchIndex = -1;
				touchBegan = false;
			}
		}
		else
		{
			touchIndex = -1;
			touchBegan = false;
		}
	}
	
	bool ContainsPosition (Vector2 touchPosition)
	{
		return gui.HitTest(touchPosition);
	}
}

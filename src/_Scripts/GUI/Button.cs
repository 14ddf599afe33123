using UnityEngine;

/// <summary>
/// Touch button that broadcasts `message` to `target` every frame while a touch that began on it is
/// held, and plays the attached AudioSource on release.
/// </summary>
public class Button : MonoBehaviour {

    //
    // Touch button script:
    // - Sets button texture
    // - Sets message to broadcast while finger is held on button
    //

    public MonoBehaviour target;
    public string message;

    public Texture2D buttonUpTexture;
    public Texture2D buttonDownTexture;

    private GUITexture gui;
    private bool touchBegan = false;

    private int touchIndex = -1;
    private int fingerId = -1;

    void Awake()
    {
        gui = GetComponent<GUITexture>();
        // Only insets right of x = 240 are moved, so left-side buttons keep their place. Width
        // 1024 adds 544, 768 adds 288, 320 subtracts 160, and any other width leaves the inset as
        // it is.
        if (gui.pixelInset.x > 240)
        {
            if (Screen.width == 1024)
            {
                gui.pixelInset = new Rect(gui.pixelInset.x + 544, gui.pixelInset.y, gui.pixelInset.width, gui.pixelInset.height);
            }
            else if (Screen.width == 768)
            {
                gui.pixelInset = new Rect(gui.pixelInset.x + 288, gui.pixelInset.y, gui.pixelInset.width, gui.pixelInset.height);
            }
            else if (Screen.width == 320)
            {
                gui.pixelInset = new Rect(gui.pixelInset.x - 160, gui.pixelInset.y, gui.pixelInset.width, gui.pixelInset.height);
            }
        }
        gui.texture = buttonUpTexture;
    }

    void Update()
    {
        // touchBegan is set on the frame the touch begins, so the first broadcast goes out one
        // frame later and then repeats every frame until release.
        if (touchBegan)
        {
            target.BroadcastMessage(message);
        }

        if (touchIndex == -1)       // clear the finger IDed to the touch at the end of previous fram
        {
            for (int i = 0, n = Input.touchCount; i < n; ++i)
            {
                Touch touch = Input.GetTouch(i);
                // The first touch over the button is tracked, and other touches on it are ignored
                // until that one ends.
                if (gui.HitTest(touch.position))
                {
                    touchIndex = i;
                    fingerId = touch.fingerId;
                    break;
                }
            }
        }

        // FindIndex gives -1 once the tracked finger is gone, which sends control to the reset
        // branch below.
        if (touchIndex != -1)       // the held finger's index shifts when a finger with a lower index lifts
            touchIndex = System.Array.FindIndex(Input.touches, t => t.fingerId == fingerId);

        if (touchIndex != -1 && touchIndex < Input.touchCount)               // check the finger isn't off the screen, etc.
        {
            Touch touch = Input.GetTouch(touchIndex);

            if (touch.phase == TouchPhase.Began)
            {
                touchBegan = true;
                gui.texture = buttonDownTexture;
                return;
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // The sound plays only if the press began on this button and a non-empty message
                // is set.
                if (touchBegan && target && message != string.Empty)
                {
                    audio.Play();
                }
                touchIndex = -1;
                touchBegan = false;
                gui.texture = buttonUpTexture;
                return;
            }
        }
        else            //when the finger is off the screen, but already registered a Began
        {
            touchIndex = -1;
            touchBegan = false;
            gui.texture = buttonUpTexture;
        }

    }

    private bool ContainsPosition(Vector2 touchPosition)            // helper function: hittest wants a Vector3, Input.touches are Vector2, so..
    {
        return gui.HitTest(touchPosition);
    }
}

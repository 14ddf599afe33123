/*
 * Toggles GameManager.FreeLookJoystick when a touch begins on the attached GUITexture, and tints
 * the texture with DownColor while free look is on. The texture is hidden outside the play state.
 * The tint is read from the shared flag each frame, so changes made elsewhere also show.
 */
using UnityEngine;

public class FreeLookButton : MonoBehaviour
{
    static public FreeLookButton Instance;

    public Color DownColor;

    private Color originalColor;
    private GUITexture gui;

    public GUITexture GUI
    {
        get { return gui; }
        set { gui = value; }
    }

    void Awake()
    {
        Instance = this;
        gui = GetComponent<GUITexture>();
        // Kept so the tint can be restored when free look turns off.
        originalColor = gui.color;
    }

    void Start()
    {

    }

	void Update () 
    {
        if (PlayerManager.state != PlayerManager.PlayerState.Play)
        {
            gui.enabled = false;
            return; 
        }
        else
        {
            gui.enabled = true;
        }
        for (int i = 0, n = Input.touchCount; i < n; ++i)
        {
            Touch touch = Input.GetTouch(i);
            if ((touch.phase == TouchPhase.Began) && gui.HitTest(touch.position))
            {
                GameManager.FreeLookJoystick = !GameManager.FreeLookJoystick;
                TP_Camera.Instance.ResetY();
            }
        }

        if (GameManager.FreeLookJoystick)
        {
            gui.color = DownColor;
        }
        else
        {
            gui.color = originalColor;
        }
	}
}

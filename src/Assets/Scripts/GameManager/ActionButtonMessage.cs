/*
 * Shows a GUITexture during play and sends OnActionButton to target when a touch ends or is
 * cancelled over the texture, or when Escape is released.
 */
using UnityEngine;

public class ActionButtonMessage : MonoBehaviour {
    public GameObject target;

    private GUITexture gui;
    private string message = "OnActionButton";

    public bool EnabledByDefault = true;
	
	void Awake()
	{
        gui = GetComponent<GUITexture>();
	}

    void Update()
    {

		if(PlayerManager.state != PlayerManager.PlayerState.Play)
		{
            // The texture is hidden outside Play, and input is ignored there.
            gui.enabled = false;
            return;
		}

		// With EnabledByDefault false, this script never shows the texture itself.
		if(EnabledByDefault) {
            gui.enabled = true;
        }

        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);

            // Each qualifying touch sends its own message, so two fingers lifting over the texture
            // in one frame send two.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                if (gui.HitTest(touch.position)) {
                    target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        if(Input.GetKeyUp(KeyCode.Escape)) {
            target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}

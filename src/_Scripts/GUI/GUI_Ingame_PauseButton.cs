/*
 * Opens the pause menu on a click, or on the Pause key only while the player is in the play or
 * pause state.
 */
using UnityEngine;

public class GUI_Ingame_PauseButton : MonoBehaviour
{

    void Update()
    {
        if (PlayerManager.state == PlayerManager.PlayerState.Play ||
            PlayerManager.state == PlayerManager.PlayerState.Pause)
        {
            if (Input.GetButtonDown("Pause"))
            {
                PauseMenu.Instance.OnPause();
            }
        }
    }

    void OnClick()
    {
        PauseMenu.Instance.OnPause();
    }
}

/*
 * Toggles the map when the Map button is released during play or while the map is open; opening it
 * also hides the in-game HUD.
 */
using UnityEngine;

public class GUI_Ingame_MapButton : MonoBehaviour
{

    public GUI_Map map;
	
	void Start () 
    {
	
	}
	
	void Update () {
        if (PlayerManager.state == PlayerManager.PlayerState.Play ||
            PlayerManager.state == PlayerManager.PlayerState.Map)
        {
            if (Input.GetButtonUp("Map"))
            {
                OnClick();
            }
        }
	}

    void OnClick()
    {
        if (map.mapEnabled)
        {
            map.HideGUI();
        }
        else
        {
            GUI_Ingame.Instance.HideGUI();
            map.ShowGUI();
        }
    }
}

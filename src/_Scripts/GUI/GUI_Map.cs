/*
 * Full-screen map overlay that places player and objective markers by projecting their world
 * positions through a dedicated map camera. Opening it activates the anchors, enables the map
 * camera, frees the cursor, sets the Map state and stops time. Closing reverses these steps and
 * brings back the HUD. _enabled guards that restore, so hiding an already hidden map only
 * deactivates objects and relocks the cursor.
 */
using UnityEngine;

public class GUI_Map : MonoBehaviour
{
    public GameObject[] guiAnchors;
    public Camera mapCamera;
    public GameObject closeButton;
    public UISprite playerIcon, objectiveIcon;

    private UIRoot _root;
    private float _rootOffset;
    private bool _enabled;

    public bool mapEnabled { get { return _enabled; } }

    void Awake()
    {
        _root = transform.root.GetComponent<UIRoot>();
    }
    void Start()
    {
        UIEventListener.Get(closeButton).onClick += new UIEventListener.VoidDelegate(CloseMap);
        // Ratio of the UI root's fixed height to screen pixels, read once, that converts screen
        // offsets into UI units.
        _rootOffset = (float)_root.manualHeight / Screen.height;
        // Runs while _enabled is still false, so it only hides the map and leaves the game state
        // alone.
        HideGUI();
    }


    public void ShowGUI()
    {
        foreach (GameObject go in guiAnchors)
        {
            go.SetActive(true);
        }
        ActionButton.Instance.DisableButton();

        Vector3 playerPos = mapCamera.WorldToScreenPoint(TP_Controller.controller.transform.position);
        Vector3 objectivePos = mapCamera.WorldToScreenPoint(LevelManager.Instance.Objectives[LevelManager.Instance.CurrentObjectiveID].transform.position);
        // Moves the origin from the bottom-left corner to the screen centre before scaling.
        // Example: with manualHeight 768 on a 1536-high screen, each offset is halved.
        playerPos.x -= Screen.width / 2;
        playerPos.y -= Screen.height / 2;
        playerPos *= _rootOffset;
        objectivePos.x -= Screen.width / 2;
        objectivePos.y -= Screen.height / 2;
        objectivePos *= _rootOffset;

        playerIcon.transform.localPosition = new Vector3(playerPos.x, playerPos.y, playerIcon.transform.localPosition.z); 
        // The marker's rotation is the map camera's yaw minus the player's yaw.
        playerIcon.transform.localEulerAngles = new Vector3(playerIcon.transform.localEulerAngles.x, playerIcon.transform.localEulerAngles.y,
                                                            mapCamera.transform.eulerAngles.y - TP_Controller.controller.transform.eulerAngles.y);
        objectiveIcon.transform.localPosition = new Vector3(objectivePos.x, objectivePos.y, objectiveIcon.transform.localPosition.z);
        _enabled = true;
        mapCamera.enabled = true;
        Screen.lockCursor = false;
        PlayerManager.state = PlayerManager.PlayerState.Map;
        Time.timeScale = 0;
    }

    public void HideGUI()
    {
        foreach (GameObject go in guiAnchors)
        {
            go.SetActive(false);
        }
        mapCamera.enabled = false;
        if (_enabled)
        {
            PlayerManager.state = PlayerManager.PlayerState.Play;
            GUI_Ingame.Instance.ShowGUI();
            Time.timeScale = 1;
            _enabled = false;
        }
        Screen.lockCursor = true;
    }

    private void CloseMap(GameObject go)
    {
        if (_enabled)
            HideGUI();
    }
}

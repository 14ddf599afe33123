/*
 * Shows the current weapon icon on the HUD, and opens the weapon selection menu on a menuButton
 * click or any scroll-wheel movement during play. Opening the menu hides the HUD, switches the
 * player state to weapon selection and stops time by setting timeScale to 0.
 */
using UnityEngine;

public class GUI_Ingame_WeaponSelectButton : MonoBehaviour
{
    private static GUI_Ingame_WeaponSelectButton _instance;
    public static GUI_Ingame_WeaponSelectButton Instance { get { return _instance; } }

    public GameObject guiAnchor;
    public UIButton menuButton;
    public GUI_WeaponSelection_Menu weaponMenu;
    public UISprite[] weaponIcons;

    private UISprite _activeWeaponIcon;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        _activeWeaponIcon = PlayerManager.Instance.ActiveWeaponData.Icon; // InitializeWeapons() has to be called first, thus Start();
        SetActiveIcon(_activeWeaponIcon);
        UIEventListener.Get(menuButton.gameObject).onClick += new UIEventListener.VoidDelegate(OpenMenu);
    }

    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0 && PlayerManager.state == PlayerManager.PlayerState.Play)
            OpenMenu(gameObject);
    }

    void OpenMenu(GameObject go)
    {
        weaponMenu.ShowGUI();
        GUI_Ingame.Instance.HideGUI();
        PlayerManager.state = PlayerManager.PlayerState.WeaponSelection;
        Time.timeScale = 0;
    }

    public void ShowGUI()
    {
        guiAnchor.SetActive(true);
        // The null checks cover calls that come before Start has picked an icon.
        if (_activeWeaponIcon != null) _activeWeaponIcon.enabled = true;
    }

    public void HideGUI()
    {
        guiAnchor.SetActive(false);
        if (_activeWeaponIcon != null) _activeWeaponIcon.enabled = false;
    }

    public void SetActiveIcon(UISprite icon)
    {
        // Disables every icon, then re-enables those whose sprite name matches, and the last match
        // becomes the active icon. If nothing matches, the previous active icon is enabled
        // instead.
        foreach (UISprite sprite in weaponIcons)
        {
            sprite.enabled = false;
            if (sprite.spriteName == icon.spriteName)
            {
                sprite.enabled = true;
                _activeWeaponIcon = sprite;
            }
        }
        _activeWeaponIcon.enabled = true;
    }
}

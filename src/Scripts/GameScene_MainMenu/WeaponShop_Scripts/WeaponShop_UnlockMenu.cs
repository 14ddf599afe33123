/*
 * Menu for a locked weapon: it shows the weapon's stats and kill progress, starts the unlock
 * purchase and, once that succeeds, puts the weapon into the player's inventory. ShowGUI reads
 * WeaponShopSelection.SelectedWeapon, so it must only be called after a weapon is selected. The
 * back button just raises WeaponShopSelection.BackToClassViewHit and leaves the return to that
 * state machine.
 */
using UnityEngine;

public class WeaponShop_UnlockMenu : MonoBehaviour 
{
    private static WeaponShop_UnlockMenu _instance;

    public GameObject menuAnchor;

    public UIButton unlockButton;
    public UIButton backButton;

    public WeaponShopStats weaponStats;

    public UILabel unlockKillsLabel;

    private ShopItem _selectedItem;

    private bool _menuActive;

    public static WeaponShop_UnlockMenu Instance
    {
        get { return _instance; }
    }

    public bool menuActive
    {
        get { return _menuActive; }
    }

	void Awake () 
    {
        _instance = this;
	}

    void Start()
    {
        HideGUI();

        UIEventListener.Get(unlockButton.gameObject).onClick += OnUnlock;
        UIEventListener.Get(backButton.gameObject).onClick += OnBack;
    }

    void Update()
    {

    }

    /// <summary>
    /// The unlock button is enabled only while the weapon is still unavailable.
    /// </summary>
    public void ShowGUI()
    {
        _selectedItem = WeaponShopSelection.Instance.SelectedWeapon;

        SetUnlockKillsLabel();

        weaponStats.AdjustStats(_selectedItem.Damage, _selectedItem.ROF, _selectedItem.Acuracy);
        weaponStats.EnableStats();

        if (!_selectedItem.WeaponData.IsAvailable)
        {
            unlockButton.isEnabled = true;
        }
        else
        {
            unlockButton.isEnabled = false;
        }

        backButton.isEnabled = true;

        menuAnchor.SetActive(true);

        _menuActive = true;
    }

    public void HideGUI()
    {      
        weaponStats.DisableStats();

        unlockButton.isEnabled = false;
        backButton.isEnabled = false;

        menuAnchor.SetActive(false);

        _menuActive = false;
    }

    /// <summary>
    /// Shows current class kills against the target, for example "12 / 50".
    /// </summary>
    private void SetUnlockKillsLabel()
    {
        unlockKillsLabel.text = PlayerManager.Instance.GetWeaponTypeKills(_selectedItem.WeaponData.Type) + " / " + _selectedItem.KillsToUnlock;
    }

    /// <summary>
    /// Uses the first weapon slot of the selected weapon's type: a different equipped weapon there
    /// is removed, the new one added, CurrentRound takes the old RoundsTotal before RoundsTotal is
    /// refilled to RoundsMax (30 and 120 give CurrentRound 30, RoundsTotal 120), and the game is
    /// saved. If no slot matches, nothing changes.
    /// </summary>
    public void BuyWeapon()
    {
        foreach (Player_WeaponSlot slot in WeaponSelection.Instance.weaponSlots)
        {
            if (slot.WeaponType == _selectedItem.WeaponData.Type)
            {
                if (PlayerManager.Instance.EquipedWeaponList.Contains(slot.ChildData))
                {
                    WeaponData data = slot.ChildData;

                    if (data != _selectedItem.WeaponData)
                    {
                        data.RemoveFromInventory(true);
                    }
                }

                _selectedItem.WeaponData.AddToInventory(slot);

                _selectedItem.WeaponData.CurrentRound = _selectedItem.WeaponData.RoundsTotal;

                _selectedItem.WeaponData.RoundsTotal = _selectedItem.WeaponData.RoundsMax;

                _selectedItem.WeaponData.SetAmmo();

                _selectedItem.WeaponData.SetIcon();

                SaveGame_Helper.SavePlayerState();

                break;
            }
        }
    }

    public void OnBack(GameObject go)
    {
        WeaponShopSelection.Instance.BackToClassViewHit = true;
    }

    /// <summary>
    /// Starting the purchase disables the buttons; a cancel reopens this menu through
    /// WeaponShop_Unlockable.CancelPurchase.
    /// </summary>
    void OnUnlock(GameObject go)
    {
        _selectedItem.unlockable.OnBuy();

        WeaponShopSelection.Instance.GetAvailableWeapons();

        HideGUI();
    }
}

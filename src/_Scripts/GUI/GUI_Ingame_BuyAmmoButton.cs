/*
 * Sells ammo for the active weapon, paid from the player's score, when BuyAmmo is pressed or the
 * button is clicked. _activeWeaponItem is only set by the weapon switch event, so BuyAmmo relies
 * on that event having fired first.
 */
using UnityEngine;

public class GUI_Ingame_BuyAmmoButton : MonoBehaviour
{

    private ShopItem _activeWeaponItem;
	
    void Start()
    {
        WeaponSelection.Instance.onSwitchWeapon += new WeaponSelection.EventHandler(SetWeapon);
    }
	
	void Update () 
    {
        if (Input.GetButtonDown("BuyAmmo"))
        {
            BuyAmmo();
        }
	}

    void OnClick()
    {
        BuyAmmo();
    }

    public void SetWeapon()
    {
        // Keeps the last shop item whose weapon data matches the active weapon; if none matches,
        // the previous item stays.
        foreach (ShopItem item in WeaponShopSelection.Instance.Weapons)
        {
            if (item.WeaponData == PlayerManager.Instance.ActiveWeaponData)
                _activeWeaponItem = item;
        }
    }

    public void BuyAmmo()
    {
        // A full pack fits below RoundsMax, so it buys AmmoCount rounds for the full AmmoCost.
        if (_activeWeaponItem.WeaponData.RoundsTotal <= _activeWeaponItem.WeaponData.RoundsMax - _activeWeaponItem.AmmoCount)
        {
            if (PlayerManager.Instance.CurrentScore < _activeWeaponItem.AmmoCost)
                return;

            _activeWeaponItem.WeaponData.RoundsTotal += _activeWeaponItem.AmmoCount;
            AmmoDisplay.Instance.ammoLabel.text = _activeWeaponItem.WeaponData.RoundsTotal.ToString();
            PlayerManager.Instance.AddScore(-_activeWeaponItem.AmmoCost);
            PlayerManager.Instance.MoneySpentInLevel += _activeWeaponItem.AmmoCost;
        }
        else if (_activeWeaponItem.WeaponData.RoundsTotal < _activeWeaponItem.WeaponData.RoundsMax)
        {
            // Only part of a pack fits, so it buys just enough rounds to reach RoundsMax, priced
            // pro rata with integer division. Example: AmmoCost 100, AmmoCount 30 and 20 missing
            // rounds cost 2000/30 = 66.
            int roundsDiff = _activeWeaponItem.WeaponData.RoundsMax - _activeWeaponItem.WeaponData.RoundsTotal;
            if (PlayerManager.Instance.CurrentScore < _activeWeaponItem.AmmoCost * roundsDiff / _activeWeaponItem.AmmoCount)
                return;

            _activeWeaponItem.WeaponData.RoundsTotal += roundsDiff;
            AmmoDisplay.Instance.ammoLabel.text = _activeWeaponItem.WeaponData.RoundsTotal.ToString();

            int costDiff = _activeWeaponItem.AmmoCost * roundsDiff / _activeWeaponItem.AmmoCount;
            PlayerManager.Instance.AddScore(-costDiff);
            PlayerManager.Instance.MoneySpentInLevel += costDiff;
        }
    }
}

/*
 * Store item that unlocks one ShopItem when its product is bought or restored. Start registers it
 * as that item's unlockable, which sends the locked weapon to the unlock menu instead of the equip
 * menu.
 */
using UnityEngine;

[System.Serializable]
public class WeaponShop_Unlockable : MonoBehaviour, IStoreItem
{
    public string productID;

    public ShopItem weapon;

    private bool _inRestore;
    public bool inRestore
    {
        set { _inRestore = value; }
    }

    void Start()
    {
        weapon.unlockable = this;

        _inRestore = false;

        if (MainMenu_Shop_Restore.Instance != null)
        {
            MainMenu_Shop_Restore.Instance.onRestorePurchases += AddToRestoreList;
        }
    }

    public void OnBuy()
    {
        WeaponShop_IAPController.Instance.ShowPurchaseInProgress();
        Store.Purchase(productID);
    }

    public string GetProductID()
    {
        return productID;
    }

    /// <summary>
    /// After a normal purchase it also equips the weapon, recolours the shelf and returns to class
    /// view; during a restore only the weapon itself is unlocked.
    /// </summary>
    public void UnlockProduct()
    {
        Debug.Log("In " + weapon.Name + " Unlockable.UnlockProduct(); _inRestore: " + _inRestore);

        weapon.SetUnlockWeapon();

        if (!_inRestore)
        {
            WeaponShop_UnlockMenu.Instance.BuyWeapon();
            WeaponShopSelection.Instance.GetAvailableWeapons();
            WeaponShop_UnlockMenu.Instance.OnBack(gameObject);
        }
    }

    public void CancelPurchase()
    {
        if (!_inRestore)
        {
            WeaponShop_UnlockMenu.Instance.ShowGUI();
        }
    }

    private void AddToRestoreList()
    {
        WeaponShop_IAPController.Instance.currentItems.Add(this);
        _inRestore = true;
    }
}

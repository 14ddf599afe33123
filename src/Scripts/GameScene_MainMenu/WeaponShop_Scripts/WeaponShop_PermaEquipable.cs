/*
 * Store item that makes one ShopItem permanently equipped once its product is bought or restored.
 * Start links it to that ShopItem and, if a restore controller exists, joins the restore list
 * whenever a restore starts. After a normal purchase or a cancel it reopens WeaponBuyMenu; during
 * a restore it stays silent until the controller clears inRestore.
 */
using UnityEngine;

[System.Serializable]
public class WeaponShop_PermaEquipable : MonoBehaviour, IStoreItem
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
        _inRestore = false;

        weapon.equipable = this;

        if (MainMenu_Shop_Restore.Instance != null)
        {
            MainMenu_Shop_Restore.Instance.onRestorePurchases += AddToRestoreList;
        }
    }

    /// <summary>
    /// Shop buttons are disabled before Store is asked to buy; WeaponShop_IAPController re-enables
    /// them when Store reports the result.
    /// </summary>
    public void OnBuy()
    {
        WeaponShop_IAPController.Instance.ShowPurchaseInProgress();
        Store.Purchase(productID);
    }

    public string GetProductID()
    {
        return productID;
    }

    public void UnlockProduct()
    {
        Debug.Log("In " + weapon.Name + " PermaEquipable.UnlockProduct(); _inRestore: " + _inRestore);

        weapon.SetPermaEquipable();

        if (!_inRestore)
        {
            WeaponBuyMenu.Instance.ShowMenu();
        }
    }

    public void CancelPurchase()
    {
        if (!_inRestore)
        {
            WeaponBuyMenu.Instance.ShowMenu();
        }
    }

    private void AddToRestoreList()
    {
        WeaponShop_IAPController.Instance.currentItems.Add(this);
        _inRestore = true;
    }
}

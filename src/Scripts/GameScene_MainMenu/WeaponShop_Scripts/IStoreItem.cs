using UnityEngine;
using System.Collections;

// An in-app purchase product of the weapon shop (WeaponShop_Unlockable, WeaponShop_PermaEquipable),
// kept by WeaponShop_IAPController.
public interface IStoreItem
{
	bool inRestore { set; }

	void OnBuy();
	string GetProductID();
	void UnlockProduct();
	void CancelPurchase();
}

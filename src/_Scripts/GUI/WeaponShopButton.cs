using UnityEngine;
using System.Collections;

// HUD button that opens the in-level weapon shop. InShop stays true until WeaponShopSelection.ExitShop
// clears it; a click while in the shop, outside Play, or while the shop fades is ignored.
public class WeaponShopButton : MonoBehaviour
{
	public static WeaponShopButton Instance;
	
	public bool InShop { get; set; }
	
	void Awake()
	{
		Instance = this;
		InShop = false;
	}
	
	void OnDestroy()
	{
		if(Instance == this)
			Instance = null;
	}
	
	// NGUI sends OnClick to the button's GameObject
	void OnClick()
	{
		if(PlayerManager.state != PlayerManager.PlayerState.Play || InShop)
			return;
		
		WeaponShopSelection shop = WeaponShopSelection.Instance;
		if(shop == null || shop.EnteringShop || shop.ExitingShop)
			return;
		
		InShop = true;
		shop.EnterShop();
	}
}

// The shop level that the shop tests load: the example level's rig and guard, and the rest of its weapon shop
// (one class view per weapon class, more ShopItems, the HUD's WeaponShopButton, the unlock menu, the in-app
// purchase items and controller, and the main menu's restore button) with the inspector values the code reads.
using System.Collections.Generic;
using UnityEngine;

public static class ShopScenes
{
	public const int Index = 9;
	public const string Name = "Shop_Level";
	public const string PumpProduct = "shop.pump.unlock";
	public const string MinigunProduct = "shop.minigun.perma";

	// classUnlock: the class the shop unlocks on start; extra (may be null) places more pieces last
	public static void Build(PlayerManager.WeaponType classUnlock, System.Action extra)
	{
		// weapons and items first, so that ShopItem.Awake runs before LevelManager.Awake loads the saved state
		ShopItem revolver = Item("Revolver", PlayerManager.WeaponType.Pistol, 50, 1, 2f);
		// The tests rely on these costs, kill counts and x positions. The Uzi's 200 takes a 500
		// score to 300, and the Mp5's 150 then takes it to 150. The pump's 50 kills show as "0 /
		// 50", and the revolver's single kill is met by the guard.
		ShopItem uzi = Item("Uzi", PlayerManager.WeaponType.SMG, 200, 0, 9f);
		ShopItem mp5 = Item("Mp5", PlayerManager.WeaponType.SMG, 150, 0, 11f);
		ShopItem pump = Item("Pump", PlayerManager.WeaponType.Shotgun, 300, 50, 20f);
		ShopItem minigun = Item("Minigun", PlayerManager.WeaponType.Heavy, 900, 100, 30f);

		ExampleLevel.Rig("Take out the guard");
		// This is the one guard the kill tests shoot, 8 m ahead.
		ExampleLevel.Guard(new Vector3(0f, 0f, 8f));

		// These finds need the rig's objects, so they come after ExampleLevel.Rig. A name that is
		// not found gives null, and the .transform then throws.
		Transform pool = GameObject.Find("WeaponPool").transform;
		Transform hand = GameObject.Find("Hand").transform;
		Transform hud = GameObject.Find("HUD").transform;
		GameObject shopObject = GameObject.Find("WeaponShop");
		WeaponShopSelection shop = shopObject.GetComponent<WeaponShopSelection>();
		// Pistol lets the guard's pistol kill count; SMG leaves pistol kills at 0.
		shop.WeaponClassUnlock = classUnlock;
		foreach (ShopItem item in new ShopItem[] { revolver, uzi, mp5, pump, minigun })
		{
			item.transform.parent = shopObject.transform;
			item.Weapon.transform.parent = pool;
			item.Weapon.GetComponent<WeaponData>().HandTransform = hand;
			shop.Weapons.Add(item);
		}
		// the rig's pistol item, tappable like the others
		ShopItem pistol = GameObject.Find("PistolItem").GetComponent<ShopItem>();
		pistol.gameObject.AddComponent<BoxCollider>();
		pistol.PreviewPosition = ExampleLevel.Make("PistolPreview", pistol.transform, pistol.transform.position + new Vector3(0f, 0f, -2f)).transform;
		// class views, in swipe order: pistols, SMGs, shotguns, heavy
		foreach (float x in new float[] { 0f, 10f, 20f, 30f })
			shop.ClassPreviewPositions.Add(ExampleLevel.Make("ClassView" + x, shopObject.transform, new Vector3(x, -100f, -5f)).transform);

		// It is a child of the HUD, so it is hidden with the HUD while the player is in the shop.
		ExampleLevel.Make("WeaponShopButton", hud, Vector3.zero).AddComponent<WeaponShopButton>().gameObject.AddComponent<UIButton>();

		// unlock menu for locked weapons that can be bought in the app store
		WeaponShop_UnlockMenu unlockMenu = ExampleLevel.Make("UnlockMenu", shopObject.transform, Vector3.zero).AddComponent<WeaponShop_UnlockMenu>();
		// The menu's parts hang under this anchor, and the tests check the anchor to see whether
		// the menu is shown.
		unlockMenu.menuAnchor = ExampleLevel.Make("UnlockAnchor", unlockMenu.transform, Vector3.zero);
		unlockMenu.unlockButton = ExampleLevel.Child<UIButton>("Unlock", unlockMenu.menuAnchor.transform);
		unlockMenu.backButton = ExampleLevel.Child<UIButton>("UnlockBack", unlockMenu.menuAnchor.transform);
		unlockMenu.unlockKillsLabel = ExampleLevel.Child<UILabel>("UnlockKills", unlockMenu.menuAnchor.transform);
		unlockMenu.weaponStats = ExampleLevel.Child<WeaponShopStats>("UnlockStats", unlockMenu.menuAnchor.transform);
		unlockMenu.weaponStats.DamageMesh = ExampleLevel.Child<UISlider>("UnlockDamage", unlockMenu.weaponStats.transform);
		unlockMenu.weaponStats.ROFMesh = ExampleLevel.Child<UISlider>("UnlockRateOfFire", unlockMenu.weaponStats.transform);
		unlockMenu.weaponStats.AccuracyMesh = ExampleLevel.Child<UISlider>("UnlockAccuracy", unlockMenu.weaponStats.transform);

		// in-app purchases: the pump shotgun can be unlocked, the minigun perma-equipped
		WeaponShop_Unlockable pumpProduct = pump.gameObject.AddComponent<WeaponShop_Unlockable>();
		// The tests mark these same ids paid in Store before asking it.
		pumpProduct.productID = PumpProduct;
		pumpProduct.weapon = pump;
		WeaponShop_PermaEquipable minigunProduct = minigun.gameObject.AddComponent<WeaponShop_PermaEquipable>();
		minigunProduct.productID = MinigunProduct;
		minigunProduct.weapon = minigun;
		WeaponShop_IAPController iap = ExampleLevel.Make("IAPController", null, Vector3.zero).AddComponent<WeaponShop_IAPController>();
		iap.purchaseProgressAnchor = ExampleLevel.Make("PurchaseInProgress", iap.transform, Vector3.zero);
		iap.restoreProgressAnchor = ExampleLevel.Make("RestoreInProgress", iap.transform, Vector3.zero);
		iap.unlockableWeapons = new WeaponShop_Unlockable[] { pumpProduct };
		iap.permaEquipableWeapons = new WeaponShop_PermaEquipable[] { minigunProduct };

		// the main menu's restore button
		ExampleLevel.Make("RestoreButton", null, Vector3.zero).AddComponent<UIButton>().gameObject.AddComponent<MainMenu_Shop_Restore>();

		// Extra runs last, so it can find the shop and every item; TutorialShopButton and
		// UnlockEverything rely on that.
		if (extra != null)
			extra();
	}

	// the tutorial's first shop visit: items and Exit wait until this button is clicked
	public static void TutorialShopButton()
	{
		GameObject button = ExampleLevel.Make("TutorialShopButton", GameObject.Find("WeaponShop").transform, Vector3.zero);
		button.AddComponent<UIButton>();
		Tutorial_ShopButton tutorial = button.AddComponent<Tutorial_ShopButton>();
		tutorial.InstructionBG = ExampleLevel.Child<UISprite>("InstructionBG", button.transform);
		tutorial.InstructionText = ExampleLevel.Child<UILabel>("InstructionText", button.transform);
	}

	// a weapon of the player's (in the weapon pool once the rig exists) and its item in the shop at x, in front of its class view
	static ShopItem Item(string name, PlayerManager.WeaponType type, int cost, int killsToUnlock, float x)
	{
		GameObject weapon = ExampleLevel.Make(name, null, Vector3.zero);
		WeaponData data = weapon.AddComponent<WeaponData>();
		data.Type = type;
		data.Icon = ExampleLevel.Child<UISprite>(name + "Icon", weapon.transform);
		data.Icon.spriteName = name;
		data.WeaponMesh = ExampleLevel.Visual(name + "Mesh", weapon.transform, Vector3.zero);
		// The tests expect RoundsTotal to equal this after a buy, a paid unlock or a perma-equip.
		data.RoundsMax = 60;

		// The preview sits 2 m in front of the item, between it and its class view at z -5.
		Vector3 position = new Vector3(x, -100f, 0f);
		ShopItem item = ExampleLevel.Visual(name + "Item", null, position).gameObject.AddComponent<ShopItem>();
		item.gameObject.AddComponent<BoxCollider>();
		item.Weapon = weapon;
		item.Name = name;
		item.WeaponCost = cost;
		item.KillsToUnlock = killsToUnlock;
		// The menus show these stats as hundredths: ROF 80 appears as a 0.8 slider in the buy
		// menu.
		item.Damage = 40;
		item.ROF = 80;
		item.Acuracy = 30;
		item.PreviewPosition = ExampleLevel.Make(name + "Preview", item.transform, position + new Vector3(0f, 0f, -2f)).transform;
		item.EquipedGUI = ExampleLevel.Visual(name + "Equiped", item.transform, position).renderer;
		item.PermaEquipGUI = ExampleLevel.Visual(name + "PermaEquiped", item.transform, position).renderer;
		item.UnlockProgress = ExampleLevel.Visual(name + "UnlockProgress", item.transform, position);
		return item;
	}
}

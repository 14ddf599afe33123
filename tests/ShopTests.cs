/*
 * Runs the shop level through the player's shopping flows, with the mouse, keys and store driven
 * by the test host. Each test seeds PlayerPrefs or marks store products paid first, then loads the
 * level, so LevelManager and the shop read that state as they start. Helpers build on each other:
 * Click sends a UI click, Swipe drives the mouse over three host steps, Tap turns a shop item's
 * world position into a screen point and swipes in place, and ShopFor opens the shop, swipes to a
 * class and taps one item. Assertions read singletons, PlayerPrefs and named scene objects after
 * fixed waits.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests : LevelRig
{
	/// <summary>
	/// Pistol is the default class so most tests start with pistols unlocked; extra runs after the
	/// shop is built, so it can add pieces that find the shop by name.
	/// </summary>
	void LoadShopLevel(PlayerManager.WeaponType classUnlock = PlayerManager.WeaponType.Pistol, System.Action extra = null)
	{
		LoadLevel(ShopScenes.Index, ShopScenes.Name, () => ShopScenes.Build(classUnlock, extra));
	}

	// NGUI's camera sends OnClick to a button under the pointer that is shown and enabled
	static void Click(string button)
	{
		// Refuses a hidden or disabled target, as a real pointer could not click it.
		GameObject go = GameObject.Find(button);
		Assert.True(go != null && go.activeInHierarchy, button + " is not shown");
		UIButton ui = go.GetComponent<UIButton>();
		Assert.True(ui == null || ui.isEnabled, button + " is disabled");
		// RequireReceiver makes Unity report an error when nothing on the object handles OnClick,
		// so a mis-wired button does not pass silently.
		go.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
	}

	// a press and release of the mouse, moving from `from` to `to` while held
	static void Swipe(Vector3 from, Vector3 to)
	{
		// Each Step lets the shop see one phase: the press at `from`, the drag at `to`, then the
		// release.
		Input.SetMousePosition(from);
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMousePosition(to);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
	}

	static void Tap(string shopItem)
	{
		// Uses the shop camera, not the player's camera, since the items sit under the level at y
		// -100 and only the shop camera looks at them.
		Camera shopCamera = Find<WeaponShopSelection>("WeaponShop").ShopCamera.camera;
		Vector3 point = shopCamera.WorldToScreenPoint(GameObject.Find(shopItem).transform.position);
		// Press and release at one point with no drag counts as a tap, not a swipe.
		Swipe(point, point);
		// The 1.5 s wait lets the tap's effect finish before the caller asserts on menus.
		Host.Run(1.5f);
	}

	// J13: the HUD button opens the shop; a swipe goes to the SMGs, a tap opens the Uzi's buy menu, Buy equips it
	// for its price; Back and Exit return to play
	[Fact]
	public void BuyingAnSmgInTheShop()
	{
		// 500 covers the Uzi's 200 price; the SMG class flag makes its items buyable.
		PlayerPrefs.SetInt("Player Score", 500);
		PlayerPrefs.SetInt("SMG class unlocked", 1);
		LoadShopLevel();
		WeaponShopSelection shop = Find<WeaponShopSelection>("WeaponShop");
		GameObject hud = GameObject.Find("HUD");
		Click("WeaponShopButton");
		Host.Run(1f);
		Assert.Equal(PlayerManager.PlayerState.Shop, PlayerManager.state);
		Assert.True(shop.ShopCamera.camera.enabled);
		Assert.False(TP_Camera.Instance.camera.enabled);
		Assert.False(hud.activeSelf);

		// A 100 px leftward drag moves one class view on: from pistols at x 0 to the SMG view at x
		// 10, which is ClassPreviewPositions[1].
		Swipe(new Vector3(600f, 400f, 0f), new Vector3(500f, 400f, 0f));
		Host.Run(1.5f);
		Assert.Equal(shop.ClassPreviewPositions[1].position, shop.ShopCamera.position);

		Tap("UziItem");
		WeaponBuyMenu menu = WeaponBuyMenu.Instance;
		Assert.True(menu.shopPanel.activeSelf);
		Assert.Equal("500$", menu.CashText.text);
		Assert.Equal("200$", menu.PriceText.text);
		// The Uzi's ROF of 80 shows as 80 / 100 = 0.8 on the slider.
		Assert.Equal(0.8f, menu.WeaponStats.ROFMesh.sliderValue, 3);

		Click("Buy");
		WeaponData uzi = Find<ShopItem>("UziItem").WeaponData;
		// 500 − 200 = 300 is left, and the 200 counts as spent in this level.
		Assert.Equal(300, PlayerManager.Instance.CurrentScore);
		Assert.Equal(200, PlayerManager.Instance.MoneySpentInLevel);
		Assert.Same(uzi, GameObject.Find("SMGSlot").GetComponent<Player_WeaponSlot>().ChildData);
		// A bought weapon comes with its full 60 rounds, the RoundsMax the scene sets.
		Assert.Equal(60, uzi.RoundsTotal);
		Assert.Equal(1, PlayerPrefs.GetInt("Uzi"));
		Assert.Equal(300, PlayerPrefs.GetInt("Player Score"));

		Click("Back");
		Host.Run(1.5f);
		Click("Exit");
		Host.Run(2f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.True(TP_Camera.Instance.camera.enabled);
		Assert.False(shop.ShopCamera.camera.enabled);
		Assert.False(WeaponShopButton.Instance.InShop);
		Assert.True(hud.activeSelf);
	}

	// J12: entering the shop speaks its phrase by the phrase's chance to say: always at 1, never at 0
	[Theory]
	[InlineData(1f, 1)]
	[InlineData(0f, 0)]
	public void TheShopPhraseIsSpokenByItsChance(float chance, int plays)
	{
		LoadShopLevel();
		Audio_PlayerVoiceController voice = Audio_PlayerVoiceController.instance;
		// One shop phrase replaces the controller's list, so playCount counts only this phrase.
		voice.phrases = new Audio_PlayerPhrase[] { new Audio_PlayerPhrase { state = Audio_PlayerVoiceController.PhraseState.Shop, clips = new AudioClip[] { new AudioClip("shop", 1f) }, chanceToSay = chance } };
		Click("WeaponShopButton");
		Host.Run(2f);
		Assert.Equal(plays, voice.audioSource.playCount);
	}

	// opens the shop from the HUD, swipes `swipes` classes on and taps the item
	static void ShopFor(string item, int swipes)
	{
		Click("WeaponShopButton");
		Host.Run(1f);
		for (int i = 0; i < swipes; i++)
		{
			// Each swipe is the same 100 px leftward drag, moving one class on.
			Swipe(new Vector3(600f, 400f, 0f), new Vector3(500f, 400f, 0f));
			Host.Run(1.5f);
		}
		Tap(item);
	}

	[Fact]
	public void BuyingWithTooLittleScoreIsRefusedWithARedFlash()
	{
		PlayerPrefs.SetInt("Player Score", 100);
		PlayerPrefs.SetInt("SMG class unlocked", 1);
		LoadShopLevel();
		ShopFor("UziItem", 1);
		UILabel cash = WeaponBuyMenu.Instance.CashText;
		// Kept so the test can check the label returns to this colour after the flash.
		Color shown = cash.material.color;

		Click("Buy");
		// 100 is below the Uzi's 200, so the label flashes red, and after 0.5 s it is back to its
		// old colour with the score untouched.
		Assert.Equal(Color.red, cash.material.color);
		Host.Run(0.5f);
		Assert.Equal(shown, cash.material.color);
		Assert.Equal(100, PlayerManager.Instance.CurrentScore);
		Assert.DoesNotContain(Find<ShopItem>("UziItem").WeaponData, PlayerManager.Instance.EquipedWeaponList);
	}

	[Fact]
	public void BuyingIntoATakenSlotAsksToReplaceFirst()
	{
		PlayerPrefs.SetInt("Player Score", 500);
		PlayerPrefs.SetInt("SMG class unlocked", 1);
		LoadShopLevel();
		ShopFor("UziItem", 1);
		Click("Buy");
		Click("Back");
		Host.Run(1.5f);
		// No swipe is needed: the Mp5 sits in the SMG view the camera is already on.
		Tap("Mp5Item");
		WeaponData uzi = Find<ShopItem>("UziItem").WeaponData;
		WeaponData mp5 = Find<ShopItem>("Mp5Item").WeaponData;
		Player_WeaponSlot slot = Find<Player_WeaponSlot>("SMGSlot");

		// The SMG slot already holds the Uzi, so Buy opens the replace dialog instead of buying.
		Click("Buy");
		Assert.True(WeaponBuyMenu.Instance.ReplaceActive);
		Click("Cancel");
		Assert.False(WeaponBuyMenu.Instance.ReplaceDialogBox.activeSelf);
		Assert.Same(uzi, slot.ChildData);
		// Cancel leaves the Uzi and the 300 left after buying it.
		Assert.Equal(300, PlayerManager.Instance.CurrentScore);

		Click("Buy");
		Click("Replace");
		Assert.Same(mp5, slot.ChildData);
		Assert.DoesNotContain(uzi, PlayerManager.Instance.EquipedWeaponList);
		// 300 − 150 = 150 after the Mp5; the spend adds up to 200 + 150 = 350.
		Assert.Equal(150, PlayerManager.Instance.CurrentScore);
		Assert.Equal(350, PlayerManager.Instance.MoneySpentInLevel);
	}

	[Fact]
	public void TheTutorialHoldsTheItemsUntilItsButtonIsClicked()
	{
		PlayerPrefs.SetInt("SMG class unlocked", 1);
		// TutorialShopButton runs as the extra step, after the shop exists.
		LoadShopLevel(PlayerManager.WeaponType.Pistol, ShopScenes.TutorialShopButton);
		ShopFor("UziItem", 1);
		Tutorial_ShopButton tutorial = Find<Tutorial_ShopButton>("TutorialShopButton");
		// While the tutorial waits, its text shows, Exit is disabled and a tap opens no buy menu.
		Assert.True(tutorial.InstructionText.enabled);
		Assert.False(WeaponShopSelection.Instance.ExitButton.isEnabled);
		Assert.False(WeaponBuyMenu.Instance.MenuActive);

		Click("TutorialShopButton");
		Assert.False(tutorial.InstructionText.enabled);
		Assert.True(WeaponShopSelection.Instance.ExitButton.isEnabled);
		Tap("UziItem");
		Assert.True(WeaponBuyMenu.Instance.MenuActive);
	}

	// the texts InfoText shows while the game runs for `seconds`
	static List<string> Notifications(float seconds)
	{
		List<string> shown = new List<string>();
		// Steps in 1/30 s slices, so 4 s takes about 120 host steps.
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			Host.Step();
			string text = InfoText.Instance.textLabel.text;
			// Adds a text only when it differs from the last one, so a message shown over many
			// frames is listed once.
			if (shown.Count == 0 || shown[shown.Count - 1] != text)
				shown.Add(text);
		}
		return shown;
	}

	// J14: killing the guard with the pistol unlocks the revolver (one pistol kill); the checkpoint then saves it
	[Fact]
	public void APistolKillUnlocksTheRevolver()
	{
		LoadShopLevel();
		// Waits 5 s after load before firing.
		Host.Run(5f);
		ShopItem revolver = Find<ShopItem>("RevolverItem");
		// Fire stays held while the notifications are collected, long enough for the guard ahead
		// at z 8 to die.
		Input.SetButton("Fire1", true);
		List<string> shown = Notifications(4f);
		Input.SetButton("Fire1", false);
		Assert.Equal(1, PlayerManager.Instance.pistolKills);
		Assert.True(revolver.WeaponData.IsAvailable);
		Assert.Contains("New Pistol unlocked", shown);

		// out of the spawn's checkpoint and back in
		Input.SetAxis("Vertical", -1f);
		// Walking back 1.5 s and forward 1.5 s leaves and re-enters the spawn's checkpoint; the
		// test expects that to write RevolverIsAvailable.
		Host.Run(1.5f);
		Input.SetAxis("Vertical", 1f);
		Host.Run(1.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("RevolverIsAvailable"));
	}

	[Fact]
	public void KillsWithALockedClassCountNothing()
	{
		// Here the shop unlocks SMGs on start, and the test expects the guard's kill to count in
		// the level but add no pistol kill or revolver unlock.
		LoadShopLevel(PlayerManager.WeaponType.SMG);
		Input.SetButton("Fire1", true);
		Host.Run(4f);
		Assert.Equal(1, PlayerManager.Instance.KillsInLevel);
		Assert.Equal(0, PlayerManager.Instance.pistolKills);
		Assert.False(Find<ShopItem>("RevolverItem").WeaponData.IsAvailable);
	}

	[Fact]
	public void UnlockEverythingMakesEveryWeaponAvailable()
	{
		// The UnlockEverything component goes in last, after the shop's weapons exist.
		LoadShopLevel(PlayerManager.WeaponType.Pistol, () => ExampleLevel.Make("UnlockEverything", null, Vector3.zero).AddComponent<UnlockEverything>());
		foreach (ShopItem item in WeaponShopSelection.Instance.Weapons)
		{
			Assert.True(item.WeaponData.IsAvailable);
			// The keys come from the weapon object's name and type, e.g. "RevolverIsAvailable" and
			// "PistolKills".
			Assert.Equal(1, PlayerPrefs.GetInt(item.WeaponData.name + "IsAvailable"));
			Assert.Equal(1600, PlayerPrefs.GetInt(item.WeaponData.Type + "Kills"));
		}
		Assert.Equal(1600, PlayerManager.Instance.heavyKills);
		Assert.Equal(1, PlayerPrefs.GetInt("Swat shield unlocked"));
	}

	// J15: a locked weapon with a store product opens the unlock menu; Unlock asks the store, which answers unpaid on
	// the next frame: the purchase is cancelled, nothing is unlocked and the unlock menu is back
	[Fact]
	public void UnlockingThePumpInTheStoreIsCancelledWhileUnpaid()
	{
		LoadShopLevel();
		// Two swipes reach the shotgun view at x 20; the Pump needs 50 kills and is not paid, so
		// the unlock menu opens instead of the buy menu.
		ShopFor("PumpItem", 2);
		WeaponShop_UnlockMenu menu = WeaponShop_UnlockMenu.Instance;
		WeaponShop_IAPController iap = WeaponShop_IAPController.Instance;
		Assert.True(menu.menuAnchor.activeSelf);
		// No shotgun kills yet, against its 50 needed.
		Assert.Equal("0 / 50", menu.unlockKillsLabel.text);
		Assert.True(menu.weaponStats.DamageMesh.enabled);

		Click("Unlock");
		Assert.True(iap.purchaseProgressAnchor.activeSelf);
		// Restore is disabled while a purchase is in progress.
		Assert.False(Find<UIButton>("RestoreButton").isEnabled);
		// The store answers on this one step.
		Host.Step();
		Assert.False(iap.purchaseProgressAnchor.activeSelf);
		Assert.True(Find<UIButton>("RestoreButton").isEnabled);
		Assert.True(menu.menuAnchor.activeSelf);
		Assert.True(menu.unlockButton.isEnabled);
		Assert.False(Find<ShopItem>("PumpItem").WeaponData.IsAvailable);
		Assert.Equal(0, PlayerPrefs.GetInt("Pump_unlocked"));
	}

	// Escape leaves the shop from the unlock menu, and the menu is hidden in play; the shop opens again at the class view
	[Fact]
	public void EscapeFromTheUnlockMenuHidesIt()
	{
		LoadShopLevel();
		ShopFor("PumpItem", 2);
		Assert.True(WeaponShop_UnlockMenu.Instance.menuAnchor.activeSelf);
		Input.SetKey(KeyCode.Escape, true);
		Host.Step();
		Input.SetKey(KeyCode.Escape, false);
		Host.Run(2f);
		Assert.Equal(PlayerManager.PlayerState.Play, PlayerManager.state);
		Assert.False(WeaponShop_UnlockMenu.Instance.menuAnchor.activeSelf);
		Assert.False(WeaponShop_UnlockMenu.Instance.unlockButton.isEnabled);

		Click("WeaponShopButton");
		Host.Run(2f);
		Assert.False(WeaponShop_UnlockMenu.Instance.menuAnchor.activeSelf);
		Assert.Equal(WeaponShopSelection.Instance.ClassPreviewPositions[0].position, WeaponShopSelection.Instance.ShopCamera.position);
	}

	[Fact]
	public void APaidUnlockEquipsThePumpAndOutlastsAReload()
	{
		// Marking the product paid before loading makes the store's answer a success.
		Store.MarkPaid(ShopScenes.PumpProduct);
		LoadShopLevel();
		ShopFor("PumpItem", 2);
		Click("Unlock");
		Host.Step();
		WeaponData pump = Find<ShopItem>("PumpItem").WeaponData;
		Assert.True(pump.IsAvailable);
		Assert.Same(pump, Find<Player_WeaponSlot>("ShotgunSlot").ChildData);
		// 60 is the Pump's RoundsMax, a full load.
		Assert.Equal(60, pump.RoundsTotal);
		Assert.Equal(1, PlayerPrefs.GetInt("Pump_unlocked"));
		Host.Run(1.5f);
		Assert.False(WeaponShop_UnlockMenu.Instance.menuAnchor.activeSelf);

		// The second load must read the unlock from PlayerPrefs.
		LoadShopLevel();
		Assert.True(Find<ShopItem>("PumpItem").WeaponData.IsAvailable);
	}

	// the main menu's restore button: nothing comes back while unpaid; once paid, the pump is unlocked and the
	// minigun perma-equipped, which the next load equips with full ammo
	[Fact]
	public void RestoreUnlocksWhatWasPaid()
	{
		LoadShopLevel();
		WeaponShop_IAPController iap = WeaponShop_IAPController.Instance;
		Click("RestoreButton");
		Assert.True(iap.restoreProgressAnchor.activeSelf);
		// One step again lets the store answer the restore.
		Host.Step();
		Assert.False(iap.restoreProgressAnchor.activeSelf);
		Assert.False(Find<ShopItem>("PumpItem").WeaponData.IsAvailable);

		// Both products are marked paid before the second restore.
		Store.MarkPaid(ShopScenes.PumpProduct);
		Store.MarkPaid(ShopScenes.MinigunProduct);
		Click("RestoreButton");
		Host.Step();
		Assert.False(iap.restoreProgressAnchor.activeSelf);
		Assert.True(Find<ShopItem>("PumpItem").WeaponData.IsAvailable);
		Assert.Equal(1, PlayerPrefs.GetInt("Pump_unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("MinigunPermaEquiped"));
		Assert.False(WeaponShop_UnlockMenu.Instance.menuAnchor.activeSelf);

		LoadShopLevel();
		WeaponData minigun = Find<ShopItem>("MinigunItem").WeaponData;
		Assert.Same(minigun, Find<Player_WeaponSlot>("HeavySlot").ChildData);
		// The perma-equipped Minigun is in the heavy slot on load with its full 60 rounds.
		Assert.Equal(60, minigun.RoundsTotal);
		Assert.True(Find<ShopItem>("PumpItem").WeaponData.IsAvailable);
	}
}

using UnityEngine;
using Xunit;

public class ShopTests : LevelRig
{
	void LoadShopLevel(PlayerManager.WeaponType classUnlock = PlayerManager.WeaponType.Pistol, bool unlockEverything = false)
	{
		LoadLevel(ShopScenes.Index, ShopScenes.Name, () => ShopScenes.Build(classUnlock, unlockEverything));
	}

	// NGUI's camera sends OnClick to a button under the pointer that is shown and enabled
	static void Click(string button)
	{
		GameObject go = GameObject.Find(button);
		Assert.True(go != null && go.activeInHierarchy, button + " is not shown");
		UIButton ui = go.GetComponent<UIButton>();
		Assert.True(ui == null || ui.isEnabled, button + " is disabled");
		go.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Host.Step();
	}

	// a press and release of the mouse, moving from `from` to `to` while held
	static void Swipe(Vector3 from, Vector3 to)
	{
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
		Camera shopCamera = Find<WeaponShopSelection>("WeaponShop").ShopCamera.camera;
		Vector3 point = shopCamera.WorldToScreenPoint(GameObject.Find(shopItem).transform.position);
		Swipe(point, point);
		Host.Run(1.5f);
	}

	// J13: the HUD button opens the shop; a swipe goes to the SMGs, a tap opens the Uzi's buy menu, Buy equips it
	// for its price; Back and Exit return to play
	[Fact]
	public void BuyingAnSmgInTheShop()
	{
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

		Swipe(new Vector3(600f, 400f, 0f), new Vector3(500f, 400f, 0f));
		Host.Run(1.5f);
		Assert.Equal(shop.ClassPreviewPositions[1].position, shop.ShopCamera.position);

		Tap("UziItem");
		WeaponBuyMenu menu = WeaponBuyMenu.Instance;
		Assert.True(menu.shopPanel.activeSelf);
		Assert.Equal("500$", menu.CashText.text);
		Assert.Equal("200$", menu.PriceText.text);
		Assert.Equal(0.8f, menu.WeaponStats.ROFMesh.sliderValue, 3);

		Click("Buy");
		WeaponData uzi = Find<WeaponData>("Uzi");
		Assert.Equal(300, PlayerManager.Instance.CurrentScore);
		Assert.Equal(200, PlayerManager.Instance.MoneySpentInLevel);
		Assert.Same(uzi, GameObject.Find("SMGSlot").GetComponent<Player_WeaponSlot>().ChildData);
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
}

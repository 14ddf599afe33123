/*
 * Drives the weapon purchase panel for the shop's currently selected item. ShowMenu reads the
 * selection from WeaponShopSelection, fills in cash, price and stats, and uses SetBuyTexture to
 * decide whether buying is allowed. Start wires the buy, back, replace-ok and cancel buttons to
 * their handlers. BuyWeapon finds the slot matching the weapon's type and checks money, and it
 * asks to replace a different weapon already equipped there. Otherwise it deducts the cost, equips
 * the weapon and saves, starting a timed count-down of the shown cash that Update animates during
 * the Shop state.
 */
using UnityEngine;
using System.Collections;

public class WeaponBuyMenu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static WeaponBuyMenu Instance;
	public GameObject shopPanel;
	public UIButton buyButton;
	public UIButton backButton;
	public UILabel buyButtonText;
	public UISprite ReplaceWeaponIcon;
	public UIButton ReplaceButon;
	public UIButton CancelButon;
	public string buyWeaponText = "Buy Weapon";
	public GameObject ReplaceDialogBox;
	
	public UISprite[] weaponIcons;
	public UILabel ReplaceText;
	public UILabel CashName;
	public UILabel CashText;
	public UILabel PriceName;
	public UILabel PriceText;
	
	public WeaponShopStats WeaponStats;
	public AudioClip BuySound;
	public AudioClip DenyBuySound;

	public bool MouseEnabled;

	private ShopItem _selectedItem;
	private bool replaceDialogActive;
	private WeaponData replaceWeapon;
	private Color origionalTextColor;
	private Color redTextColor;
	private Color originalButtonColor;
	private Color redButtonColor;
	private bool canBuy;
	
	private bool _menuActive;
	
	bool m_scoreChanged;
	float m_changeScoreTimer;
	/// <summary>
	/// Length in seconds of the displayed-cash animation after a purchase.
	/// </summary>
	float m_changeScoreTime = 1f;
	/// <summary>
	/// Cash before the last purchase, the start value of that animation.
	/// </summary>
	int m_oldAmount;

	public bool ReplaceActive {
		get {
			return this.replaceDialogActive;
		}
	}
	
	public bool MenuActive {
		get {
			return this._menuActive;
		}
	}

	void Awake() {
		Instance = this;	
	}

	void Start ()
	{
		if (audio) {
			audio.clip = BuySound;
		}
		
		UIEventListener.Get(buyButton.gameObject).onClick += OnBuy;
		UIEventListener.Get(backButton.gameObject).onClick += OnBack;
		UIEventListener.Get(ReplaceButon.gameObject).onClick += OnReplaceOk;
		UIEventListener.Get(CancelButon.gameObject).onClick += OnReplaceCancel;
		
		// Kept so FlashNoMoney can restore the cash text color after flashing red.
		origionalTextColor = CashText.material.color;
		redTextColor = Color.red;
	}

	void Update() {
		if (PlayerManager.state != PlayerManager.PlayerState.Shop) {
			return;
		}
		
		// change shown amount only after some time
		if (m_scoreChanged)
		{
			// timer ran out: set final score
			if (m_changeScoreTimer <= 0.0f)
			{
				m_scoreChanged = false;
				CashText.text = PlayerManager.Instance.CurrentScore.ToString() + "$";
			}
						
			// Lerp clamps its factor to 0..1. With m_oldAmount 500, score 300 and half of 1 second
			// left, this shows 400$. Once the timer is at or below zero the factor reaches 1 and
			// the current score is shown.
			int changeAmount = Mathf.FloorToInt( Mathf.Lerp( m_oldAmount, PlayerManager.Instance.CurrentScore, 1f - m_changeScoreTimer / m_changeScoreTime ) );
			CashText.text = changeAmount.ToString() + "$";
			
			//loop: further decrease amount
			m_changeScoreTimer -= Time.deltaTime;
		}
	}

	public void ShowMenu ()
	{
		m_changeScoreTimer = m_changeScoreTime;
		
		_selectedItem = WeaponShopSelection.Instance.SelectedWeapon;
		CashText.text = PlayerManager.Instance.CurrentScore.ToString() + "$";
		SetPriceDisplay();
		WeaponStats.AdjustStats(_selectedItem.Damage, _selectedItem.ROF, _selectedItem.Acuracy);
		WeaponStats.EnableStats();
		this.backButton.isEnabled = true;
		shopPanel.SetActive(true);
		SetBuyTexture();
		HideReplace();
		_menuActive = true;
	}

	public void HideMenu ()
	{
		HideReplace();
		WeaponStats.DisableStats();
		shopPanel.SetActive(false);
		this.backButton.isEnabled = false;
		_menuActive = false;
	}

	private void SetPriceDisplay () {
			PriceName.text = "Weapon Price";
			PriceText.text = WeaponShopSelection.Instance.SelectedWeapon.WeaponCost.ToString() + "$";
	}
	
	private void SetBuyTexture ()
	{
		SetPriceDisplay();
		buyButton.isEnabled = false;
		// Buy is enabled only for an available weapon not already in the equipped list. The money
		// check below changes only canBuy and the loaded sound, not the button.
		if ( (!PlayerManager.Instance.EquipedWeaponList.Contains(_selectedItem.WeaponData) ) &&
			(_selectedItem.WeaponData.IsAvailable) ) {
			buyButton.isEnabled = true;
		}
		if ( PlayerManager.Instance.CurrentScore < _selectedItem.WeaponCost ) {
			canBuy = false;
			if (audio) {
				audio.clip = DenyBuySound;
			}
		} else {
			canBuy = true;
			if (audio) {
				audio.clip = BuySound;
			}
		}
		buyButtonText.text = buyWeaponText;
	}

	public void BuyWeapon ()
	{
		foreach (Player_WeaponSlot weapSlot in WeaponSelection.Instance.weaponSlots) {
			// Only the first slot whose type matches the weapon is used. If no slot matches,
			// nothing happens.
			if (weapSlot.WeaponType == this._selectedItem.WeaponData.Type) {
				// has enough money left?
				if (PlayerManager.Instance.CurrentScore < _selectedItem.WeaponCost) {
					StartCoroutine(FlashNoMoney(2));
					return;
				}

				// must i replace a item first?
				if (PlayerManager.Instance.EquipedWeaponList.Contains(weapSlot.ChildData)) {
					WeaponData slotWeapon = weapSlot.ChildData;
					if (slotWeapon != this._selectedItem.WeaponData) {
						ShowReplace(slotWeapon.Icon.spriteName);
						replaceWeapon = slotWeapon;
						return;
					}
				}

				// add item to inventory; buy
				m_oldAmount = PlayerManager.Instance.CurrentScore;
				PlayerManager.Instance.AddScore(-_selectedItem.WeaponCost);
				m_scoreChanged = true;
				m_changeScoreTimer = m_changeScoreTime;
				PlayerManager.Instance.MoneySpentInLevel += _selectedItem.WeaponCost;
				
				_selectedItem.WeaponData.AddToInventory(weapSlot);
				// CurrentRound takes the old RoundsTotal before RoundsTotal is refilled to
				// RoundsMax, so swapping these lines changes the result.
				_selectedItem.WeaponData.CurrentRound = _selectedItem.WeaponData.RoundsTotal;
				_selectedItem.WeaponData.RoundsTotal = _selectedItem.WeaponData.RoundsMax;
				_selectedItem.WeaponData.SetAmmo();
				_selectedItem.WeaponData.SetIcon();
				SetBuyTexture();
				// to ensure that in case of sudden close of the browser game, no or only one item is lost
				SaveGame_Helper.SavePlayerState();
				break;
			}
		}
	}

	private void ReplaceWeapon (WeaponData oldWeapon)
	{
		oldWeapon.RemoveFromInventory(true);
		BuyWeapon();
	}

	private void ShowReplace (string replaceIcon)
	{
		this.replaceDialogActive = true;
		ReplaceDialogBox.SetActive(true);
		backButton.isEnabled = false;
		
		// Only the icon whose sprite name matches the weapon being replaced stays visible.
		foreach (UISprite sprite in weaponIcons) {
			if (sprite.spriteName == replaceIcon) {
				sprite.enabled = true;
			} else {
				sprite.enabled = false;
			}
		}
	}

	private void HideReplace ()
	{
		this.replaceDialogActive = false;
		ReplaceDialogBox.SetActive(false);
		backButton.isEnabled = true;
	}

	// show price as red for a few moments
	private IEnumerator FlashNoMoney (int counter)
	{
		// Each pass shows red for 0.1s and then the original color for 0.1s, so a counter of 2
		// flashes twice over about 0.4 seconds.
		while (counter > 0)
		{
			CashText.material.color = redTextColor;
			yield return new WaitForSeconds(0.1f);
			CashText.material.color = origionalTextColor;
			yield return new WaitForSeconds(0.1f);
			counter--;
		}
	}
	
	void OnBuy (GameObject go) {
		this.BuyWeapon();
	}

	void OnReplaceOk (GameObject go) {
		ReplaceWeapon(replaceWeapon);
		HideReplace();
		this.replaceDialogActive = false;
	}
	
	void OnReplaceCancel (GameObject go) {
		HideReplace();
		this.replaceDialogActive = false;
	}
	
	void OnBack (GameObject go) {
		// Only raises a flag, which WeaponShopSelection acts on.
		WeaponShopSelection.Instance.BackToClassViewHit = true;
	}
}

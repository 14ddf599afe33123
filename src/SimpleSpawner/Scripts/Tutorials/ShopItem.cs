/*
 * Holds one weapon's shop data (cost, ammo, stat ratings, kills needed to unlock) and its unlock
 * and permanent-equip flags, which are stored in PlayerPrefs. Awake takes the WeaponData from the
 * Weapon object. Start marks that weapon available if the key built from Name says it was unlocked
 * earlier. SetUnlockWeapon writes two keys, one from the weapon object's name and one from Name,
 * and GetUnlockWeapon reads the Name key. The perma-equip flag is keyed by the weapon object's
 * name.
 */
using UnityEngine;
using System.Collections;

public class ShopItem : MonoBehaviour
{
	public int WeaponCost = 100;
	public GameObject Weapon;
	public int AmmoCount = 8;
	public int AmmoCost = 10;
	public Transform PreviewPosition;
	public Renderer EquipedGUI;
	public Renderer PermaEquipGUI;
	public Transform UnlockProgress;
	public int KillsToUnlock;
	public string Name;

	public int Damage = 50;
	public int ROF = 50;
	public int Acuracy = 50;

	private float progressStartLength;
	private WeaponData weaponData;
	private Color origionalColor;
	private Color redColor;
	
	private WeaponShop_Unlockable _unlockable;
	private WeaponShop_PermaEquipable _equipable;
	

	public bool Selected { get; set; }
	public WeaponData WeaponData
	{
		get { return weaponData; }
		set { weaponData = value; }
	}

	public WeaponShop_PermaEquipable equipable
	{
		get { return this._equipable; }
		set { this._equipable = value; }
	}

	public WeaponShop_Unlockable unlockable
	{
		get { return this._unlockable; }
		set { this._unlockable = value; }
	}

	void Awake ()
	{
		weaponData = Weapon.GetComponent<WeaponData>();
	}

	void Start ()
	{
		// The bar's starting x scale stands for the full number of kills still needed.
		progressStartLength = UnlockProgress.localScale.x;
		
		if (weaponData != null) {
			if (GetUnlockWeapon ()) {
				weaponData.IsAvailable = true;
			}
		} else {
			Debug.LogWarning (transform.name + ": no weapon data set; t: " + Time.time);
		}
	}

	public void CalculateUnlockProgress (int kills)
	{
		// Float division keeps the fraction from truncating. With a start of 2, KillsToUnlock 10
		// and 4 kills, x becomes 2 - 0.8 = 1.2, y is kept and z becomes 0.
		float progressFactor = ((float)kills / (float)KillsToUnlock);
		UnlockProgress.localScale = new Vector3 (
			progressStartLength - (progressStartLength * progressFactor),
			UnlockProgress.localScale.y);
	}

	public void SetUnlockWeapon ()
	{
		weaponData.IsAvailable = true;
		PlayerPrefs.SetInt (weaponData.transform.name + "IsAvailable", 1);
		PlayerPrefs.SetInt (Name + "_unlocked", 1);
		PlayerPrefs.Save ();
	}
	
	public bool GetUnlockWeapon ()
	{
		// GetInt returns 0 for a missing key, so an item with no saved flag reads as locked.
		if (PlayerPrefs.GetInt (Name + "_unlocked") == 1) {
			return true;
		}
		return false;
	}
	
	public void SetPermaEquipable () 
	{
		weaponData.AddOnStart = true;
		SetPermaEquiped ();
	}
	
	public void SetPermaEquiped () 
	{
		PlayerPrefs.SetInt (weaponData.transform.name + "PermaEquiped", 1);
		PlayerPrefs.Save ();
	}

	public bool GetPermaEquipable ()
	{
		return GetPermaEquiped ();
	}
	
	public bool GetPermaEquiped ()
	{
		return PlayerPrefs.GetInt (weaponData.transform.name + "PermaEquiped") == 1;
	}
	
	private IEnumerator SubtractScore () 
	{
		int amount = 0;
			
		// The whole ammo cost is deducted at once, and the loop then only waits one frame per unit
		// of cost.
		PlayerManager.Instance.AddScore(-this.AmmoCost);
		while (amount < AmmoCost) {
			amount ++;
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator FlashNoMoney (int counter)
	{
		while (counter > 0)
		{
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			counter--;
		}
	}

	
}

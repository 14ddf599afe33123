/*
 * Holds one weapon's stats, ammo counts and visual parts, and moves the weapon between a holding
 * pool and the player's weapon slots. Awake records the pool and finds the IWeapon component.
 * Start attaches the mesh to the hand, then either equips the weapon or parks it inactive.
 * Equipping or enabling makes this object and its IWeapon PlayerManager's active weapon and
 * refreshes the ammo label and icon, while WeaponSelection.SelectWeapon picks which slot is shown.
 * A RoundsMax of -1 is displayed as "--" instead of a count.
 */
using UnityEngine;

/// <summary>
/// 	武器的基类。定义了所需的方法和属性拍摄的武器。
/// </summary>
public class WeaponData : MonoBehaviour {
	
	public PlayerManager.WeaponType Type;
	public UISprite Icon;
	public Transform WeaponMesh;
	public GameObject RagdollWeapon;
	public Transform HandTransform;
	
	public float HSpread = 0.05f;
	public float VSpread = 0.03f;
	
	public string ShootAnimation;
	public int Damage;
	public float Distance;
	public float AimAngle;
	public int RandomDamageModifier;
	public float RateOfFire;
	public int CurrentRound { get; set; }
	public int RoundsTotal;
	public int RoundsMax;

	public GameObject weaponLightObject;	//武器的灯光
	public GameObject muzzleFlashObject;	//枪口火炎
	public bool AddOnStart;
	
	public bool IsAvailable { get; set; }
	public bool IsInInventory { get; set; }

	private IWeapon _weapon;				//接口 武器脚本调用拍摄
	/// <summary>
	/// This is the parent at Awake time, and RemoveFromInventory returns the weapon to it, so the
	/// weapon must start under its pool.
	/// </summary>
	private Transform weaponPool;

	void Awake () {
		
		weaponPool = transform.parent;
		
		// If several components implement IWeapon, the last one returned is kept.
		foreach(MonoBehaviour monoScript in GetComponents<MonoBehaviour>()) {
			if(monoScript is IWeapon) {
				_weapon = monoScript as IWeapon;
			}
		}
	}

	void Start () {
		
		// Snaps the mesh onto the hand before parenting so it follows the hand with no offset; it
		// stays hidden until EnableWeapon shows it.
		WeaponMesh.position = HandTransform.position;
		WeaponMesh.rotation = HandTransform.rotation;
		WeaponMesh.parent = HandTransform;
		
		WeaponMesh.renderer.enabled = false;

        if (WeaponShopSelection.Instance != null)
        {
            foreach (ShopItem item in WeaponShopSelection.Instance.Weapons)
            {
                // A shop item that refers to this weapon and is permanently equipped forces it to
                // be equipped with a full load.
                if (item.WeaponData == this && item.GetPermaEquiped())
                {
                    AddOnStart = true;
                    RoundsTotal = RoundsMax;
                }
            }
        }

		if(AddOnStart) {
			//仅实例化，如果武器槽是免费的
			bool sameTypeEquipped = false;
			foreach(WeaponData weapon in PlayerManager.Instance.EquipedWeaponList) {
				// Only another object of the same Type blocks equipping; this object's own entry
				// in the list is ignored.
				if(weapon.Type == Type && weapon.gameObject != gameObject) {
					Debug.Log("Already has weapon: " + weapon.gameObject.name + ", can't replace : " + gameObject.name);
					sameTypeEquipped = true;
				}
			}
			if(!sameTypeEquipped)
				AddToInventory();
			else {
				// OnDisable is called directly so the mesh, light and flash are hidden before
				// deactivation.
				OnDisable();
				gameObject.SetActive(false);
			}
		}
		else {
			OnDisable();
			gameObject.SetActive(false);
		}
	}

	void OnEnable () {
		EnableWeapon();
	}
	
	void OnDisable () {
		if(WeaponMesh != null)
			WeaponMesh.renderer.enabled = false;

		if (weaponLightObject)
			weaponLightObject.SetActive(false);

		if (muzzleFlashObject)
			muzzleFlashObject.SetActive(false);
	}
	
	public void AddToInventory () {
		
		// Runs for every slot whose WeaponType matches, not just the first.
		foreach(Player_WeaponSlot slot in WeaponSelection.Instance.weaponSlots) {
			if(slot.WeaponType == Type) {
				
				//if has same weapon already
				if(PlayerManager.Instance.EquipedWeaponList.Contains(slot.ChildData) && slot.ChildData != this && slot.ChildData != null) {
					slot.ChildData.RemoveFromInventory(true);
				}
				
				IsInInventory = true;

                if (!PlayerManager.Instance.EquipedWeaponList.Contains(this))
				    PlayerManager.Instance.EquipedWeaponList.Add(this);
				
				transform.position = slot.transform.position;
				transform.rotation = slot.transform.rotation;
				transform.parent = slot.transform;

				EnableWeapon();

				// ChildData must be set before SelectWeapon, which returns early for a slot with
				// no ChildData.
				slot.ChildData = this;

				Debug.Log(gameObject.name + " added; t: " + Time.time);
				// slot.ID is passed to SelectWeapon, which uses it as a position in weaponSlots.
				WeaponSelection.Instance.SelectWeapon(slot.ID);
				
			}
		}
		
	}
	
	/// <summary>
	/// Takes the same steps as the other overload for a given slot, but does not check Type or
	/// clear the slot's previous weapon.
	/// </summary>
	public void AddToInventory (Player_WeaponSlot slot) {
		
		IsInInventory = true;

        if (!PlayerManager.Instance.EquipedWeaponList.Contains(this))
            PlayerManager.Instance.EquipedWeaponList.Add(this);
			
		transform.position = slot.transform.position;
		transform.rotation = slot.transform.rotation;
		transform.parent = slot.transform;

		EnableWeapon();

		slot.ChildData = this;
			
		Debug.Log(gameObject.name + " added; t: " + Time.time);
		WeaponSelection.Instance.SelectWeapon(slot.ID);
		
	}
	
	/// <summary>
	/// With false, the weapon stays in the equipped list and IsInInventory is unchanged; in both
	/// cases the ammo is cleared and the object returns to the pool.
	/// </summary>
	public void RemoveFromInventory (bool removeFromEquiped) {
		
		if(removeFromEquiped) {
			if(PlayerManager.Instance.EquipedWeaponList.Contains(this))
				PlayerManager.Instance.EquipedWeaponList.Remove(this);
			IsInInventory = false;
		}

        // A value of -1 is left as it is; any other count becomes 0.
        if (RoundsTotal != -1)
		    RoundsTotal = 0;

		CurrentRound = 0;
		
		transform.position = weaponPool.position;
		transform.parent = weaponPool;
		
		// Deactivation happens 0.3 seconds later, not at once.
		Invoke("Deactivate", 0.3f);
		
	}
	
	/// <summary>
	/// Makes this weapon the one PlayerManager uses, shows its parts and refreshes the HUD;
	/// OnEnable also calls it.
	/// </summary>
	public void EnableWeapon () {

        if (PlayerManager.Instance == null)
            return;

		//set Active Weapon Data
		if(PlayerManager.Instance.ActiveWeaponData != this) {
			PlayerManager.Instance.ActiveWeaponData = this;
		}
		//set Active Weapon
		if(PlayerManager.Instance.activeWeapon != _weapon) {
			PlayerManager.Instance.activeWeapon = _weapon;
		}

		if(WeaponMesh != null)
			WeaponMesh.renderer.enabled = true;

		if (weaponLightObject)
			weaponLightObject.SetActive(true);

		if (muzzleFlashObject)
			muzzleFlashObject.SetActive(true);

		gameObject.SetActive(true);
		
		SetAmmo();
		SetIcon();

	}
	
	public void SwitchEmptyWeapon () {
		
		int nextIndex = -1;
		
		// With no equipped weapons nothing is selected, but the voice phrase below still plays.
		if(PlayerManager.Instance.EquipedWeaponList.Count > 0) {
			//粘合剂从当前弓手柄至Players槽数
			for(int i = PlayerManager.Instance.ActiveWeaponSlot.ID; i < WeaponSelection.Instance.weaponSlots.Count; i++) {
				if(WeaponSelection.Instance.weaponSlots[i].ChildData != null && WeaponSelection.Instance.weaponSlots[i].ChildData.RoundsTotal != 0) {
					nextIndex = i;
					break;
				}
			}
			
			//否则向后的枪(从当前的武器)
			if(nextIndex == -1) {
				// The backward search stops before index 0, which only the fallback below reaches;
				// for example, with the active ID 2, slots 2 and 3 at 0 rounds and slot 1 holding
				// 5, it picks 1.
				for(int i = PlayerManager.Instance.ActiveWeaponSlot.ID; i > 0; i--) {
					if(WeaponSelection.Instance.weaponSlots[i].ChildData != null && WeaponSelection.Instance.weaponSlots[i].ChildData.RoundsTotal != 0) {
						nextIndex = i;
						break;
					}
				}
				
				//如果找不到更多的武器具有弹药，然后固定尝试装不久外套 
				if(nextIndex == -1) {
					nextIndex = 0;
				}
			}
			
			WeaponSelection.Instance.SelectWeapon(nextIndex);
		}
        Audio_PlayerVoiceController.instance.PlayPhrase(Audio_PlayerVoiceController.PhraseState.Objective);
		
	}
	
	void Deactivate () {
		
		transform.gameObject.SetActive(false);
		
	}
	
	public void SetIcon () {
		// Skipped while no slot is active.
		if(GUI_Ingame_WeaponSelectButton.Instance != null && PlayerManager.Instance.ActiveWeaponSlot != null)
			GUI_Ingame_WeaponSelectButton.Instance.SetActiveIcon(Icon);
	}
	
	public void SetAmmo () {
		if(AmmoDisplay.Instance != null) {
			if(RoundsMax != -1) {
				AmmoDisplay.Instance.ammoLabel.text = RoundsTotal.ToString();
			}
			else 
				AmmoDisplay.Instance.ammoLabel.text = "--";
		}
	}
}

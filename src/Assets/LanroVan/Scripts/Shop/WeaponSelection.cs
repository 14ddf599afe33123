/*
 * Switches which of the player's weapon slots is shown and active. Start waits one frame, restores
 * the saved slot index from PlayerPrefs and selects it. SelectWeapon enables the chosen slot's
 * weapon, deactivates the others after half of SwitchTime, tells the animator and raises
 * onSwitchWeapon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 	处理播放器的武器（捡起）
/// </summary>
public class WeaponSelection : MonoBehaviour {
	
	public static WeaponSelection Instance;
	
	public bool IsSwitching { get; set; }
	
	public List<Player_WeaponSlot> weaponSlots;
	
	private int _weaponSlotID;

    public int weaponSlotID
    {
        get { return _weaponSlotID; }
    }

	void Awake () {

		Instance = this;

	}
	
	public float SwitchTime = 1f;
	
	public delegate void EventHandler ();
	
	public event EventHandler onSwitchWeapon;

/// <summary>
/// 紧随装货，首先捕获武器从PlayerPrefs（保存数据），如果有，不这样做从0
/// </summary>
	IEnumerator Start () {
		// Waiting one frame lets other objects' Start methods, such as weapons adding themselves
		// to slots, run before the selection.
		yield return null;
		
		if(PlayerPrefs.HasKey("Selected weapon")){
			_weaponSlotID = PlayerPrefs.GetInt("Selected weapon");
			Debug.Log("has key 'selected weapon', ID: "+_weaponSlotID);
		}
		else{
			_weaponSlotID = 0;
			Debug.Log("there's no key 'selected weapon', ID: "+_weaponSlotID);
		}
		
		// If the saved slot is empty, SelectWeapon does nothing and the icon and ammo below come
		// from whichever WeaponData PlayerManager already holds as active.
		SelectWeapon(_weaponSlotID);

        PlayerManager.Instance.ActiveWeaponData.SetIcon();
        PlayerManager.Instance.ActiveWeaponData.SetAmmo();
		
	}

/// <summary>
/// 选择武器在允许的基础上
/// </summary>
/// <param name="index">指数</param>
	public void SelectWeapon(int index) {
		// index is a list position and must lie within weaponSlots; an empty slot leaves the
		// current selection unchanged.
		if (weaponSlots[index].ChildData == null)
			return;
		
		for(int i=0; i<weaponSlots.Count; i++) {
			
			if(i == index) {
				
				_weaponSlotID = index;

				PlayerManager.Instance.ActiveWeaponSlot = weaponSlots[i];
				PlayerManager.Instance.ActiveWeaponType = PlayerManager.Instance.ActiveWeaponSlot.WeaponType;
				StartCoroutine(SwitchOnAnimation(weaponSlots[i], SwitchTime/2));
                TP_Animator.Instance.SwitchWeapon();

				OnSwitchWeapon();
			}
			else {
				// Every other slot, empty ones included, gets the off coroutine, which checks
				// ChildData for null after its wait.
				StartCoroutine(SwitchOffAnimation(weaponSlots[i], SwitchTime/2));
			}
		}
	}
	
	/// <summary>
	/// IsSwitching is set at once and cleared by the off coroutines after the same half of
	/// SwitchTime, which is 0.5 seconds with the default 1.
	/// </summary>
	IEnumerator SwitchOnAnimation(Player_WeaponSlot slot, float animationTime) {
		
		if(!IsSwitching)
			IsSwitching = true;
		
		// EnableWeapon runs immediately so that PlayerManager points at the new weapon before the
		// delay ends.
		slot.ChildData.EnableWeapon();
		
		yield return new WaitForSeconds(animationTime);

        slot.ChildData.gameObject.SetActive(true);

	}
	
	IEnumerator SwitchOffAnimation(Player_WeaponSlot slot, float animationTime) {
		
		yield return new WaitForSeconds(animationTime);

        if (slot.ChildData != null)
            slot.ChildData.gameObject.SetActive(false);
		
		if(IsSwitching)
			IsSwitching = false;
	}
	
	void OnSwitchWeapon() {
		//fire a switch event
		if (onSwitchWeapon != null)
			onSwitchWeapon();	
	}
}

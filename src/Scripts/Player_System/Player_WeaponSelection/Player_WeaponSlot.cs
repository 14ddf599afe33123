/*
 * Weapon slot whose ID is its index in WeaponSelection's slot list, or -1 if absent.
 */
using UnityEngine;

public class Player_WeaponSlot : MonoBehaviour
{
	public int ID{get; set;}
	public WeaponData ChildData{get; set;}
	public PlayerManager.WeaponType WeaponType;
	
	void Start()
	{
		ID = WeaponSelection.Instance.weaponSlots.IndexOf(this);
	}
	
	public UISprite GetChildIcon()
	{
		return ChildData.Icon;
	}
}

using UnityEngine;
using System.Collections;

// A player weapon script; WeaponData finds it on its own object and FireButton fires it
// through PlayerManager.activeWeapon every frame the fire button is held.
public interface IWeapon
{
	void FireWeapon();
}

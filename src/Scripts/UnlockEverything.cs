/*
 * Writes unlock flags to PlayerPrefs on Awake: the enemy type flags and a last unlocked level
 * beyond every scene. When the weapon shop exists, each weapon also gets 1600 kills, is marked
 * available and is shown with the available material. PlayerPrefs.Save at the end writes it all to
 * disk.
 */
using UnityEngine;

public class UnlockEverything : MonoBehaviour {
		
	void Awake()
	{		
		// guards:
		PlayerPrefs.SetInt("Guard unlocked", 1);
		
		// Guard:
		PlayerPrefs.SetInt("Officer unlocked", 1);		
	
		// Swat:
		PlayerPrefs.SetInt("Swat unlocked", 1);		
		
		// Swat shield:
		PlayerPrefs.SetInt("Swat shield unlocked", 1);		
		
		// levelCount is the number of scenes in the build, one more than the highest scene index,
		// so every index passes later checks against this value.
		PlayerPrefs.SetInt("Last Unlocked Level", Application.levelCount);
		
		// weapons:
		if(WeaponShopSelection.Instance != null)
		{
			foreach(ShopItem item in WeaponShopSelection.Instance.Weapons)
			{
				PlayerManager.Instance.SetWeaponTypeKills(item.WeaponData.Type, 1600);				
				// The key is the enum name plus "Kills", for example "PistolKills".
				PlayerPrefs.SetInt(item.WeaponData.Type.ToString() + "Kills", 1600);
				
				PlayerPrefs.SetInt(item.WeaponData.transform.name + "IsAvailable", 1);
				item.WeaponData.IsAvailable = true;
				
				item.GetComponent<Renderer>().material = WeaponShopSelection.Instance.AvailableMaterial;
				WeaponShopSelection.Instance.StartCoroutine(WeaponShopSelection.Instance.SetAvailableWeapons(item.WeaponData.Type));
			}
		}
		
		PlayerPrefs.Save();
	}
	
	// Use this for initialization
	void Start () {
	
	}
}

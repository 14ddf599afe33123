/*
 * Binds a menu checkbox to the Settings_VisualFX preference. Start loads the stored value into the
 * checkbox. On first run, with no key stored, it logs GPU details and, if graphicsPixelFillrate is
 * at least 6000, writes 1 and reloads. After that, each click toggles the flag, stores the
 * checkbox state and saves.
 */
using UnityEngine;

public class MainMenu_Settings_VisualFX : MonoBehaviour {

	public UICheckbox checkbox;
	bool _vfxOn;

	void Awake () {
	
	}
	
	void Start () {
		GetVisualFX();

		// check to see if default already set
		if (!PlayerPrefs.HasKey ("Settings_VisualFX")) {
		
			Debug.Log("GPU Vendor: " + SystemInfo.graphicsDeviceVendor);
			Debug.Log("GPU Vendor ID: " + SystemInfo.graphicsDeviceVendorID);
			Debug.Log("Fillrate: " + SystemInfo.graphicsPixelFillrate);
			Debug.Log("Shader model: " + SystemInfo.graphicsShaderLevel);
			Debug.Log("ImageFX supported: " + SystemInfo.supportsImageEffects);
	
			// With no key, GetInt returns its default 0, so the box stays unchecked and no key is
			// written below 6000; the test then repeats on the next Start.
			if (SystemInfo.graphicsPixelFillrate >= 6000)
			{
				PlayerPrefs.SetInt ("Settings_VisualFX", 1);
				PlayerPrefs.Save ();
				GetVisualFX();
			}
		
		}


		UIEventListener.Get(checkbox.gameObject).onClick += SetVisualFX;

	}

	void SetVisualFX (GameObject go) {
		_vfxOn = !_vfxOn;

		if (checkbox.isChecked)	PlayerPrefs.SetInt ("Settings_VisualFX", 1);
		else PlayerPrefs.SetInt ("Settings_VisualFX", 0);
		
		SetCheckbox (_vfxOn);
	
		PlayerPrefs.Save();
	}
	
	void GetVisualFX () {
		if (PlayerPrefs.GetInt ("Settings_VisualFX") == 1) {
			_vfxOn = true;
			SetCheckbox (true);
		} else {
			_vfxOn = false;
			SetCheckbox (false);
		}
	}


	void SetCheckbox (bool checkOn) {
		if (checkOn) {
			checkbox.isChecked = true;
		} else {
			checkbox.isChecked = false;
		}
	}

}

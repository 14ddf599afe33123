/*
 * Gates the weapon shop tutorial. While the player is in the Shop state and this button has not
 * been clicked, it shows the instruction and enables this button, and it disables every weapon's
 * collider and the shop exit button. OnClick hides the instruction, sets triggered, and restores
 * the weapon colliders and the exit button, so the lock is lifted for the rest of this object's
 * lifetime.
 */
using UnityEngine;

public class Tutorial_ShopButton : MonoBehaviour {

	public UISprite	InstructionBG;
	public UILabel	InstructionText;

	private bool triggered;
	private UIButton _button;
	
	void Awake() {
		this._button = GetComponent<UIButton>();
	}
	
	// Use this for initialization
	void Start () {
		InstructionBG.enabled = false;
		InstructionText.enabled = false;
		_button.isEnabled = false;
		triggered = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Outside the shop the instruction is hidden again every frame.
		if (PlayerManager.state != PlayerManager.PlayerState.Shop) {
			InstructionBG.enabled = false;
			InstructionText.enabled = false;
			return;
		}
		if ((!this.triggered) && !WeaponShopSelection.Instance.EnteringShop) {
			
			foreach (ShopItem weapon in WeaponShopSelection.Instance.Weapons) {
				weapon.collider.enabled = false;
			}
			this.InstructionBG.enabled = true;
			this.InstructionText.enabled = true;
			this._button.isEnabled = true;
			WeaponShopSelection.Instance.ExitButton.isEnabled = false;
		}
	}
	
	void OnClick() {
		InstructionBG.enabled = false;
		InstructionText.enabled = false;
		this.triggered = true;
		_button.isEnabled = false;
		WeaponShopSelection.Instance.ExitButton.isEnabled = true;
		foreach (ShopItem weapon in WeaponShopSelection.Instance.Weapons) {
			weapon.collider.enabled = true;
		}

		if (audio) {
			audio.Play();
		}
	}
}

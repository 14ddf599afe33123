/*
 * One slot in the weapon selection menu, which shows the icon matching the weapon in its
 * Player_WeaponSlot and highlights itself with a color tween. A click reports this button to the
 * menu through SelectButton and then ButtonClicked, in that order.
 */
using UnityEngine;

public class GUI_WeaponSelection_Button : MonoBehaviour
{

    public UISprite slot;
    public Player_WeaponSlot weaponSlot;
    public UISprite[] weaponSprites;
    public GUI_WeaponSelection_Menu weaponMenu;

    private TweenColor _slotColorTween;
    private UISprite _weaponIcon;

    public UISprite weaponIcon { get { return _weaponIcon; } }

    void Awake()
    {
        _slotColorTween = slot.GetComponent<TweenColor>();
        // The tween length comes from the menu, so weaponMenu must be assigned before Awake runs.
        _slotColorTween.duration = weaponMenu.buttonTweenTime;
    }

    public void ShowGUI()
    {
        foreach (UISprite sprite in weaponSprites)
        {
            sprite.enabled = false;
            if (weaponSlot.GetChildIcon().spriteName == sprite.spriteName)
            {
                _weaponIcon = sprite;
            }
        }
        slot.enabled = true;
        _weaponIcon.enabled = true;
    }

    public void HideGUI()
    {
        slot.enabled = false;
        foreach (UISprite sprite in weaponSprites)
        {
            sprite.enabled = false;
        }
    }

    void OnClick()
    {
        weaponMenu.SelectButton(this);
        weaponMenu.ButtonClicked();
    }

    public void SelectSlot()
    {
        _slotColorTween.Reset();
        _slotColorTween.Play(true);
    }
    public void DeselectSlot()
    {
        // Disabling stops the running tween, and then Reset returns it to its beginning.
        _slotColorTween.enabled = false;
        _slotColorTween.Reset();
    }
}

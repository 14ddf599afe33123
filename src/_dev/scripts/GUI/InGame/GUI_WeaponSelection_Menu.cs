/*
 * Runs the weapon-selection overlay: ShowGUI opens it, collects the buttons whose weapon slot
 * holds a child object into an equipped list, and highlights the player's current slot. While the
 * player state is WeaponSelection, Update moves the highlight through that list with the mouse
 * wheel, wrapping at both ends. A mouse release or Escape starts a countdown of buttonTweenTime.
 * When the countdown ends, ExitWeaponSelection closes the menu, restores the in-game GUI, returns
 * to Play at normal time scale and equips the highlighted slot's weapon. ShowGUI relies on Start
 * having created the equipped list.
 */
using UnityEngine;

using System.Collections.Generic;

public class GUI_WeaponSelection_Menu : MonoBehaviour
{
	
	public GUI_Ingame_WeaponSelectButton weaponSelectButton;
	
	public GUI_WeaponSelection_Button[] buttons;
	
	private GUI_WeaponSelection_Button _activeSlot;
	
	public GUI_WeaponSelection_Button activeSlot
	{
		get { return _activeSlot; }
		set { _activeSlot = value; }
	}
	
	private int _selectedSlot;
	
	/// <summary>
	/// Rebuilt on every ShowGUI; _selectedSlot indexes into this list, not into buttons.
	/// </summary>
	private List<GUI_WeaponSelection_Button> _equipedSlots;
	
	private float _timer;
	
	private bool _buttonClicked;
	
	public float buttonTweenTime = 0.5f;
	
	private bool _guiEnabled;
	
	void Awake ()
	{

	}
	
	// Use this for initialization
	void Start ()
	{
		HideGUI();
		
		_activeSlot = buttons[0];
		
		_equipedSlots = new List<GUI_WeaponSelection_Button>();
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if(PlayerManager.state != PlayerManager.PlayerState.WeaponSelection) return;
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			ButtonClicked();
		}
		if(Input.GetMouseButtonUp(0))
		{
			ButtonClicked();
		}
		
		if(Input.GetAxis("Mouse ScrollWheel") < 0f)
		{	
			// Scrolling down steps backwards and wraps: with 3 equipped slots, index 0 becomes 2.
			_selectedSlot = _selectedSlot - 1;
			if (_selectedSlot < 0)
			{
				_selectedSlot = _equipedSlots.Count - 1;
			}
			SelectButton(_equipedSlots[_selectedSlot]);
		}
		if(Input.GetAxis("Mouse ScrollWheel") > 0f)
		{
			_selectedSlot = _selectedSlot + 1;
			// Scrolling up wraps past the end: with 3 equipped slots, index 2 becomes 0.
			if (_selectedSlot > (_equipedSlots.Count - 1))
			{
				_selectedSlot = 0;
			}
			SelectButton(_equipedSlots[_selectedSlot]);
		}
		
		
		
		if(_buttonClicked)
		{
			// The exit check runs before the decrement, so the menu closes on the first frame
			// after the timer has gone below zero.
			if(_timer < 0)
			{
				ExitWeaponSelection();
				_buttonClicked = false;
			}
			
			// fixedDeltaTime is a fixed step, so the countdown shrinks by the same amount each
			// frame whatever Time.timeScale is.
			_timer -= Time.fixedDeltaTime;
		}
	}
	
	public void ShowGUI()
	{
		_guiEnabled = true;
		weaponSelectButton.HideGUI();
		gameObject.SetActive(true);
		
		_equipedSlots.Clear();
		
		_activeSlot = buttons[PlayerManager.Instance.ActiveWeaponSlot.ID];
		
		foreach(GUI_WeaponSelection_Button button in buttons)
		{
			// A slot counts as equipped only when its weaponSlot transform has at least one child.
			if(button.weaponSlot.transform.childCount > 0)
			{
				button.ShowGUI();
				_equipedSlots.Add(button);
				_buttonClicked = false;
			}
			button.DeselectSlot();
			
		}
		// IndexOf returns -1 if the active slot is not in the equipped list.
		_selectedSlot = _equipedSlots.IndexOf(_activeSlot);

		SelectButton(_activeSlot);
	}
	
	public void HideGUI()
	{
		_guiEnabled = false;
		foreach(GUI_WeaponSelection_Button button in buttons)
		{
			button.HideGUI();
		}
		gameObject.SetActive(false);
		
	}
	
	private void ExitWeaponSelection()
	{
		HideGUI();
		
		weaponSelectButton.ShowGUI();
				
		GUI_Ingame.Instance.ShowGUI();
		
		PlayerManager.state = PlayerManager.PlayerState.Play;
		Time.timeScale = 1;
		
		WeaponSelection.Instance.SelectWeapon(_activeSlot.weaponSlot.ID);
	
		
		weaponSelectButton.SetActiveIcon(_activeSlot.weaponIcon);
	}
	
	public void SelectButton(GUI_WeaponSelection_Button selected)
	{
		// Reselecting the current slot only calls SelectSlot again and deselects nothing.
		if(_activeSlot == selected)
		{
			_activeSlot.SelectSlot();
			return;
		}
		
		_activeSlot.DeselectSlot();
		_activeSlot = selected;
		
		_activeSlot.SelectSlot();
	}
	
	public void ButtonClicked()
	{
		_buttonClicked = true;
		_timer = buttonTweenTime;
	}
}

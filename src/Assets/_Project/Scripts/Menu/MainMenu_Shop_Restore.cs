/*
 * Restore button handler: a click raises onRestorePurchases for listeners, shows the shop's
 * restore-in-progress state, then calls Store.RestoreCompletedTransactions; Awake publishes the
 * component as Instance and caches its UIButton.
 */
using UnityEngine;

public class MainMenu_Shop_Restore : MonoBehaviour {
	
	public delegate void EventHandler();
	public event EventHandler onRestorePurchases;
	
	static MainMenu_Shop_Restore _instance;
	public static MainMenu_Shop_Restore Instance
	{
		get
		{
			return _instance;
		}
	}
	
	UIButton _button;
	public UIButton Button
	{
		get
		{
			return _button;
		}
	}
	
	void Awake ()
	{
		_instance = this;
		_button = GetComponent<UIButton>();
	}
	
	void OnClick()
	{
		OnRestorePurchases();
		WeaponShop_IAPController.Instance.ShowRestoreInProgress();
		Store.RestoreCompletedTransactions();
	}
	
	void OnRestorePurchases()
	{
		if (onRestorePurchases != null)
		{
			onRestorePurchases();
		}
	}

}

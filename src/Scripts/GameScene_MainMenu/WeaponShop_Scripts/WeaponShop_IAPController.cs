/*
 * Connects the weapon shop's purchasable items to the Store events. Awake gathers every
 * perma-equip and unlock item as an IStoreItem; purchase results reach every item with the
 * matching product ID, while a restore only reaches items that added themselves to currentItems
 * when the restore began. While a purchase or restore is pending, every active UIButton in the
 * scene is disabled and queued, and the matching Hide call re-enables exactly those buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponShop_IAPController : MonoBehaviour 
{		
    static WeaponShop_IAPController _instance;

    public GameObject purchaseProgressAnchor;
    public GameObject restoreProgressAnchor;

    public WeaponShop_PermaEquipable[] permaEquipableWeapons;
    public WeaponShop_Unlockable[] unlockableWeapons;

    private List<IStoreItem> _storeItems;
    private List<IStoreItem> _currentItems;
    private Queue<IStoreItem> _completedItems;

    private Queue<UIButton> _buttons;

    public List<IStoreItem> currentItems
    {
        get { return _currentItems; }
    }

    public static WeaponShop_IAPController Instance
    {
        get { return _instance; }
    }

    public List<IStoreItem> StoreItems
    {
        get { return _storeItems; }
    }

	/// <summary>
	/// The collections are created here so they exist before OnEnable hooks the Store events and
	/// before Start hides the progress anchors.
	/// </summary>
	void Awake () 
    {
        _instance = this;

        _storeItems = new List<IStoreItem>();
        _currentItems = new List<IStoreItem>();
        _completedItems = new Queue<IStoreItem>();

        _buttons = new Queue<UIButton>();

        foreach (WeaponShop_PermaEquipable permaWeapon in permaEquipableWeapons)
        {
            _storeItems.Add(permaWeapon);
        }

        foreach (WeaponShop_Unlockable weapon in unlockableWeapons)
        {
            _storeItems.Add(weapon);
        }
	}

    void OnDestroy()
    {
        if (_storeItems != null)
            _storeItems.Clear();

        if (_buttons != null)
            _buttons.Clear();
    }

    /// <summary>
    /// Handlers are attached only while enabled; OnDisable removes the same three, so a disabled
    /// controller gets no Store callbacks.
    /// </summary>
    void OnEnable()
    {
        Store.purchaseSuccessful += OnPurchaseSuccessful;
        Store.purchaseCancelled += OnPurchaseCancelled;
        Store.restoreFinished += OnRestoreFinished;
    }

    void OnDisable()
    {
        Store.purchaseSuccessful -= OnPurchaseSuccessful;
        Store.purchaseCancelled -= OnPurchaseCancelled;
        Store.restoreFinished -= OnRestoreFinished;
    }

    /// <summary>
    /// Progress is hidden first, so the buttons are enabled again before an item reopens its menu.
    /// </summary>
    void OnPurchaseSuccessful(string productID)
    {
        HidePurchaseInProgress();

        foreach (IStoreItem item in _storeItems)
            if (item.GetProductID() == productID)
                item.UnlockProduct();
    }

    void OnPurchaseCancelled(string productID)
    {
        HidePurchaseInProgress();

        foreach (IStoreItem item in _storeItems)
            if (item.GetProductID() == productID)
                item.CancelPurchase();
    }

    /// <summary>
    /// Items whose ID is not in productIDs are not unlocked but still leave restore mode; the list
    /// is then emptied so the next restore starts fresh.
    /// </summary>
    void OnRestoreFinished(string[] productIDs)
    {
        foreach (IStoreItem item in _currentItems)
        {
            if (System.Array.IndexOf(productIDs, item.GetProductID()) >= 0)
                item.UnlockProduct();
            item.inRestore = false;
        }
        _currentItems.Clear();

        HideRestoreInProgress();
    }

	// Use this for initialization
	void Start () 
    {
        HidePurchaseInProgress();

        HideRestoreInProgress();
	}
	
    /// <summary>
    /// FindObjectsOfType returns only active objects, so buttons on inactive objects are neither
    /// disabled now nor re-enabled later; purchase and restore share one queue.
    /// </summary>
    public void ShowPurchaseInProgress()
    {
        purchaseProgressAnchor.SetActive(true);

        UIButton[] buttons = FindObjectsOfType(typeof(UIButton)) as UIButton[];

        foreach (UIButton button in buttons)
        {
            button.isEnabled = false;
            _buttons.Enqueue(button);
        }
    }

    /// <summary>
    /// Also runs in Start, when the queue is empty, just to hide the anchor.
    /// </summary>
    public void HidePurchaseInProgress()
    {
        purchaseProgressAnchor.SetActive(false);

        while (_buttons.Count > 0)
        {
            UIButton button = _buttons.Dequeue();
            button.isEnabled = true;
        }

        _buttons.Clear();
    }

    public void ShowRestoreInProgress()
    {
        restoreProgressAnchor.SetActive(true);

        UIButton[] buttons = FindObjectsOfType(typeof(UIButton)) as UIButton[];

        foreach (UIButton button in buttons)
        {
            button.isEnabled = false;
            _buttons.Enqueue(button);
        }
    }

    public void HideRestoreInProgress()
    {
        restoreProgressAnchor.SetActive(false);

        while (_buttons.Count > 0)
        {
            UIButton button = _buttons.Dequeue();
            button.isEnabled = true;
        }

        _buttons.Clear();
    }
}

/*
 * Runs the in-app purchase shop screen. On enable it subscribes to the store manager's
 * initialization, purchase success and purchase failure events. If the store is already
 * initialized it builds the shop item buttons from the IAP table at the spawn points; otherwise it
 * shows an offline message. mShopStatus acts as a small state machine: a click while Ready starts
 * a purchase and switches to Processing, store events switch to Done or a custom error, and Update
 * returns any other status to Ready after a timeout once the store is initialized. OnDisable
 * unsubscribes and destroys the created items.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class ShopMenu : MenuBase
{
	//Constants
	private const float MAX_PURCHASE_TIME = 1.0f;
	
	//Inspector
	public tk2dUIItem closeButton;
    public tk2dTextMesh subTitle;
    public tk2dTextMesh shopMsgLabel;
    public GameObject shopItemPrefab;
    public GameObject[] shopItemSpawnPoints;
    public string[] shopItemSprites;
	
	//Private Fields
	private float mTimeout;
	/// <summary>
	/// Current shop state; purchases start only from Ready.
	/// </summary>
	private ShopStatus mShopStatus;
	private float mTimer;
	
	
	// public properties
    public Dictionary<IAPDB.IIDs, GameObject> shopItems;  // holds shop items

    //List of possible states for the store
    private enum ShopStatus
    {
        None,
        Initializing,
        Ready,
        Cancel,
        Error,
        Processing,
        Done,
        DDR,
        NOT_INIT,
        NOT_READY,
        NOT_TUT,
        CUSTOM
    };

    /// <summary>
    /// Number of items built; the spawn point and sprite arrays are indexed up to this count, so
    /// each needs at least four entries.
    /// </summary>
    private static int NUM_SHOPITEMS = 4;


    protected override void OnEnable()
    {
        Debug.Log("[DBGID_23] ShopMenu::OnEnable()");
        base.OnEnable();

        // subscribe to OnStoreManagerInitialization event
        OSStoreManager.OnInitialization += OnStoreInit;

        // subscribe to OnPurchaseCompleted event
        OSStoreManager.OnPurchaseCompleted += OnStorePurchaseSuccess;
        // subscribe to OnPurchaseFailed event
        OSStoreManager.OnPurchaseFailed += OnStorePurchaseFail;

        //If the store manager has already been initialized
        if (OSServicesManager.Inst.StoreManager.StoreManagerInitialized)
        {
            // Clears any entries left from an earlier enable before the items are rebuilt;
            // shopItems must already have been created by Init.
            shopItems.Clear();

            // create items
            for (int i = 0; i < NUM_SHOPITEMS; ++i)
            {
                Debug.Log("[DBGID_23] ShopMenu::OnEnable() -> Button creation");

                // get store item data
                IAPDB.IAPData iapData = IAPDB.IAPS[(IAPDB.IIDs)(100+i)];

                Debug.Log("[DBGID_23] ShopMenu::OnEnable() -> IAP ServiceID: " + iapData.StoreSKU);
                Debug.Log("[DBGID_23] ShopMenu::OnEnable() -> IAP PriceTag: " + iapData.RWPrice);
                Debug.Log("[DBGID_23] ShopMenu::OnEnable() -> IAP PlainPrice: " + iapData.RWPlainPrice);

                GameObject shopItem = (GameObject)GameObject.Instantiate(shopItemPrefab, shopItemSpawnPoints[i].transform.position, shopItemSpawnPoints[i].transform.rotation);
                // Parenting to the spawn point's parent places the item in the same part of the
                // hierarchy; the spawn point itself is then hidden.
                shopItem.transform.parent = shopItemSpawnPoints[i].transform.parent;
                shopItems[iapData.IID] = shopItem;
                shopItemSpawnPoints[i].SetActive(false);

                // update shop text
                UpdateShopItem(shopItem, shopItemSprites[i], SettingData.BuildCurrencyString(iapData.TSCoinsValue), iapData.RWPlainPrice, iapData.CurrencyCode, iapData.CommonName);
				
				// Each button reports clicks to OnShopItemClicked, and its ShopButton component
				// carries the IID that the click handler reads back.
				tk2dUIItem btn = shopItem.GetComponentInChildren<tk2dUIItem>();
				// assign items callback
	            btn.sendMessageTarget = gameObject;
	            btn.OnClickUIItem += OnShopItemClicked;
				
				ShopButton shopBtn = btn.gameObject.GetComponent<ShopButton>();
				// Adds a ShopButton only when the instantiated prefab does not already have one.
				if(shopBtn == null){
					shopBtn = btn.gameObject.AddComponent<ShopButton>();	
				}
				shopBtn.ShopID = iapData.IID;
            }

            // update store message
            UpdateStatus(ShopStatus.Ready);
        }
        else
        {
			// hide the item spawn points
			for (int i = 0; i < NUM_SHOPITEMS; ++i)
            {
                shopItemSpawnPoints[i].SetActive(false);
            }			
			// store manager is not initialized, let the player know
            UpdateStatus(ShopStatus.DDR);
        }

    }


    protected override void OnDisable()
    {
        Debug.Log("[DBGID_23] ShopMenu::OnDisable()");
        base.OnDisable();

        // unsubscribe to OnStoreManagerInitialization event
        OSStoreManager.OnInitialization -= OnStoreInit;

        // unsubscribe to OnPurchaseCompleted event
        OSStoreManager.OnPurchaseCompleted -= OnStorePurchaseSuccess;
        // unsubscribe to OnPurchaseFailed event
        OSStoreManager.OnPurchaseFailed -= OnStorePurchaseFail;

        // destroy items
        foreach (KeyValuePair<IAPDB.IIDs, GameObject> kvp in shopItems)
        {
            Destroy(kvp.Value.gameObject);
        }
        shopItems.Clear();
    }

    #region Functions
    private void UpdateStatus(ShopStatus _newStatus, string custom = null)
    {
        // Every status change restarts the timeout at MAX_PURCHASE_TIME, so Update counts down
        // again from the latest change.
        mTimeout = MAX_PURCHASE_TIME;
        mShopStatus = _newStatus;
        UpdateMsg(custom);
    }
    private void UpdateMsg(string custom = null)
    {
        // The label follows the status: localized keys for Processing, Error, Cancel and DDR,
        // fixed text for the NOT_ states, the caller's string for CUSTOM, and empty text for
        // Ready, Done and the rest.
        switch (mShopStatus)
        {
            case ShopStatus.Processing:
                shopMsgLabel.text = LanguageManager.Instance.GetTextValue("Shop.Message.Processing");
                break;
            case ShopStatus.Error:
                shopMsgLabel.text = LanguageManager.Instance.GetTextValue("Shop.Message.Error");
                break;
            case ShopStatus.Cancel:
                shopMsgLabel.text = LanguageManager.Instance.GetTextValue("Shop.Message.Cancel");
                break;
            case ShopStatus.DDR:
                shopMsgLabel.text = LanguageManager.Instance.GetTextValue("Menu.Popup.Cheat.TextOffline");
                break;
            case ShopStatus.NOT_INIT:
                shopMsgLabel.text = "We are sorry. A surprisingly unknown error occured (23). Please try again later.";
                break;
            case ShopStatus.NOT_READY:
                shopMsgLabel.text = "We are sorry. A surprisingly unknown error occured (46). Please try again later.";
                break;
            case ShopStatus.NOT_TUT:
                shopMsgLabel.text = "We are sorry. A surprisingly unknown error occured (42). Please try again later.";
                break;
            case ShopStatus.CUSTOM:
                shopMsgLabel.text = custom;
                break;
            default:
                shopMsgLabel.text = string.Empty;
                break;
        }
    }

    // store manager has finished its initialization and is ready for buying
    private void OnStoreInit(bool state)
    {
        Debug.Log("[DBGID_23] ShopMenu::OnStoreInit()");

        if (state == true)
            UpdateStatus(ShopStatus.Ready);
        else
            UpdateStatus(ShopStatus.NOT_INIT);
    }

    // called when the item has been successfully purchased
    private void OnStorePurchaseSuccess()
    {
        Debug.Log("[DBGID_23] ShopMenu::OnStorePurchaseSuccess()");

        UpdateStatus(ShopStatus.Done);
    }

    // called when item purchase has failed or is cancelled
    private void OnStorePurchaseFail(string errDesc)
    {
        Debug.Log("[DBGID_23] ShopMenu::OnStorePurchaseFail()");
        
        // The failure description is shown as it is, through the CUSTOM status.
        UpdateStatus(ShopStatus.CUSTOM, errDesc);
    }


    #endregion
    #region MenuBase implements
    protected override void Init()
    {
        Debug.Log("[DBGID_23] ShopMenu::Init()");
        base.Init();

        menuState = MenuManager.MenuState.MENU_SHOP;
        // init items dictionary
        shopItems = new Dictionary<IAPDB.IIDs, GameObject>();
		closeButton.OnClick += ClickedClose;
    }
    public void OnShopItemClicked(tk2dUIItem _button){
        // Purchases require a completed tutorial; otherwise the NOT_TUT message is shown.
        if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE){
            // Only Ready accepts a purchase, so clicks while Processing or while a message is
            // showing are only logged.
            if (mShopStatus == ShopStatus.Ready)
            {
                // get pressed item id
                ShopButton currentButton = _button.GetComponent<ShopButton>();

                Debug.Log("Button clicked: " + currentButton.ShopID);

                //Buy the item
                OSServicesManager.Inst.StoreManager.Buy(currentButton.ShopID);
                // Status switches to Processing; the store's success or failure event replaces it
                // with Done or CUSTOM.
                UpdateStatus(ShopStatus.Processing);
            }
            else
            {
                Debug.Log("Can't buy anything yet, store is busy in: " + mShopStatus);
            } 
        } else {
            Debug.Log("Tutorial not completed");
            UpdateStatus(ShopStatus.NOT_TUT, null);
        }
    }

    public override void updateElement(){
    }

    public void Update()
    {
        base.Update();
		
		// Non-Ready statuses count down the timeout. Once it is used up, the status returns to
		// Ready, but only if the store is initialized; otherwise the message stays. E.g. after
		// Done, with 1.0 seconds and fixedDeltaTime 0.02, about 50 frames pass before Ready.
		if(mShopStatus != ShopStatus.Ready)
		{
	        if ( mTimeout > 0.0f && mTimeout != -1.0f )
	        {
	            mTimeout -= Time.fixedDeltaTime;
	        }
	        else
	        {
				// With -1 the countdown condition above stays false, so on later frames this
				// branch keeps trying Ready each frame until the store is initialized.
				mTimeout = -1.0f;
				// the timeout is exhausted; if the store is initialized,
				// go back to ready for shop
				if(OSServicesManager.Inst.StoreManager.StoreManagerInitialized)
				{
	 	           UpdateStatus(ShopStatus.Ready);
				}
	        }
		}
    }

    #endregion
    #region Shop Helpers
    public void UpdateShopItem(GameObject shopItem, string spriteName, string itemName, string plainPrice, string currencyCode, string commonLabel)
    {
        Debug.Log("[DBGID_23] ShopMenu::UpdateShopItem()");

        // Expects the item to have children named Picture, Name, Label and Price; Name receives
        // the coin amount string, and Price shows the plain price followed by the currency code.
        shopItem.transform.FindChild("Picture").GetComponent<tk2dSprite>().SetSprite(spriteName);
        shopItem.transform.FindChild("Name").GetComponent<tk2dTextMesh>().text = itemName;
        shopItem.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = LanguageManager.Instance.GetTextValue("Shop.Label." + commonLabel);
        shopItem.transform.FindChild("Price").GetComponent<tk2dTextMesh>().text = plainPrice + " " + currencyCode;
    }

    public void UpdateAllPrices()
    {
        Debug.Log("[DBGID_23] ShopMenu::UpdateAllPrices()");

        foreach (KeyValuePair<IAPDB.IIDs, GameObject> kvp in shopItems)
        {
            // Replaces each item's price with the RWPrice string from the IAP table, instead of
            // the plain price and currency code set at creation.
            kvp.Value.transform.FindChild("Price").GetComponent<tk2dTextMesh>().text = IAPDB.IAPS[kvp.Key].RWPrice;
        }
    }
    #endregion
	
	void ClickedClose()
	{
		menuManager.CloseMenu(menuState, false);
	}

	}

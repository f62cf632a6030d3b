/*
 * Connects the game to the Soomla store. The first instance becomes the persistent singleton,
 * initialises the store with SubzoneAssets and starts purchases by item id. Market purchase start,
 * finish and cancel events set or clear GameManager.instance.IABpurchasing and TempNoResumeAds.
 * After an item is bought, callingProgram picks whether the main menu or GameManager gets the
 * success callback, and OnStoreChanges then copies owned submarine balances into
 * aa.instance.ppsubsUnlocked and saves them. Start must have run before any purchase, price or
 * balance method is used.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;

public class SoomlaManager : MonoBehaviour {
	
	/// <summary>
	/// Set by the first instance whose Awake runs; any later instance destroys its own GameObject.
	/// </summary>
	public static SoomlaManager Me;
	/// <summary>
	/// Picks who receives success callbacks in OnItemPurchased. Only "mainmenu" and "gamemanager"
	/// are handled; any other value goes straight to OnStoreChanges.
	/// </summary>
	public static string callingProgram = "mainmenu";
	mainMenu mainmenu;

	/// <summary>
	/// True from market purchase start until it completes or is cancelled; SetNoResumeAds can also
	/// set it directly.
	/// </summary>
	public bool TempNoResumeAds = false;

	public SoomlaManager() {
	}

	public void SetNoResumeAds(bool value)
	{
		TempNoResumeAds = value;
	}

	void Awake()
	{
		// Subscribed in Awake, so the handler is attached before Start calls
		// SoomlaStore.Initialize.
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		
		if (Me == null) {
			Me = this;
			// Keeps this listener alive across scene loads, so store events fired during a scene
			// change still reach it.
			DontDestroyOnLoad(this);
		} else {
			if(this != Me){
				StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
				Destroy(gameObject);
			}
		}
	}

	void OnEnable()
	{
		// Each subscription has a matching removal in OnDisable, so a disabled instance stops
		// getting static store events.
		StoreEvents.OnCurrencyBalanceChanged 	+= onCurrencyBalanceChanged;
		StoreEvents.OnItemPurchased 			+= OnItemPurchased;
		StoreEvents.OnMarketPurchaseStarted		+= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled  	+= OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchase			+= OnMarketPurchase;
		StoreEvents.OnMarketItemsRefreshFailed 	+= OnRefreshFailed;
		StoreEvents.OnMarketItemsRefreshFinished+= OnRefreshFinished;
	}
	void OnDisable()
	{
		StoreEvents.OnCurrencyBalanceChanged 	-= onCurrencyBalanceChanged;
		StoreEvents.OnItemPurchased 			-= OnItemPurchased;
		StoreEvents.OnMarketPurchaseStarted		-= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled  	-= OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchase			-= OnMarketPurchase;
		StoreEvents.OnMarketItemsRefreshFailed 	-= OnRefreshFailed;
		StoreEvents.OnMarketItemsRefreshFinished-= OnRefreshFinished;
	}


	// Use this for initialization
	void Start () {
		// Cached here, and found again in OnItemPurchased once that menu is gone, so a menu
		// loaded later gets its success callback too.
		mainmenu = (mainMenu)FindObjectOfType (typeof(mainMenu));
		// Registers the goods from SubzoneAssets; the purchase, price and balance methods below
		// depend on this.
		SoomlaStore.Initialize(new SubzoneAssets());
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void PurchaseNoAds ()
	{
		// initiate purchase
		StoreInventory.BuyItem(SubzoneAssets.NO_ADS_LTVG.ItemId);
	}

	public void PurchaseSeawolf ()
	{
		// initiate purchase
		StoreInventory.BuyItem(SubzoneAssets.SUB_SEAWOLF.ItemId);
	}

	public void PurchaseTyphoon ()
	{
		// initiate purchase
		StoreInventory.BuyItem(SubzoneAssets.SUB_TYPHOON.ItemId);
	}

	public void PurchaseBorei ()
	{
		// initiate purchase
		StoreInventory.BuyItem(SubzoneAssets.SUB_BOREI.ItemId);
	}

	public void PurchaseAllSubsWithAmmo ()
	{
		// initiate purchase
		StoreInventory.BuyItem(SubzoneAssets.SUBS_ALL_WITH_AMMO.ItemId);
	}

	public void PurchaseTorpedoesStandardPack()
	{
		StoreInventory.BuyItem(SubzoneAssets.TORPEDO_STANDARD_PACK.ItemId);
	}

	public void PurchaseTorpedoesHomingPack()
	{
		StoreInventory.BuyItem(SubzoneAssets.TORPEDO_HOMING_PACK.ItemId);
	}

	/// <summary>
	/// Works for any item id defined in SubzoneAssets, for example "torpedo_homing_1000".
	/// </summary>
	public void PurchaseItemId(string itemId) 
	{
		StoreInventory.BuyItem(itemId);
	}

	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {

	}
	
	public void onSoomlaStoreInitialized() {
		
	}

	public void RefreshMarketPurchases()
	{
		// A successful refresh ends in OnRefreshFinished, which runs OnStoreChanges again to
		// unlock owned submarines.
		SoomlaStore.RefreshInventory();
	}

	private void OnRefreshFailed(string error) {
		
		Debug.Log("Soomla: Refresh failed: " + error);
	}
	private void OnRefreshFinished(System.Collections.Generic.List<MarketItem> items) {
		
		Debug.Log("Soomla: Refresh finished. Success.");
		OnStoreChanges();
	}

	public string getPriceByProductId(string productId)
	{
		// Looks up by market product id, not by item id. The cast to PurchaseWithMarket matches
		// every good in SubzoneAssets.
		PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId (productId);
		return (pvi.PurchaseType as PurchaseWithMarket).MarketItem.MarketPriceAndCurrency;
	}

	public string getPriceByItemId(string itemId)
	{
		// Same as getPriceByProductId, but keyed by the Soomla item id, for example "subborei".
		PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId (itemId);
		return (pvi.PurchaseType as PurchaseWithMarket).MarketItem.MarketPriceAndCurrency;
	}

	public bool isItemBought(string itemId)
	{
		VirtualItem vi = StoreInfo.GetItemByItemId (itemId);
		// Any positive balance counts as owned.
		if (vi.GetBalance () > 0)
						return true;
				else
						return false;
	}

	public int getBalanceItem(string itemId)
	{
		VirtualItem vi = StoreInfo.GetItemByItemId (itemId);
		return vi.GetBalance ();
	}

	private void OnItemPurchased(PurchasableVirtualItem item, string myString) {

				// Also cleared in OnMarketPurchase, so the flag drops whichever of the two events
				// arrives.
				GameManager.instance.IABpurchasing = false;

				if (callingProgram == "mainmenu")
				{
					if (mainmenu == null) mainmenu = (mainMenu)FindObjectOfType (typeof(mainMenu));
					// The three single submarines share one success callback; the all-subs bundle
					// has its own.
					switch (item.ItemId) 
					{
					case "subtyphoon":
							mainmenu.successPurchaseSub("ok"); 
							break;
					case "subseawolf":
							mainmenu.successPurchaseSub("ok"); 
							break;
					case "subborei":
							mainmenu.successPurchaseSub("ok"); 
							break;
					case "allsubswithammo":
							mainmenu.successPurchaseSpecial("ok"); 
							break;
					}
				}
				else if (callingProgram == "gamemanager")
				{
					// Only the bundle and the two torpedo packs are reported to GameManager. A
					// submarine bought from there gets no callback but is still unlocked by
					// OnStoreChanges.
					switch (item.ItemId) 
					{
					case "allsubswithammo":
						GameManager.instance.successPurchaseSpecial("ok"); 
						break;
					case "torpedo_standard_2000":
						GameManager.instance.successPurchase2000("ok"); 
						break;
					case "torpedo_homing_1000":
						GameManager.instance.successPurchase1000("ok"); 
						break;
					}
				}

				// Runs for every purchase, including no-ads and torpedo packs, so the unlock
				// string follows store balances.
				OnStoreChanges();
	}

	/// <summary>
	/// Appends one digit per owned submarine to aa.instance.ppsubsUnlocked: Typhoon "4", Seawolf
	/// "5", Borei "6". The Contains checks stop a digit from being added twice. Example: with "123"
	/// stored and only Seawolf owned, the result is "1235". Owning the bundle replaces the whole
	/// string with "123456", whatever was there before.
	/// </summary>
	private void OnStoreChanges()
	{
		if (!aa.instance.ppsubsUnlocked.Contains("4"))
		{
			if (getBalanceItem(SubzoneAssets.SUB_TYPHOON.ItemId) > 0)
			{
				aa.instance.ppsubsUnlocked += "4";
			}
		}
		
		if (!aa.instance.ppsubsUnlocked.Contains("5"))
		{
			if (getBalanceItem(SubzoneAssets.SUB_SEAWOLF.ItemId) > 0)
			{
				aa.instance.ppsubsUnlocked += "5";
			}
		}

		if (!aa.instance.ppsubsUnlocked.Contains("6"))
		{
			if (getBalanceItem(SubzoneAssets.SUB_BOREI.ItemId) > 0)
			{
				aa.instance.ppsubsUnlocked += "6";
			}
		}

		if (getBalanceItem(SubzoneAssets.SUBS_ALL_WITH_AMMO.ItemId) > 0)
		{
			aa.instance.ppsubsUnlocked = "123456";
		}

		// Saves on every call, even when nothing changed.
		aa.instance.savePlayerPrefs();
	}

	/// <summary>
	/// Completion clears both flags that OnMarketPurchaseStarted set.
	/// </summary>
	private void OnMarketPurchase(PurchasableVirtualItem arg1, string arg2, System.Collections.Generic.Dictionary<string, string> arg3) {

		GameManager.instance.IABpurchasing = false;
		TempNoResumeAds = false;
	}
	
	
	
	private void OnMarketPurchaseStarted(PurchasableVirtualItem obj) {

		GameManager.instance.IABpurchasing = true;
		TempNoResumeAds = true;
	}
	
	/// <summary>
	/// A cancelled purchase resets the same flags, so an unfinished purchase does not leave them
	/// set.
	/// </summary>
	private void OnMarketPurchaseCancelled(PurchasableVirtualItem item) {
		
		GameManager.instance.IABpurchasing = false;
		TempNoResumeAds = false;

	}

	public void RefreshPurchases()
	{
		Debug.Log("Restoring transactions");
		SoomlaStore.RestoreTransactions();
	}
	

}

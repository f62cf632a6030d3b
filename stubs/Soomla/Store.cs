// Stand-in for the Soomla store (billing stand-in, answers unpaid): SoomlaStore, StoreInfo, StoreInventory and
// StoreEvents over the catalogue that the game hands to Initialize. Balances are kept locally in PlayerPrefs and
// persist. The market takes no payment: a purchase sends OnMarketPurchaseStarted then OnMarketPurchaseCancelled;
// a refresh lists the catalogue's market items with nothing owned; a restore restores nothing. SoomlaStore.Market
// is the one seam for a market that pays (set by tests only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla {

	// The local storage of balances, one PlayerPrefs int per item id.
	public static class LocalStorage {
		const string Prefix = "soomla.balance.";

		public static int GetBalance(string itemId) { return PlayerPrefs.GetInt(Prefix + itemId, 0); }

		public static void SetBalance(string itemId, int balance) { PlayerPrefs.SetInt(Prefix + itemId, balance); }
	}
}

namespace Soomla.Store {

	// The market that bills a purchase. Purchase answers true when the item is paid for.
	public interface IMarket {
		bool Purchase(PurchasableVirtualItem item);
	}

	// The market here: there is no billing, so every purchase ends unpaid.
	class UnpaidMarket : IMarket {
		public bool Purchase(PurchasableVirtualItem item) {
			Debug.Log("Store: no billing here; purchase of " + ProductId(item) + " cancelled");
			return false;
		}

		internal static string ProductId(PurchasableVirtualItem item) {
			PurchaseWithMarket pwm = item.PurchaseType as PurchaseWithMarket;
			return pwm != null ? pwm.MarketItem.ProductId : item.ItemId;
		}
	}

	public static class StoreEvents {
		public static Action OnSoomlaStoreInitialized;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<string> OnMarketItemsRefreshFailed;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;

		static StoreEvents() { Engine.Resetting += Clear; }

		static void Clear() {
			OnSoomlaStoreInitialized = null; OnCurrencyBalanceChanged = null; OnItemPurchased = null;
			OnMarketPurchaseStarted = null; OnMarketPurchaseCancelled = null; OnMarketPurchase = null;
			OnMarketItemsRefreshFailed = null; OnMarketItemsRefreshFinished = null;
		}
	}

	public static class SoomlaStore {
		static readonly IMarket unpaid = new UnpaidMarket();
		static IMarket market;

		static SoomlaStore() { Engine.Resetting += () => market = null; }

		// The seam for a market that pays; null (the default, and after Engine.Reset) is the unpaid market.
		public static IMarket Market { get { return market ?? unpaid; } set { market = value; } }

		public static void Initialize(IStoreAssets storeAssets) {
			StoreInfo.SetStoreAssets(storeAssets);
			if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
		}

		public static void RefreshInventory() {
			List<MarketItem> items = new List<MarketItem>();
			foreach (PurchasableVirtualItem pvi in StoreInfo.Purchasables) {
				PurchaseWithMarket pwm = pvi.PurchaseType as PurchaseWithMarket;
				if (pwm != null) items.Add(pwm.MarketItem);
			}
			if (StoreEvents.OnMarketItemsRefreshFinished != null) StoreEvents.OnMarketItemsRefreshFinished(items);
		}

		public static void RestoreTransactions() {
			Debug.Log("Store: no billing here; no transactions to restore");
		}
	}

	public static class StoreInfo {
		static readonly Dictionary<string, VirtualItem> byItemId = new Dictionary<string, VirtualItem>();
		static readonly Dictionary<string, PurchasableVirtualItem> byProductId = new Dictionary<string, PurchasableVirtualItem>();
		internal static readonly List<PurchasableVirtualItem> Purchasables = new List<PurchasableVirtualItem>();

		static StoreInfo() { Engine.Resetting += Clear; }

		static void Clear() { byItemId.Clear(); byProductId.Clear(); Purchasables.Clear(); }

		internal static void SetStoreAssets(IStoreAssets assets) {
			Clear();
			foreach (VirtualCurrency c in assets.GetCurrencies()) byItemId[c.ItemId] = c;
			List<PurchasableVirtualItem> items = new List<PurchasableVirtualItem>(assets.GetGoods());
			items.AddRange(assets.GetCurrencyPacks());
			foreach (PurchasableVirtualItem pvi in items) {
				byItemId[pvi.ItemId] = pvi;
				Purchasables.Add(pvi);
				PurchaseWithMarket pwm = pvi.PurchaseType as PurchaseWithMarket;
				if (pwm != null) byProductId[pwm.MarketItem.ProductId] = pvi;
			}
		}

		public static VirtualItem GetItemByItemId(string itemId) {
			VirtualItem item;
			if (itemId == null || !byItemId.TryGetValue(itemId, out item))
				throw new KeyNotFoundException("Store: no virtual item with item id " + itemId);
			return item;
		}

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId) {
			PurchasableVirtualItem item;
			if (productId == null || !byProductId.TryGetValue(productId, out item))
				throw new KeyNotFoundException("Store: no virtual item with product id " + productId);
			return item;
		}
	}

	public static class StoreInventory {
		// Asks the market; paid: OnMarketPurchase, the balance grows, OnItemPurchased. Unpaid: OnMarketPurchaseCancelled.
		public static void BuyItem(string itemId, string payload = "") {
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if (item == null) throw new InvalidOperationException("Store: " + itemId + " cannot be bought");
			Debug.Log("Store: purchase of " + UnpaidMarket.ProductId(item) + " started");
			if (StoreEvents.OnMarketPurchaseStarted != null) StoreEvents.OnMarketPurchaseStarted(item);
			if (!SoomlaStore.Market.Purchase(item)) {
				if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(item);
				return;
			}
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra["productId"] = UnpaidMarket.ProductId(item);
			if (StoreEvents.OnMarketPurchase != null) StoreEvents.OnMarketPurchase(item, payload, extra);
			item.Give();
			if (StoreEvents.OnItemPurchased != null) StoreEvents.OnItemPurchased(item, payload);
		}
	}
}

// Stands in for the Soomla store (billing service) plug-in: no billing here, nothing is ever bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
	public interface IStoreAssets {
		NonConsumableItem[] GetNonConsumableItems();
	}

	public class VirtualCurrency {}
	public class VirtualGood {}
	public class VirtualCurrencyPack {}
	public class VirtualCategory {}

	public class PurchasableVirtualItem {
		public string ItemId;
	}

	public class NonConsumableItem : PurchasableVirtualItem {
		public NonConsumableItem(string name, string description, string itemId, PurchaseWithMarket purchaseType) { ItemId = itemId; }
	}

	public class PurchaseWithMarket {
		public PurchaseWithMarket(MarketItem marketItem) {}
	}

	public class MarketItem {
		public enum Consumable { NONCONSUMABLE }
		public MarketItem(string productId, Consumable consumable, double price) {}
	}

	public static class StoreEvents {
		public static Action OnSoomlaStoreInitialized = delegate {};
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate {};
		public static Action<PurchasableVirtualItem, string, string, string> OnMarketPurchase = delegate {};
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate {};
	}

	public static class SoomlaStore {
		internal static IStoreAssets assets;

		public static void Initialize(IStoreAssets storeAssets) {
			assets = storeAssets;
			// Owned items are forgotten on each Initialize, whereas Soomla keeps them in local
			// storage between runs.
			StoreInventory.owned.Clear();
			StoreEvents.OnSoomlaStoreInitialized();
		}

		public static void BuyMarketItem(string productId, string payload) { Debug.Log("No billing here: " + productId + " not bought"); }
		public static void RestoreTransactions() { Debug.Log("No billing here: nothing restored"); }
	}

	public static class StoreInfo {
		public static List<NonConsumableItem> GetNonConsumableItems() { return new List<NonConsumableItem>(SoomlaStore.assets.GetNonConsumableItems()); }
	}

	public static class StoreInventory {
		internal static HashSet<string> owned = new HashSet<string>();

		public static bool NonConsumableItemExists(string itemId) { return owned.Contains(itemId); }

		public static void GiveItem(string itemId, int amount) {
			owned.Add(itemId);
			foreach (NonConsumableItem item in StoreInfo.GetNonConsumableItems())
				if (item.ItemId == itemId) StoreEvents.OnItemPurchased(item, "");
		}
	}
}

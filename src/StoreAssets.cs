/*
 * Describes the catalogue passed to SoomlaStore.Initialize. It holds a single non-consumable
 * unlimited mode item sold through the platform market, and no currencies, goods, packs or
 * categories.
 */
using UnityEngine;
using Soomla.Store;

public class StoreAssets : IStoreAssets {
	
	/// <summary>
	/// Serves as both the item ID and the market product ID. TimeLimitter checks ownership with it
	/// through StoreHandler.ItemOwned.
	/// </summary>
	public const string UNLIMITED_MODE_PRODUCT_ID = "unlimited_mode";
	
	//Non-consumable items
	public static NonConsumableItem UNLIMITED_MODE = new NonConsumableItem(
		"Unlimited Mode",
		"Play for as long as you can survive, no timer.",
		UNLIMITED_MODE_PRODUCT_ID,
		new PurchaseWithMarket(new MarketItem(UNLIMITED_MODE_PRODUCT_ID, MarketItem.Consumable.NONCONSUMABLE, 0.99))
	);
	
	/** IStoreAssets **/
	public int GetVersion() {
		return 0;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[0];
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[0];
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[0];
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[0];
	}
	
	public NonConsumableItem[] GetNonConsumableItems() {
		return new NonConsumableItem[] {UNLIMITED_MODE};
	}

}

using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

/*
 * This must be the first thing that happens in the very first scene when the game starts!
 * Initialises the Soomla store and allows purchases to be made, checks for and restorers previous purchases
 */
public class StoreHandler : MonoBehaviour {
	
	private static StoreHandler _instance; //Make this object a singleton, there should only be one!
	
	private Dictionary<string, bool> ownedItems; //A record of which items we have currently
	
	void Start () {
		
		//If another StoreHandler already exists, destroy yourself to prevent duplicates
		if(_instance != null) {
			// A duplicate leaves before subscribing, so the store events are never handled twice.
			Destroy(gameObject);
			return;
		}
		
		_instance = this; //Make yourself the single StoreHandler instance
		DontDestroyOnLoad(gameObject); //Make sure you are not destroyed when the scene changes
		
		// Created before Initialize, since initialisation events call UpdateOwnedItems, which
		// writes into this dictionary.
		ownedItems = new Dictionary<string, bool>();
		
		//Register events that we care about
		StoreEvents.OnSoomlaStoreInitialized += OnStoreInitialised; //When the store is set up
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshed; //When the store gets refreshed, this happens after it is initialised, but not when buying/restoring items
		StoreEvents.OnMarketPurchase += OnMarketPurchase; //When we buy something on the market
		StoreEvents.OnItemPurchased += OnItemPurchase; // When we buy something from the store
		
		//Initialise the Soomla store
		print("Initialise soomla");
		SoomlaStore.Initialize(new StoreAssets());
	}
	
	public void OnStoreInitialised() {
		print ("On store initialised");
		//When the store gets initialised, check for previous Non-consumable items
		UpdateOwnedItems();
	}
	
	public void OnMarketItemsRefreshed(List<MarketItem> items) {
		//When the store gets refreshed, again check for previous Non-consumable items
		print ("On market items refreshed");
		UpdateOwnedItems();
	}
	
	public void OnMarketPurchase(PurchasableVirtualItem item, string a, string b, string c) {
		print ("On market purchase");
		UpdateOwnedItems();
	}
	
	public void OnItemPurchase(PurchasableVirtualItem item, string a) {
		print ("On item purchase");
		UpdateOwnedItems();
	}
	
	private void UpdateOwnedItems () {
		//Get all the non-consumable items in the store
		List<NonConsumableItem> items = StoreInfo.GetNonConsumableItems();
		
		//For each item, if there is a value for it in the store inventory, we own it, stash info in ownedItems
		foreach(NonConsumableItem item in items) {
			print ("Checking balance of item "+item.ItemId);
			// Updates run on every store event, so the ContainsKey check stops Add from throwing
			// on an item already recorded. Entries are only ever added, never removed.
			if(StoreInventory.NonConsumableItemExists(item.ItemId) && !ownedItems.ContainsKey(item.ItemId)) {
				ownedItems.Add(item.ItemId, true);
			}
		}
	}
	
	//Static methods for doing various store things //
	public static void PurchaseItem(string ID) {
		// The item ID is passed as both arguments.
		SoomlaStore.BuyMarketItem(ID, ID); //Buy an item with the item ID ID
	}
	
	public static void RestorePurchases() {
		SoomlaStore.RestoreTransactions(); // Check for items that were purchased before but not on this device
	}
	
	/// <summary>
	/// Must only be called after a StoreHandler has run Start; until then _instance is null.
	/// </summary>
	public static bool ItemOwned(string ID) {
		//We own a thing if it is in our list of ownedItems. Doesn't indicate anything about if the item has been restored
		return _instance.ownedItems.ContainsKey(ID);
	}
	
}

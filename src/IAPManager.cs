/*
 * Runs Google Play in-app billing through the Prime31 plugin for coin packs and scratch cards.
 * Start initialises billing; when billing is supported, the inventory is queried and store prices
 * replace the built-in price text, and then the menu or game manager is asked to refresh its price
 * labels. A purchase stores its success and failure callbacks, buys the product and, on success,
 * consumes it. Only after the consume succeeds is the success callback given the product's index.
 * Every outcome clears both callbacks, so only one purchase can be pending at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class IAPManager : MonoBehaviour {
	/// <summary>
	/// The amounts, ids and prices are parallel arrays: index i names the same product in all
	/// three, and that index is what PurchaseItem takes and what the success callback receives.
	/// </summary>
	public static long[] productsAmount = new long[] { 1000000, 5000000, 20000000, 50000000, 75000000, 200000000, 3 };
	static string[] productsIDs = new string[7] { "hol.coins0", "hol.coins1", "hol.coins2", "hol.coins3", "hol.coins4", "hol.coins5", "hol.scratchcards0" };
	string[] productsPrices = new string[]{ "0.99 USD", "1.99 USD", "2.99 USD", "3.99 USD", "4.99 USD", "9.99 USD",
											"2.99 USD"};
	
	private List<GoogleSkuInfo> products;
	private bool readyToPurchase = false;
	
	System.Action<int> purchaseSuccess;
	System.Action<bool> purchaseFailure;
	
	void OnEnable() {
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void Start() {
		var publicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

		GoogleIAB.init(publicKey);
	}

	/// <summary>
	/// Gives the built-in text until a successful inventory query overwrites it; an index outside 0
	/// to 6 throws.
	/// </summary>
	public string ProductPrice(int index) {
		return productsPrices[index];
	}
	
	// Fired if Google Play is available and the app was successfully setup for billing
	void billingSupportedEvent() {
		readyToPurchase = true;
		GetInventoryFromStore();
	}
	
	
	// Fired when some sort of error is encountered
	void billingNotSupportedEvent( string error ) {
	}
	
	
	public void GetInventoryFromStore () {
		if( !readyToPurchase)
			return;
		
		// Query the inventory for all our item details
		GoogleIAB.queryInventory( productsIDs );
	}
	
	
	// Fired when the inventory query succeeds
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
		// copy our skus to the class level List<>
		products = skus;

		// Each returned SKU is matched to its slot by product id; setting j to the array length
		// ends the inner loop after the first match, and SKUs with unknown ids are ignored.
		for (int i = 0; i < products.Count; i++) {
			for (int j = 0; j < productsIDs.Length; j++) {
				if(productsIDs[j] == products[i].productId) {
					productsPrices[j] = products[i].price;
					j = productsIDs.Length;
				}
			}
		}

		SearchManagerAndSetPrices();
	}
	
	
	// Fired when an error occurs getting the inventory
	void queryInventoryFailedEvent( string error ) {
	}

	/// <summary>
	/// The game manager is searched only when no object is tagged as the menu manager, so at most
	/// one of them is refreshed.
	/// </summary>
	void SearchManagerAndSetPrices() {
		GameObject getManager = GameObject.FindGameObjectWithTag(Tags.menuManager);
		if (getManager != null) {
			MenuManager getMenu = getManager.GetComponent<MenuManager>();
			if(getMenu != null) {
				getMenu.SetCoinsPrices();
			}
		}
		else {
			getManager = GameObject.FindGameObjectWithTag(Tags.gameManager);
			if(getManager != null) {
				GameManager getGame = getManager.GetComponent<GameManager>();
				if(getGame != null) {
					getGame.SetCoinsPrices();
				}
			}
		}
	}
	
	void productListRequestFailedEvent( string error ) {
	}
	
	
	/// <summary>
	/// A second call before the first finishes overwrites the stored callbacks, so only the latest
	/// caller hears the result.
	/// </summary>
	public void PurchaseItem(int item, System.Action<int> successAction, System.Action<bool> failAction) {
		purchaseSuccess = successAction;
		purchaseFailure = failAction;
		
		// Fire off the purchase. This will result in a call to either purchaseSucceededEvent or purchaseFailedEvent
		GoogleIAB.purchaseProduct( productsIDs[item] );
	}
	
	// Fired when a purchase succeeds
	void purchaseSucceededEvent( GooglePurchase purchase ) {
		// The purchase is consumed before any reward, so the item can be bought again and the
		// reward waits for the consume result.
		GoogleIAB.consumeProduct( purchase.productId );
	}
	
	void purchaseFailedEvent( string error, int response ) {
		if(purchaseFailure != null)
			purchaseFailure(false);
		
		CleanCallbacks();
	}
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase ) {
		// If the id is unknown or no success callback is set, notFound stays true and the failure
		// path runs, which calls the failure callback and clears both callbacks.
		bool notFound = true;
		for (int i = 0; i < productsIDs.Length; i++) {
			if(purchase.productId == productsIDs[i] && purchaseSuccess != null) {
				purchaseSuccess(i);
				notFound = false;
				i = productsIDs.Length;
			}
		}
		
		if(notFound) {
			consumePurchaseFailedEvent("error");
		}
		else {
			CleanCallbacks();
		}
	}
	
	
	void consumePurchaseFailedEvent( string error ) {
		if(purchaseFailure != null)
			purchaseFailure(false);
		
		CleanCallbacks();
	}
	
	void CleanCallbacks() {
		purchaseSuccess = null;
		purchaseFailure = null;
	}
}

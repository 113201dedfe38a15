// Stand-in for Prime31's Google billing plug-in (Google Play in-app billing), a billing service that
// is not rebuilt here. It answers unpaid: init says billing is not supported and a purchase fails.
// Only a test's own call may set it to paid, or give it an inventory with prices. Answers come one
// second of game time later, as from a store.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public class GoogleSkuInfo {
		public string productId;
		public string price;
	}

	public class GooglePurchase {
		public string productId;
	}

	public static class GoogleIABManager {
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported(bool yes) {
			if (yes) billingSupportedEvent?.Invoke(); else billingNotSupportedEvent?.Invoke("Billing is not supported");
		}

		internal static void Inventory(List<GoogleSkuInfo> skus) {
			if (skus != null) queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus);
			else queryInventoryFailedEvent?.Invoke("No inventory");
		}

		internal static void Purchased(string sku, bool paid) {
			if (paid) purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			else purchaseFailedEvent?.Invoke("The purchase was not paid", 6);
		}

		internal static void Consumed(string sku) { consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }); }
	}

	public static class GoogleIAB {
		/// <summary>Only a test's own call sets these.</summary>
		public static bool paid;
		public static List<GoogleSkuInfo> inventory;

		public static void init(string publicKey) { GoogleIABManager.BillingSupported(inventory != null); }

		public static void queryInventory(string[] skus) {
			GoogleIABManager.Inventory(inventory == null ? null : inventory.Where(s => skus.Contains(s.productId)).ToList());
		}

		public static void purchaseProduct(string sku) {
			bool wasPaid = paid;
			Engine.After(1f, () => GoogleIABManager.Purchased(sku, wasPaid));
		}

		public static void consumeProduct(string sku) { Engine.After(1f, () => GoogleIABManager.Consumed(sku)); }
	}
}

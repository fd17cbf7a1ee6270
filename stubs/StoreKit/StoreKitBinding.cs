// Stands in for Prime31 StoreKit's StoreKitBinding: requests to the App Store. This build reaches no store: it knows no products, every purchase fails, a restore finds nothing.
using System.Collections.Generic;

public class StoreKitBinding {
	/// <summary>
	/// productIdentifiers is ignored and the list is always empty. Prime31 asks the App Store for
	/// those products.
	/// </summary>
	public static void requestProductData(string[] productIdentifiers) {
		StoreKitManager.Post(delegate { StoreKitManager.ProductListReceived(new List<StoreKitProduct>()); });
	}

	public static void purchaseProduct(string productIdentifier, int quantity) {
		StoreKitManager.Post(delegate { StoreKitManager.PurchaseFailed("Cannot connect to the store: " + productIdentifier + " was not bought"); });
	}

	public static void restoreCompletedTransactions() {
		StoreKitManager.Post(delegate { StoreKitManager.RestoreTransactionsFinished(); });
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class IapManager : MonoBehaviour {
	public static IapManager Instance;
	public static Dictionary<string, StoreKitProduct> iapProducts;

	public void BuyTheThing(MetroIapCard iapCard, bool fromMessageBox) {
	}

	public void BuyTheThing(MetroListDataItem dataItem, MetroDetailPanel panel) {
	}

	public void StoreKitManager_purchaseSuccessfulEvent(StoreKitTransaction transaction) {
	}

	public void RestorePurchases() {
	}

	public void CloseOverlay() {
	}
}

/*
 * Buys and restores in-app products through one of two store plugins, picked by platform, and
 * answers their events. A purchase starts from a card or a list item, which is held as pending
 * until a success or failure event arrives. On success the id is marked owned, the matching card
 * or item is updated, and everything is saved. Both plugins' events are subscribed while the
 * component is enabled, and Instance holds the copy that woke up last.
 */
using UnityEngine;
using System.Collections.Generic;

// In-app purchases through the store: Samsung's on Android, the App Store (StoreKit) elsewhere. The product ids are the
// game's IAP ids; a bought one is kept as PizzaPrefs <iapId> = 1. The store stand-ins answer unpaid.
public class IapManager : MonoBehaviour {
	public static IapManager Instance;
	public static Dictionary<string, StoreKitProduct> iapProducts;	// by IAP id without '_', lower case

	/// <summary>
	/// Product data for these ids is asked for in Awake; keys into iapProducts go through
	/// productKey.
	/// </summary>
	public string[] productIds = { "Silver_Pack_Small", "Silver_Pack_Large", "Breacher_Patch", "Frozen_Synapse_Squad" };

	/// <summary>
	/// Only one card purchase and one list-item purchase are tracked at a time; a second
	/// BuyTheThing of the same kind replaces the first, and purchaseFailed clears both.
	/// </summary>
	private MetroIapCard pendingCard;
	private bool pendingFromMessageBox;
	private MetroListDataItem pendingItem;
	private MetroDetailPanel pendingPanel;
	/// <summary>
	/// Set only on Android by RestorePurchases, so samsungItemDataReady ends a restore rather than
	/// reacting to the item data asked for in Awake.
	/// </summary>
	private bool restoring;

	void Awake() {
		Instance = this;
		iapProducts = new Dictionary<string, StoreKitProduct>();
		if (samsung()) {
			SamsungIAP.Instance().RequestItemData(productIds);
		} else {
			StoreKitBinding.requestProductData(productIds);
		}
	}

	void OnEnable() {
		StoreKitManager.productListReceivedEvent += productListReceived;
		StoreKitManager.purchaseSuccessfulEvent += StoreKitManager_purchaseSuccessfulEvent;
		StoreKitManager.purchaseFailedEvent += purchaseFailed;
		StoreKitManager.restoreTransactionsFinishedEvent += restoreFinished;
		SamsungIAPAgent.OnPurchaseCompleted += samsungPurchaseCompleted;
		SamsungIAPAgent.OnPurchaseFailed += samsungPurchaseFailed;
		SamsungIAPAgent.OnOwnedItemReported += bought;
		SamsungIAPAgent.OnItemDataReady += samsungItemDataReady;
	}

	/// <summary>
	/// The events are static, so without these removals a disabled or destroyed component would
	/// still receive them.
	/// </summary>
	void OnDisable() {
		StoreKitManager.productListReceivedEvent -= productListReceived;
		StoreKitManager.purchaseSuccessfulEvent -= StoreKitManager_purchaseSuccessfulEvent;
		StoreKitManager.purchaseFailedEvent -= purchaseFailed;
		StoreKitManager.restoreTransactionsFinishedEvent -= restoreFinished;
		SamsungIAPAgent.OnPurchaseCompleted -= samsungPurchaseCompleted;
		SamsungIAPAgent.OnPurchaseFailed -= samsungPurchaseFailed;
		SamsungIAPAgent.OnOwnedItemReported -= bought;
		SamsungIAPAgent.OnItemDataReady -= samsungItemDataReady;
	}

	private static bool samsung() {
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// Lets ids match whether or not they have underscores and whatever their case:
	/// "Silver_Pack_Small" and "silverpacksmall" both give "silverpacksmall".
	/// </summary>
	private static string productKey(string iapId) {
		return iapId.Replace("_", string.Empty).ToLower();
	}

	public void BuyTheThing(MetroIapCard iapCard, bool fromMessageBox) {
		pendingCard = iapCard;
		pendingFromMessageBox = fromMessageBox;
		purchase(iapCard.iapId);
	}

	public void BuyTheThing(MetroListDataItem dataItem, MetroDetailPanel panel) {
		pendingItem = dataItem;
		pendingPanel = panel;
		purchase(dataItem.iapId);
	}

	private void purchase(string iapId) {
		if (samsung()) {
			SamsungIAP.Instance().PurchaseItem(iapId);
		} else {
			StoreKitBinding.purchaseProduct(iapId, 1);
		}
	}

	// a purchase went through (or was restored); with no transaction, the one asked for last
	public void StoreKitManager_purchaseSuccessfulEvent(StoreKitTransaction transaction) {
		// Without a transaction, the pending card wins over the pending item; with neither,
		// nothing is recorded.
		string iapId = transaction != null ? transaction.productIdentifier : (pendingCard != null ? pendingCard.iapId : (pendingItem != null ? pendingItem.iapId : null));
		if (iapId != null) {
			bought(iapId);
		}
	}

	/// <summary>
	/// Also reached for each owned item the Android store reports, so every such report, including
	/// during a restore, sets the pref and adds one to totalRealPurchases.
	/// </summary>
	private void bought(string iapId) {
		PizzaPrefs.SetInt(iapId, 1);
		PlayerValues.totalRealPurchases++;
		if (pendingCard != null && productKey(pendingCard.iapId) == productKey(iapId)) {
			pendingCard.BoughtTheThing();
			if (pendingFromMessageBox && MetroMessageBox.instance != null) {
				MetroMessageBox.PurchaseSuccessful();
			}
			pendingCard = null;
		}
		if (pendingItem != null && productKey(pendingItem.iapId) == productKey(iapId)) {
			pendingItem.BoughtTheThing();
			if (pendingPanel != null) {
				pendingPanel.RefreshPurchaseData();
			}
			pendingItem = null;
			pendingPanel = null;
		}
		// With MetroData present it saves everything; otherwise the player values and prefs are
		// written directly so the purchase persists.
		if (MetroData.Instance != null) {
			MetroData.Instance.SaveAll();
		} else {
			PlayerValues.savePlayerInfo();
			PizzaPrefs.SaveToDisk();
		}
	}

	/// <summary>
	/// Only a card bought from the message box shows the error; every pending purchase is dropped
	/// either way.
	/// </summary>
	private void purchaseFailed(string error) {
		if (pendingCard != null && pendingFromMessageBox && MetroMessageBox.instance != null) {
			MetroMessageBox.PurchaseFailed(error);
		}
		pendingCard = null;
		pendingItem = null;
		pendingPanel = null;
	}

	private void samsungPurchaseCompleted(SamsungIAPReceipt receipt) {
		bought(receipt.sku);
	}

	private void samsungPurchaseFailed(string sku, string error) {
		purchaseFailed(error);
	}

	// Samsung's store reports the owned items, then that its item data is ready
	private void samsungItemDataReady() {
		if (restoring) {
			restoring = false;
			restoreFinished();
		}
	}

	private void productListReceived(List<StoreKitProduct> products) {
		foreach (StoreKitProduct p in products) {
			iapProducts[productKey(p.productIdentifier)] = p;
		}
	}

	public void RestorePurchases() {
		// the box waits for the store, and holds no earlier purchase's OK for PurchaseRestored to run
		if (MetroMessageBox.instance != null) {
			MetroMessageBox.Show(string.Empty, LocStrings.strings["pleaseWait"], MetroMsg.OKOnly);
		}
		if (samsung()) {
			restoring = true;
			SamsungIAP.Instance().RestorePurchases();
		} else {
			StoreKitBinding.restoreCompletedTransactions();
		}
	}

	private void restoreFinished() {
		if (MetroMessageBox.instance != null) {
			MetroMessageBox.PurchaseRestored();
		}
	}

	// the confirmation after a purchase is read: the message box goes away
	public void CloseOverlay() {
		if (MetroMessageBox.instance != null) {
			MetroMessageBox.instance.gameObject.SetActive(false);
		}
	}
}

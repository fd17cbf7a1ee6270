// Stands in for the Samsung IAP plug-in's SamsungIAPAgent: the store's answers as static events, raised on the frame after the request.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0067 // events a reachable store would raise; this one never does
public class SamsungIAPAgent : MonoBehaviour {
	public static event Action<bool, string> OnBillingSupported;
	public static event Action<bool, string> OnSubscriptionSupported;
	public static event Action OnItemDataReady;
	public static event Action<string> OnOwnedItemReported;
	public static event Action<SamsungIAPReceipt> OnPurchaseCompleted;
	public static event Action<string, string> OnPurchaseFailed;
	public static event Action<string> OnPurchaseCancelled;
	public static event Action<string> OnItemAlreadyOwned;
	public static event Action<string> OnPurchaseCancelledByStore;
	public static event Action<string> OnReceiptPosted;
	public static event Action<string> OnFailedToPostReceipt;
#pragma warning restore 0067

	static int orderCount;
	List<Action> pending = new List<Action>();

	internal void Post(Action answer) {
		pending.Add(answer);
	}

	void Update() {
		List<Action> now = new List<Action>(pending);
		pending.Clear();
		foreach (Action a in now) a();
	}

	internal static void BillingSupported(bool supported, string response) {
		if (OnBillingSupported != null) OnBillingSupported(supported, response);
		if (OnSubscriptionSupported != null) OnSubscriptionSupported(supported, response);
	}

	internal static void ItemDataReady() {
		if (OnItemDataReady != null) OnItemDataReady();
	}

	internal static void PurchaseFailed(string sku, string error) {
		if (OnPurchaseFailed != null) OnPurchaseFailed(sku, error);
	}

	// For tests only: the store reports that the purchase of this item went through (the game is never paid otherwise).
	public static SamsungIAPReceipt CompletePurchaseForTest(string sku) {
		orderCount++;
		SamsungIAPReceipt r = new SamsungIAPReceipt();
		r.sku = sku;
		r.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		r.orderId = "test-order-" + orderCount;
		r.purchaseToken = "test-token-" + orderCount;
		r.purchaseState = 0;
		r.packageName = "";
		r.originalJson = "{\"orderId\":\"" + r.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}";
		r.developerPayload = "";
		if (OnPurchaseCompleted != null) OnPurchaseCompleted(r);
		return r;
	}
}

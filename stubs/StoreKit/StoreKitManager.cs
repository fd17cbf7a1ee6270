// Stands in for Prime31 StoreKit's StoreKitManager: the store's answers as static events, delivered on the frame after the request. No store is reached: nothing is paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitManager : MonoBehaviour {
	public static event Action<List<StoreKitProduct>> productListReceivedEvent;
	public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action restoreTransactionsFinishedEvent;

	static StoreKitManager manager;
	static List<Action> pending = new List<Action>();
	static int transactionCount;

	// answers wait for the next frame, as the store's replies came back later
	internal static void Post(Action answer) {
		if (manager == null) {
			GameObject go = new GameObject("StoreKitManager");
			DontDestroyOnLoad(go);
			manager = go.AddComponent<StoreKitManager>();
			pending.Clear();
		}
		pending.Add(answer);
	}

	void Update() {
		if (manager != this) return;
		List<Action> now = new List<Action>(pending);
		pending.Clear();
		foreach (Action a in now) a();
	}

	internal static void ProductListReceived(List<StoreKitProduct> products) {
		if (productListReceivedEvent != null) productListReceivedEvent(products);
	}

	internal static void PurchaseFailed(string error) {
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}

	internal static void RestoreTransactionsFinished() {
		if (restoreTransactionsFinishedEvent != null) restoreTransactionsFinishedEvent();
	}

	// For tests only: the store reports that the purchase of this product went through (the game is never paid otherwise).
	public static StoreKitTransaction CompletePurchaseForTest(string productIdentifier) {
		transactionCount++;
		StoreKitTransaction t = new StoreKitTransaction();
		t.productIdentifier = productIdentifier;
		t.transactionIdentifier = "test-transaction-" + transactionCount;
		t.base64EncodedTransactionReceipt = "";
		t.quantity = 1;
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(t);
		return t;
	}
}

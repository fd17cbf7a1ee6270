using UnityEngine;

public class SamsungIAPListener : MonoBehaviour {
	private bool _debug = true;

	public SamsungIAPListener () {}
	
	static bool _instanceFound = false;
	
	void Awake () {
		// Make sure only one instance is running
		if (_instanceFound) {
			Destroy (gameObject);
			return;
		} else {
			_instanceFound = true;
			DontDestroyOnLoad(this);
		}
		
		// create an instance if it doesn't already exist
		SamsungIAP.Instance();
	}
	
	//This function is called when this script is enabled.	
	void OnEnable () {
		SamsungIAPAgent.OnBillingSupported += OnBillingSupported;
		SamsungIAPAgent.OnSubscriptionSupported += OnSubscriptionSupported;
		SamsungIAPAgent.OnItemDataReady += OnItemDataReady;
		SamsungIAPAgent.OnOwnedItemReported += OnOwnedItemReported;
		SamsungIAPAgent.OnPurchaseCompleted += OnPurchaseCompleted;
		SamsungIAPAgent.OnPurchaseFailed +=	OnPurchaseFailed;
		SamsungIAPAgent.OnPurchaseCancelled += OnPurchaseCancelled;
		SamsungIAPAgent.OnItemAlreadyOwned += OnItemAlreadyOwned;
		SamsungIAPAgent.OnPurchaseCancelledByStore += OnPurchaseCancelledByStore;
		SamsungIAPAgent.OnReceiptPosted += OnReceiptPosted;
		SamsungIAPAgent.OnFailedToPostReceipt += OnFailedToPostReceipt;
	}
	
	void OnDisable () {
		SamsungIAPAgent.OnBillingSupported -= OnBillingSupported;
		SamsungIAPAgent.OnSubscriptionSupported -= OnSubscriptionSupported;
		SamsungIAPAgent.OnItemDataReady -= OnItemDataReady;
		SamsungIAPAgent.OnOwnedItemReported -= OnOwnedItemReported;
		SamsungIAPAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
		SamsungIAPAgent.OnPurchaseFailed -=	OnPurchaseFailed;
		SamsungIAPAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
		SamsungIAPAgent.OnItemAlreadyOwned -= OnItemAlreadyOwned;
		SamsungIAPAgent.OnPurchaseCancelledByStore -= OnPurchaseCancelledByStore;
		SamsungIAPAgent.OnReceiptPosted -= OnReceiptPosted;
		SamsungIAPAgent.OnFailedToPostReceipt -= OnFailedToPostReceipt;
	}
	
	/* the next block of OnSomething()'s are all actually just event listeners.  When the user
	 * does something, or we communicate with the store servers, an event is fired which sends out a
	 * message to all listening objects.  That's how OnSomething()'s get called. */
	
	//This even is fired when billing support has been analyzed.
	void OnBillingSupported (bool supported, string response) {
		if (_debug) {
			Debug.Log (GetType () + " - OnBillingSupported: " +
				"supported -> " + supported.ToString () + ", " +
				"response -> " + response);
		}
	}
		
	//This even is fired when subscription support has been analyzed.
	void OnSubscriptionSupported (bool supported, string response) {
		if (_debug) {
			Debug.Log (GetType () + " - OnSubscriptionSupported: " + 
				"supported -> " + supported.ToString () + ", " +
				"response -> " + response);
		}
	}
		
	//This event is fired when item and owned item data is ready to be consumed.
	void OnItemDataReady () {
		if (_debug) {
			Debug.Log (GetType () + " - OnItemDataReady() Fired.");
		}
	}
	
	//This event is fired whenever a user's owned item data is queried/reported
	void OnOwnedItemReported (string sku) {
		if (_debug) {
			Debug.Log (GetType () + " - OnOwnedItemReported(" + sku + ") Fired.");
		}
	}
	
	//This event is fired whenever purchase is completed successfully
	void OnPurchaseCompleted (SamsungIAPReceipt receipt) {
		if (_debug) {
			Debug.Log (GetType () + " - OnPurchaseCompleted Fired. { \n" +
				"sku -> " + receipt.sku + ", \n" +
				"purchaseTime -> " + receipt.purchaseTime.ToString () + ", \n" +
				"orderId -> " + receipt.orderId + ", \n" +
				"purchaseToken -> " + receipt.purchaseToken + ", \n" +
				"purchaseState -> " + receipt.purchaseState + ", \n" +
				"packageName -> " + receipt.packageName + ", \n" +
				"originalJson -> " + receipt.originalJson + ", \n" + 
				"developerPayload -> " + receipt.developerPayload + " }");
		}
	}
	
	//This event is fired when there is a failure in the purchase
	void OnPurchaseFailed (string sku, string err) {
		if (_debug) {
			Debug.Log (GetType () + " - OnPurchaseFailed Fired. " + 
				"sku -> " + sku + ", " +
				"err -> " + err);
		}
	}
	
	//This event is fired when purchase is cancelled
	void OnPurchaseCancelled (string sku) {
		if (_debug) {
			Debug.Log (GetType () + " - OnPurchaseCancelled Fired. " +
				"sku -> " + sku);
		}	
	}
	
	//This event is fired when requested item is already owned by player
	void OnItemAlreadyOwned (string sku) {
		if (_debug) {
			Debug.Log (GetType () + " - OnItemAlreadyOwned(" + sku + ") Fired.");
		}
	}

	//This event is fired when a purchase is cancelled by the store.
	void OnPurchaseCancelledByStore (string sku) {
		if (_debug) {
			Debug.Log (GetType () + " - OnPurchaseCancelledByStore: sku -> " + sku);
		}
	}
		
	//This event is fired whenever a receipt validation has succeeded.
	void OnReceiptPosted (string response) {
		if (_debug) {
			Debug.Log (GetType () + " - OnReceiptPosted Fired. Server Response: " + response);
		}
	}

	//This event is fired whenever a receipt validation has failed.
	void OnFailedToPostReceipt (string err) {
		if (_debug) {
			Debug.Log (GetType () + " - OnFailedToPostReceipt Fired. Err: " + err);
		}
	}

}

// Stands in for the Samsung IAP plug-in's SamsungIAP: the billing entry point. This build reaches no store: billing is unsupported, item data holds nothing, every purchase fails, a restore finds nothing.
using UnityEngine;

public class SamsungIAP : MonoBehaviour {
	static SamsungIAP instance;
	SamsungIAPAgent agent;

	// the one billing object, made (kept across level loads) on first use; it reports billing support on the next frame
	public static SamsungIAP Instance() {
		if (instance == null) {
			GameObject go = new GameObject("SamsungIAP");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SamsungIAP>();
			instance.agent = go.AddComponent<SamsungIAPAgent>();
			instance.agent.Post(delegate { SamsungIAPAgent.BillingSupported(false, "Samsung Apps billing is not available"); });
		}
		return instance;
	}

	public void RequestItemData(string[] skus) {
		agent.Post(delegate { SamsungIAPAgent.ItemDataReady(); });
	}

	public void PurchaseItem(string sku) {
		agent.Post(delegate { SamsungIAPAgent.PurchaseFailed(sku, "Billing is not supported"); });
	}

	public void RestorePurchases() {
		agent.Post(delegate { SamsungIAPAgent.ItemDataReady(); });
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class MetroIapCard : MonoBehaviour {
	public string iapId;

	public void BoughtTheThing() {
	}

	public string getPriceForDetailPanel() {
		return null;
	}

	public bool isStoreAvailable() {
		return false;
	}
}

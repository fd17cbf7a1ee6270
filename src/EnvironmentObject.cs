// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class EnvironmentObject : MonoBehaviour {

	public string myImpactEffect() {
		return null;
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class MetroHeaderBar : MonoBehaviour {
	public static MetroHeaderBar Instance;

	public int Silver;

	public void UpdateBar() {
	}

	public void SetNavButtonsEnabled(bool enable) {
	}

	public void SetReplacer(string key, string replacement) {
	}
}

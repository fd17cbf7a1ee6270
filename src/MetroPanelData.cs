/*
 * Stores a MetroUI panel's breadcrumbs string, empty by default.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Panel")]
public class MetroPanelData : MonoBehaviour {
	public string breadcrumbs = string.Empty;
}

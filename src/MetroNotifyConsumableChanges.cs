/*
 * Disables itself on start, so its empty Update never runs.
 */
using UnityEngine;

public class MetroNotifyConsumableChanges : MonoBehaviour {
	void Start() {
		this.enabled = false;
	}

	void Update() {
	}
}

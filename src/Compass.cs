// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class Compass : MonoBehaviour {

	public void ToggleMeshes(bool show) {
	}

	public void Tick(float rotation, float previousRotation) {
	}
}

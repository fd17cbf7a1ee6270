using UnityEngine;

// The dial of a path node with rotation: its needle shows where the soldier will face there, its mark where he faced before.
public class Compass : MonoBehaviour {
	public Transform needle;
	public Transform previousMark;

	public void ToggleMeshes(bool show) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = show;
		}
	}

	public void Tick(float rotation, float previousRotation) {
		if (needle != null) {
			needle.rotation = Quaternion.Euler(0f, rotation, 0f);
		}
		if (previousMark != null) {
			previousMark.rotation = Quaternion.Euler(0f, previousRotation, 0f);
		}
	}
}

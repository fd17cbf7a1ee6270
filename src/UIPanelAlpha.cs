// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class UIPanelAlpha : MonoBehaviour {
	public float alpha = 1f;

	public void fadeUp(float target, float speed) {
	}

	public void fadeDown(int target, int speed) {
	}
}

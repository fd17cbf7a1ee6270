using UnityEngine;
using System.Collections.Generic;

// The alpha of a whole panel: every widget under it is drawn at its own alpha times this one; fadeUp/fadeDown move it over time.
public class UIPanelAlpha : MonoBehaviour {
	public float alpha = 1f;

	private float targetAlpha = 1f;
	private float fadeSpeed = 0f;
	private float appliedAlpha = -1f;
	private Dictionary<UIWidget, float> widgetAlphas = new Dictionary<UIWidget, float>();

	public void fadeUp(float target, float speed) {
		targetAlpha = target;
		fadeSpeed = speed;
	}

	public void fadeDown(int target, int speed) {
		targetAlpha = target;
		fadeSpeed = speed;
	}

	void LateUpdate() {
		if (fadeSpeed > 0f) {
			alpha = Mathf.MoveTowards(alpha, targetAlpha, fadeSpeed * Time.deltaTime);
			if (alpha == targetAlpha) {
				fadeSpeed = 0f;
			}
		}
		if (alpha == appliedAlpha) {
			return;
		}
		appliedAlpha = alpha;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) {
			float own;
			if (!widgetAlphas.TryGetValue(w, out own)) {
				own = w.alpha;
				widgetAlphas[w] = own;
			}
			w.alpha = own * alpha;
		}
	}
}

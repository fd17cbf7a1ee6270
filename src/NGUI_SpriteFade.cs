using UnityEngine;

// Fades the widgets of its object in from transparent over the given seconds.
public class NGUI_SpriteFade : MonoBehaviour {
	private float fadeTime;
	private float fadeDuration;

	public void fadeUp(float duration) {
		fadeDuration = duration;
		fadeTime = 0f;
		SetAlpha(0f);
	}

	void Update() {
		if (fadeDuration <= 0f) {
			return;
		}
		fadeTime += Time.deltaTime;
		SetAlpha(Mathf.Clamp01(fadeTime / fadeDuration));
		if (fadeTime >= fadeDuration) {
			fadeDuration = 0f;
		}
	}

	private void SetAlpha(float alpha) {
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
			w.alpha = alpha;
		}
	}
}

// Stands in for NGUI (the Tasharen Entertainment UI plug-in): TweenColor, moving the color of its widget (or else of its
// renderer's material) from -> to.
using UnityEngine;

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	Material mMat;
	bool mCached = false;

	void Cache() {
		if (mCached) return;
		mCached = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
		// Unlike NGUI, this stub never caches or tweens a Light's color.
		if (mWidget == null && renderer != null) mMat = renderer.material;
	}

	public Color color {
		get { Cache(); if (mWidget != null) return mWidget.color; if (mMat != null) return mMat.color; return Color.black; }
		set { Cache(); if (mWidget != null) mWidget.color = value; else if (mMat != null) mMat.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIButtonScale, which grows its target while hovered or pressed
// (hoverLocked, the game's addition, keeps the hover size until it is unlocked).
using UnityEngine;

public class UIButtonScale : MonoBehaviour {
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;
	bool mHoverLocked = false;

	public bool hoverLocked {
		get { return mHoverLocked; }
		set {
			if (mHoverLocked == value) return;
			mHoverLocked = value;
			if (enabled && mStarted) Apply(false);
		}
	}

	protected void Start() {
		if (!mStarted) {
			mStarted = true;
			if (tweenTarget == null) tweenTarget = transform;
			mScale = tweenTarget.localScale;
		}
	}

	protected void OnEnable() { if (mStarted) Apply(false); }

	protected void OnDisable() {
		if (!mStarted || tweenTarget == null) return;
		TweenScale tc = tweenTarget.GetComponent<TweenScale>();
		if (tc != null) { tc.scale = mScale; tc.enabled = false; }
	}

	void OnPress(bool isPressed) { if (enabled) { Start(); Apply(isPressed); } }

	void OnHover(bool isOver) { if (enabled) { Start(); Apply(false); } }

	void Apply(bool isPressed) {
		Vector3 s = mScale;
		if (isPressed) s = Vector3.Scale(mScale, pressed);
		else if (mHoverLocked || UICamera.IsHighlighted(gameObject)) s = Vector3.Scale(mScale, hover);
		TweenScale.Begin(tweenTarget.gameObject, duration, s).method = UITweener.Method.EaseInOut;
	}
}

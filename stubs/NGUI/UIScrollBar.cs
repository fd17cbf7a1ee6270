// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIScrollBar, a 0..1 scrollValue set by pressing or dragging
// over its background or foreground; each change calls onChange.
using UnityEngine;

public class UIScrollBar : MonoBehaviour {
	public enum Direction { Horizontal, Vertical }
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public static UIScrollBar current;

	public UISprite background;
	public UISprite foreground;
	public Direction direction = Direction.Horizontal;
	public bool inverted = false;
	public OnScrollBarChange onChange;
	[SerializeField] protected float mScroll = 0f;
	[SerializeField] protected float mSize = 1f;

	public float scrollValue {
		get { return mScroll; }
		set {
			float val = Mathf.Clamp01(value);
			if (mScroll == val) return;
			// Only the stored value changes here; NGUI's UIScrollBar also resizes and moves the
			// foreground sprite to show scrollValue and barSize.
			mScroll = val;
			current = this;
			if (onChange != null) onChange(this);
			current = null;
		}
	}

	public float barSize {
		get { return mSize; }
		set { float val = Mathf.Clamp01(value); if (mSize != val) { mSize = val; if (onChange != null) onChange(this); } }
	}

	protected void Start() {
		if (background != null && background.collider != null) {
			UIEventListener listener = UIEventListener.Get(background.gameObject);
			listener.onPress += OnPressed;
			listener.onDrag += OnDragged;
		}
		if (foreground != null && foreground.collider != null) {
			UIEventListener listener = UIEventListener.Get(foreground.gameObject);
			listener.onPress += OnPressed;
			listener.onDrag += OnDragged;
		}
	}

	void OnPressed(GameObject go, bool isPressed) { if (enabled && isPressed) UpdateFromPointer(); }

	void OnDragged(GameObject go, Vector2 delta) { if (enabled) UpdateFromPointer(); }

	// The pointer's place along the background (the bar centred on it) becomes the value.
	void UpdateFromPointer() {
		if (background == null) return;
		Transform bg = background.transform;
		Vector3 local = NGUIMath.ScreenToLocal(transform, UICamera.lastTouchPosition);
		Vector2 po = background.pivotOffset;
		Vector3 bp = bg.localPosition, bs = bg.localScale;
		float t;
		if (direction == Direction.Horizontal) {
			if (bs.x == 0f) return;
			t = (local.x - (bp.x - po.x * bs.x)) / bs.x;
		} else {
			if (bs.y == 0f) return;
			t = 1f - (local.y - (bp.y + po.y * bs.y - bs.y)) / bs.y;
		}
		if (inverted) t = 1f - t;
		float free = 1f - mSize;
		scrollValue = free > 0f ? (t - mSize * 0.5f) / free : 0f;
	}
}

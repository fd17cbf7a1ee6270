// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UISlider, a 0..1 value set by pressing or dragging over it
// (or its thumb) or by the arrow keys; changes go to onValueChange and to eventReceiver's functionName(float).
using UnityEngine;

public class UISlider : MonoBehaviour {
	public enum Direction { Horizontal, Vertical }
	public delegate void OnValueChange(float val);

	public static UISlider current;

	public Transform foreground;
	public Transform thumb;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	public int numberOfSteps = 0;
	public Vector2 fullSize = Vector2.zero;
	[SerializeField] protected float rawValue = 1f;

	float mStepValue = -1f;
	bool mInitDone = false;

	public float sliderValue {
		get { return StepOf(rawValue); }
		set { Set(value, false); }
	}

	float StepOf(float val) {
		val = Mathf.Clamp01(val);
		if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
		return val;
	}

	protected void Awake() { Init(); }

	protected void Start() {
		Init();
		if (thumb != null && thumb.collider != null) {
			UIEventListener listener = UIEventListener.Get(thumb.gameObject);
			listener.onPress += delegate(GameObject go, bool pressed) { if (pressed) UpdateDrag(); };
			listener.onDrag += delegate(GameObject go, Vector2 delta) { UpdateDrag(); };
		}
		Set(rawValue, true);
	}

	void Init() {
		if (mInitDone) return;
		mInitDone = true;
		if (foreground != null && fullSize == Vector2.zero) fullSize = foreground.localScale;
	}

	void OnPress(bool pressed) { if (enabled && pressed) UpdateDrag(); }

	void OnDrag(Vector2 delta) { if (enabled) UpdateDrag(); }

	void OnKey(KeyCode key) {
		if (!enabled) return;
		float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
		if (direction == Direction.Horizontal) {
			if (key == KeyCode.LeftArrow) Set(rawValue - step, false);
			else if (key == KeyCode.RightArrow) Set(rawValue + step, false);
		} else {
			if (key == KeyCode.DownArrow) Set(rawValue - step, false);
			else if (key == KeyCode.UpArrow) Set(rawValue + step, false);
		}
	}

	// The pointer's place along the foreground's full extent becomes the value.
	void UpdateDrag() {
		if (foreground == null) return;
		Init();
		Vector3 local = NGUIMath.ScreenToLocal(transform, UICamera.lastTouchPosition);
		Vector2 po = Vector2.zero;
		UIWidget w = foreground.GetComponent<UIWidget>();
		if (w != null) po = w.pivotOffset;
		Vector3 fp = foreground.localPosition;
		if (direction == Direction.Horizontal) {
			if (fullSize.x != 0f) Set((local.x - (fp.x - po.x * fullSize.x)) / fullSize.x, false);
		} else {
			if (fullSize.y != 0f) Set((local.y - (fp.y + po.y * fullSize.y - fullSize.y)) / fullSize.y, false);
		}
	}

	void Set(float input, bool force) {
		if (!mInitDone) { rawValue = Mathf.Clamp01(input); return; }
		float val = StepOf(input);
		rawValue = Mathf.Clamp01(input);
		if (!force && mStepValue == val) return;
		mStepValue = val;
		// The value is shown only by scaling the foreground's transform. NGUI's slider can also
		// set a filled sprite's fill amount instead, which this stub leaves out.
		if (foreground != null) {
			Vector3 s = foreground.localScale;
			if (direction == Direction.Horizontal) s.x = fullSize.x * val; else s.y = fullSize.y * val;
			foreground.localScale = s;
			if (thumb != null) {
				Vector3 p = thumb.localPosition;
				Vector3 fp = foreground.localPosition;
				if (direction == Direction.Horizontal) p.x = fp.x + s.x; else p.y = fp.y + s.y;
				thumb.localPosition = p;
			}
		}
		current = this;
		if (onValueChange != null) onValueChange(val);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

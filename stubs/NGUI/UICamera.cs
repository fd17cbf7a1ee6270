// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UICamera, which turns the mouse and keys into messages
// (OnHover, OnPress, OnClick, OnDoubleClick, OnDrag, OnDrop, OnSelect, OnKey) sent to the collider under the pointer.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only the three mouse buttons and the keyboard are read here. Unlike NGUI's UICamera, this stub
/// has no touch, joystick, scroll-wheel (OnScroll) or tooltip (OnTooltip) handling.
/// </summary>
public class UICamera : MonoBehaviour {
	public enum ClickNotification { None, Always, BasedOnDelta }

	// The state of one pointer (a mouse button, or the keyboard).
	public class MouseOrTouch {
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public Camera pressedCam;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float clickTime = -1000f;
		public GameObject clicked;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool pressStarted = false;
		public bool dragStarted = false;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static RaycastHit lastHit;
	public static UICamera current;
	public static Camera currentCamera;
	public static int currentTouchID = -1;
	public static MouseOrTouch currentTouch;
	public static bool inputHasFocus = false;
	public static bool isDragging = false;
	public static GameObject fallThrough;
	public static GameObject hoveredObject;

	static GameObject mSel;
	static GameObject mHover;
	static MouseOrTouch[] mMouse = { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	static MouseOrTouch mController = new MouseOrTouch();
	static float mNextRaycast = 0f;

	public LayerMask eventReceiverMask = -1;
	public bool useMouse = true;
	public bool useKeyboard = true;
	public float mouseDragThreshold = 4f;
	public float mouseClickThreshold = 10f;
	public float rangeDistance = -1f;
	/// <summary>
	/// This stub has only one submit key and one cancel key, where NGUI also offers submitKey1 and
	/// cancelKey1.
	/// </summary>
	public KeyCode submitKey0 = KeyCode.Return;
	public KeyCode cancelKey0 = KeyCode.Escape;

	Camera mCam;

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	// The UICamera that processes input: the enabled one whose camera has the highest depth.
	public static UICamera eventHandler {
		get {
			UICamera best = null;
			foreach (UICamera c in list) {
				if (c == null || !c.enabled || !NGUITools.GetActive(c.gameObject) || c.cachedCamera == null) continue;
				if (best == null || c.cachedCamera.depth > best.cachedCamera.depth) best = c;
			}
			return best;
		}
	}

	public static GameObject selectedObject {
		get { return mSel; }
		set {
			if (mSel == value) return;
			if (mSel != null) {
				UICamera cam = FindCameraForLayer(mSel.layer);
				if (cam != null) { current = cam; currentCamera = cam.cachedCamera; }
				Notify(mSel, "OnSelect", false);
			}
			mSel = value;
			if (mSel != null) {
				UICamera cam = FindCameraForLayer(mSel.layer);
				if (cam != null) { current = cam; currentCamera = cam.cachedCamera; }
				Notify(mSel, "OnSelect", true);
			}
		}
	}

	public static bool IsHighlighted(GameObject go) { return go != null && mHover == go; }

	public static UICamera FindCameraForLayer(int layer) {
		int bit = 1 << layer;
		foreach (UICamera c in list) {
			Camera cam = c.cachedCamera;
			if (cam != null && (cam.cullingMask & bit) != 0) return c;
		}
		return null;
	}

	public static void Notify(GameObject go, string funcName, object obj) {
		if (go == null) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// The first collider hit under a screen point, trying the UICameras from the highest camera depth down.
	public static bool Raycast(Vector3 inPos, ref RaycastHit hit) {
		List<UICamera> cams = new List<UICamera>();
		foreach (UICamera c in list) if (c != null && c.cachedCamera != null) cams.Add(c);
		cams.Sort(delegate(UICamera a, UICamera b) { return b.cachedCamera.depth.CompareTo(a.cachedCamera.depth); });
		foreach (UICamera uc in cams) {
			if (!uc.enabled || !NGUITools.GetActive(uc.gameObject)) continue;
			Camera cam = uc.cachedCamera;
			if (!cam.enabled) continue;
			Rect r = cam.pixelRect;
			if (inPos.x < r.xMin || inPos.y < r.yMin || inPos.x > r.xMax || inPos.y > r.yMax) continue;
			currentCamera = cam;
			Ray ray = cam.ScreenPointToRay(inPos);
			int mask = cam.cullingMask & (int)uc.eventReceiverMask;
			float dist = uc.rangeDistance > 0f ? uc.rangeDistance : cam.farClipPlane - cam.nearClipPlane;
			if (Physics.Raycast(ray, out hit, dist, mask)) {
				hoveredObject = hit.collider.gameObject;
				return true;
			}
		}
		hoveredObject = null;
		return false;
	}

	protected void Awake() {
		mMouse[0].pos = Input.mousePosition;
		lastTouchPosition = mMouse[0].pos;
	}

	protected void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	protected void OnDisable() { list.Remove(this); }

	protected void OnDestroy() {
		list.Remove(this);
		if (list.Count == 0) {
			hoveredObject = null; mHover = null; mSel = null; currentTouch = null;
			for (int i = 0; i < mMouse.Length; i++) mMouse[i] = new MouseOrTouch();
			mController = new MouseOrTouch();
		}
	}

	protected void Update() {
		if (eventHandler != this) return;
		current = this;
		if (useMouse) ProcessMouse();
		if (useKeyboard) ProcessKeys();
		current = null;
	}

	void ProcessMouse() {
		lastTouchPosition = Input.mousePosition;
		mMouse[0].delta = lastTouchPosition - mMouse[0].pos;
		mMouse[0].pos = lastTouchPosition;
		bool moved = mMouse[0].delta.sqrMagnitude > 0.001f;
		for (int i = 1; i < 3; i++) { mMouse[i].pos = mMouse[0].pos; mMouse[i].delta = mMouse[0].delta; }

		bool isPressed = false;
		for (int i = 0; i < 3; i++) {
			if (Input.GetMouseButton(i) || Input.GetMouseButtonDown(i) || Input.GetMouseButtonUp(i)) { isPressed = true; break; }
		}

		if (isPressed || moved || mNextRaycast < Time.realtimeSinceStartup) {
			mNextRaycast = Time.realtimeSinceStartup + 0.02f;
			if (!Raycast(Input.mousePosition, ref lastHit)) hoveredObject = fallThrough;
			for (int i = 0; i < 3; i++) mMouse[i].current = hoveredObject;
		}

		if (!isPressed && mHover != null && mHover != mMouse[0].current) {
			Notify(mHover, "OnHover", false);
			mHover = null;
		}

		for (int i = 0; i < 3; i++) {
			bool pressed = Input.GetMouseButtonDown(i);
			bool unpressed = Input.GetMouseButtonUp(i);
			currentTouch = mMouse[i];
			currentTouchID = -1 - i;
			if (pressed) currentTouch.pressedCam = currentCamera;
			else if (currentTouch.pressed != null) currentCamera = currentTouch.pressedCam;
			ProcessTouch(pressed, unpressed);
		}
		currentTouch = null;

		if (!isPressed && mHover == null && mMouse[0].current != null) {
			mHover = mMouse[0].current;
			Notify(mHover, "OnHover", true);
		}
		mMouse[0].last = mMouse[0].current;
		for (int i = 1; i < 3; i++) mMouse[i].last = mMouse[0].last;
	}

	void ProcessKeys() {
		currentTouchID = -100;
		currentTouch = mController;
		// inputHasFocus is cleared here and never set, so W, A, S and D still reach a selected
		// text field as arrow OnKey messages. NGUI sets it for a selected UIInput and then reads
		// only the arrow keys.
		inputHasFocus = false;

		// the submit key reaches the selected widget as OnKey only, never as a press or a click
		if (submitKey0 != KeyCode.None && Input.GetKeyDown(submitKey0)) Notify(mSel, "OnKey", KeyCode.Return);

		int vertical = 0, horizontal = 0;
		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) vertical++;
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) vertical--;
		if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) horizontal++;
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) horizontal--;
		if (vertical != 0) Notify(mSel, "OnKey", vertical > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
		if (horizontal != 0) Notify(mSel, "OnKey", horizontal > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
		if (Input.GetKeyDown(KeyCode.Tab)) Notify(mSel, "OnKey", KeyCode.Tab);
		if (cancelKey0 != KeyCode.None && Input.GetKeyDown(cancelKey0)) Notify(mSel, "OnKey", KeyCode.Escape);
		currentTouch = null;
	}

	// One pointer's press, drag and release: OnPress, OnDrag, then OnClick/OnDoubleClick (and OnSelect) or OnDrop.
	void ProcessTouch(bool pressed, bool unpressed) {
		if (pressed) {
			currentTouch.pressStarted = true;
			Notify(currentTouch.pressed, "OnPress", false);
			currentTouch.pressed = currentTouch.current;
			currentTouch.dragged = currentTouch.current;
			currentTouch.clickNotification = ClickNotification.BasedOnDelta;
			currentTouch.totalDelta = Vector2.zero;
			currentTouch.dragStarted = false;
			Notify(currentTouch.pressed, "OnPress", true);
			if (currentTouch.pressed != mSel) selectedObject = null;
		} else if (currentTouch.pressed != null && currentTouch.delta.magnitude != 0f) {
			currentTouch.totalDelta += currentTouch.delta;
			float mag = currentTouch.totalDelta.magnitude;
			if (!currentTouch.dragStarted && (currentTouch.last != currentTouch.current || mag > mouseDragThreshold)) {
				currentTouch.dragStarted = true;
				currentTouch.delta = currentTouch.totalDelta;
			}
			if (currentTouch.dragStarted) {
				isDragging = true;
				Notify(currentTouch.dragged, "OnDrag", currentTouch.delta);
				isDragging = false;
				if (currentTouch.clickNotification == ClickNotification.BasedOnDelta && mag > mouseClickThreshold)
					currentTouch.clickNotification = ClickNotification.None;
			}
		}

		if (unpressed) {
			currentTouch.pressStarted = false;
			GameObject go = currentTouch.pressed;
			if (go != null) {
				Notify(go, "OnPress", false);
				if (currentTouchID < 0 && currentTouchID > -100 && go == mHover && go == currentTouch.current) Notify(go, "OnHover", true);
				if (currentTouch.dragged == currentTouch.current ||
					(currentTouch.clickNotification != ClickNotification.None && currentTouch.totalDelta.magnitude < mouseDragThreshold)) {
					if (go != mSel) selectedObject = go;
					if (currentTouch.clickNotification != ClickNotification.None) {
						float time = Time.realtimeSinceStartup;
						Notify(go, "OnClick", null);
						if (currentTouch.clicked == go && currentTouch.clickTime + 0.35f > time) Notify(go, "OnDoubleClick", null);
						currentTouch.clickTime = time;
						currentTouch.clicked = go;
					}
				} else {
					Notify(currentTouch.current, "OnDrop", currentTouch.dragged);
				}
			}
			currentTouch.dragStarted = false;
			currentTouch.pressed = null;
			currentTouch.dragged = null;
		}
	}
}

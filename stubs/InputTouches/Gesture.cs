// Stands in for Input.Touches' Gesture: its static gesture events, raised here from the mouse (drags with a held button, swipes, the scroll wheel as pinch).
using UnityEngine;

public class Gesture : MonoBehaviour {
	public delegate void DraggingStartHandler(DragInfo dragInfo);
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void MFDraggingHandler(DragInfo dragInfo);
	public delegate void PinchHandler(PinchInfo pinchInfo);
	public delegate void RotateHandler(RotateInfo rotateInfo);
	public delegate void SwipeHandler(SwipeInfo swipeInfo);

	static DraggingStartHandler draggingStart;
	static DraggingHandler dragging;
	static MFDraggingHandler mfDragging;
	static PinchHandler pinch;
	static RotateHandler rotate;
	static SwipeHandler swipe;

	// subscribing makes sure a detector runs (Input.Touches kept one in the scene)
	public static event DraggingStartHandler onDraggingStartE { add { Detector(); draggingStart += value; } remove { draggingStart -= value; } }
	public static event DraggingHandler onDraggingE { add { Detector(); dragging += value; } remove { dragging -= value; } }
	public static event MFDraggingHandler onMFDraggingE { add { Detector(); mfDragging += value; } remove { mfDragging -= value; } }
	public static event PinchHandler onPinchE { add { Detector(); pinch += value; } remove { pinch -= value; } }
	public static event RotateHandler onRotateE { add { Detector(); rotate += value; } remove { rotate -= value; } }
	public static event SwipeHandler onSwipeE { add { Detector(); swipe += value; } remove { swipe -= value; } }

	// pixels the pointer must move with a button held before it is a drag
	public float dragThreshold = 5f;
	// a swipe: a left-button stroke at least this share of the screen width, within this many seconds
	public float minSwipeDistance = 0.1f;
	public float maxSwipeDuration = 0.5f;
	// pinch magnitude for one unit of the scroll wheel axis
	public float scrollPinchFactor = 10f;

	static Gesture detector;

	Vector2[] startPos = new Vector2[2];
	Vector2[] lastPos = new Vector2[2];
	float[] startTime = new float[2];
	bool[] held = new bool[2];
	bool[] isDragging = new bool[2];
	float clock;

	static void Detector() {
		if (detector != null) return;
		GameObject go = new GameObject("Gesture");
		DontDestroyOnLoad(go);
		detector = go.AddComponent<Gesture>();
	}

	void Awake() {
		if (detector != null && detector != this) {
			Destroy(this);
			return;
		}
		detector = this;
	}

	void Update() {
		if (detector != this) return;
		clock += Engine.frameStep;
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		for (int b = 0; b < 2; b++) {
			if (Input.GetMouseButtonDown(b)) {
				held[b] = true;
				isDragging[b] = false;
				startPos[b] = pos;
				lastPos[b] = pos;
				startTime[b] = clock;
			}
			if (held[b] && Input.GetMouseButton(b)) {
				if (!isDragging[b] && (pos - startPos[b]).magnitude > dragThreshold) {
					isDragging[b] = true;
					if (draggingStart != null) draggingStart(new DragInfo(startPos[b], Vector2.zero, b, true));
				}
				if (isDragging[b] && pos != lastPos[b]) {
					if (dragging != null) dragging(new DragInfo(pos, pos - lastPos[b], b, true));
				}
				lastPos[b] = pos;
			} else if (held[b]) {
				held[b] = false;
				isDragging[b] = false;
				float duration = clock - startTime[b];
				Vector2 stroke = pos - startPos[b];
				if (b == 0 && duration <= maxSwipeDuration && stroke.magnitude >= minSwipeDistance * Screen.width && swipe != null) {
					swipe(new SwipeInfo(startPos[b], pos, duration, b, true));
				}
			}
		}
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll != 0f && pinch != null) {
			pinch(new PinchInfo(scroll * scrollPinchFactor));
		}
	}
}

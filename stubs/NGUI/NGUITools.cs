// Stands in for NGUI (the Tasharen Entertainment UI plug-in): the NGUITools and NGUIMath helpers its classes share.
using UnityEngine;

public static class NGUITools {
	public static T FindInParents<T>(GameObject go) where T : Component {
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

public static class NGUIMath {
	// Bounds of every widget under child, in root's local space (a widget's rectangle is its localScale placed by its pivot).
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child) {
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in widgets) {
			if (!w.enabled) continue;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x, x1 = 1f - po.x, y0 = po.y - 1f, y1 = po.y;
			Transform t = w.transform;
			Vector3[] corners = { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y0, 0f), new Vector3(x1, y1, 0f) };
			foreach (Vector3 c in corners) {
				Vector3 p = root.InverseTransformPoint(t.TransformPoint(c));
				if (first) { b = new Bounds(p, Vector3.zero); first = false; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	// The offset that brings the rectangle min..max inside areaMin..areaMax (or covering it, when it is the larger).
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea) {
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
		if (contentX > areaX) { float d = contentX - areaX; minArea.x -= d; maxArea.x += d; }
		if (contentY > areaY) { float d = contentY - areaY; minArea.y -= d; maxArea.y += d; }
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	// A screen point (pixels) in the local space of t, seen through the camera that handles the current event.
	public static Vector3 ScreenToLocal(Transform t, Vector2 screenPos) {
		Camera cam = UICamera.currentCamera;
		if (cam == null) cam = Camera.main;
		if (cam == null) return Vector3.zero;
		float z = cam.WorldToScreenPoint(t.position).z;
		return t.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, z)));
	}
}

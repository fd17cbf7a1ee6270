// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIDraggablePanel, which moves its UIPanel's contents by
// pointer drags (forwarded by UIDragPanelContents), keeping them within the panel's clipping area.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour {
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public Vector3 scale = Vector3.one;
	public Vector2 relativePositionOnReset = Vector2.zero;

	UIPanel mPanel;
	bool mPressed = false;

	public UIPanel panel {
		get {
			if (mPanel == null) { mPanel = GetComponent<UIPanel>(); if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>(); }
			return mPanel;
		}
	}

	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool isDragging { get { return mPressed; } }

	protected void Awake() { UIPanel p = panel; }

	// Shows the contents from relativePositionOnReset (0,0 = their top-left corner) within the clipping area.
	public void ResetPosition() { SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y); }

	public void SetDragAmount(float x, float y) {
		UIPanel p = panel;
		if (p.clipping == UIPanel.Clipping.None) return;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 cr = p.clipRange;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
		if (p.clipping == UIPanel.Clipping.SoftClip) {
			left -= p.clipSoftness.x; right += p.clipSoftness.x; bottom -= p.clipSoftness.y; top += p.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
		Vector3 rel = Vector3.zero;
		if (scale.x != 0f) rel.x = cr.x - ox;
		if (scale.y != 0f) rel.y = cr.y - oy;
		MoveRelative(rel);
	}

	public void MoveRelative(Vector3 relative) {
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	public void RestrictWithinBounds() {
		if (panel.clipping == UIPanel.Clipping.None) return;
		Bounds b = bounds;
		Vector3 offset = panel.CalculateConstrainOffset(b.min, b.max);
		if (scale.x == 0f) offset.x = 0f;
		if (scale.y == 0f) offset.y = 0f;
		if (offset.x != 0f || offset.y != 0f) MoveRelative(offset);
	}

	public void Press(bool pressed) {
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		mPressed = pressed;
		// Releasing moves the contents back inside at once, whatever dragEffect says, and a drag
		// keeps no momentum; in NGUI, Momentum carries the contents on after release and
		// MomentumAndSpring springs them back over time.
		if (!pressed && restrictWithinPanel) RestrictWithinBounds();
	}

	// The pointer moved by delta pixels: the contents follow it (along the axes `scale` allows).
	public void Drag(Vector2 delta) {
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		Vector2 now = UICamera.lastTouchPosition;
		Vector3 a = NGUIMath.ScreenToLocal(transform, now);
		Vector3 b = NGUIMath.ScreenToLocal(transform, now - delta);
		Vector3 offset = Vector3.Scale(a - b, scale);
		offset.z = 0f;
		MoveRelative(offset);
		if (restrictWithinPanel && dragEffect != DragEffect.MomentumAndSpring) RestrictWithinBounds();
	}
}

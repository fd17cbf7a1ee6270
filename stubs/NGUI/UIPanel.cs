// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIPanel, the group its child widgets belong to, with its clipping area.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }

	public Clipping clipping = Clipping.None;
	// Centre (x, y) and size (z, w) of the clipping area in the panel's local space.
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	// The offset that moves the rectangle min..max (panel space) inside the clipping area.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
		float hx = clipRange.z * 0.5f, hy = clipRange.w * 0.5f;
		Vector2 areaMin = new Vector2(clipRange.x - hx, clipRange.y - hy);
		Vector2 areaMax = new Vector2(clipRange.x + hx, clipRange.y + hy);
		if (clipping == Clipping.SoftClip) {
			areaMin += clipSoftness;
			areaMax -= clipSoftness;
		}
		return NGUIMath.ConstrainRect(min, max, areaMin, areaMax);
	}
}

// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIWidget, the base of every drawable element.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour {
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Material mMat;
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;
	protected bool mChanged = true;

	// NGUI 2.x widgets take their size from transform.localScale.
	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }
	public virtual Material material { get { return mMat; } set { mMat = value; mChanged = true; } }
	public bool hasChanged { get { return mChanged; } }

	// Where the pivot sits within the widget's rectangle: x 0 = left .. 1 = right, y 0 = top .. 1 = bottom.
	public Vector2 pivotOffset {
		get {
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = 0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = 1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
}

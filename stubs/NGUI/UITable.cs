// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UITable, which lays its children out in rows of `columns`
// cells (0 = one row), each cell as large as the largest widget bounds of its row and column.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour {
	public enum Direction { Down, Up }
	public delegate void OnReposition();

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	public List<Transform> children {
		get {
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < transform.childCount; i++) {
				Transform t = transform.GetChild(i);
				if (t != null && t.gameObject != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
			}
			if (sorted) list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
			return list;
		}
	}

	protected void Start() { Reposition(); }

	protected void LateUpdate() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>
	/// This lays the children out at once even before Start, unlike NGUI, which only sets
	/// repositionNow then. It also never keeps the table inside its panel.
	/// </summary>
	public void Reposition() {
		List<Transform> list = children;
		int n = list.Count;
		if (n > 0) {
			int cols = columns > 0 ? columns : n;
			int rows = (n + cols - 1) / cols;
			Bounds[] b = new Bounds[n];
			float[] colWidth = new float[cols];
			float[] rowHeight = new float[rows];
			for (int i = 0; i < n; i++) {
				b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
				Vector3 s = list[i].localScale;
				b[i].SetMinMax(Vector3.Scale(b[i].min, s), Vector3.Scale(b[i].max, s));
				colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b[i].size.x);
				rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b[i].size.y);
			}
			float y = 0f;
			for (int r = 0; r < rows; r++) {
				float x = 0f;
				for (int c = 0; c < cols && r * cols + c < n; c++) {
					int i = r * cols + c;
					Vector3 pos = list[i].localPosition;
					pos.x = x + padding.x - b[i].min.x;
					pos.y = direction == Direction.Down ? -(y + padding.y) - b[i].max.y : y + padding.y - b[i].min.y;
					list[i].localPosition = pos;
					x += colWidth[c] + padding.x * 2f;
				}
				y += rowHeight[r] + padding.y * 2f;
			}
		}
		if (onReposition != null) onReposition();
	}
}

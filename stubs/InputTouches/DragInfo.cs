// Stands in for Input.Touches' DragInfo: one step of a drag.
using UnityEngine;

public class DragInfo {
	public Vector2 pos;
	public Vector2 delta;
	public int index;
	public bool isMouse;

	public DragInfo(Vector2 pos, Vector2 delta, int index, bool isMouse) {
		this.pos = pos;
		this.delta = delta;
		this.index = index;
		this.isMouse = isMouse;
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class DrawnPath {

	public static GridCell Vec3ToGridCell(Vector3 point) {
		return null;
	}

	public static float distanceFromGridCell(Vector3 point, GridCell cell) {
		return 0f;
	}

	public static GridCell closestCell(Vector3 point, List<GridCell> cells) {
		return null;
	}
}

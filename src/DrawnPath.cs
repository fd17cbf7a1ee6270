using UnityEngine;
using System.Collections.Generic;

//turns points the pointer hits in the world into grid cells
public class DrawnPath {

	public static GridCell Vec3ToGridCell(Vector3 point) {
		return GridManager.gridManager.closestCell(point);
	}

	//how far the point lies from the cell's centre, over the ground
	public static float distanceFromGridCell(Vector3 point, GridCell cell) {
		Vector3 centre = cell.position;
		return Vector2.Distance(new Vector2(point.x, point.z), new Vector2(centre.x, centre.z));
	}

	public static GridCell closestCell(Vector3 point, List<GridCell> cells) {
		GridCell closest = null;
		float closestDistance = float.MaxValue;
		if (cells == null) {
			return null;
		}
		foreach (GridCell cell in cells) {
			float distance = distanceFromGridCell(point, cell);
			if (distance < closestDistance) {
				closestDistance = distance;
				closest = cell;
			}
		}
		return closest;
	}
}

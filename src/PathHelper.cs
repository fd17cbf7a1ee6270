// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class PathHelper {
	public static int closedStatus;

	public static void newClosedOpenValues() {
	}

	public static void close(GridCell cell) {
	}

	public static List<GridCell> adjacentCells(GridCell cell, bool requirePassable) {
		return null;
	}

	public static List<GridCell> adjacentCells(GridCell cell, bool requirePassable, bool allowHiddenBombs) {
		return null;
	}

	public static List<GridCell> adjacentCellsForEditor(GridCell cell, bool requirePassable) {
		return null;
	}

	public static CharacterPlacementPath findPathAStar(GridCell start, GridCell end) {
		return null;
	}

	public static CharacterPlacementPath findPathAStar(GridCell start, GridCell end, bool requirePassable, float maxDistance) {
		return null;
	}

	public static CharacterPlacementPath findPathAStar(EnemyCharacter character, GridCell end, bool requirePassable) {
		return null;
	}
}

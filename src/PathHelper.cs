using UnityEngine;
using System.Collections.Generic;

//A* over the grid, and the closed/open marks on the cells that every search over the grid shares:
//a new search takes new values, so the marks left by an earlier one count as untouched
public class PathHelper {
	public static int closedStatus = 1;
	static int openStatus = 0;

	public static void newClosedOpenValues() {
		closedStatus += 2;
		openStatus = closedStatus - 1;
	}

	public static void close(GridCell cell) {
		cell.pathfindingStatus = closedStatus;
	}

	static void open(GridCell cell) {
		cell.pathfindingStatus = openStatus;
	}

	public static List<GridCell> adjacentCells(GridCell cell, bool requirePassable) {
		return adjacentCells(cell, requirePassable, false);
	}

	public static List<GridCell> adjacentCells(GridCell cell, bool requirePassable, bool allowHiddenBombs) {
		return neighbours(GridManager.gridManager, cell, requirePassable, allowHiddenBombs);
	}

	//the same, for the editor's gizmos, where no GridManager has woken up yet
	public static List<GridCell> adjacentCellsForEditor(GridCell cell, bool requirePassable) {
		GridManager gm = GridManager.gridManager;
		if (gm == null) {
			gm = Object.FindObjectOfType(typeof(GridManager)) as GridManager;
		}
		return neighbours(gm, cell, requirePassable, false);
	}

	//the eight cells around; when they must be passable, a diagonal step may not cut the corner of one that isn't
	static List<GridCell> neighbours(GridManager gm, GridCell cell, bool requirePassable, bool allowHiddenBombs) {
		List<GridCell> cells = new List<GridCell>();
		for (int dx = -1; dx <= 1; dx++) {
			for (int dz = -1; dz <= 1; dz++) {
				if (dx == 0 && dz == 0) {
					continue;
				}
				GridCell c = gm.getCell(cell.xCoordinate + dx, cell.zCoordinate + dz);
				if (c == null) {
					continue;
				}
				if (requirePassable) {
					if (!canStepOn(c, allowHiddenBombs)) {
						continue;
					}
					if (dx != 0 && dz != 0) {
						GridCell side1 = gm.getCell(cell.xCoordinate + dx, cell.zCoordinate);
						GridCell side2 = gm.getCell(cell.xCoordinate, cell.zCoordinate + dz);
						if (side1 == null || side2 == null || !canStepOn(side1, allowHiddenBombs) || !canStepOn(side2, allowHiddenBombs)) {
							continue;
						}
					}
				}
				cells.Add(c);
			}
		}
		return cells;
	}

	static bool canStepOn(GridCell cell, bool allowHiddenBombs) {
		if (cell.isPassable()) {
			return true;
		}
		return allowHiddenBombs && cell.isBomb && !cell.isVisible();
	}

	//a soldier's path between two cells he may walk to (what he doesn't know of, hidden bombs, doesn't stop him)
	public static CharacterPlacementPath findPathAStar(GridCell start, GridCell end) {
		return search(start, end, true, true, float.MaxValue, null, 0f);
	}

	//null when the end can't be reached within maxDistance
	public static CharacterPlacementPath findPathAStar(GridCell start, GridCell end, bool requirePassable, float maxDistance) {
		return search(start, end, requirePassable, false, maxDistance, null, 0f);
	}

	//an enemy's path from where he stands: he goes round the doors he can't open (locked, wedged, or known to be)
	public static CharacterPlacementPath findPathAStar(EnemyCharacter character, GridCell end, bool requirePassable) {
		return search(character.MyGridCell, end, requirePassable, false, float.MaxValue, character, character.directionOfView);
	}

	static bool enemyCanPass(GridCell cell) {
		if (!cell.isDoor) {
			return true;
		}
		if (cell.myDoorState == GridCell.doorState.Locked || cell.myDoorState == GridCell.doorState.Wedged) {
			return false;
		}
		return !GameManager.m.knownToBeWedged(cell);
	}

	static CharacterPlacementPath search(GridCell start, GridCell end, bool requirePassable, bool allowHiddenBombs, float maxDistance, EnemyCharacter walker, float startRot) {
		if (start == null || end == null) {
			return null;
		}
		newClosedOpenValues();
		List<GridCell> openCells = new List<GridCell>();
		start.pathfindingDistanceSoFar = 0f;
		start.pathfindingEstimatedDistance = GridCell.LinearDistanceBetweenCells(start, end);
		start.pathfindingEstimatedTotalDistance = start.pathfindingEstimatedDistance;
		start.pathfindingParent = null;
		open(start);
		openCells.Add(start);
		while (openCells.Count > 0) {
			GridCell current = openCells[0];
			for (int i = 1; i < openCells.Count; i++) {
				if (openCells[i].pathfindingEstimatedTotalDistance < current.pathfindingEstimatedTotalDistance) {
					current = openCells[i];
				}
			}
			if (current == end) {
				return buildPath(start, end, startRot);
			}
			openCells.Remove(current);
			close(current);
			foreach (GridCell next in neighbours(GridManager.gridManager, current, requirePassable, allowHiddenBombs)) {
				if (next.pathfindingStatus == closedStatus) {
					continue;
				}
				if (walker != null && !enemyCanPass(next)) {
					continue;
				}
				float distanceSoFar = current.pathfindingDistanceSoFar + GridCell.LinearDistanceBetweenCells(current, next);
				if (distanceSoFar > maxDistance) {
					continue;
				}
				if (next.pathfindingStatus == openStatus) {
					if (distanceSoFar >= next.pathfindingDistanceSoFar) {
						continue;
					}
				} else {
					open(next);
					openCells.Add(next);
				}
				next.pathfindingParent = current;
				next.pathfindingDistanceSoFar = distanceSoFar;
				next.pathfindingEstimatedDistance = GridCell.LinearDistanceBetweenCells(next, end);
				next.pathfindingEstimatedTotalDistance = distanceSoFar + next.pathfindingEstimatedDistance;
			}
		}
		return null;
	}

	static CharacterPlacementPath buildPath(GridCell start, GridCell end, float startRot) {
		List<GridCell> cells = new List<GridCell>();
		for (GridCell c = end; c != null; c = c.pathfindingParent) {
			cells.Insert(0, c);
			if (c == start) {
				break;
			}
		}
		CharacterPlacementPath path = new CharacterPlacementPath();
		path.AddPlace(new CharacterPlacement(start, startRot));
		for (int i = 1; i < cells.Count; i++) {
			path.AddPlace(new CharacterPlacement(cells[i], cells[i - 1].angleToFaceCell(cells[i])));
		}
		return path;
	}
}

/*
 * Walks straight lines between cells of the first GridManager grid to answer line-of-sight, cover
 * and direct-path questions, and maps angles to facing cells and view cones. Every line query ends
 * in the full CellsTraversed overload. It steps from origin toward target one row or column at a
 * time, taking each cell the line enters and, where the line passes exactly through a corner, both
 * cells beside it. Flags make the walk stop at the first sight-blocking cell, at the first
 * impassable cell, or once past a distance from its start. The boolean helpers read either the
 * blocked flag or the collected cells. The angle helpers use degrees, with 0 giving the up cell,
 * 90 right, 180 down and 270 left.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineHelper {

	/// <summary>
	/// Walks with stopIfBlocked set, so no cells are collected and only the flag counts: true once
	/// any cell on the line, target included, isSightBlockingCell. A cell never blocks a shot at
	/// itself.
	/// </summary>
	public static bool shotBlocked(GridCell origin, GridCell target) {

		if (origin == target) {
			return false;
		}

		bool isBlocked = false;
		List<GridCell> linePath = CellsTraversed(origin, target,true, out isBlocked);

		return isBlocked;
	}

	/// <summary>
	/// Uses the half-cover variant, which stops at the first sight-blocking cell and also at the
	/// first cell whose isPassable is false. Returns true only if the walk reaches the target
	/// unblocked, so the same cell for both ends yields false.
	/// </summary>
	public static bool directPath (GridCell origin, GridCell target) {

		if (origin == target) {
			return false;
		}

		bool isBlocked = false;
		List<GridCell> linePath = CellsTraversedBlockedByHalfCover(origin, target,true, out isBlocked);

		return !isBlocked;
	}

	/// <summary>
	/// The walk runs backwards, from target toward origin, and stops once a cell is farther than
	/// 1.5 from the target. Only cover near the target counts, and any half, three-quarters or full
	/// cover there returns true. stopIfBlocked is false so that cells are actually collected.
	/// </summary>
	public static bool shotThroughCover (GridCell origin, GridCell target) {
		if (origin == target) {
			return false;
		}

		bool isBlocked = false;

		List<GridCell> linePath = CellsTraversed(target, origin, false, out isBlocked, true, 1.5f);

		foreach (GridCell currentCell in linePath) {
			if (currentCell.isHalfCover || currentCell.isFullCover || currentCell.isThreeQuartersCover) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Uses the same reversed walk as shotThroughCover, but over the whole line with no distance
	/// cut-off, and only three-quarters cover counts.
	/// </summary>
	public static bool shotThroughThreeQuartersCover (GridCell origin, GridCell target) {
		if (origin == target) {
			return false;
		}

		bool isBlocked = false;
		List<GridCell> linePath = CellsTraversed(target, origin, false, out isBlocked);

		foreach (GridCell currentCell in linePath) {
			if (currentCell.isThreeQuartersCover) {
				return true;
			}
		}

		return false;
	}

	// This is a specific function used in trimming line path's through corners based upon LOS. It's used because someone flat against
	// a wall doesn't actually exert any exposure over the wall they're hugging over a T. I'm hand coding this to match the decided upon
	// LOS rules because I have no idea how else to properly check for specific sloping decisions.
	public static bool shotThroughCoverMoving (GridCell origin, GridCell target) {
		// Differs from shotThroughCover only in ignoring half cover. With the same 1.5 cut-off
		// near the target, only full or three-quarters cover returns true.
		if (origin == target) {
			return false;
		}

		bool isBlocked = false;

		List<GridCell> linePath = CellsTraversed(target, origin, false, out isBlocked, true, 1.5f);

		foreach (GridCell currentCell in linePath) {
			if (currentCell.isFullCover || currentCell.isThreeQuartersCover) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Collects every cell on the line without stopping at blockers; the blocked flag is thrown
	/// away.
	/// </summary>
	public static List<GridCell> CellsTraversed(GridCell origin, GridCell target) {
		bool wasBlocked = false;
		return CellsTraversed (origin, target, false, out wasBlocked);
	}

	public static List<GridCell> CellsTraversed(GridCell origin, GridCell target, bool stopIfBlocked, out bool isBlocked) {
		return CellsTraversed (origin, target, stopIfBlocked, out isBlocked, false, 0f);
	}

	/// <summary>
	/// Adds a stop at the first impassable cell. directPath, its caller here, also passes
	/// stopIfBlocked true.
	/// </summary>
	public static List<GridCell> CellsTraversedBlockedByHalfCover(GridCell origin, GridCell target, bool stopIfBlocked, out bool isBlocked) {
		return CellsTraversed (origin, target, stopIfBlocked, out isBlocked, false, 0f, true);
	}

	/// <summary>
	/// The origin cell is never included. The target and every other reached cell are included, in
	/// walk order. With stopIfBlocked true nothing is added, so the list is only useful when it is
	/// false. An early return leaves isBlocked false if the distance cut-off caused it and true if
	/// a blocking or impassable cell did. Equal coordinates give an empty list.
	/// </summary>
	public static List<GridCell> CellsTraversed(GridCell origin, GridCell target, bool stopIfBlocked, out bool isBlocked, bool stopsAfterDistance, float distanceToStop, bool stoppedByHalfCover = false) {
		isBlocked = false;
		List<GridCell> cellsTraversed = new List<GridCell>();

		// Only grids[0] is consulted, and it is indexed as [x, z], so both cells are read as
		// coordinates in that grid.
		GridManager.Grid grid = GridManager.gridManager.grids[0];

		// The z difference plays the y role in the slope below.
		float dx = (float)target.xCoordinate - (float)origin.xCoordinate;
		float dy = (float)target.zCoordinate - (float)origin.zCoordinate;

		int xInc = 1;
		int yInc = 1;

		if (dx < 0) {
			xInc = -1; // decrement instead of increment
		}

		if (dy < 0) {
			yInc = -1; // decrement instead of increment
		}

		// With dx 0 the slope would divide by zero, so the walk moves along z only. If dy is also
		// 0, the upward loop runs no steps.
		if (dx == 0) {
			// infinite slope
			if (dy < 0) {
				// directly to the left
				for (int i = (origin.zCoordinate - 1); i >= target.zCoordinate; i--) {
					GridCell currentCell = grid[origin.xCoordinate, i];
					// Every branch checks each cell in the same order: distance cut-off, then
					// sight blocking, then passability, then collection. A cell beyond
					// distanceToStop is therefore never tested for blocking.
					if(stopsAfterDistance &&
						GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
						return cellsTraversed;
					}
					if (stopIfBlocked && currentCell.isSightBlockingCell()) {
						isBlocked = true;
						return cellsTraversed;
					}
					if (stoppedByHalfCover && !currentCell.isPassable()) {
						isBlocked = true;
						return cellsTraversed;
					}
					if (!stopIfBlocked) {
						cellsTraversed.Add(currentCell);
					}
				}
			}
			else {
				// directly to the right
				for (int i = (origin.zCoordinate + 1); i <= target.zCoordinate; i++) {
					GridCell currentCell = grid[origin.xCoordinate, i];
					if(stopsAfterDistance &&
						GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
						return cellsTraversed;
					}
					if (stopIfBlocked && currentCell.isSightBlockingCell()) {
						isBlocked = true;
						return cellsTraversed;
					}
					if (stoppedByHalfCover && !currentCell.isPassable()) {
						isBlocked = true;
						return cellsTraversed;
					}
					if (!stopIfBlocked) {
						cellsTraversed.Add(currentCell);
					}
				}
			}
		}
		else {
			// Slope is the z change per x step. The directions are carried separately in xInc and
			// yInc, so the branches below compare magnitudes only.
			float slope = dy / dx;

			bool posSlope = slope > 0;

			// A zero slope means dy is 0, so the walk runs along x only.
			if (slope == 0) {
				// horizontal
				if (origin.xCoordinate > target.xCoordinate) {
					// directly below from angle
					for (int i = (origin.xCoordinate - 1); i >= target.xCoordinate; i--) {
						GridCell currentCell = grid[i, origin.zCoordinate];
						if(stopsAfterDistance &&
							GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
							return cellsTraversed;
						}
						if (stopIfBlocked && currentCell.isSightBlockingCell()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (stoppedByHalfCover && !currentCell.isPassable()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (!stopIfBlocked) {
							cellsTraversed.Add(currentCell);
						}
					}
				}
				else {
					// directly above from angle
					for (int i = (origin.xCoordinate + 1); i <= target.xCoordinate; i++) {
						GridCell currentCell = grid[i, origin.zCoordinate];
						if(stopsAfterDistance &&
							GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
							return cellsTraversed;
						}
						if (stopIfBlocked && currentCell.isSightBlockingCell()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (stoppedByHalfCover && !currentCell.isPassable()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (!stopIfBlocked) {
							cellsTraversed.Add(currentCell);
						}
					}
				}
			}
			else if (Mathf.Abs(slope) == 1) {

				// perfect diagonals!
				int yLine = origin.zCoordinate + yInc;

				// Each step advances one in x and one in z and ends after the target's x. From
				// (0,0) to (2,2) the walk visits (1,1) with side cells (0,1) and (1,0), then (2,2)
				// with (1,2) and (2,1).
				for (int xLine = (origin.xCoordinate + xInc); xLine != (target.xCoordinate + xInc); xLine += xInc) {
					GridCell currentCell = grid[xLine, yLine];
					if(stopsAfterDistance &&
						GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
						return cellsTraversed;
					}
					if (stopIfBlocked && currentCell.isSightBlockingCell()) {
						isBlocked = true;
						return cellsTraversed;
					}
					if (stoppedByHalfCover && !currentCell.isPassable()) {
						isBlocked = true;
						return cellsTraversed;
					}
					if (!stopIfBlocked) {
						cellsTraversed.Add(currentCell);
					}

					// The line passes exactly through the corner shared with the previous diagonal
					// cell, so both cells beside that corner are checked together, and either one
					// can stop the walk.
					currentCell = grid[xLine - xInc, yLine];
					GridCell blockingCell = grid[xLine, yLine - yInc];
					if(stopsAfterDistance &&
						GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
						return cellsTraversed;
					}
					if(stopsAfterDistance &&
						GridCell.LinearDistanceBetweenCells(blockingCell, origin) > distanceToStop) {
						return cellsTraversed;
					}
					if (stopIfBlocked) {
						if (currentCell.isSightBlockingCell() || blockingCell.isSightBlockingCell()) {
							isBlocked = true;
							return cellsTraversed;
						}
					}
					if (stoppedByHalfCover) {
						if (!currentCell.isPassable() || !blockingCell.isPassable()) {
							isBlocked = true;
							return cellsTraversed;
						}
					}
					if (!stopIfBlocked) {
						cellsTraversed.Add(currentCell);
						cellsTraversed.Add(blockingCell);
					}

					yLine += yInc;
				}
			}
			else if (Mathf.Abs(slope) > 1) {
				// shallow
				int k = yInc;
				// Here |slope| > 1, so z changes faster: k moves one row per pass up to |dy|, and
				// h2 is the x offset of the column the line currently sits in.
				int h2 = 0;

				// Example: (0,0) to (1,3), slope 3. Row 1 gives 1/3 < 0.5 and adds (0,1). Row 2
				// gives 2/3, past 0.5, and slopeCheck 1.5 equals 1.5, so (1,2), (1,1) and (0,2)
				// are added. Row 3 gives 1 < 1.5 and adds (1,3).
				while (Mathf.Abs(k) <= Mathf.Abs(dy)) {
					// distanceCheck is the x offset where the line meets row k's centre.
					// distancecheck2 is the border between column h2 and the next one. Short of
					// that border, the line stays in column h2 for this row.
					float distanceCheck = k / slope;
					float distancecheck2 = h2 + 0.5f * xInc;
					if ((Mathf.Abs(distanceCheck) < Mathf.Abs(distancecheck2))) {
						// choose one
						GridCell currentCell = grid[origin.xCoordinate + h2, origin.zCoordinate + k];
						if(stopsAfterDistance &&
							GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
							return cellsTraversed;
						}
						if (stopIfBlocked && currentCell.isSightBlockingCell()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (stoppedByHalfCover && !currentCell.isPassable()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (!stopIfBlocked) {
							cellsTraversed.Add(currentCell);
						}
						
					} else {
						// The line has passed the column border, so the cell beyond it in row k is
						// taken. slopeCheck is the z where the line crosses that border, and
						// slopeCheck2 is the near edge of row k. Comparing them shows which second
						// cell the line touched.
						float slopeCheck = slope * distancecheck2;
						float slopeCheck2 = (k - 0.5f * yInc);

						// lower one
						GridCell currentCell = grid[origin.xCoordinate + h2 + xInc, origin.zCoordinate + k ];
						if(stopsAfterDistance &&
							GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
							return cellsTraversed;
						}
						if (stopIfBlocked && currentCell.isSightBlockingCell()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (stoppedByHalfCover && !currentCell.isPassable()) {
							isBlocked = true;
							return cellsTraversed;
						}
						if (!stopIfBlocked) {
							cellsTraversed.Add(currentCell);
						}

						// The crossing lies inside row k, so the cell before the border in this
						// row is touched as well.
						if ((Mathf.Abs(slopeCheck) > Mathf.Abs(slopeCheck2))) {
							currentCell = grid[origin.xCoordinate + h2, origin.zCoordinate + k];
							if(stopsAfterDistance &&
								GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
								return cellsTraversed;
							}
							if (stopIfBlocked && currentCell.isSightBlockingCell()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (stoppedByHalfCover && !currentCell.isPassable()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (!stopIfBlocked) {
								cellsTraversed.Add(grid[origin.xCoordinate + h2, origin.zCoordinate + k]);
							}
							
						}
						else if ((Mathf.Abs(slopeCheck) < Mathf.Abs(slopeCheck2))) {
							// both! diag
							currentCell = grid[origin.xCoordinate + h2 + xInc, origin.zCoordinate + k - yInc];
							if(stopsAfterDistance &&
								GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
								return cellsTraversed;
							}
							if (stopIfBlocked && currentCell.isSightBlockingCell()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (stoppedByHalfCover && !currentCell.isPassable()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (!stopIfBlocked) {
								cellsTraversed.Add(currentCell);
							}
							
						} else {
							// both! diag
							currentCell = grid[origin.xCoordinate + h2 + xInc, origin.zCoordinate + k - yInc];
							// Equal values mean the line goes exactly through the corner, so both
							// cells beside it are checked and taken, as with perfect diagonals.
							if(stopsAfterDistance &&
								GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
								return cellsTraversed;
							}
							GridCell blockingCell = grid[origin.xCoordinate + h2, origin.zCoordinate + k];
							if(stopsAfterDistance &&
								GridCell.LinearDistanceBetweenCells(blockingCell, origin) > distanceToStop) {
								return cellsTraversed;
							}
							if (stopIfBlocked) {
								if (currentCell.isSightBlockingCell() || blockingCell.isSightBlockingCell()) {
									isBlocked = true;
									return cellsTraversed;
								}
							}
							if (stoppedByHalfCover) {
								if (!currentCell.isPassable() || !blockingCell.isPassable()) {
									isBlocked = true;
									return cellsTraversed;
								}
							}
							if (!stopIfBlocked) {
								cellsTraversed.Add(currentCell);
								cellsTraversed.Add(blockingCell);
							}
						}

						// h2 moves only when the border has been crossed, so one column can span
						// several rows.
						h2 += xInc;
					}

					k += yInc;
				}
			} else {
				// steep
				if (Mathf.Abs(slope) < 1) {
					// This mirrors the branch above with the axes swapped, for |slope| below 1: k
					// moves along x up to |dx|, h tracks the row offset, and k * slope is the
					// line's z at column k.
					int h = 0;
					int k = xInc;
					while (Mathf.Abs(k) <= Mathf.Abs(dx)) {
						float distanceCheck = k * slope;
						float distancecheck2 = h + 0.5f * yInc;
						if ((Mathf.Abs(distanceCheck) < Mathf.Abs(distancecheck2))) {
							// choose one
							GridCell currentCell = grid[origin.xCoordinate + k, origin.zCoordinate + h];
							if(stopsAfterDistance &&
								GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
								return cellsTraversed;
							}
							if (stopIfBlocked && currentCell.isSightBlockingCell()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (stoppedByHalfCover && !currentCell.isPassable()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (!stopIfBlocked) {
								cellsTraversed.Add(currentCell);
							}
							
						} else {
							// slopeCheck is the x where the line crosses the row border, compared
							// against the near edge of column k.
							float slopeCheck = distancecheck2 / slope;
							float slopeCheck2 = (k - 0.5f * xInc);

							// lower one
							GridCell currentCell = grid[origin.xCoordinate + k, origin.zCoordinate + h + yInc];
							if(stopsAfterDistance &&
								GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
								return cellsTraversed;
							}
							if (stopIfBlocked && currentCell.isSightBlockingCell()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (stoppedByHalfCover && !currentCell.isPassable()) {
								isBlocked = true;
								return cellsTraversed;
							}
							if (!stopIfBlocked) {
								cellsTraversed.Add(currentCell);
							}

							if ((Mathf.Abs(slopeCheck) > Mathf.Abs(slopeCheck2))) {
								currentCell = grid[origin.xCoordinate + k, origin.zCoordinate + h];
								if(stopsAfterDistance &&
									GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
									return cellsTraversed;
								}
								if (stopIfBlocked && currentCell.isSightBlockingCell()) {
									isBlocked = true;
									return cellsTraversed;
								}
								if (stoppedByHalfCover && !currentCell.isPassable()) {
									isBlocked = true;
									return cellsTraversed;
								}
								if (!stopIfBlocked) {
									cellsTraversed.Add(currentCell);
								}
								
							}
							else if ((Mathf.Abs(slopeCheck) < Mathf.Abs(slopeCheck2))) {
								// both! diag
								currentCell = grid[origin.xCoordinate + k - xInc, origin.zCoordinate + h + yInc];
								if(stopsAfterDistance &&
									GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
									return cellsTraversed;
								}
								if (stopIfBlocked && currentCell.isSightBlockingCell()) {
									isBlocked = true;
									return cellsTraversed;
								}
								if (stoppedByHalfCover && !currentCell.isPassable()) {
									isBlocked = true;
									return cellsTraversed;
								}
								if (!stopIfBlocked) {
									cellsTraversed.Add(currentCell);
								}
							} else {
								// both! diag
								currentCell = grid[origin.xCoordinate + k - xInc, origin.zCoordinate + h + yInc];
								if(stopsAfterDistance &&
									GridCell.LinearDistanceBetweenCells(currentCell, origin) > distanceToStop) {
									return cellsTraversed;
								}
								GridCell blockingCell = grid[origin.xCoordinate + k, origin.zCoordinate + h];
								if(stopsAfterDistance &&
									GridCell.LinearDistanceBetweenCells(blockingCell, origin) > distanceToStop) {
									return cellsTraversed;
								}
								if (stopIfBlocked) {
									if (currentCell.isSightBlockingCell() || blockingCell.isSightBlockingCell()) {
										isBlocked = true;
										return cellsTraversed;
									}
								}
								if (stoppedByHalfCover) {
									if (!currentCell.isPassable() || !blockingCell.isPassable()) {
										isBlocked = true;
										return cellsTraversed;
									}
								}
								if (!stopIfBlocked) {
									cellsTraversed.Add(currentCell);
									cellsTraversed.Add(blockingCell);
								}
								
							}

							// h advances only when the row border has been crossed.
							h += yInc;
						}
						k += xInc;
					}
				}
			}

		}

		// Reached only when no early return fired, so isBlocked is still false.
		return cellsTraversed;

	}

	/// <summary>
	/// After 360 is added to negative angles, returns true only for angles above 135 and up to 315.
	/// For example, -90 becomes 270 and gives true, while 400 is left as is and reaches the final
	/// false.
	/// </summary>
	public static bool isSecondaryDoorDirection(float angle) {

		// First check to make sure angle is positive.
		if (angle < 0) {
			angle += 360f;
		}

		// Front. This covers rotations of 315 to 45 as it is didided up. Regardless it would return false.
		if (angle <= 45f) {
			return false;
		}

		// Right
		if (angle <= 135f) {
			return false;
		}

		// Back
		if (angle <= 225f) {
			return true;
		}

		// Left
		if (angle <= 315f) {
			return true;
		}

		// Front
		return false;

	}

	/// <summary>
	/// Splits the circle into eight 45-degree sectors centred on 0, 45, 90 and so on. For example,
	/// 100 is below 112.5 and gives rightCell, and -30 becomes 330 and gives upLeftCell. The shift
	/// by 360 happens only once, so 700 becomes 340 and gives upCell.
	/// </summary>
	public static GridCell cellDirectlyFacing(GridCell cellLooking, float directionOfView) {
		// First check to make sure angle is positive.
		if (directionOfView < 0) {
			directionOfView += 360f;
		}
		else if (directionOfView >= 360f) {
			directionOfView -= 360f;
		}
		if (directionOfView < 22.5f) {
			return cellLooking.upCell();
		}
		if (directionOfView < 67.5f) {
			return cellLooking.upRightCell();
		}
		if (directionOfView < 112.5f) {
			return cellLooking.rightCell();
		}
		if (directionOfView < 157.5f) {
			return cellLooking.downRightCell();
		}
		if (directionOfView < 202.5f) {
			return cellLooking.downCell();
		}
		if (directionOfView < 247.5f) {
			return cellLooking.downLeftCell();
		}
		if (directionOfView < 292.5f) {
			return cellLooking.leftCell();
		}
		if (directionOfView < 337.5f) {
			return cellLooking.upLeftCell();
		}
		return cellLooking.upCell();
	}

	/// <summary>
	/// angleOfView is a half-width on each side of directOfView. The cone's ends are wrapped into 0
	/// to 360; when the cone crosses 0 its start exceeds its end, and an angle is out only if it
	/// lies strictly between them. For example, direction 350 with half-width 30 gives 320 and 20,
	/// so 10 is in view and 100 is out. Angles exactly on either end count as in view.
	/// </summary>
	public static bool isAngleOutOfView (float testedAngle, float directOfView, float angleOfView) {

		if (directOfView > 360) {
			directOfView -= 360f;
		} else if (directOfView < 0) {
			directOfView += 360f;
		}

		if (testedAngle < 0) {
			testedAngle += 360;
		}

		float beginFOV = (directOfView - angleOfView);
		if (beginFOV < 0f) {
			beginFOV += 360;
		}

		float endFOV = ((directOfView + angleOfView) % 360);

		if (beginFOV > endFOV) {
			if (testedAngle < beginFOV && testedAngle > endFOV) {
				return true;
			}
		}
		else if (testedAngle < beginFOV || testedAngle > endFOV) {
			return true;
		}


		return false;
	}

}

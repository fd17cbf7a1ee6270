/*
 * Computes which grid cells a viewer can see by shadow casting over each 45-degree octant that the
 * view cone touches, then merging and de-duplicating the results. Character-level entry points
 * pick the cone half-angle, facing and lean cell, then pass them to the cell-level visibleCells.
 * That method splits the cone into a clipped low octant, whole middle octants and a clipped high
 * octant. Each octant scan walks rows outward, narrows its slope range at walls and recurses past
 * gaps. The scans share PathHelper's closed marks, so a cell is collected once per visibleCells
 * call, which resets the marks first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FieldOfViewHelper {
	
	
	public static List<GridCell> visibleCells(Character viewer){
		return visibleCells(viewer,false);
	}

	public static List<GridCell> cellsShouldSee(Character viewer){
		return cellsShouldSee(viewer,false);
	}

	#region check if a shot out of visible cells hits a grid cell
	/// <summary>
	/// Picks the neighbour of the lean cell that the view is taken from, using the same side and
	/// direction tests as visibleCells. It returns null when not leaning or when the direction
	/// falls in no range, e.g. leaning toward +x while facing 90.
	/// </summary>
	public static GridCell viewingGridCell(GridCell cellLeaningInto, GridCell myGridCell, float directionOfView){
		GridCell cell = null;
		if(cellLeaningInto != null){
			int xDiff = cellLeaningInto.xCoordinate - myGridCell.xCoordinate;
			int zDiff = cellLeaningInto.zCoordinate - myGridCell.zCoordinate;
			if(xDiff > 0){
				if(directionOfView <= 45){
					cell = cellLeaningInto.upCell();
				}else if(directionOfView >= 135){
					cell = cellLeaningInto.downCell();
				}
			}else if(xDiff < 0){
				if(directionOfView >= 315){
					cell = cellLeaningInto.upCell();
				}else if(directionOfView <= 225){
					cell = cellLeaningInto.downCell();
				}
			}else if(zDiff > 0){
				if(directionOfView >= 270 && directionOfView <= 315){
					cell = cellLeaningInto.leftCell();
				}else if(directionOfView >= 45 && directionOfView <= 90){
					cell = cellLeaningInto.rightCell();
				}
			}else{
				if(directionOfView >= 225){
					cell = cellLeaningInto.leftCell();
				}else if(directionOfView <= 135){
					cell = cellLeaningInto.rightCell();
				}
			}
		}
		return cell;
	}
	#endregion
	
	#region can shoot composite to get angle and distance and pass to visibleCells
	/// <summary>
	/// Uses the desired facing rather than the current one. innerCone swaps the view angle for the
	/// rigid cone angle, and a lean cell counts only while standing or crouch leaning.
	/// </summary>
	public static List<GridCell> cellsShouldSee(Character viewer, bool innerCone){
		int angle = innerCone ? viewer.rigidVisionConeAngle : viewer.angleOfView;
		GridCell cellLeaningInto = null;
		if(viewer.isLeaning || viewer.isCrouchLeaning){
			if(viewer.cellLeaningInto != null){
				cellLeaningInto = viewer.cellLeaningInto;
			}
		}
		return visibleCells(viewer.MyGridCell, cellLeaningInto, angle, viewer.desiredDirectionOfView, viewer.maxVisionDistance);
	}

	/// <summary>
	/// Uses the current facing, except for marksman enemies, which use their desired facing.
	/// </summary>
	public static List<GridCell> visibleCells(Character viewer, bool innerCone){
		int angle = innerCone ? viewer.rigidVisionConeAngle : viewer.angleOfView;
		float direction = viewer.directionOfView;

		EnemyCharacter enemy = viewer as EnemyCharacter;
		if( enemy != null && enemy.isMarksman ){
			direction = enemy.desiredDirectionOfView;
		}

		GridCell cellLeaningInto = null;
		if(viewer.isLeaning || viewer.isCrouchLeaning){
			if(viewer.cellLeaningInto != null){
				cellLeaningInto = viewer.cellLeaningInto;
			}
		}
		return visibleCells(viewer.MyGridCell, cellLeaningInto, angle, direction, viewer.maxVisionDistance);
	}
	#endregion
	
	#region all visibleCells
	/// <summary>
	/// viewingAngle is a half-angle: the cone spans direction minus it to direction plus it, so 180
	/// covers the whole circle.
	/// </summary>
	public static List<GridCell> visibleCells(GridCell myGridCell, GridCell cellLeaningInto, int viewingAngle, float directionOfView, float maxVisionDistance){
		List<GridCell> theVisibleCells = new List<GridCell>();
		// Resets the closed marks that shadowCasting sets on collected cells; without this, cells
		// closed by an earlier call would be skipped.
		PathHelper.newClosedOpenValues();
		
		List<GridCell> octantCellsVisible;
		
		int angleOfFieldOfView = viewingAngle;
		GridCell viewingFromCell = cellLeaningInto != null ? cellLeaningInto : myGridCell;
		
		int angleOfView = Mathf.RoundToInt(directionOfView);
		// Adding 360 keeps bottomAngle non-negative for half-angles up to 360, so dividing by 45
		// gives consistent octant numbers, wrapped to 0-7 below.
		angleOfView = angleOfView + 360;
		directionOfView = directionOfView % 360;
		
		List<int> directionsToViewFrom = new List<int>();
		// When leaning, only the four octants listed here are scanned, each from both the chosen
		// viewpoint and the viewer's own cell. The viewpoint may also shift to a neighbour of the
		// lean cell on the facing side.
		if(cellLeaningInto != null){
			int xDiff = cellLeaningInto.xCoordinate - myGridCell.xCoordinate;
			int zDiff = cellLeaningInto.zCoordinate - myGridCell.zCoordinate;
			if(xDiff > 0){
				directionsToViewFrom.Add(0);
				directionsToViewFrom.Add(1);
				directionsToViewFrom.Add(2);
				directionsToViewFrom.Add(3);
				if(directionOfView <= 45){
					viewingFromCell = cellLeaningInto.upCell();
				}else if(directionOfView >= 135){
					viewingFromCell = cellLeaningInto.downCell();
				}
			}else if(xDiff < 0){
				directionsToViewFrom.Add(6);
				directionsToViewFrom.Add(7);
				directionsToViewFrom.Add(4);
				directionsToViewFrom.Add(5);
				if(directionOfView >= 315){
					viewingFromCell = cellLeaningInto.upCell();
				}else if(directionOfView <= 225){
					viewingFromCell = cellLeaningInto.downCell();
				}
			}else if(zDiff > 0){
				directionsToViewFrom.Add(6);
				directionsToViewFrom.Add(7);
				directionsToViewFrom.Add(0);
				directionsToViewFrom.Add(1);
				if(directionOfView >= 270 && directionOfView <= 315){
					viewingFromCell = cellLeaningInto.leftCell();
				}else if(directionOfView >= 45 && directionOfView <= 90){
					viewingFromCell = cellLeaningInto.rightCell();
				}
			}else{
				directionsToViewFrom.Add(2);
				directionsToViewFrom.Add(3);
				directionsToViewFrom.Add(4);
				directionsToViewFrom.Add(5);
				if(directionOfView >= 225){
					viewingFromCell = cellLeaningInto.leftCell();
				}else if(directionOfView <= 135){
					viewingFromCell = cellLeaningInto.rightCell();
				}
			}
		}
		
		
		// Example: direction 90 with half-angle 30 gives 450, top 480 and bottom 420, so octants 9
		// and 10, which are 1 and 2 after wrapping.
		int topAngle = angleOfView + angleOfFieldOfView;
		int bottomAngle = angleOfView - angleOfFieldOfView;
		
		int lowerAngleOctant = bottomAngle/45;
		int higherAngleOctant = topAngle/45;
		
		// A top edge exactly on a boundary would open an octant of zero width, so the previous
		// octant becomes the high one.
		if(topAngle%45 == 0){
			higherAngleOctant--;
		}
		
		int highOctant= higherAngleOctant%8;
		int lowOctant = lowerAngleOctant%8;
		
		// Fractions of each edge octant inside the cone; in the example, both are (30)/45, about
		// 0.67. The scans get 1 minus these, the part to leave out.
		float angleTaken = (((lowerAngleOctant + 1)*45) - bottomAngle)/45f;
		float angleTopTaken = (topAngle - (higherAngleOctant *45))/45f;
		
		
		
		// A narrow cone inside one octant is clipped at both edges in one scan, and the lean
		// octant limits are not applied.
		if(lowOctant == highOctant && angleOfFieldOfView < 90){
			theVisibleCells = shadowCasting(viewingFromCell, lowOctant, angleTopTaken, angleTaken, maxVisionDistance);
			
			theVisibleCells.Add(myGridCell);
			if(cellLeaningInto != null){
				theVisibleCells.Add(cellLeaningInto);
			}
			// Half and three-quarter cover cells are left out unless they hold a hidden bomb, the
			// same rule shadowCasting uses.
			if(!viewingFromCell.isHalfCover && !viewingFromCell.isThreeQuartersCover || viewingFromCell.isHiddenBombCell()){
				theVisibleCells.Add(viewingFromCell);
			}
			return theVisibleCells.Distinct().ToList();
		}
		
		// Both edges in one octant with a half-angle of 90 or more means the cone wraps the
		// circle, so all eight octants are scanned in full. For example, direction 22 with
		// half-angle 180 gives octants 4 and 12, both 4 after wrapping.
		if(lowOctant == highOctant){
			lowOctant = 0;
			highOctant = 7;
			lowerAngleOctant = 0;
			higherAngleOctant = 7;
			angleTaken = 1;
			angleTopTaken = 1;
		}
		
		if(cellLeaningInto != null){
			if(directionsToViewFrom.Contains(lowOctant)){
				theVisibleCells.AddRange(shadowCasting(viewingFromCell, lowOctant, false, (1 - angleTaken), maxVisionDistance));
				theVisibleCells.AddRange(shadowCasting(myGridCell, lowOctant, false, (1 - angleTaken), maxVisionDistance));
			}
		}else{
			theVisibleCells.AddRange(shadowCasting(viewingFromCell, lowOctant, false, (1 - angleTaken), maxVisionDistance));
		}
		
		// Middle octants are scanned unclipped; unwrapped numbers let a cone crossing 0 degrees
		// still count upward.
		for(int i = lowerAngleOctant+1;i < higherAngleOctant;i++){
			int usingOctant = i%8;
			if(cellLeaningInto != null){
				if(directionsToViewFrom.Contains(usingOctant)){
					octantCellsVisible = shadowCasting(viewingFromCell, usingOctant, false, 1, maxVisionDistance);
					theVisibleCells.AddRange(octantCellsVisible);
					theVisibleCells.AddRange(shadowCasting(myGridCell, usingOctant, false, 1, maxVisionDistance));
				}
			}else{
				octantCellsVisible = shadowCasting(viewingFromCell, usingOctant, false, 1, maxVisionDistance);
				theVisibleCells.AddRange(octantCellsVisible);
			}
		}
		
		if(cellLeaningInto != null){
			if(directionsToViewFrom.Contains(highOctant)){
				octantCellsVisible = shadowCasting(viewingFromCell, highOctant, true, (1 - angleTopTaken), maxVisionDistance);
				theVisibleCells.AddRange(octantCellsVisible);
				octantCellsVisible = shadowCasting(myGridCell, highOctant, true, (1 - angleTopTaken), maxVisionDistance);
				theVisibleCells.AddRange(octantCellsVisible);
			}
			theVisibleCells.Add(cellLeaningInto);
		}else{
			octantCellsVisible = shadowCasting(viewingFromCell, highOctant, true, (1 - angleTopTaken), maxVisionDistance);
			theVisibleCells.AddRange(octantCellsVisible);
		}
		
		if(!viewingFromCell.isHalfCover && !viewingFromCell.isThreeQuartersCover || viewingFromCell.isHiddenBombCell()){
			theVisibleCells.Add(viewingFromCell);
		}
		theVisibleCells.Add(myGridCell);
		return theVisibleCells.Distinct().ToList();
	}
	#endregion
	
	#region cells can throw to
	/// <summary>
	/// Starts from a full circle around the origin. For each diagonal with a standing or crouching
	/// cover lean cell, it adds a 180-degree view from that cell, facing 45 degrees to the side
	/// away from the cover cell's angle.
	/// </summary>
	public static List<GridCell> cellsCanThrowTo(GridCell origin, float distance){
		List<GridCell> cellsCanView = visibleCells(origin,null,180,0,distance);
		for(int i = 45;i < 360;i += 90){
			float directionToLookIn = i;
			GridCell coverCell = origin.cellLeaningIntoForCover(i);
			if(coverCell == null){
				coverCell = origin.cellLeaningIntoForCoverCrouching(i);
				if(coverCell == null){
					continue;
				}
			}
			float angle = origin.angleToFaceCell(coverCell);
			// Cover just past 0 degrees from the 315 diagonal is treated as 360 so it compares as
			// greater, making that view face 270.
			if(i == 315 && angle < 90){
				angle = 360;
			}
			if(angle > i){
				directionToLookIn = i - 45;
			}else{
				directionToLookIn = i + 45;
				if(directionToLookIn == 360){
					directionToLookIn = 0;
				}
			}
			List<GridCell> newCells = visibleCells(coverCell,null,90,directionToLookIn,distance);
			foreach(GridCell cell in newCells){
				// Each visibleCells call resets the closed marks, so later views can return cells
				// already held; this check drops them.
				if(cellsCanView.Contains(cell)){
					continue;
				}
				cellsCanView.Add(cell);
			}
		}
		return cellsCanView;
	}
	#endregion
	
	#region cells in blast radius
	/// <summary>
	/// The same full-circle scan as the first step of cellsCanThrowTo, without the cover views.
	/// </summary>
	public static List<GridCell> cellsInBlastRadius(GridCell origin, float distance){
		List<GridCell> cellsCanView = visibleCells(origin,null,180,0,distance);
		return cellsCanView;
	}
	#endregion
	
	#region ring and octant helpers
	
	#region shadow casting from angle
	/// <summary>
	/// angle is the fraction to leave out at the cone edge; 0 scans the whole octant. Octant parity
	/// and high or low edge decide which end of the 0-1 slope range is cut. For example, the low
	/// edge of octant 1 with 0.33 scans slopes 0 to 0.67.
	/// </summary>
	public static List<GridCell> shadowCasting(GridCell origin, int octant,  bool isHighOctant, float angle, float maxDistance){
		float highAngleCovered = 0;
		float lowAngleCovered = 1f;
		if(angle < 1){
			if(isHighOctant){
				if(octant%2 == 0){
					lowAngleCovered = 1 - angle;
				}else{
					highAngleCovered = angle;
				}
			}else{
				if(octant%2 == 1){
					lowAngleCovered = 1 - angle;
				}else{
					highAngleCovered = angle;
				}
			}
		}
		return shadowCasting(origin, octant, lowAngleCovered, highAngleCovered, maxDistance, 0);
	}
	#endregion
	
	/// <summary>
	/// Converts fractions covered from each cone edge into a slope range by octant parity. For
	/// example, octant 0 with 0.67 and 0.78 gives slopes 0.22 to 0.67, a 20-degree slice.
	/// </summary>
	public static List<GridCell> shadowCasting(GridCell origin,int octant, float highAngleCovered, float lowAngleCovered, float maxDistance){
		float highAngleNeeded = 1f;
		float lowAngleNeeded = 0f;
		
		if(highAngleCovered < 1){
			if(octant%2 == 0){
				highAngleNeeded = highAngleCovered;
			}else{
				lowAngleNeeded = 1 - highAngleCovered;
			}
		}
		if(lowAngleCovered < 1){
			if(octant%2 == 1){
				highAngleNeeded = lowAngleCovered;
			}else{
				lowAngleNeeded = 1 - lowAngleCovered;
			}
		}
		
		return shadowCasting(origin,octant,highAngleNeeded,lowAngleNeeded,maxDistance,0);
	}
	
	
	/// <summary>
	/// Row scan of one octant between slopes lowAngleCovered and highAngleCovered, starting at row
	/// depth. Collected cells are closed, so marks must be reset before a fresh scan.
	/// </summary>
	public static List<GridCell> shadowCasting(GridCell origin,int octant, float highAngleCovered, float lowAngleCovered, float maxDistance, int depth){
		List<GridCell> returnedCells = new List<GridCell>();
		
		
		float currentHighAngle = highAngleCovered;
		float currentLowAngle = lowAngleCovered;
		
		bool iterateY = false;
		int yDirectionToGo = 1;
		int xDirectionToGo = 1;
		
		int positionX = origin.xCoordinate;
		int positionZ = origin.zCoordinate;
		
		// The octant sets whether rows run along z or x and the sign of each step. Rows move
		// outward, and cells within a row step back toward the axis from the high-slope end.
		switch(octant){
		case 7: 
			iterateY = true;
			break;
		case 0: 
			iterateY = true;
			xDirectionToGo = -1;
			break;
		case 1: 
			yDirectionToGo = -1;
			break;
		case 2: 
			break;
		case 3: 
			iterateY = true;
			yDirectionToGo = -1;
			xDirectionToGo = -1;
			break;
		case 4: 
			iterateY = true;
			yDirectionToGo = -1;
			break;
		case 5: 
			xDirectionToGo = -1;
			break;
		case 6: 
			yDirectionToGo = -1;
			xDirectionToGo = -1;
			break;
			
		}
		
		// Equals d + 2 on each row, so size below is 1/(d + 2).
		int inBetweenDepth = depth + 2;
		for (int d = depth;d < maxDistance;d++){
			
			float distanceRatio = (currentHighAngle * (d+1));
			
			// Offset of the farthest cell in this row: at row 0 with high slope 1 it is 1, so
			// cells at offsets 1 and 0 are scanned.
			int max = Mathf.RoundToInt(currentHighAngle * (d+1));
			
			if(iterateY){
				positionX = origin.xCoordinate - ( xDirectionToGo * max);
				positionZ = origin.zCoordinate + ( yDirectionToGo * (d+1));
			}else{
				positionZ = origin.zCoordinate - ( yDirectionToGo * max);
				positionX = origin.xCoordinate + ( xDirectionToGo * (d+1));
			}
			
			float size = 1f / inBetweenDepth;
			float innerSize = 1f / (inBetweenDepth + 1);
			
			bool blocked = true;
			// i runs from max + 1 down to 1 as the offset goes from max to 0. Cell i spans slopes
			// (i-1)/(d+2) to i/(d+2), with its centre at higherCoverage, so row 0 gives 0.5-1 and
			// 0-0.5.
			for(int i = max+1;i > 0;i--){
				float myCoverage;
				float higherCoverage;
				
				float i_dis = size * i;
				
				myCoverage = i_dis - size;
				
				higherCoverage = myCoverage + (size/2);
				
				
				GridCell cell = GridManager.gridManager.getCell(positionX,positionZ);
				if(cell != null){
					bool isBlockingLOS = cell.isSightBlockingCell();
					
					if(isBlockingLOS){
						// A wall after open cells ends a visible run. The span above the wall goes
						// on in a recursive scan from the next row, bounded below by the wall's
						// top slope.
						if(!blocked){
							blocked = true;
							List<GridCell> newCells = shadowCasting(origin,octant,currentHighAngle,i_dis,maxDistance,d+1);
							returnedCells.AddRange(newCells);
						}
						// A wall reaching the low edge leaves nothing more visible on this branch.
						if(myCoverage <= currentLowAngle){
							return returnedCells;
						}
					}else{
						// The first open cell after a wall, unless it is the row's first cell,
						// lowers the high slope to its own top so later rows stay in the wall's
						// shadow.
						if(blocked){
							if(i != max + 1){
								if(i_dis < currentHighAngle){
									currentHighAngle = i_dis;
								}
							}
							blocked = false;
						}
						// A cell whose centre lies below the low edge ends the row.
						if(higherCoverage < currentLowAngle){
							break;
						}
						float travelDistance = GridCell.LinearDistanceBetweenCells(origin, cell);
						// Cover cells let sight through but are collected only with a hidden bomb.
						// A cell is added once, and only if its centre is within the high slope
						// and its distance within maxDistance.
						if(!cell.isHalfCover && !cell.isThreeQuartersCover || cell.isHiddenBombCell()){
							if(cell.pathfindingStatus != PathHelper.closedStatus){
								if(higherCoverage <= currentHighAngle && travelDistance <= maxDistance){
									PathHelper.close(cell);
									returnedCells.Add(cell);
								}
							}
						}
						if(myCoverage <= currentLowAngle){
							break;
						}
					}
				}
				// Positions off the grid are skipped, but the position still advances.
				if(iterateY){
					positionX += xDirectionToGo;
				}else{
					positionZ += yDirectionToGo;
				}
			}
			inBetweenDepth++;
		}
		return returnedCells;
	}
	#endregion
}

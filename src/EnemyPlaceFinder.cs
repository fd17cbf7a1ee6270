/*
 * Scores grid cells and facing angles for enemy characters and picks where each one should stand
 * and look. The selection methods either return one CharacterPlacement (the best-scoring, closest
 * or farthest cell) or a list of every cell that passes a cover, flank, sight or distance test.
 * Most of them search the cells reachableCells yields from the enemy's cell and skip any that
 * allowedToGoToCell rejects. Scores are sums of personality or preference weights multiplied by
 * counts and distances, built by the rate* helpers. The facing angle is usually chosen last,
 * through bestWayToLookFromCell, and several single-result methods then claim the chosen cell.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only static helpers and keeps no state of its own; the only shared state it reads or
/// changes lives on cells (claims) and in GameManager.
/// </summary>
public class EnemyPlaceFinder
{
	public EnemyPlaceFinder()
	{
	}
	
	/// <summary>
	/// Returns null when the room has no tactical positions, when the enemy may enter none of their
	/// cells, or when no score rises above the -1000 starting mark. On equal scores the earlier
	/// position in the room's list wins, because the comparison is strict.
	/// </summary>
	public static CharacterPlacement findIdealTacticalPosition(EnemyCharacter enemy, Room roomChecking, List<GridCell> doorsOfInterest)
	{
		TacticalPosition bestTP = null;
		float bestPoints = -1000f;
		
		foreach (TacticalPosition tp in roomChecking.tacticalPositions)
		{
			GridCell cell = tp.cell();
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			// doorsOfInterest is handed through unchanged, so every candidate is judged against
			// the same set of doors.
			float points = rateTacticalPosition(enemy, tp, doorsOfInterest);
			if (points > bestPoints)
			{
				bestTP = tp;
				bestPoints = points;
			}
		}
		
		if (bestTP != null)
		{
			// The facing comes straight from the tactical position's stored direction, not from
			// bestWayToLookFromCell.
			return new CharacterPlacement(bestTP.cell(), bestTP.directionToFace);
		}

		return null;
	}
	
	/// <summary>
	/// Adds one weighted term per feature of the position, then, when doors are given, adds terms
	/// for which doors can be seen from the cell. The sign of each tacPosPrefs weight decides
	/// whether a feature helps or hurts.
	/// </summary>
	public static float rateTacticalPosition(EnemyCharacter enemy, TacticalPosition tp, List<GridCell> doorsOfInterest)
	{
		GridCell cell = tp.cell();
		float points = 0;
		
		// the closer the better
		float dist = GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, cell);
		// A negative distanceToReachWeight makes far positions score lower; a positive one would
		// reward distance.
		points += dist * enemy.tacPosPrefs.distanceToReachWeight;
		
		// in corner
		if (tp.isCorner)
		{
			points += enemy.tacPosPrefs.inCornerWeight;
		}
		if (tp.isSneakSpot)
		{
			points += enemy.tacPosPrefs.sneakySpotWeight;
		}
		if (tp.isLeaning)
		{
			points += enemy.tacPosPrefs.isLeaningWeight;
		}
		// Scales with the number of adjacent cover pieces, e.g. 3 pieces with a weight of 2 add 6.
		points += enemy.tacPosPrefs.nextToCoverWeight*tp.numAdjacentCover;
		
		if (doorsOfInterest.Count == 0)
		{
			// last door with player, no need for more checks
			return points;
		}
		
		// Doors of the position's own room that are not in doorsOfInterest are still rated below,
		// but only for whether they can be seen.
		List<GridCell> unlikelyEntryPoints = new List<GridCell>();
		Room playerRoom = cell.MyRoom();
		foreach (GridCell door in playerRoom.doors)
		{
			if (!doorsOfInterest.Contains(door))
			{
				unlikelyEntryPoints.Add(door);
			}
		}
		
		bool seeingAllLikelyEntries = true;
		foreach (GridCell door in doorsOfInterest)
		{
			// A door cell is tested through its neighbour on this room's side: the up cell if it
			// is passable and in this room, else the down cell; when up is missing or impassable,
			// the left cell, or the right one if left lies in another room.
			GridCell cellIn = door.upCell();
			// findout if we're hitting on the up or down side
			GridCell cellToCheck = cellIn;
			if (cellIn != null && cellIn.isPassable())
			{
				if (cellIn.MyRoom() != playerRoom)
				{
					cellToCheck = door.downCell();
				}
			}
			else
			{
				cellToCheck = door.leftCell();
				if (cellToCheck.MyRoom() != playerRoom)
				{
					cellToCheck = door.rightCell();
				}
			}
			
			// check if we can see this door
			if (LineHelper.shotBlocked(cell, cellToCheck))
			{
				seeingAllLikelyEntries = false;
			}
			else
			{
				// The difference is folded into 0 to 180, e.g. facing 350 with the door at 10
				// gives 340, folded to 20. It is then compared against the full angleOfView value.
				float angleDiff = Mathf.Abs(angleToFaceCell(cell, cellToCheck) - tp.directionToFace);
				if (angleDiff > 180f)
				{
					angleDiff = 360f - angleDiff;
				}
				if (angleDiff < enemy.angleOfView)
				{
					points += enemy.tacPosPrefs.likelyEntryPointSeenWeight;
				}
				else
				{
					seeingAllLikelyEntries = false;
				}
			}
		}
		
		if (seeingAllLikelyEntries)
		{
			points += enemy.tacPosPrefs.seesAllLikelyEntryPointsWeight;
		}
		
		// Unlikely doors only need a clear line; facing does not matter for them.
		foreach (GridCell door in unlikelyEntryPoints)
		{
			GridCell cellIn = door.upCell();
			// findout if we're hitting on the up or down side
			GridCell cellToCheck = cellIn;
			if (cellIn != null && cellIn.isPassable())
			{
				if (cellIn.MyRoom() != playerRoom)
				{
					cellToCheck = door.downCell();
				}
			}
			else
			{
				cellToCheck = door.leftCell();
				if (cellToCheck.MyRoom() != playerRoom)
				{
					cellToCheck = door.rightCell();
				}
			}
			
			// check if we can see this door
			if (!LineHelper.shotBlocked(cell, cellToCheck))
			{
				points += enemy.tacPosPrefs.unlikelyEntryPointSeenWeight;
			}
		}
		
		return points;
	}
	
	/// <summary>
	/// Starts from the enemy's own cell and its score, so the enemy stays put unless a reachable
	/// cell scores higher. evaluateCell adds random fuzz, so two calls on the same grid can choose
	/// differently.
	/// </summary>
	public static CharacterPlacement idealSpotWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		CharacterPlacement bestPlace = new CharacterPlacement(enemy.MyGridCell,enemy.directionOfView);
		float bestPoints = evaluateCell(enemy, enemy.MyGridCell);
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			float points = evaluateCell(enemy, cell);
			// If the current best cell is claimed by someone else, the next allowed cell replaces
			// it whatever its score, and bestPoints drops to that cell's score. Later cells are
			// then compared against the lower value.
			if (points > bestPoints || bestPlace.cell.isClaimed())
			{
				bestPoints = points;
				// Rotation 0 is a placeholder; the real facing is worked out once, for the winner
				// only.
				bestPlace = new CharacterPlacement(cell, 0f);
			}
		}
		
		bestPlace.rot = bestWayToLookFromCell(enemy, bestPlace.cell, true);
		
		// Claiming the chosen cell makes later searches by other enemies treat it as taken through
		// the isClaimed test.
		bestPlace.cell.claim();
		
		return bestPlace;
	}
	
	/// <summary>
	/// Picks the allowed reachable cell nearest the player, using evaluateCell only to break exact
	/// distance ties. The result is claimed like in idealSpotWithinRange.
	/// </summary>
	public static CharacterPlacement spotWithinRangeClosestToPlayer(EnemyCharacter enemy, PlayerCharacter player, float moveDistance)
	{
		CharacterPlacement bestPlace = new CharacterPlacement(enemy.MyGridCell,enemy.directionOfView);
		float bestDistance = GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, player.MyGridCell);
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		// An enemy whose cell belongs to no room, e.g. one still outside, searches from its entry
		// door instead.
		if (enemy.MyGridCell.MyRoom() == null && enemy.entryDoor != null)
		{
			cells = enemy.entryDoor.reachableCells(moveDistance);
		}
		
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			float dist = GridCell.LinearDistanceBetweenCells(cell, player.MyGridCell);
			if (dist < bestDistance || bestPlace.cell.isClaimed())
			{
				bestDistance = dist;
				bestPlace = new CharacterPlacement(cell, 0f);
				continue;
			}
			else if (dist == bestDistance)
			{
				// cellEval scores the current best and startCellEval scores the candidate; the
				// candidate only wins when it scores strictly higher.
				float cellEval = evaluateCell(enemy, bestPlace.cell);
				float startCellEval = evaluateCell(enemy, cell);
				if (startCellEval > cellEval)
				{
					bestPlace = new CharacterPlacement(cell, 0f);
				}

			}
		}
		
		bestPlace.rot = bestWayToLookFromCell(enemy, bestPlace.cell, true);
		
		bestPlace.cell.claim();
		
		return bestPlace;
	}

	/// <summary>
	/// Returns one placement per allowed reachable cell that has half cover from at least one
	/// opponent in the ptch list. Each placement faces the first such opponent found.
	/// </summary>
	public static List<CharacterPlacement> halfCoverWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		// Gathers players still in the game who are shooting at this enemy or are its current
		// target. If there are none, the result is empty.
		List<Character> ptch = new List<Character>();
		foreach (PlayerCharacter pc in GameManager.m.playerCharacters)
		{
			if (pc.isOutOfTheGame())
			{
				continue;
			}
			if (pc.personShootingAt == enemy || enemy.personShootingAt == pc)
			{
				ptch.Add(pc);
			}
		}
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			foreach (Character pc in ptch)
			{
				if (cell.hasHalfCoverFromCell(pc.MyGridCell))
				{
					placeList.Add(new CharacterPlacement(cell, cell.angleToFaceCell(pc.MyGridCell)));
					break;
				}
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Unlike the half-cover search there is no break here, so a cell appears once for every
	/// engaged character it has full cover from, each copy facing that character.
	/// </summary>
	public static List<CharacterPlacement> fullCoverWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
			{
				if (cell.hasFullCoverFromCharacter(enemy, pc))
				{
					float angleToFace = cell.angleToFaceCell(pc.MyGridCell);
					GridCell cellLeaningInto = cell.cellLeaningIntoForCover(angleToFace);
					placeList.Add(new CharacterPlacement(cell, angleToFace));
				}
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Keeps full-cover spots whose mean distance to the engaged characters exceeds the current
	/// mean by more than 1.5. Example: a current mean of 4 keeps a spot at mean 6 but drops one at
	/// 5.5.
	/// </summary>
	public static List<CharacterPlacement> fullCoverFallBackWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		float sumDistBefore = 0f;
		foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
		{
			sumDistBefore += GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, pc.MyGridCell);
		}
		// With no engaged characters this is 0/0, which is NaN in float arithmetic; every later
		// comparison with NaN is false, so nothing is added.
		sumDistBefore /= enemy.behaviorKnowledge.guysEngagedWith.Count;
		
		List<CharacterPlacement> fullCoverList = fullCoverWithinRange(enemy, moveDistance);
		foreach (CharacterPlacement place in fullCoverList)
		{
			float sumDistAfter = 0f;
			foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
			{
				sumDistAfter += GridCell.LinearDistanceBetweenCells(place.cell, pc.MyGridCell);
			}
			sumDistAfter /= enemy.behaviorKnowledge.guysEngagedWith.Count;
			
			if (sumDistAfter > sumDistBefore+1.5f)
			{
				placeList.Add(place);
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Same as the full-cover fall-back, but candidates come from halfCoverWithinRange. That list
	/// is built from the ptch shooters, not from guysEngagedWith, so it can be non-empty even when
	/// the averages are NaN and nothing is kept.
	/// </summary>
	public static List<CharacterPlacement> halfCoverFallBackWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		float sumDistBefore = 0f;
		foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
		{
			sumDistBefore += GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, pc.MyGridCell);
		}
		sumDistBefore /= enemy.behaviorKnowledge.guysEngagedWith.Count;
		
		List<CharacterPlacement> halfCoverList = halfCoverWithinRange(enemy, moveDistance);
		foreach (CharacterPlacement place in halfCoverList)
		{
			float sumDistAfter = 0f;
			foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
			{
				sumDistAfter += GridCell.LinearDistanceBetweenCells(place.cell, pc.MyGridCell);
			}
			sumDistAfter /= enemy.behaviorKnowledge.guysEngagedWith.Count;
			
			if (sumDistAfter > sumDistBefore+1.5f)
			{
				placeList.Add(place);
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Mirror of the fall-back search: a spot is kept only when its mean distance to the engaged
	/// characters is more than 1.5 below the current mean, e.g. 6 now needs under 4.5.
	/// </summary>
	public static List<CharacterPlacement> fullCoverAdvanceWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		float sumDistBefore = 0f;
		foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
		{
			sumDistBefore += GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, pc.MyGridCell);
		}
		sumDistBefore /= enemy.behaviorKnowledge.guysEngagedWith.Count;
		
		List<CharacterPlacement> fullCoverList = fullCoverWithinRange(enemy, moveDistance);
		foreach (CharacterPlacement place in fullCoverList)
		{
			float sumDistAfter = 0f;
			foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
			{
				sumDistAfter += GridCell.LinearDistanceBetweenCells(place.cell, pc.MyGridCell);
			}
			sumDistAfter /= enemy.behaviorKnowledge.guysEngagedWith.Count;
			
			if (sumDistAfter < sumDistBefore-1.5f)
			{
				placeList.Add(place);
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Half-cover version of the advance search; the same NaN rule applies when guysEngagedWith is
	/// empty.
	/// </summary>
	public static List<CharacterPlacement> halfCoverAdvanceWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		float sumDistBefore = 0f;
		foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
		{
			sumDistBefore += GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, pc.MyGridCell);
		}
		sumDistBefore /= enemy.behaviorKnowledge.guysEngagedWith.Count;
		
		List<CharacterPlacement> halfCoverList = halfCoverWithinRange(enemy, moveDistance);
		foreach (CharacterPlacement place in halfCoverList)
		{
			float sumDistAfter = 0f;
			foreach (Character pc in enemy.behaviorKnowledge.guysEngagedWith)
			{
				sumDistAfter += GridCell.LinearDistanceBetweenCells(place.cell, pc.MyGridCell);
			}
			sumDistAfter /= enemy.behaviorKnowledge.guysEngagedWith.Count;
			
			if (sumDistAfter < sumDistBefore-1.5f)
			{
				placeList.Add(place);
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// With no opposing cells every allowed reachable cell counts as hidden and is returned.
	/// </summary>
	public static List<CharacterPlacement> outOfSightWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			// make sure cell is hidden from all possible opponents
			bool hidden = true;
			foreach (GridCell cellOpposing in enemy.behaviorKnowledge.opposingCells)
			{
				if (!LineHelper.shotBlocked(cellOpposing, cell ))
				{
					hidden= false;
					break;
				}
			}
			if (hidden)
			{
				// The facing is computed for each hidden cell here, not just for one winner, so
				// the cost grows with the number of cells found.
				float angle = bestWayToLookFromCell(enemy, cell, true);
				placeList.Add(new CharacterPlacement(cell, angle));
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// A cell qualifies as soon as it flanks any one opposing cell, and it is added only once,
	/// facing that opponent.
	/// </summary>
	public static List<CharacterPlacement> flankingWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			foreach (GridCell opposing in enemy.behaviorKnowledge.opposingCells)
			{
				float angleToFace = angleToFaceCell(cell, opposing);
				// When the cell allows leaning toward the opponent, flanking is tested from the
				// lean cell. The placement still records the standing cell.
				GridCell cellLeaningInto = cell.cellLeaningIntoForCover(angleToFace);
				GridCell endCell = cell;
				if (cellLeaningInto != null)
				{
					endCell = cellLeaningInto;
				}
				if (endCell.flanksCell(opposing ))
				{
					placeList.Add(new CharacterPlacement(cell, angleToFace));
					break;
				}
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Stricter than flankingWithinRange: the flank must also come with cover, either through a
	/// lean into cover or through half cover from the opponent at the standing cell.
	/// </summary>
	public static List<CharacterPlacement> flankingWithCoverWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		List<CharacterPlacement> placeList = new List<CharacterPlacement>();
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			foreach (GridCell opposing in enemy.behaviorKnowledge.opposingCells)
			{
				float angleToFace = angleToFaceCell(cell, opposing);
				GridCell cellLeaningInto = cell.cellLeaningIntoForCover(angleToFace);
				GridCell endCell = cell;
				if (cellLeaningInto != null)
				{
					endCell = cellLeaningInto;
				}
				if (endCell.flanksCell(opposing ))
				{
					// When cellLeaningInto is null, endCell is the standing cell itself, so the
					// half-cover test is made from where the enemy will stand.
					if (cellLeaningInto != null || endCell.hasHalfCoverFromCell(opposing))
					{
						placeList.Add(new CharacterPlacement(cell, angleToFace));
						break;
					}
				}
			}
		}
		
		return placeList;
	}
	
	/// <summary>
	/// Same search-and-claim pattern as idealSpotWithinRange, but each cell is scored with
	/// evaluateFightingPosition against the engaged characters.
	/// </summary>
	public static CharacterPlacement findFightingPosWithinRange(EnemyCharacter enemy, float moveDistance)
	{
		CharacterPlacement bestPlace = new CharacterPlacement(enemy.MyGridCell,enemy.directionOfView);
		float bestPoints = evaluateFightingPosition(enemy, enemy.MyGridCell, enemy.behaviorKnowledge.guysEngagedWith);
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			float points = evaluateFightingPosition(enemy, cell, enemy.behaviorKnowledge.guysEngagedWith);
			if (points > bestPoints || bestPlace.cell.isClaimed())
			{
				bestPoints = points;
				bestPlace = new CharacterPlacement(cell, 0f);
			}
		}
		
		bestPlace.rot = bestWayToLookFromCell(enemy, bestPlace.cell, true);
		
		bestPlace.cell.claim();
		
		return bestPlace;
	}
	
	
	/// <summary>
	/// Picks the allowed reachable cell farthest from cellAvoiding, stopping at the first one that
	/// is at least howFarMax away. If none is farther than the current cell, the enemy stays where
	/// it is.
	/// </summary>
	public static CharacterPlacement idealSpotAwayFromCell(EnemyCharacter enemy, float moveDistance, GridCell cellAvoiding, float howFarMax)
	{
		CharacterPlacement bestPlace = new CharacterPlacement(enemy.MyGridCell,enemy.directionOfView);
		float bestDist = GridCell.LinearDistanceBetweenCells(cellAvoiding, enemy.MyGridCell);
		
		// The travel range is capped at howFarMax, e.g. moveDistance 8 with howFarMax 5 searches
		// only cells within 5.
		if (howFarMax < moveDistance)
		{
			moveDistance = howFarMax;
		}
		
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			float dist = GridCell.LinearDistanceBetweenCells(cellAvoiding, cell);
			if (dist > bestDist)
			{
				bestPlace = new CharacterPlacement(cell, 0f);
				bestDist = dist;
				// Stopping early means the first cell that reaches the limit wins, not the
				// farthest one.
				if (bestDist >= howFarMax)
				{
					break;
				}
			}
		}
		
		// The enemy faces along its direction of travel, from its current cell toward the
		// destination.
		bestPlace.rot = enemy.MyGridCell.angleToFaceCell(bestPlace.cell);
		
		bestPlace.cell.claim();
		
		return bestPlace;
	}
	
	/// <summary>
	/// Ignores cells suppressed from a spot they lack half cover from, then ranks the rest by
	/// adjacent cover minus distance travelled. Unlike the other single-result searches, it does
	/// not claim the chosen cell.
	/// </summary>
	public static CharacterPlacement idealCoverOutOfSuppression(EnemyCharacter enemy, float moveDistance)
	{
		List<GridCell> cells = enemy.MyGridCell.reachableCells(moveDistance);
		float maxFromFullCover = -100f;
		GridCell bestCell = enemy.MyGridCell;
		foreach (GridCell cell in cells)
		{
			if (!enemy.allowedToGoToCell(cell))
			{
				continue;
			}
			if (cell.isSuppressed)
			{
				bool exposed = false;
				foreach (Vector2 suppressedFromPos in cell.suppressedFrom)
				{
					// Suppression sources are stored as Vector2 positions and are rounded to the
					// nearest grid coordinates before the cover test.
					GridCell cellRelative = GridManager.gridManager.getCell(Mathf.RoundToInt(suppressedFromPos.x),Mathf.RoundToInt(suppressedFromPos.y));
					if (!cell.hasHalfCoverFromCell(cellRelative))
					{
						exposed = true;
						break;
					}
				}
				if (exposed)
				{
					continue;
				}
			}
			
			List<GridCell> adjacentCells = cell.GetDirectlyAdjacentCells();
			int fullCoverPoints = 0;
	  
	  		foreach (GridCell cell2 in adjacentCells)
			{
				if (cell2.isFullCover)
				{
					// A neighbour flagged both full and half cover scores 3, since the two tests
					// are separate ifs.
					fullCoverPoints += 2;
				}
				if (cell2.isHalfCover || cell2.isThreeQuartersCover)
				{
					fullCoverPoints += 1;
				}
			}
			// Cells with no adjacent cover are never chosen, so the enemy's own cell is the
			// fallback when no cell has any.
			if (fullCoverPoints > 0)
			{
				// Example: one full and one half-cover neighbour give 3 points, tripled to 9; at a
				// distance of 2 the cell scores 7.
				float totalFullCoverPoints = fullCoverPoints*3;
				float distanceFromToPoints = GridCell.LinearDistanceBetweenCells(cell, enemy.MyGridCell);
				totalFullCoverPoints -= distanceFromToPoints;
				if (totalFullCoverPoints > maxFromFullCover)
				{
					maxFromFullCover = totalFullCoverPoints;
					bestCell = cell;
				}
			}
		}
	
		CharacterPlacement bestPlace = new CharacterPlacement(bestCell, bestWayToLookFromCell(enemy, bestCell, true));
	
		return bestPlace;
	}
	
	/// <summary>
	/// Each rater returns a signed contribution, and the sum starts at 100. Only the last term is
	/// random, so differences between cells come from the other terms plus up to
	/// cellFuzzinessWeight of noise.
	/// </summary>
	public static float evaluateCell(EnemyCharacter enemy, GridCell cell)
	{
		float value = 100f;
		
		value += rateLineOfSightToKnownPlayers(enemy, cell);
		value += rateLineOfSightToKnownSounds(enemy, cell);
		value += rateHiddenFromKnownPlayers(enemy, cell);
		value += rateDistanceFromKnownPlayers(enemy, cell);
		value += rateDistanceFromOtherEnemies(enemy, cell);
		value += rateCoverProvided(enemy, cell);
		value += rateAreaOfOperations(enemy, cell);
		value += rateDistanceFromCurrentSpot(enemy, cell);
		value += rateAvoidingDeathSpots(enemy, cell);
		value += rateFuzziness(enemy);
		
		return value;
	}
	
		
	/// <summary>
	/// Scores a cell against a specific set of opponents using outOfCoverPrefs rather than the
	/// personality weights.
	/// </summary>
	public static float evaluateFightingPosition(EnemyCharacter enemy, GridCell cell, List<Character> guysEngagedWith )
	{
		// this is kind of a different scheme. we're trying to find cover from a particular character or characters
		float value = 100f;
		
		// rate position based on distance from all players and the angle involved to opposing player(s)
		float minDist = 1000;
		foreach (Character pc in guysEngagedWith)
		{
			GridCell pcCell = pc.MyGridCell;
			// A leaning opponent is treated as standing in the cell it leans into, for both the
			// sight line and the distance.
			if (pc.isLeaning)
			{
				pcCell = pc.cellLeaningInto;
			}
			if (LineHelper.shotBlocked(pcCell,cell))
			{
				value += enemy.outOfCoverPrefs.outOfSightWeight;
			}
			else
			{
				if (cell.hasHalfCoverFromCell(pcCell))
				{
					value += enemy.outOfCoverPrefs.coverFromOpponentsWeight;
				}
				// The flank test uses the opponent's own cell even when it is leaning: it scores
				// when that cell lacks half cover from the candidate.
				if (!pc.MyGridCell.hasHalfCoverFromCell(cell))
				{
					value += enemy.outOfCoverPrefs.flanksOpponentWeight;
				}
			}
			float dist = GridCell.LinearDistanceBetweenCells(pcCell, cell);
			if (dist < minDist)
			{
				minDist = dist;
			}
		}
		// With no engaged characters minDist stays 1000, so this term becomes 1000 times the
		// weight and outweighs the others.
		value += minDist*enemy.outOfCoverPrefs.distanceFromOpponentsWeight;
		
		float distFromCurrent = GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, cell);
		value += distFromCurrent*enemy.outOfCoverPrefs.distanceFromCurrentSpotWeight;
		
		// rate position for peeking aspects
		List<GridCell> cellsTo = cell.GetAdjacentCells(false);
		foreach (GridCell cellT in cellsTo)
		{
			// Full cover takes priority; a neighbour counts as half cover only when it is not full
			// cover.
			if (cellT.isFullCover)
			{
				value += enemy.outOfCoverPrefs.nextToFullCoverWeight;
			}
			else if (cellT.isHalfCover || cellT.isThreeQuartersCover)
			{
				value += enemy.outOfCoverPrefs.nextToHalfCoverWeight;
			}
		}

		value += rateFuzziness(enemy);
		
		return value;
	}
	
	
	/// <summary>
	/// Grid distance from the enemy's current cell, scaled by the personality weight; for the
	/// current cell itself this is zero.
	/// </summary>
	public static float rateDistanceFromCurrentSpot(EnemyCharacter enemy, GridCell cell)
	{
		float value = GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, cell);
		return value*enemy.personality.distanceWeights.distanceFromCurrentSpotWeight;
	}
	
	/// <summary>
	/// Counts sight lines from the cell and from each lean cell it allows, toward every known
	/// player still in the game. Each viewpoint and player pair is counted separately, e.g. two
	/// players seen from the cell and one lean cell give a fullSightCount of 4.
	/// </summary>
	public static float rateLineOfSightToKnownPlayers(EnemyCharacter enemy, GridCell cell)
	{
		if (enemy.knowledge.isSufferingMemoryLoss())
		{
			// we're in a deep sleep, what are we thinking about
			return 0f;
		}
	
		List<GridCell> cellsLookingFrom = new List<GridCell>();
		cellsLookingFrom.Add(cell);
		float inCoverAddition = 0f;
		// Tries the 8 directions 0, 45, ..., 315; duplicate lean cells are added only once.
		for (int i = 0; i < 360; i+= 45)
		{
			GridCell leanedCell = cell.cellLeaningIntoForCover(i);
			if (leanedCell != null && !cellsLookingFrom.Contains(leanedCell))
			{
				// This is an assignment, so the lean bonus is applied once whenever any lean cell
				// exists, however many there are.
				inCoverAddition = enemy.personality.hiddenAndCoverWeights.ableToLeanFromWeight;
				cellsLookingFrom.Add(leanedCell);
			}
		}
		
		int fullSightCount = 0;
		int partialSightCount = 0;
		int inCoverCount = 0;
	
		foreach (EnemyCharacter.SoldierKnowledge pkKnowledge in enemy.knowledge.knownPlayerSoldiers)
		{
			if (pkKnowledge.soldier.isOutOfTheGame())
			{
				continue;
			}
			foreach (GridCell spottingCell in cellsLookingFrom)
			{
				bool inCoverInOtherCell = false;
				
				// With full knowledge the player's real cell is used; otherwise the last cell the
				// enemy knew about.
				GridCell knownCell = pkKnowledge.lastKnownCell;
				if (pkKnowledge.hasFullKnowledge)
				{
					knownCell = pkKnowledge.soldier.MyGridCell;
				}
				
				// do they have a chance to see us?
				if (!LineHelper.shotBlocked(spottingCell, knownCell))
				{
					// A lean viewpoint whose standing cell has no line to the player means the
					// enemy can peek and duck back.
					if (spottingCell != cell && LineHelper.shotBlocked(cell, knownCell))
					{
						inCoverInOtherCell = true;
					}
					List<GridCell> cellsBetween = LineHelper.CellsTraversed(spottingCell, knownCell);
					bool inCoverInKnownCell = false;
					float dist= GridCell.LinearDistanceBetweenCells(spottingCell, knownCell);
					// Within 2 cells the cover tests are skipped: the peek flag keeps its value
					// from above, and the sight is counted as full sight.
					if (dist > 2)
					{
						inCoverInOtherCell = spottingCell.hasHalfCoverFromCell(knownCell);
						inCoverInKnownCell = knownCell.hasHalfCoverFromCell(spottingCell);
					}
					if (inCoverInOtherCell)
					{
						inCoverCount++;
					}
					if (inCoverInKnownCell)
					{
						partialSightCount++;
					}
					else
					{
						fullSightCount++;
					}
				}
			}
		}
		
		float value = fullSightCount*enemy.personality.lineOfSightWeights.lineOfSightToPlayersWeight;
	
		value += partialSightCount*enemy.personality.lineOfSightWeights.lineOfSightToPlayersInCoverWeight;
		value += inCoverCount*enemy.personality.hiddenAndCoverWeights.inCoverFromPlayers360Weight;
		value += inCoverAddition;
		
		// Only one of the two bonuses applies; full sight of any player outranks partial sight.
		if (fullSightCount > 0)
		{
			value += enemy.personality.lineOfSightWeights.lineOfSightToAtLeastOnePlayerWeight;
		}
		else if (partialSightCount > 0)
		{
			value += enemy.personality.lineOfSightWeights.lineOfSightToAtLeastOnePlayerInCoverWeight;
		}
		
		return value;
	}
	
	
	/// <summary>
	/// Works like the player sight rating but for heard sounds, with no partial-sight category.
	/// </summary>
	public static float rateLineOfSightToKnownSounds(EnemyCharacter enemy, GridCell cell)
	{
		if (enemy.knowledge.isSufferingMemoryLoss() || enemy.knowledge.soundsHeard.Count == 0)
		{
			// we're in a deep sleep or didn't hear anything
			return 0f;
		}
	
		List<GridCell> cellsLookingFrom = new List<GridCell>();
		cellsLookingFrom.Add(cell);
		// Only the four diagonals 45, 135, 225 and 315 are tried for leaning here.
		for (int i = 45; i < 360; i+= 90)
		{
			GridCell leanedCell = cell.cellLeaningIntoForCover(i);
			if (leanedCell != null && !cellsLookingFrom.Contains(leanedCell))
			{
				cellsLookingFrom.Add(leanedCell);
			}
		}
		
		int sightCount = 0;
		int inCoverCount = 0;
	
		foreach (EnemyCharacter.SoundKnowledge soundHeard in enemy.knowledge.soundsHeard)
		{
			foreach (GridCell spottingCell in cellsLookingFrom)
			{
				bool inCover = false;
				
				// do they have a chance to see it?
				if (!LineHelper.shotBlocked(spottingCell, soundHeard.cellFrom))
				{
					sightCount++;
					// A peek from a lean cell while the standing cell is blocked counts as cover
					// and skips the distance check for that viewpoint.
					if (spottingCell != cell && LineHelper.shotBlocked(cell, soundHeard.cellFrom))
					{
						inCoverCount++;
						continue;
					}
					
					float dist= GridCell.LinearDistanceBetweenCells(spottingCell, soundHeard.cellFrom);
					if (dist > 2)
					{
						inCover = spottingCell.hasHalfCoverFromCell(soundHeard.cellFrom);
					}
					if (inCover)
					{
						inCoverCount++;
					}
				}
			}
		}
		
		float value = sightCount*enemy.personality.lineOfSightWeights.lineOfSightToSoundsWeight;
		value += inCoverCount*enemy.personality.hiddenAndCoverWeights.inCoverFromSounds360Weight;
		if (sightCount > 0)
		{
			value += enemy.personality.lineOfSightWeights.lineOfSightToAtLeastOneSoundWeight;
		}
		
		return value;
	}
	
	/// <summary>
	/// Counts known players who cannot see the cell, and among those who can, the ones it has half
	/// cover from at more than 2 cells.
	/// </summary>
	public static float rateHiddenFromKnownPlayers(EnemyCharacter enemy, GridCell cell)
	{
		if (enemy.knowledge.isSufferingMemoryLoss())
		{
			// we're in a deep sleep, what are we thinking about
			return 0f;
		}
	
		int hiddenCount = 0;
		int inCoverCount = 0;
		
		foreach (EnemyCharacter.SoldierKnowledge pkKnowledge in enemy.knowledge.knownPlayerSoldiers)
		{
			if (pkKnowledge.soldier.isOutOfTheGame())
			{
				continue;
			}
			// see if player has a chance to see us
			if (pkKnowledge.hasFullKnowledge)
			{
				// With full knowledge the player's own sight check is used.
				if (!pkKnowledge.soldier.canSeeTargetCell(cell))
				{
					hiddenCount++;
					continue;
				}
			}
			else
			{
				// Without full knowledge the player's view cone is rebuilt from their last known
				// cell, facing, lean cell, angleOfView and maxVisionDistance.
				List<GridCell> visibleOne = FieldOfViewHelper.visibleCells(pkKnowledge.lastKnownCell, pkKnowledge.lastKnownCell.cellLeaningIntoForCover(pkKnowledge.lastKnownDirection), pkKnowledge.soldier.angleOfView, pkKnowledge.lastKnownDirection, pkKnowledge.soldier.maxVisionDistance);
				if (!visibleOne.Contains(cell))
				{
					hiddenCount++;
					continue;
				}
			}
			GridCell knownCell = pkKnowledge.lastKnownCell;
			if (pkKnowledge.hasFullKnowledge)
			{
				knownCell = pkKnowledge.soldier.MyGridCell;
			}
			float dist= GridCell.LinearDistanceBetweenCells(knownCell, cell);
			if (dist > 2)
			{
				if (cell.hasHalfCoverFromCell(knownCell))
				{
	  				inCoverCount++;
	  			}
			}
		}
	
		return hiddenCount*enemy.personality.hiddenAndCoverWeights.hiddenFromPlayersWeight+inCoverCount*enemy.personality.hiddenAndCoverWeights.inCoverFromPlayersWeight;
		
	}
	
	
	/// <summary>
	/// Uses world-space positions and Vector3.Distance rather than grid distance, and keeps the
	/// nearest player.
	/// </summary>
	public static float rateDistanceFromKnownPlayers(EnemyCharacter enemy, GridCell cell)
	{
		if (enemy.knowledge.isSufferingMemoryLoss())
		{
			// we're in a deep sleep, what are we thinking about
			return 0f;
		}
		
		if (enemy.knowledge.knownPlayerSoldiers.Count == 0)
		{
			// Returns zero only when no soldiers are known. If all known soldiers are out of the
			// game, minDist stays 1000 and the result is 1000 times the weight.
			return 0f;
		}
		
		float minDist = 1000f;
		foreach (EnemyCharacter.SoldierKnowledge pkKnowledge in enemy.knowledge.knownPlayerSoldiers)
		{
			if (pkKnowledge.soldier.isOutOfTheGame())
			{
				continue;
			}
			Vector3 playerPosition = pkKnowledge.lastKnownCell.position;
			if (pkKnowledge.hasFullKnowledge)
			{
				playerPosition = pkKnowledge.soldier.MyGridCell.position;
			}
			float dist = Vector3.Distance(cell.position, playerPosition);
			if (dist < minDist)
			{
				minDist = dist;
			}
		}
		
		return minDist*enemy.personality.distanceWeights.distanceFromPlayersWeight;
		
	}
	
	/// <summary>
	/// For an enemy whose AI has a chosen end place, that destination is used instead of its
	/// current cell, so cells where allies are heading count as occupied. The rated enemy is not
	/// skipped if it is in the list itself.
	/// </summary>
	public static float rateDistanceFromOtherEnemies(EnemyCharacter enemy, GridCell cell)
	{
		float minDist = 1000f;
		foreach (EnemyCharacter otherEn in GameManager.m.enemyCharacters)
		{
			if (otherEn.isDead())
			{
				// if dead don't count them
				continue;
			}
			if (otherEn.myAI == null)
			{
				float dist = Vector3.Distance(cell.position, otherEn.MyGridCell.position);
				if (dist < minDist)
				{
					minDist = dist;
				}
			}
			else
			{
				CharacterPlacement endPlace = otherEn.myAI.endPlace;
				if (endPlace == null)
				{
					float dist = Vector3.Distance(cell.position, otherEn.MyGridCell.position);
					if (dist < minDist)
					{
						minDist = dist;
					}
				}
				else
				{
					float dist = Vector3.Distance(cell.position, endPlace.cell.position);
					if (dist < minDist)
					{
						minDist = dist;
					}
				}
			}
		}
		
		return minDist*enemy.personality.distanceWeights.distanceFromOtherEnemiesWeight;
	}
	
	/// <summary>
	/// The area of operations is checked first, so a cell inside both zones gets only the
	/// operations weight.
	/// </summary>
	public static float rateAreaOfOperations(EnemyCharacter enemy, GridCell cell)
	{
		if (enemy.usesAreaOfOperations && enemy.areaOfOperations.IsCellWithinZone(cell))
		{
			return enemy.personality.areaOfOperationsWeight;
		}
		
		if (enemy.usesAreaOfAvoidance && enemy.areaOfAvoidance.IsCellWithinZone(cell))
		{
			return enemy.personality.areaOfAvoidanceWeight;
		}
		
		return 0f;
	}
	
	/// <summary>
	/// The penalty stacks, e.g. two known deaths within the stay-away distance add the penalty
	/// twice.
	/// </summary>
	public static float rateAvoidingDeathSpots(EnemyCharacter enemy, GridCell cell)
	{
		float value = 0f;
		
		foreach (EnemyCharacter.Knowledge.DeathKnowledge deathKnowledge in enemy.knowledge.deathsAwareOf)
		{
			float distance = GridCell.LinearDistanceBetweenCells(cell, deathKnowledge.cell);

			if (distance <= enemy.personality.deathCellWeights.distanceToStayAwayFromDeathCell)
			{
				// penalize for being too close to a place we know it's dangerous
				value += enemy.personality.deathCellWeights.nearDeathCellPenaltyWeight;
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// The noise is a uniform float from 0 to the weight; a zero weight skips the random call.
	/// </summary>
	public static float rateFuzziness(EnemyCharacter enemy)
	{
		if (enemy.personality.cellFuzzinessWeight == 0f)
		{
			return 0f;
		}
		return Random.Range(0f, enemy.personality.cellFuzzinessWeight);
	}
	
	/// <summary>
	/// Checks all 8 neighbours by coordinates. Any neighbour getCell gives as null is skipped, and
	/// full cover takes priority over half cover.
	/// </summary>
	public static float rateCoverProvided(EnemyCharacter enemy, GridCell cell)
	{
		float value = 0f;
		
		GridCell[] adjacentCells = new GridCell[8];
		int x = cell.xCoordinate;
		int y = cell.zCoordinate;
		
		adjacentCells[0] = GridManager.gridManager.getCell(x,y+1);
		adjacentCells[1] = GridManager.gridManager.getCell(x,y-1);
		adjacentCells[2] = GridManager.gridManager.getCell(x+1,y);
		adjacentCells[3] = GridManager.gridManager.getCell(x-1,y);
		adjacentCells[4] = GridManager.gridManager.getCell(x-1,y-1);
		adjacentCells[5] = GridManager.gridManager.getCell(x-1,y+1);
		adjacentCells[6] = GridManager.gridManager.getCell(x+1,y+1);
		adjacentCells[7] = GridManager.gridManager.getCell(x+1,y-1);
		
		foreach (GridCell adjCell in adjacentCells)
		{
			if (adjCell == null)
			{
				continue;
			}
			if (adjCell.isFullCover)
			{
				value += enemy.personality.hiddenAndCoverWeights.fullCoverWeight;
			}
			else if (adjCell.isHalfCover || adjCell.isThreeQuartersCover)
			{
				value += enemy.personality.hiddenAndCoverWeights.halfCoverWeight;
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// Measures clockwise from grid +z: +z is 0, +x is 90, -z is 180 and -x is 270. Vector3.Angle
	/// only returns 0 to 180, so the result is mirrored when x is negative, e.g. dx -1, dz 0 gives
	/// 90, then 270.
	/// </summary>
	public static float angleToFaceCell(GridCell cellFrom, GridCell cellTo)
	{
		Vector3 dirVector = new Vector3(cellTo.xCoordinate-cellFrom.xCoordinate, cellTo.zCoordinate-cellFrom.zCoordinate, 0f);
		float angle = Vector3.Angle(Vector3.up, dirVector);
		if (dirVector.x < 0)
		{
			angle = 360 - angle;
		}
		return angle;
	}
	
	
	/// <summary>
	/// Returns at once the first angle toward a known player or sound whose cell falls inside the
	/// resulting view. Otherwise it sweeps 12 angles 30 degrees apart and keeps any that rates
	/// higher than the last target angle tried. isLastCell decides whether leaning into cover is
	/// allowed when building the view.
	/// </summary>
	public static float bestWayToLookFromCell(EnemyCharacter enemy, GridCell cellLookingFrom, bool isLastCell)
	{
		float bestAngle = 0f;
		float bestRating = -1000f;
		
		if (!enemy.knowledge.isSufferingMemoryLoss())
		{
			foreach (EnemyCharacter.SoldierKnowledge pkKnowledge in enemy.knowledge.knownPlayerSoldiers)
			{
				if (pkKnowledge.soldier.isOutOfTheGame())
				{
					continue;
				}
				if (pkKnowledge.hasFullKnowledge)
				{
					bestAngle = angleToFaceCell(cellLookingFrom, pkKnowledge.soldier.MyGridCell);
				}
				else
				{
					bestAngle = angleToFaceCell(cellLookingFrom, pkKnowledge.lastKnownCell);
				}
				List<GridCell> visibleCells;
				if (isLastCell)
				{
					visibleCells = FieldOfViewHelper.visibleCells(cellLookingFrom, cellLookingFrom.cellLeaningIntoForCover(bestAngle), enemy.angleOfView, bestAngle, enemy.maxVisionDistance);
				}
				else
				{
					visibleCells = FieldOfViewHelper.visibleCells(cellLookingFrom, null, enemy.angleOfView, bestAngle, enemy.maxVisionDistance);
				}
				// The view is always checked for the last known cell, even when the angle was
				// aimed at the player's current cell under full knowledge.
				if (visibleCells.Contains(pkKnowledge.lastKnownCell))
				{
					return bestAngle;
				}
				// This overwrites the rating instead of keeping a maximum, so the sweep competes
				// against the last target tried and bestAngle keeps that target's angle unless a
				// swept angle beats it.
				bestRating = rateAngleFromCell(enemy, cellLookingFrom, bestAngle);
			}
			foreach (EnemyCharacter.SoundKnowledge soundHeard in enemy.knowledge.soundsHeard)
			{
				bestAngle = angleToFaceCell(cellLookingFrom, soundHeard.cellFrom);
				List<GridCell> visibleCells;
				if (isLastCell)
				{
					visibleCells = FieldOfViewHelper.visibleCells(cellLookingFrom, cellLookingFrom.cellLeaningIntoForCover(bestAngle), enemy.angleOfView, bestAngle, enemy.maxVisionDistance);
				}
				else
				{
					visibleCells = FieldOfViewHelper.visibleCells(cellLookingFrom, null, enemy.angleOfView, bestAngle, enemy.maxVisionDistance);
				}
				if (visibleCells.Contains(soundHeard.cellFrom))
				{
					return bestAngle;
				}
				bestRating = rateAngleFromCell(enemy, cellLookingFrom, bestAngle);
			}
		}
		// Because rateAngleFromCell adds random fuzz, the same cell can end up with different
		// angles between calls.
		for (int i = 0; i < 360; i+= 30)
		{
	   		float calcAngle = rateAngleFromCell(enemy, cellLookingFrom, i);
	
			if (calcAngle > bestRating)
			{
				bestAngle = i;
		  		bestRating = calcAngle;
			}
		}
		
		ScDebug.Log("best angle for "+enemy.name + " to look from "+cellLookingFrom + " is "+bestAngle + " because it was rated "+bestRating);
		
		return bestAngle;
	}
	
	
	/// <summary>
	/// Rates one facing from one cell: a lean bonus, a capped count of visible cells and fuzz,
	/// then, unless memory loss applies, a term for how far the facing is from the nearest known
	/// player or sound.
	/// </summary>
	public static float rateAngleFromCell(EnemyCharacter enemy, GridCell cellLookingFrom, float angleLooking)
	{
		float value = 0f;
	
		EnemyCharacter.Personality pers = enemy.personality;
	
		GridCell isLeaning = cellLookingFrom.cellLeaningIntoForCover(angleLooking);
		if (isLeaning != null)
		{
			value += pers.angleToFaceConsiderations.angleLeansIntoCoverWeight;
		}
		
		List<GridCell> visibleCells = FieldOfViewHelper.visibleCells(cellLookingFrom, isLeaning, enemy.angleOfView, angleLooking, enemy.maxVisionDistance);
	
		int numVisibleCells = visibleCells.Count;
		
		// The below-minimum penalty comes on top of the per-cell term below.
		if (numVisibleCells < pers.angleToFaceConsiderations.minNumCellsAngleSees)
		{
			value += pers.angleToFaceConsiderations.belowMinPenaltyWeight;
		}
		// Visible cells up to the threshold use one weight and the excess uses another, e.g. a
		// threshold of 10 with 14 cells gives 10 times the first weight plus 4 times the beyond
		// weight.
		if (numVisibleCells < pers.angleToFaceConsiderations.numCellsAngleSeesThreshold)
		{
			value += numVisibleCells*pers.angleToFaceConsiderations.numVisibleCellsAngleSeesWeight;
		}
		else
		{
			value +=  pers.angleToFaceConsiderations.numCellsAngleSeesThreshold *pers.angleToFaceConsiderations.numVisibleCellsAngleSeesWeight;
			value +=  (numVisibleCells - pers.angleToFaceConsiderations.numCellsAngleSeesThreshold) *pers.angleToFaceConsiderations.numVisibleCellsAngleSeesBeyondThresholdWeight;
		}
		if (enemy.personality.angleFuzzinessWeight > 0f)
		{
			value += Random.Range(0f, enemy.personality.angleFuzzinessWeight);
		}
		
		if (enemy.knowledge.isSufferingMemoryLoss())
		{
			return value;
		}
		
		// difference in angle from anybody we're looking for
		float minPkDist = 400f;
		float bestPKRating = 0f;
		float bestSoundRating = 0f;
		foreach (EnemyCharacter.SoldierKnowledge pkKnowledge in enemy.knowledge.knownPlayerSoldiers)
		{
			if (pkKnowledge.soldier.isOutOfTheGame())
			{
				continue;
			}
			
			float angleToPK = 0f;
			if (pkKnowledge.hasFullKnowledge)
			{
				angleToPK = angleToFaceCell(cellLookingFrom, pkKnowledge.soldier.MyGridCell);
			}
			else
			{
				angleToPK = angleToFaceCell(cellLookingFrom, pkKnowledge.lastKnownCell);
			}
			
			// The difference is folded into 0 to 180; only the player closest in angle sets
			// bestPKRating.
			float angleDiff = Mathf.Abs(angleToPK - angleLooking);
			if (angleDiff > 180)
			{
				angleDiff = 360 - angleDiff;
			}
			
			if (angleDiff < minPkDist)
			{
				minPkDist = angleDiff;
				if (angleDiff <= enemy.personality.angleToFaceConsiderations.angleDiffersFromFacingPersonThreshold)
				{
					bestPKRating = angleDiff * enemy.personality.angleToFaceConsiderations.angleDiffersFromFacingPersonAngleWeight;
				}
				else
				{
					bestPKRating = angleDiff * enemy.personality.angleToFaceConsiderations.angleDiffersFromFacingPersonAngleOutsideThresholdWeight;
				}
			}
		}
		
		foreach (EnemyCharacter aEnemy in GameManager.m.enemyCharacters)
		{
			if (aEnemy == enemy || aEnemy.isDead())
			{
				continue;
			}
			float distance = GridCell.LinearDistanceBetweenCells(aEnemy.MyGridCell, enemy.MyGridCell);
			if (distance <= enemy.personality.angleToFaceConsiderations.distanceConsiderEnemiesWithinForAngleChoice)
			{
			}
		}
		
		// The closest-angle search is reset so that sounds are ranked separately from players.
		minPkDist = 400f;
		foreach (EnemyCharacter.SoundKnowledge soundHeard in enemy.knowledge.soundsHeard)
		{
			float angleToSound = angleToFaceCell(cellLookingFrom, soundHeard.cellFrom);
			float angleDiff = Mathf.Abs(angleToSound - angleLooking);
			if (angleDiff > 180)
			{
				angleDiff = 360 - angleDiff;
			}
			if (angleDiff < minPkDist)
			{
				minPkDist = angleDiff;
				if (angleDiff <= enemy.personality.angleToFaceConsiderations.angleDiffersFromFacingSoundThreshold)
				{
					bestSoundRating = angleDiff * enemy.personality.angleToFaceConsiderations.angleDiffersFromFacingSoundAngleWeight;
				}
				else
				{
					bestSoundRating = angleDiff * enemy.personality.angleToFaceConsiderations.angleDiffersFromFacingSoundAngleOutsideThresholdWeight;
				}
			}
		}
		
		// use the best one	
		if (bestSoundRating > bestPKRating)
		{
			value += bestSoundRating;
		}
		else
		{
			value += bestPKRating;
		}
		
		return value;
	}
}

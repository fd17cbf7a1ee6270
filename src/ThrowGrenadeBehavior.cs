/*
 * Plans a grenade throw when the character holds a grenade, has full or half cover from at least
 * one foe, and at least one opposing character is in cover. Adjacent closed doors are opened for
 * the sight checks. Each reachable empty cell is scored by the active players its blast would
 * reach, and the throw is set up either straight from the current cell or from a leaning cell. The
 * doors are closed again before a ThrowGrenadeAI is returned with the target, the door to open,
 * the lean cell and the throw angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThrowGrenadeBehavior : Behavior {
	
	public int healthTooLowThreshold = 10;
	
	public ThrowGrenadeBehavior(EnemyCharacter guy){
		character = guy;
	}
	
	public override bool areConditionsMet(){//has a grenade, has cover from an engaged enemy who is in half or full cover
		if(character.hasGrenade == false){ return false; }
		if(character.behaviorKnowledge.numHaveFullCoverFrom > 0 
		   	|| character.behaviorKnowledge.numHaveHalfCoverFrom > 0){
			if( character.behaviorKnowledge.numOpposingInFullCover > 0 
			 	|| character.behaviorKnowledge.numOpposingInHalfCover > 0){
				return true;
			}
		}
		return false;
	}
	
	public override CharacterAI aiToApply(){
		float minDist = 10f;
		List<GridCell> doorsToOpen = new List<GridCell>();
		List<GridCell> cellsAdjacent = character.adjacentCells();
		foreach(GridCell cell in cellsAdjacent){
			if(cell.isDoor && cell.isDoorClosed()){
				doorsToOpen.Add(cell);
			}
		}
		// Opening doors here lets cellsCanThrowTo and visibleCells see through them; they are
		// closed again near the end.
		foreach(GridCell doorCell in doorsToOpen){
			doorCell.myDoorState = GridCell.doorState.Open;
		}
		List<GridCell> cellsCanShootTo = FieldOfViewHelper.cellsCanThrowTo(character.MyGridCell,minDist);
		
		float bestScoreToThrowTo = 0;
		Grenade gren = character.itemOne as Grenade;
		if(gren == null){ return null; }
		GridCell toTargetWithCenter = null;
		foreach(GridCell cellCanThrowTo in cellsCanShootTo){
			// Occupied cells are skipped, as are cells within the outer blast radius of the
			// thrower, so every candidate lies beyond that radius.
			if(cellCanThrowTo.occupants.Count > 0){ continue; }
			float dist = GridCell.LinearDistanceBetweenCells(character.MyGridCell,cellCanThrowTo);
			if(dist <= gren.outerEffectRadius){
				continue;
			}
			int score = 0;
			foreach(PlayerCharacter player in GameManager.m.playerCharacters){
				if(player.isOutOfTheGame()){ continue; }
				float distToPlayer = GridCell.LinearDistanceBetweenCells(cellCanThrowTo,player.MyGridCell);
				// A player more than 2 away behind a blocked line adds nothing; within 2, a
				// blocked line is ignored.
				bool punishForVisualBlock = (distToPlayer > 2f && LineHelper.shotBlocked(cellCanThrowTo,player.MyGridCell));
				if(punishForVisualBlock){ continue; }
				// Example: one player inside the inner radius and one between inner and outer
				// gives 150 + outerBaseDamage.
				if(distToPlayer < gren.innerEffectRadius){
					score += 150;
				}else if(distToPlayer < gren.outerEffectRadius){
					score += gren.outerBaseDamage;
				}
			}
			// The distance bonus only goes to cells that hit someone. A cell 6.2 away scoring 150
			// becomes 157, so with equal hits the farther cell wins; with equal totals the earlier
			// cell stays.
			if(score > 0){
				score += Mathf.CeilToInt(dist);//throwing the grenade further is better
			}
			if(score > bestScoreToThrowTo){
				bestScoreToThrowTo = score;
				toTargetWithCenter = cellCanThrowTo;
			}
		}
		
		GridCell cellToLeanForThrow = null;
		GridCell doorToOpen = null;
		float throwRotation = 0f;
		// A direct throw is tried first. If a 180 view from the current cell sees the target, no
		// lean is used.
		List<GridCell> visibleCells = FieldOfViewHelper.visibleCells(character.MyGridCell,null,180,0f,minDist);
		if(visibleCells.Contains(toTargetWithCenter)){
			cellToLeanForThrow = null;
			throwRotation = character.MyGridCell.angleToFaceCell(toTargetWithCenter);
			// Doors are closed one by one until closing one hides the target; that door becomes
			// doorToOpen. Doors closed on the way stay closed for the later checks.
			foreach(GridCell doorCell in doorsToOpen){
				doorCell.myDoorState = GridCell.doorState.Closed;
				visibleCells = FieldOfViewHelper.visibleCells(character.MyGridCell,null,180,0f,minDist);
				if(visibleCells.Contains(toTargetWithCenter) == false){
					doorToOpen = doorCell;
					break;
				}
			}
		}else{
			// Otherwise the lean angles 45, 135, 225 and 315 are tried in turn, and the first lean
			// cell whose 90 view sees the target is used.
			for(int leanAngle=45;leanAngle<360;leanAngle+=90){
				GridCell leanCell = character.MyGridCell.cellLeaningIntoForCover((float)leanAngle);
				if(leanCell == null){ continue; }
				List<GridCell> visibleFromLean = FieldOfViewHelper.visibleCells(leanCell,null,90,(float)leanAngle,minDist);
				if(visibleFromLean.Contains(toTargetWithCenter)){
					cellToLeanForThrow = leanCell;
					throwRotation = leanCell.angleToFaceCell(toTargetWithCenter);
					float limitAngle = leanAngle;
					float angleToLeanCell = character.MyGridCell.angleToFaceCell(leanCell);
					// At the 315 lean, a lean cell at an angle under 90 is treated as 360 so the
					// comparison below puts it past the lean angle.
					if(leanAngle == 315 && angleToLeanCell < 90f){
						angleToLeanCell = 360f;
					}
					// The throw angle is clamped to the 45-degree edge of the lean away from the
					// lean cell. Example: leanAngle 135 with the lean cell at 180 gives limit 90,
					// raising a throw angle of 70 to 90.
					if(angleToLeanCell > leanAngle){
						limitAngle = leanAngle - 45;
						if(throwRotation < limitAngle){
							throwRotation = limitAngle;
						}
					}else{
						limitAngle = leanAngle + 45;
						// At leanAngle 315 the upper limit 360 wraps: throw angles under 90 become
						// 0 and the limit 0, and larger ones are kept.
						if(limitAngle == 360f){
							if(throwRotation < 90f){
								limitAngle = 0f;
								throwRotation = 0f;
							}
						}else if(throwRotation > limitAngle){
							throwRotation = limitAngle;
						}
					}
					foreach(GridCell doorCell in doorsToOpen){
						doorCell.myDoorState = GridCell.doorState.Closed;
						// Here the door check looks along limitAngle instead of the lean angle.
						visibleFromLean = FieldOfViewHelper.visibleCells(leanCell,null,90,limitAngle,minDist);
						if(visibleFromLean.Contains(toTargetWithCenter) == false){
							doorToOpen = doorCell;
							break;
						}
					}
					break;
				}
			}
		}
		foreach(GridCell doorCell in doorsToOpen){
			doorCell.myDoorState = GridCell.doorState.Closed;
		}
		// Doors are already closed again here; the grenade is only marked used once a scored
		// target exists.
		if(bestScoreToThrowTo <= 0 || toTargetWithCenter == null){ return null; }
		character.hasGrenade = false;
		return new ThrowGrenadeAI(character,toTargetWithCenter,doorToOpen,cellToLeanForThrow,throwRotation);
	}

}

/*
 * Flees to a room listed as safe in the character's knowledge: the first of safeRooms when
 * playerInRoom is set, otherwise the first of superSafeRooms. A tactical position in that room,
 * weighed against the doors of interest, becomes the A* target. The path gets the same end and
 * midpoint facing as the seek behaviors before it becomes a curved-path AI.
 */
using UnityEngine;

public class AlertedFleeRoom : Behavior {
	
	public AlertedFleeRoom(EnemyCharacter guy){
		character = guy;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		Room roomToFleeTo = null;
		// An empty list yields null; the code does not fall back to the other list.
		if(character.behaviorKnowledge.playerInRoom){
			if(character.behaviorKnowledge.safeRooms.Count > 0){
				roomToFleeTo = character.behaviorKnowledge.safeRooms[0];
			}else{
				return null;
			}
		}else{
			if(character.behaviorKnowledge.superSafeRooms.Count > 0){
				roomToFleeTo = character.behaviorKnowledge.superSafeRooms[0];
			}else{
				return null;
			}
		}
		CharacterPlacement placement = EnemyPlaceFinder.findIdealTacticalPosition(character,roomToFleeTo,character.behaviorKnowledge.doorsOfInterest);
		// A null placement, or no A* path to it, also yields null so a later behavior can be
		// tried.
		if(placement != null){
			CharacterPlacementPath pathToCell = PathHelper.findPathAStar(character,placement.cell,true);
			if(pathToCell == null){ return null; }
			pathToCell.lastPlacement().rot = placement.rot;
			pathToCell.makeFramePoint(pathToCell.placements.Count-1,false);
			int lengthPath = pathToCell.Length();
			// The midpoint facing only applies from length 3; for length 4 it is set on placement
			// 2.
			if(lengthPath > 2){
				int halfWayPoint = lengthPath/2;
				GridCell middleCell = pathToCell.getCell(halfWayPoint);
				float rotationToLook = EnemyPlaceFinder.bestWayToLookFromCell(character,middleCell,false);
				pathToCell.getPlacement(halfWayPoint).rot = rotationToLook;
				pathToCell.makeFramePoint(halfWayPoint,false);
			}
			CurvedPath curve = new CurvedPath(pathToCell.placements,false,true);
			return new MoveAlongCurvedPathAI(character,pathToCell,curve);
		}
		return null;
	}
}

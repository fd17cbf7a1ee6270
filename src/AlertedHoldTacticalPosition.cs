/*
 * Asks EnemyPlaceFinder for a tactical position in the room stored as myRoom, weighed against
 * doorsOfInterest, and walks there along a curved A* path. The end facing comes from the
 * placement, and paths longer than two cells also get a midpoint look direction.
 */
using UnityEngine;

public class AlertedHoldTacticalPosition : Behavior {
	
	public AlertedHoldTacticalPosition(EnemyCharacter guy){
		character = guy;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		CharacterPlacement placement = EnemyPlaceFinder.findIdealTacticalPosition(character,character.behaviorKnowledge.myRoom,character.behaviorKnowledge.doorsOfInterest);
		// Null when no position is found or no path reaches it.
		if(placement != null){
			CharacterPlacementPath pathToCell = PathHelper.findPathAStar(character,placement.cell,true);
			if(pathToCell == null){ return null; }
			pathToCell.lastPlacement().rot = placement.rot;
			pathToCell.makeFramePoint(pathToCell.placements.Count-1,false);
			int lengthPath = pathToCell.Length();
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

/*
 * Enemy behavior that always qualifies and sends the character toward the spot EnemyPlaceFinder
 * picks within its current maximum path distance. It finds an A* path there and sets the facing at
 * the end. On paths longer than two it also sets the facing at the midpoint, then wraps the path
 * in a curved-movement AI.
 */
using UnityEngine;

public class AggressiveSeekPlayer : Behavior {
	public float maxDistToSeek = 6f;
	
	public AggressiveSeekPlayer(EnemyCharacter guy){
		character = guy;
	}
	
	public AggressiveSeekPlayer(EnemyCharacter guy, float _maxDistToFlank){
		character = guy;
		maxDistToSeek = _maxDistToFlank;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		CharacterPlacement placement = EnemyPlaceFinder.idealSpotWithinRange(character,character.currentMaxPathDistance());
		CharacterPlacementPath pathToCell = PathHelper.findPathAStar(character,placement.cell,true);
		// No route to the chosen cell means no AI, so the selector moves on to its next behavior.
		if(pathToCell == null){ return null; }
		pathToCell.lastPlacement().rot = placement.rot;
		pathToCell.makeFramePoint(pathToCell.placements.Count-1,false);
		int lengthPath = pathToCell.Length();
		// Only paths of length 3 or more get a midpoint frame; for length 5, halfWayPoint is 5/2 =
		// 2, and placement 2 faces where bestWayToLookFromCell points.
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
}

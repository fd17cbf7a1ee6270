/*
 * Moves the character to the nearest tactical position in its current room that it may enter and
 * to which every known opposing cell's shot is blocked. Each candidate keeps its stored facing.
 * The nearest is chosen by straight-line distance, and an A* path to it becomes a curved-movement
 * AI. Null comes back when no position passes or no path exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class FromCombatMoveToTacticalPosition : Behavior {
	public float maxDistToGetOutOfSight = 5f;
	
	public FromCombatMoveToTacticalPosition(EnemyCharacter guy){
		character = guy;
	}
	
	public FromCombatMoveToTacticalPosition(EnemyCharacter guy, float _maxDistToGetOutOfSight){
		character = guy;
		maxDistToGetOutOfSight = _maxDistToGetOutOfSight;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		Room room = character.MyGridCell.MyRoom();
		// A room with no tactical positions, or none passing the filters below, yields null.
		TacticalPosition[] posistions = room.tacticalPositions;
		if(posistions == null || posistions.Length == 0){ return null; }
		List<CharacterPlacement> places = new List<CharacterPlacement>();
		foreach(TacticalPosition pos in posistions){
			GridCell posCell = pos.cell();
			if(character.allowedToGoToCell(posCell) == false){
				continue;
			}
			// Starts true, so when opposingCells is empty every allowed position qualifies. A
			// single unblocked line from any opposing cell rejects the position.
			bool allShotsBlocked = true;
			foreach(GridCell enemyCell in character.behaviorKnowledge.opposingCells){
				if(LineHelper.shotBlocked(enemyCell,posCell) == false){
					allShotsBlocked = false;
					break;
				}
			}
			if(allShotsBlocked == true){
				places.Add(new CharacterPlacement(posCell,pos.directionToFace));
			}
		}
		if(places == null || places.Count == 0){ return null; }
		// Ties in distance keep the position that comes first in tacticalPositions.
		CharacterPlacement endPlace = places[0];
		float shortestDistance = GridCell.LinearDistanceBetweenCells(character.MyGridCell,endPlace.cell);
		for(int i=1;i<places.Count;i++){
			float distToPlace = GridCell.LinearDistanceBetweenCells(character.MyGridCell,places[i].cell);
			if(distToPlace < shortestDistance){
				shortestDistance = distToPlace;
				endPlace = places[i];
			}
		}
		CharacterPlacementPath path = PathHelper.findPathAStar(character,endPlace.cell,true);
		if(path == null){ return null; }
		path.lastPlacement().rot = endPlace.rot;
		path.makeFramePoint(path.placements.Count-1,false);
		CurvedPath curve = new CurvedPath(path.placements,false,true);
		return new MoveAlongCurvedPathAI(character,path,curve);
	}
}

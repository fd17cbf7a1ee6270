/*
 * Moves to the nearest full-cover spot within maxDistToCover, or to a half-cover one if no
 * full-cover spot is found, via A* and a curved path. It returns null when no spot or no path
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeekCover : Behavior {
	public float maxDistToCover = 5f;
	
	public SeekCover(EnemyCharacter guy){
		character = guy;
	}
	
	public SeekCover(EnemyCharacter guy, float _maxDistToCover){
		character = guy;
		maxDistToCover = _maxDistToCover;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		List<CharacterPlacement> places = EnemyPlaceFinder.fullCoverWithinRange(character,maxDistToCover);
		if(places == null || places.Count == 0){
			places = EnemyPlaceFinder.halfCoverWithinRange(character,maxDistToCover);
			if(places == null || places.Count == 0){ return null; }
		}
		CharacterPlacement endPlace = places[0];
		float shortestDistance = GridCell.LinearDistanceBetweenCells(character.MyGridCell,endPlace.cell);
		for(int i=1;i<places.Count;i++){
			// Only candidates from index 1 on are compared with the current cell. If one matches,
			// no AI is produced and the selector moves on.
			if(places[i].cell == character.MyGridCell){
				return null;
			}
			float distToPlace = GridCell.LinearDistanceBetweenCells(character.MyGridCell,places[i].cell);
			// Strict less-than, so equally distant spots keep the earlier one.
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

/*
 * Moves an enemy to a flanking spot with cover within maxDistToFlank. Each candidate from
 * flankingWithCoverWithinRange is pathed with A*, and routes passing within 2 of an in-game player
 * character are rejected. The shortest remaining route becomes a MoveAlongCurvedPathAI that ends
 * facing the placement's rotation. Conditions always pass, so a null result from aiToApply is the
 * only way this behavior declines.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlankOpponentFromCover : Behavior {
	public float maxDistToFlank = 6f;
	
	public FlankOpponentFromCover(EnemyCharacter guy){
		character = guy;
	}
	
	public FlankOpponentFromCover(EnemyCharacter guy, float _maxDistToFlank){
		character = guy;
		maxDistToFlank = _maxDistToFlank;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		List<CharacterPlacement> placements = EnemyPlaceFinder.flankingWithCoverWithinRange(character,maxDistToFlank);
		// A null or empty candidate list means no flanking cover exists in range.
		if(placements == null || placements.Count == 0){ return null; }
		CharacterPlacement endPlace = placements[0];
		float shortestDistance = float.MaxValue;
		CharacterPlacementPath path = null;
		for(int i=0;i<placements.Count;i++){
			CharacterPlacementPath pathToPlace = PathHelper.findPathAStar(character,placements[i].cell,true);
			// Unreachable candidates are skipped; if none survive, path stays null and the method
			// returns null.
			if(pathToPlace == null){ continue; }
			bool cellTooClose = false;
			foreach(CharacterPlacement place in pathToPlace.placements){//loop through this to make sure we aren't getting too close to any other soldiers
				foreach(PlayerCharacter other in GameManager.m.playerCharacters){
					if(other.isOutOfTheGame()){ continue; }
					if(GridCell.LinearDistanceBetweenCells(other.MyGridCell,place.cell) < 2f){
						cellTooClose = true;
						break;
					}
				}
				if(cellTooClose){
					break;
				}
			}
			if(cellTooClose){
				continue;
			}
			// The shortest walked route wins, not the nearest cell.
			float distToPlace = pathToPlace.physicalLength();
			if(distToPlace < shortestDistance){
				shortestDistance = distToPlace;
				endPlace = placements[i];
				path = pathToPlace;
			}
		}
		if(path == null){ return null; }
		path.lastPlacement().rot = endPlace.rot;
		// The last placement becomes a frame point after its rotation is set, and the curve is
		// built from all placements.
		path.makeFramePoint(path.placements.Count-1,false);
		CurvedPath curve = new CurvedPath(path.placements,false,true);
		return new MoveAlongCurvedPathAI(character,path,curve);
	}
}

/*
 * Moves an enemy to a flanking spot within maxDistToFlank that few cells see. Conditions are
 * always met, so the choice rests on aiToApply finding a target. It keeps flanking placements
 * whose cell numSeenBy is below 2, runs A* to each, drops routes that pass within 2 of an in-game
 * player character, and turns the shortest remaining route into a curved-path movement AI, or
 * returns null when none survive.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlankOpponent : Behavior {
	public float maxDistToFlank = 6f;
	
	public FlankOpponent(EnemyCharacter guy){
		character = guy;
	}
	
	public FlankOpponent(EnemyCharacter guy, float _maxDistToFlank){
		character = guy;
		maxDistToFlank = _maxDistToFlank;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		List<CharacterPlacement> place = EnemyPlaceFinder.flankingWithinRange(character,maxDistToFlank);
		List<CharacterPlacement> validPlaces = new List<CharacterPlacement>();
		foreach(CharacterPlacement p in place){
			// Only cells with numSeenBy of 0 or 1 are kept.
			if(p.cell.numSeenBy < 2){
				validPlaces.Add(p);
			}
		}
		if(validPlaces == null || validPlaces.Count == 0){ return null; }
		CharacterPlacement endPlace = validPlaces[0];
		float shortestDistance = float.MaxValue;
		CharacterPlacementPath bestPath = null;
		for(int i=0;i<validPlaces.Count;i++){
			// Unreachable candidates are skipped.
			CharacterPlacementPath pathToPlace = PathHelper.findPathAStar(character,validPlaces[i].cell,true);
			if(pathToPlace == null){ continue; }
			bool cellTooClose = false;
			foreach(CharacterPlacement placement in pathToPlace.placements){//loop through this to make sure we aren't getting too close to any other soldiers
				foreach(PlayerCharacter other in GameManager.m.playerCharacters){
					if(other.isOutOfTheGame()){ continue; }
					if(GridCell.LinearDistanceBetweenCells(other.MyGridCell,placement.cell) < 2f){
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
			// Ranking uses walked path length, not straight-line distance.
			float distToPlace = pathToPlace.physicalLength();
			if(distToPlace < shortestDistance){
				shortestDistance = distToPlace;
				endPlace = validPlaces[i];
				bestPath = pathToPlace;
			}
		}
		if(bestPath == null){ return null; }
		// Sets the arrival facing to the chosen placement's rotation before the curve is built
		// from the placements.
		bestPath.lastPlacement().rot = endPlace.rot;
		bestPath.makeFramePoint(bestPath.placements.Count-1,false);
		CurvedPath curve = new CurvedPath(bestPath.placements,false,true);
		return new MoveAlongCurvedPathAI(character,bestPath,curve);
	}
}

/*
 * Decides whether an enemy should push forward and, if so, plans the move. areConditionsMet
 * compares how many player characters this enemy is engaged with against how many enemies, itself
 * included, are fighting them. aiToApply then picks the nearest reachable cover spot within
 * maxDistToCover, preferring full cover over half cover, and returns a curved-path movement AI
 * toward it. Both methods read character.behaviorKnowledge.guysEngagedWith, so that knowledge must
 * be refreshed first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvancePosition : Behavior {
	public float maxDistToCover = 6f;
	public int healthTooLowThreshold = 10;
	
	public AdvancePosition(EnemyCharacter guy){
		character = guy;
	}
	
	public AdvancePosition(EnemyCharacter guy, float _maxDistToCover, int _healthTooLowThreshold){
		character = guy;
		maxDistToCover = _maxDistToCover;
		healthTooLowThreshold = _healthTooLowThreshold;
	}
	
	public override bool areConditionsMet(){
		if(character.health < healthTooLowThreshold){ return false; }
		
		// Starts at 1 to count this enemy itself. Example: engaged with 3 players and one ally
		// shooting at one of them gives 2, so 3 > 2 and the advance is refused.
		int numEngagingMe = 1;
		int numEngaged = character.behaviorKnowledge.guysEngagedWith.Count;
		foreach(EnemyCharacter enemy in GameManager.m.enemyCharacters){
			if(enemy == character){ continue; }
			if(enemy.personShootingAt != null){
				if (character.behaviorKnowledge.guysEngagedWith.Contains(enemy.personShootingAt)){
					numEngagingMe++;
				}
			}else if(enemy.rotatingToFaceGuy){
				numEngagingMe++;
			}
		}
		if(numEngaged > numEngagingMe){ return false; }
		
		return true;
	}
	
	public override CharacterAI aiToApply(){
		List<CharacterPlacement> places = EnemyPlaceFinder.fullCoverAdvanceWithinRange(character,maxDistToCover);
		// Half cover is searched only when no full-cover spot is found.
		if(places == null || places.Count == 0){
			places = EnemyPlaceFinder.halfCoverAdvanceWithinRange(character,maxDistToCover);
			if(places == null || places.Count == 0){ return null; }
		}
		CharacterPlacement endPlace = places[0];
		float shortestDistance = float.MaxValue;
		CharacterPlacementPath path = null;
		for(int i=0;i<places.Count;i++){
			CharacterPlacementPath pathToPlace = PathHelper.findPathAStar(character,places[i].cell,true);
			if(pathToPlace == null){ continue; }
			bool cellTooClose = false;
			foreach(CharacterPlacement place in pathToPlace.placements){//loop through this to make sure we aren't getting too close to any other soldiers
				foreach(PlayerCharacter other in GameManager.m.playerCharacters){
					if(other.isOutOfTheGame()){ continue; }
					// One cell on the route within 2 of any in-game player character rejects the
					// whole candidate.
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
			// Candidates are ranked by walked path length, not straight-line distance.
			float distToPlace = pathToPlace.physicalLength();
			if(distToPlace < shortestDistance){
				shortestDistance = distToPlace;
				endPlace = places[i];
				path = pathToPlace;
			}
		}
		if(path == null){ return null; }
		// endPlace changes only together with path, so it is the target of the chosen route; its
		// facing is copied onto the route's final placement.
		path.lastPlacement().rot = endPlace.rot;
		path.makeFramePoint(path.placements.Count-1,false);
		CurvedPath curve = new CurvedPath(path.placements,false,true);
		return new MoveAlongCurvedPathAI(character,path,curve);
	}
}

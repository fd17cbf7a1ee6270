/*
 * Retreats to fallback cover once the character's engaged targets are at least as many as the
 * enemies working on those targets. The check counts enemy characters, this one included, that are
 * shooting at one of its targets or turning to face someone. Full-cover fallback spots within
 * maxDistToCover are preferred, then half-cover. The nearest spot by straight-line distance is
 * reached by A* and a curved path.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallBack : Behavior {
	public float maxDistToCover = 6f;
	
	public FallBack(EnemyCharacter guy){
		character = guy;
	}
	
	public FallBack(EnemyCharacter guy, float _maxDistToCover){
		character = guy;
		maxDistToCover = _maxDistToCover;
	}
	
	public override bool areConditionsMet(){
		// Starts at 1 to count this character. Example: with 2 engaged targets and one other enemy
		// shooting at one of them it is 2 vs 2, so the behavior applies. A second such enemy makes
		// it 2 < 3, and it does not.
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
		if(numEngaged < numEngagingMe){ return false; }
		
		return true;
	}
	
	public override CharacterAI aiToApply(){
		List<CharacterPlacement> places = EnemyPlaceFinder.fullCoverFallBackWithinRange(character,maxDistToCover);
		if(places == null || places.Count == 0){
			places = EnemyPlaceFinder.halfCoverFallBackWithinRange(character,maxDistToCover);
			if(places == null || places.Count == 0){ return null; }
		}
		// Nearest is by straight-line distance, not path length; ties keep the earlier entry.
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
		// Unlike the seek behaviors, no midpoint facing is added; only the final placement becomes
		// a frame point.
		path.makeFramePoint(path.placements.Count-1,false);
		CurvedPath curve = new CurvedPath(path.placements,false,true);
		return new MoveAlongCurvedPathAI(character,path,curve);
	}
}

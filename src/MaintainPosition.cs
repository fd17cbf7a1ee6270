/*
 * Keeps the character in place. It builds a one-placement path at its current cell and view
 * direction and returns it as a curved-path AI, which is never null.
 */
using UnityEngine;

public class MaintainPosition : Behavior {
	
	public MaintainPosition(EnemyCharacter guy){
		character = guy;
	}
	
	public override bool areConditionsMet(){
		return true;
	}
	
	public override CharacterAI aiToApply(){
		CharacterPlacementPath path = new CharacterPlacementPath();
		path.AddPlace(new CharacterPlacement(character.MyGridCell,character.directionOfView));
		CurvedPath curve = new CurvedPath(path.placements,false,true);
		return new MoveAlongCurvedPathAI(character,path,curve);
	}
}

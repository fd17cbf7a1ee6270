/*
 * Static checks that report whether a tactic can be offered to a character.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticHelper {

	public TacticHelper ()
	{
	}
	
	public static bool isStabilizeAvailable(Character user){
		
		// True when a character to revive is reachable within the distance for 5 time units.
		List<GridCell> reviveCells = user.MyGridCell.reachableGuysToRevive(user.currentMaxPathDistance(5));
		return reviveCells.Count > 0;
		
	}

	/// <summary>
	/// Uses the same reach search and the same claimed-cell filter as ChooseWedgeDoor with
	/// timeToMove 5. True when at least one reachable cell is unclaimed.
	/// </summary>
	public static bool isWedgeDoorAvailable(Character user){
	
		List<GridCell> doorCells = user.MyGridCell.reachableCells(user.currentMaxPathDistance(5), true, true);
		
		List<GridCell> unclaimedDoors = new List<GridCell>();
		
		foreach(GridCell cell in doorCells){
			if(!cell.isClaimed())
				unclaimedDoors.Add(cell);
		}
		
		return unclaimedDoors.Count > 0;
	}
	
	/// <summary>
	/// Returns true on the first enemy that is neither dead nor hidden; the user argument is not
	/// read.
	/// </summary>
	public static bool isSurpriseAvailable(Character user){
		
		foreach(EnemyCharacter enm in GameManager.m.enemyCharacters){
			if(enm.isDead() || enm.isHidden){
				continue;
			}
			return true;
		}
		
		return false;
	}
	
	public static bool isThrowAndGoAvailable(Character user){
		return false;
	}
	
	public static bool isCatchAvailable(Character user){
		return false;
	}
	
}

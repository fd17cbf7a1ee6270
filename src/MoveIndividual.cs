/*
 * A one-character tactic that either moves along a drawn waypoint path or, when the choice is in
 * suppressing mode, holds position and fires. The choice fills paths and curvedPaths on confirm.
 * assignAI picks MoveAlongCurvedPathAI or SuppressingFireAI from cwp.isSuppressing, and
 * isMoraleBoost is passed to the movement AI. execute clears the route, destroys the curve lines
 * and pools the node graphics.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveIndividual : Tactic {
	
	public ChooseWaypointPath cwp;
	
	public bool isMoraleBoost;

	public MoveIndividual(PlayerCharacter person){
		choice = new ChooseWaypointPath(person);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		cwp = choice as ChooseWaypointPath;
	}
	public MoveIndividual(PlayerCharacter person, GridCell secondCell, float secondRot){
		choice = new ChooseWaypointPath(person, secondCell, secondRot);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		cwp = choice as ChooseWaypointPath;
	}
	/// <summary>
	/// Copies isMoraleBoost forward; paths, curvedPaths and graphics refer to the old tactic's
	/// objects.
	/// </summary>
	public MoveIndividual(MoveIndividual moveIndividual){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = moveIndividual.targetFriendlies[0];
		
		paths = moveIndividual.paths;
		curvedPaths = moveIndividual.curvedPaths;
		graphics = moveIndividual.graphics;

		ChooseWaypointPath oldCwp = moveIndividual.choice as ChooseWaypointPath;
		choice = new ChooseWaypointPath(oldCwp);	//begin choice from where old choice ended
		choice.parentTactic = this;
		cwp = choice as ChooseWaypointPath;
		
		isMoraleBoost = moveIndividual.isMoraleBoost;
	}
	
	public override void execute (){
        base.execute();
		// Only suppressing use calls AchievementManager.useTactic.
		if(cwp.isSuppressing){
			AchievementManager.useTactic();
		}

		if(cwp != null && cwp.waypointPath != null){
			cwp.waypointPath.clear();
		}
        
        foreach(CurvedPath cur in curvedPaths){
    		cur.destroyLine();
		}
		foreach(PathNodeGraphic graph in graphics){
			graph.SetActive(false);
			graph.ReturnToPool();
		}
	}
	
	public void disableVisuals(){
		foreach(PathNodeGraphic graph in graphics){
			graph.SetEnabled(false);
			graph.SetActive(false);
		}
		cwp.waypointPath.clearCurveSegments();
		cwp.waypointPath.clearTickMarks();
	}
	
	/// <summary>
	/// Requires a confirmed choice. The movement branch reads paths[0] and curvedPaths[0]; the
	/// suppressing branch reads the first waypoint's rotation.
	/// </summary>
	public override void assignAI(){
	
		if(!cwp.isSuppressing){
			targetFriendlies[0].myAI = new MoveAlongCurvedPathAI(targetFriendlies[0], paths[0], curvedPaths[0], isMoraleBoost);
		}else{
			// Viewable cells are computed only when the choice has none. The lean cell is tried
			// standing, then crouching; when both are null, visibleCells gets a null second cell.
			if(cwp.viewableCells == null){
				GridCell primaryNode = targetFriendlies[0].MyGridCell;
				GridCell discoveredNode = targetFriendlies[0].MyGridCell;
				discoveredNode = primaryNode.cellLeaningIntoForCover(targetFriendlies[0].directionOfView);
				if(discoveredNode == null){
					discoveredNode = primaryNode.cellLeaningIntoForCoverCrouching(targetFriendlies[0].directionOfView);
				}
				cwp.viewableCells = FieldOfViewHelper.visibleCells(primaryNode, discoveredNode, 10, targetFriendlies[0].directionOfView, targetFriendlies[0].maxVisionDistance);
			}
			// Fires in the direction of the first waypoint's placement rotation, over the viewable
			// cells, with 0.3f and the character's current lean cell.
			targetFriendlies[0].myAI = new SuppressingFireAI(targetFriendlies[0], cwp.waypointPath.firstWaypoint().placement.rot, cwp.viewableCells, 0.3f, targetFriendlies[0].cellLeaningInto);
		}
		
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}

}

/*
 * A one-character tactic that picks its route with ChooseSprintPath and moves with an AI flagged
 * isGhost. Every constructor forces the choice's speedFactor to 1, so a copied tactic does not
 * carry the old factor over. On confirm, the choice fills paths and curvedPaths, which assignAI
 * reads at index 0. execute clears the route, destroys the curve lines and returns the node
 * graphics to their pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostMove : Tactic {
	public ChooseSprintPath csp;

	public GhostMove(PlayerCharacter person){
		person.tacticVariation = Character.TacticVariation.Ghost;		
		choice = new ChooseSprintPath(person);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		csp = choice as ChooseSprintPath;
		csp.speedFactor = 1;
	}
	public GhostMove(PlayerCharacter person, GridCell secondCell, float secondRot){
		person.tacticVariation = Character.TacticVariation.Ghost;		
		choice = new ChooseSprintPath(person, secondCell, secondRot);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		csp = choice as ChooseSprintPath;
		csp.speedFactor = 1;
	}
	/// <summary>
	/// paths, curvedPaths and graphics refer to the old tactic's objects; the choice is rebuilt
	/// from the old one and then reset to speedFactor 1.
	/// </summary>
	public GhostMove(GhostMove ghost){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = ghost.targetFriendlies[0];
		targetFriendlies[0].tacticVariation = Character.TacticVariation.Ghost;
		
		paths = ghost.paths;
		curvedPaths = ghost.curvedPaths;
		
		graphics = ghost.graphics;

		ChooseSprintPath oldCsp = ghost.choice as ChooseSprintPath;
		choice = new ChooseSprintPath(oldCsp);	//begin choice from where old choice ended
		choice.parentTactic = this;
		csp = choice as ChooseSprintPath;
		csp.speedFactor = 1;
	}
	
	public override void execute (){
        base.execute();
		if(csp != null && csp.waypointPath != null){
			csp.waypointPath.clear();
		}
        
        foreach(CurvedPath cur in curvedPaths){
    		cur.destroyLine();
		}
		foreach(PathNodeGraphic graph in graphics){
			graph.SetActive(false);
			graph.ReturnToPool();
		}
	}
	
	/// <summary>
	/// Hides graphics and clears curve segments and tick marks without pooling them.
	/// </summary>
	public void disableVisuals(){
		foreach(PathNodeGraphic graph in graphics){
			graph.SetEnabled(false);
			graph.SetActive(false);
		}
		csp.waypointPath.clearCurveSegments();
		csp.waypointPath.clearTickMarks();
	}
	
	public override void assignAI(){
		// Passes the same factor of 1 that the constructors set on the choice.
		MoveAlongCurvedPathAI ghost = new MoveAlongCurvedPathAI(targetFriendlies[0], paths[0], curvedPaths[0], false, 1);
		ghost.isGhost = true;
		targetFriendlies[0].myAI = ghost;
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}

}

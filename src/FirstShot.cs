/*
 * A one-character tactic that follows a drawn waypoint path with its movement AI flagged as
 * isFirstShot. A ChooseWaypointPath wired to this tactic fills paths, curvedPaths and graphics on
 * confirm, and assignAI builds the AI from index 0 of each. execute clears the chosen path,
 * destroys the curve lines and pools the node graphics.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstShot : Tactic {
	
	public ChooseWaypointPath cwp;

	public FirstShot(PlayerCharacter person){
		person.tacticVariation = Character.TacticVariation.FirstShot;		
		choice = new ChooseWaypointPath(person);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		cwp = choice as ChooseWaypointPath;
	}
	public FirstShot(PlayerCharacter person, GridCell secondCell, float secondRot){
		person.tacticVariation = Character.TacticVariation.FirstShot;		
		choice = new ChooseWaypointPath(person, secondCell, secondRot);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		cwp = choice as ChooseWaypointPath;
	}
	/// <summary>
	/// Starts a new choice from the old one. paths, curvedPaths and graphics refer to the old
	/// tactic's objects. tacticVariation is not set here, so the character keeps its current value.
	/// </summary>
	public FirstShot(FirstShot firstShot){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = firstShot.targetFriendlies[0];
		
		paths = firstShot.paths;
		curvedPaths = firstShot.curvedPaths;
		graphics = firstShot.graphics;

		ChooseWaypointPath oldCwp = firstShot.choice as ChooseWaypointPath;
		choice = new ChooseWaypointPath(oldCwp);	//begin choice from where old choice ended
		choice.parentTactic = this;
		cwp = choice as ChooseWaypointPath;
	}
	
	public override void execute (){
        base.execute();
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
	
	/// <summary>
	/// Hides graphics and clears curve segments and tick marks but keeps them out of the pool, so
	/// they can be shown again.
	/// </summary>
	public void disableVisuals(){
		foreach(PathNodeGraphic graph in graphics){
			graph.SetEnabled(false);
			graph.SetActive(false);
		}
		cwp.waypointPath.clearCurveSegments();
		cwp.waypointPath.clearTickMarks();
	}
	
	/// <summary>
	/// paths[0] and curvedPaths[0] exist only after confirm has run.
	/// </summary>
	public override void assignAI(){
		MoveAlongCurvedPathAI firstShot = new MoveAlongCurvedPathAI(targetFriendlies[0], paths[0], curvedPaths[0]);
		firstShot.isFirstShot = true;
		targetFriendlies[0].myAI = firstShot;
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}

}

/*
 * A one-character waypoint-path tactic where both the choice and the movement AI get a factor of
 * 0.5. No tacticVariation is set here. The choice fills paths and curvedPaths on confirm. execute
 * clears the route, destroys the curve lines and returns the node graphics to their pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveHalfSpeed : Tactic {
	
	public ChooseWaypointPath cwp;
	
	public MoveHalfSpeed(PlayerCharacter person){
		choice = new ChooseWaypointPath(person,0.5f);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		cwp = choice as ChooseWaypointPath;
	}
	public MoveHalfSpeed(PlayerCharacter person, GridCell secondCell, float secondRot){
		choice = new ChooseWaypointPath(person, secondCell, secondRot, 0.5f);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		cwp = choice as ChooseWaypointPath;
	}
	/// <summary>
	/// paths, curvedPaths and graphics refer to the old tactic's objects; the choice resumes from
	/// the old one.
	/// </summary>
	public MoveHalfSpeed(MoveHalfSpeed moveHalfSpeed){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = moveHalfSpeed.targetFriendlies[0];
		
		paths = moveHalfSpeed.paths;
		curvedPaths = moveHalfSpeed.curvedPaths;
		graphics = moveHalfSpeed.graphics;

		ChooseWaypointPath oldCwp = moveHalfSpeed.choice as ChooseWaypointPath;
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
	/// Hides graphics and clears curve segments and tick marks without pooling them.
	/// </summary>
	public void disableVisuals(){
		foreach(PathNodeGraphic graph in graphics){
			graph.SetEnabled(false);
			graph.SetActive(false);
		}
		cwp.waypointPath.clearCurveSegments();
		cwp.waypointPath.clearTickMarks();
	}
	
	public override void assignAI(){
		// Uses the same 0.5 factor that the choice was built with.
		targetFriendlies[0].myAI = new MoveAlongCurvedPathAI(targetFriendlies[0], paths[0], curvedPaths[0], false, true, 0.5f);
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}

}

/*
 * A tactic in which one character follows a drawn waypoint path with its movement AI flagged as
 * drawing fire. Each constructor sets the character's tacticVariation and wires a
 * ChooseWaypointPath to this tactic as parentTactic. On confirm, the choice fills paths,
 * curvedPaths and graphics here, and assignAI reads index 0 of each. execute clears the chosen
 * path, destroys the curve lines and returns the node graphics to their pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawFire : Tactic {
	
	public ChooseWaypointPath cwp;	

	public DrawFire(PlayerCharacter person){
		person.tacticVariation = Character.TacticVariation.DrawFire;		
		choice = new ChooseWaypointPath(person);
		choice.parentTactic = this;
		cwp = choice as ChooseWaypointPath;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
	}
	public DrawFire(PlayerCharacter person, GridCell secondCell, float secondRot){
		person.tacticVariation = Character.TacticVariation.DrawFire;		
		choice = new ChooseWaypointPath(person, secondCell, secondRot);
		choice.parentTactic = this;
		cwp = choice as ChooseWaypointPath;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
	}
	/// <summary>
	/// Builds a new choice from the old one's choice. paths and curvedPaths refer to the old
	/// tactic's arrays; graphics is taken from the old one and then ends as a new empty list.
	/// </summary>
	public DrawFire(DrawFire drawFire){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = drawFire.targetFriendlies[0];
		targetFriendlies[0].tacticVariation = Character.TacticVariation.DrawFire;
		
		paths = drawFire.paths;
		curvedPaths = drawFire.curvedPaths;
		graphics = drawFire.graphics;
		
		choice = new ChooseWaypointPath(drawFire.cwp);	//begin choice from where old choice ended
		choice.parentTactic = this;
		cwp = choice as ChooseWaypointPath;
         
		graphics = new List<PathNodeGraphic>();
	}
	
	public override void execute(){
        base.execute();
        
		AchievementManager.useTactic();
		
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
	/// Hides node graphics and clears curve segments and tick marks without returning anything to
	/// the pool, unlike execute.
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
	/// Must run after the choice is confirmed; before that, paths and curvedPaths are null.
	/// </summary>
	public override void assignAI(){
		MoveAlongCurvedPathAI suppress = new MoveAlongCurvedPathAI(targetFriendlies[0], paths[0], curvedPaths[0]);
		suppress.isDrawingFire = true;
		targetFriendlies[0].myAI = suppress;
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}

}

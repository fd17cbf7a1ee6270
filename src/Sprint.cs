/*
 * A one-character tactic that picks its route with ChooseSprintPath and moves with
 * MoveAlongCurvedPathAI at the choice's speedFactor. The choice fills paths and curvedPaths on
 * confirm. execute calls AchievementManager.useTactic, then clears the route, destroys the curve
 * lines and returns the node graphics to their pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprint : Tactic {
	public ChooseSprintPath csp;

	public Sprint(PlayerCharacter person){
		person.tacticVariation = Character.TacticVariation.Sprint;		
		choice = new ChooseSprintPath(person);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		csp = choice as ChooseSprintPath;
	}
	public Sprint(PlayerCharacter person, GridCell secondCell, float secondRot){
		person.tacticVariation = Character.TacticVariation.Sprint;		
		choice = new ChooseSprintPath(person, secondCell, secondRot);
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		graphics = new List<PathNodeGraphic>();
		csp = choice as ChooseSprintPath;
	}
	/// <summary>
	/// paths, curvedPaths and graphics refer to the old tactic's objects; speedFactor comes from
	/// the rebuilt choice, not from a fixed value.
	/// </summary>
	public Sprint(Sprint sprint){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = sprint.targetFriendlies[0];
		
		paths = sprint.paths;
		curvedPaths = sprint.curvedPaths;
		graphics = sprint.graphics;

		ChooseSprintPath oldCsp = sprint.choice as ChooseSprintPath;
		choice = new ChooseSprintPath(oldCsp);	//begin choice from where old choice ended
		choice.parentTactic = this;
		csp = choice as ChooseSprintPath;
	}
	
	public override void execute (){
        base.execute();

		AchievementManager.useTactic();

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
		// Reads speedFactor when the AI is assigned, so any change made during the choice applies.
		targetFriendlies[0].myAI = new MoveAlongCurvedPathAI(targetFriendlies[0], paths[0], curvedPaths[0], true, csp.speedFactor);
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}

}

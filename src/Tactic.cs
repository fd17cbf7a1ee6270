/*
 * Base type for one character's tactic. It holds the affected characters, the path results a
 * choice writes on confirm, and one Choice. A caller runs startChoices once, then makeChoices
 * every frame until allChoicesMade is true, then confirm or cancel. With a null choice, every step
 * finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;

//tactic = behavior of one character's actions throughout an interactuion
public class Tactic{
	public bool alreadyExecuted = false;
	public PlayerCharacter[] targetFriendlies;
	public EnemyCharacter[] targetEnemies;

	public CharacterPlacementPath[] paths;
	public CurvedPath[] curvedPaths;
	
	public Choice choice;	//has different customized ways of choosing things
	
	public bool allChoicesMade;
	
	public List<PathNodeGraphic> graphics;	//store all graphics that the path uses

	public Tactic(){}
	
	public virtual void execute(){}
	public virtual void executeLoop(){}
	
	public virtual void cancel(){
		if(choice != null){
			choice.choiceCanceled();
		}
	}
	public virtual void confirm(bool confirmAudio = true){
		if(choice != null){
			choice.choiceConfirmed(confirmAudio);
		}
	}

	
	/// <summary>
	/// Resets allChoicesMade and initializes the choice; a null choice counts as done immediately.
	/// </summary>
	public void startChoices(){
		allChoicesMade = false;
		if(choice != null){
			choice.initialize();
		}else{
			allChoicesMade = true;
		}
	}
	/// <summary>
	/// After the choice is made, or with no choice, doneChoices runs on every call, not only once.
	/// </summary>
	public void makeChoices(){
		if(choice == null){
			allChoicesMade = true;
			doneChoices();
			return;
		}
		if(!choice.choiceMade){
			choice.checkChoice();
		}else{
			allChoicesMade = true;
			doneChoices();
		}
	}
	public virtual void doneChoices(){}
	
	public virtual void assignAI(){}
}

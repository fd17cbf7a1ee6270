/*
 * A tactic with no choice step: startChoices and makeChoices report all choices made at once.
 * confirm skips the base choice handling and directly gives the character a RegenerationAI.
 */
using UnityEngine;

public class Regeneration : Tactic {

	public Regeneration(PlayerCharacter person){		
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
		targetFriendlies[0].tacticVariation = Character.TacticVariation.Regeneration;
		choice = null;
	}
	
	public override void execute(){
        base.execute();		
	}
	
	public override void assignAI(){
		targetFriendlies[0].myAI = new RegenerationAI(targetFriendlies[0]);
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}
	
	public override void confirm(bool confirmAudio = true){
		assignAI();
	}

}

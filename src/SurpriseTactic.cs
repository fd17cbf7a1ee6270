/*
 * A one-character tactic whose ChooseSurprise picks a target character, which is then passed to a
 * SurpriseAI. Both constructors set the Surprise tacticVariation.
 */
using UnityEngine;

public class SurpriseTactic : Tactic {
	private ChooseSurprise chooseSurprise;
	
	public SurpriseTactic(PlayerCharacter person)
	{
		person.tacticVariation = Character.TacticVariation.Surprise;
		choice = new ChooseSurprise(person);
		chooseSurprise = choice as ChooseSurprise;
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
	}
	/// <summary>
	/// The choice is rebuilt from the old tactic's private ChooseSurprise.
	/// </summary>
	public SurpriseTactic(SurpriseTactic old){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = old.targetFriendlies[0];
		targetFriendlies[0].tacticVariation = Character.TacticVariation.Surprise;
		
		choice = new ChooseSurprise(old.chooseSurprise);
		chooseSurprise = choice as ChooseSurprise;
		choice.parentTactic = this;
	}
	
	public override void execute(){
        base.execute();
	}
	
	public override void assignAI(){
		// targetCharacter is read when the AI is assigned, after the choice is made.
		targetFriendlies[0].myAI = new SurpriseAI(targetFriendlies[0], chooseSurprise.targetCharacter);
	}
	
	public override void executeLoop(){
		base.executeLoop();
	}
}

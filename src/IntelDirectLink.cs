/*
 * A one-character tactic that picks a room through ChooseRoom and, once a room is chosen, gives
 * the character a RevealRoomAI for it. Both constructors set the WedgeDoor tacticVariation.
 */
using UnityEngine;

public class IntelDirectLink : Tactic {
	private ChooseRoom chooseRoom;
	
	public IntelDirectLink(PlayerCharacter person)
	{
		person.tacticVariation = Character.TacticVariation.WedgeDoor;
		
		choice = new ChooseRoom(person);	//temp change to a different choice
		chooseRoom = choice as ChooseRoom;
		choice.parentTactic = this;
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;
	}
	/// <summary>
	/// The new ChooseRoom is built from the old tactic's private choice.
	/// </summary>
	public IntelDirectLink(IntelDirectLink old){
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = old.targetFriendlies[0];
		targetFriendlies[0].tacticVariation = Character.TacticVariation.WedgeDoor;
		
		choice = new ChooseRoom(old.chooseRoom);
		chooseRoom = choice as ChooseRoom;
		choice.parentTactic = this;
	}
	
	public override void assignAI(){
		// selectedRoom is read when the AI is assigned, after the choice is made.
		targetFriendlies[0].myAI = new RevealRoomAI(targetFriendlies[0],chooseRoom.selectedRoom);
	}
}

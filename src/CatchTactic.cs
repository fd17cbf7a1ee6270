/*
 * Sets up a tactic where one player character throws two grenades, flash or not. Target selection
 * goes to a ChooseThrowTwoGrenades choice that points back to this tactic. The throw range starts
 * at 10, and only player breachers get the stat-based grenade distance instead. A second
 * constructor rebuilds the tactic from an earlier one and keeps its targets. assignAI later hands
 * the chosen cells and angles to a ThrowTwoGrenadesAI on that single character.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatchTactic : Tactic {

	public ChooseThrowTwoGrenades ct2g;
	public bool isFlash;
	public CatchTactic( PlayerCharacter person, bool _isFlash ) {
		person.tacticVariation = Character.TacticVariation.CatchTactic;
		
		float dist = 10;
		isFlash = _isFlash;
		if( person.isPlayer() && person.isBreacher() ) {
			dist = Statistics.GrenadeThrowDistance( person.ModifiedSpecial() );
		}
		
		ct2g = new ChooseThrowTwoGrenades( person, dist, isFlash );
		choice = ct2g;
		ct2g.parentTactic = this;
		
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = person;

		graphics = new List<PathNodeGraphic>();
	}
	
	public CatchTactic( CatchTactic old, bool _isFlash ) {
		targetFriendlies = new PlayerCharacter[1];
		targetFriendlies[0] = old.targetFriendlies[0];
		PlayerCharacter person = targetFriendlies[0];
		person.tacticVariation = Character.TacticVariation.CatchTactic;

		float dist = 10;
		isFlash = _isFlash;
		if( person.isPlayer() && person.isBreacher() ) {
			dist = Statistics.GrenadeThrowDistance( person.ModifiedSpecial() );
		}
		// Earlier targets carry over only when the first cell was picked, and both cells are
		// passed together.
		if ( old.ct2g.cellToThrowTo != null ) {
			ct2g = new ChooseThrowTwoGrenades( person, dist, old.ct2g.cellToThrowTo, old.ct2g.cellToThrowTo2, isFlash );
		}
		else {
			ct2g = new ChooseThrowTwoGrenades( person, dist, isFlash );
		}
		choice = ct2g;
		ct2g.parentTactic = this;

		graphics = new List<PathNodeGraphic>();
	}
	
	public override void execute () {
		
		base.execute ();
	}
	
	public override void assignAI () {
		// In every array, index 0 holds the first grenade's data and index 1 the second's.
		GridCell[] cellToThrowTo = new GridCell[2] { ct2g.cellToThrowTo, ct2g.cellToThrowTo2 };
		GridCell[] doorNeedToOpen = new GridCell[2] { ct2g.doorNeedToOpen, ct2g.doorNeedToOpen2 };
		GridCell[] cellToLeanTo = new GridCell[2] { ct2g.cellToLeanTo, ct2g.cellToLeanTo2 };
		
		float[] angleToThrow = new float[2] { ct2g.angleToThrow, ct2g.angleToThrow2 };
		targetFriendlies[0].myAI = new ThrowTwoGrenadesAI( targetFriendlies[0], cellToThrowTo, doorNeedToOpen, cellToLeanTo, angleToThrow, isFlash );
	}
	
	public override void executeLoop () {
		
		base.executeLoop ();
	}
	
	public void undo() {
		ct2g.undo();
	}
}

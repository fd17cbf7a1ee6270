/*
 * Runs one energy-drink action. beginRound takes the character's selected item, adds its
 * energyDrinkEffects bonuses to five ratings, attaches an EnergyDrinkStatus and records the chug.
 * nextFrameTick then counts down timeInAnimation before shooting is re-enabled and the action
 * ends.
 */
using UnityEngine;

public class ChugEnergyDrinkAI : CharacterAI {

	public Character character;
	private EquipmentPiece energyDrink;
	public float timeInAnimation = 3.5f;

	public ChugEnergyDrinkAI (Character _dude)
	{
		character = _dude;
	}

	public override void beginRound()
	{
		base.beginRound();

		character.isDefusing = false;
		
		
		PostActionPopup.consumablesUsed++;
		PostActionPopup.energyUsed++;

		ableToShoot = false;
		// energyDrink keeps the item after SelectedItem is cleared on the next line, so the
		// bonuses below are read from this saved reference and not from the character.
		energyDrink = character.SelectedItem;
		character.SelectedItem = null;
		character.myInfo.speed.rating += energyDrink.energyDrinkEffects.speedBonus;
		character.myInfo.accuracy.rating += energyDrink.energyDrinkEffects.accuracyBonus;
		character.myInfo.special.rating += energyDrink.energyDrinkEffects.specialBonus;
		character.myInfo.reaction.rating += energyDrink.energyDrinkEffects.reactionBonus;
		character.myInfo.evasion.rating += energyDrink.energyDrinkEffects.evasionBonus;
		character.recalculateMoveDistance();

		character.addStatusEffect (new EnergyDrinkStatus(character, energyDrink.energyDrinkEffects));
		
		GameManager.m.gameRecording.AddTimerEvent(new RecEventChugDrink(character as PlayerCharacter, energyDrink));


	}

	public override void nextFrameTick() // careful this has 'next'
	{
		// Counts down in recording time, so 3.5 means about 3.5 recorded seconds. A dead character
		// never reaches endAction here, and ableToShoot stays false.
		timeInAnimation -= GameRecording.recordingDeltaTime;
		if (timeInAnimation <= 0 && !character.isDead())
		{
			ableToShoot = true;
			endAction();
		}
	}

	public override void endTurn()
	{
		base.endTurn();
	}

}

/*
 * Applies a squad morale boost. beginRound counts a special action for a player actor, then gives
 * every player still in the game accuracy, reaction, evasion and special modifiers sized from the
 * actor's special rating, and shows that player's status icon. endTurn hides all the icons again.
 */
using UnityEngine;

public class MoraleBoostAI : CharacterAI {

	public Character character;

	public MoraleBoostAI (Character dude)
	{
		character = dude;
	}

	public override void beginRound()
	{
		base.beginRound();

		PlayerCharacter pc = character as PlayerCharacter;
		if (pc != null)
		{
			pc.specialActionsPerformed++;
		}

		for (int i = 0; i < GameManager.m.playerCharacters.Length; i++)
		{
			PlayerCharacter it = GameManager.m.playerCharacters[i];
			if (it.isOutOfTheGame()) continue;

			int boostAmount = Statistics.moraleBoostAmount(character.myInfo.special.rating);
			
			it.addStatusEffect(new AccuracyModifier(it, boostAmount, 5));
			it.addStatusEffect(new ReactionModifier(it, boostAmount, 5));
			it.addStatusEffect(new EvasionModifier(it, boostAmount, 5));
			it.addStatusEffect(new SpecialModifier(it, boostAmount, 5));
			
			// Icons are indexed like playerCharacters, so statusIcons needs at least as many
			// entries as there are players.
			NGUI_TacOverlay.tacOverlay.statusIcons[i].gameObject.SetActive(true);
		}
	}
	
	public override void endTurn()
	{
		base.endTurn();
		for (int i = 0; i < GameManager.m.playerCharacters.Length; i++)
		{
			NGUI_TacOverlay.tacOverlay.statusIcons[i].gameObject.SetActive(false);
		}
	}

}

/*
 * Heals the caster to full at the start of the round and records this as a medpack event. Shooting
 * is allowed again once round time reaches a heal speed derived from the caster's Special stat.
 */
using UnityEngine;

public class RegenerationAI : CharacterAI {

	public PlayerCharacter caster;
	public float healSpeed;

	public RegenerationAI (PlayerCharacter _caster)
	{
		caster = _caster;
	}

	public override void beginRound ()
	{
		base.beginRound ();

		caster.isFinalTacticAvailable = false;
		caster.specialActionsPerformed++;

		int spec = caster.ModifiedSpecial();
		healSpeed = Statistics.healSpeed(spec);

		// Max 100 with 35 health heals 65.
		int healAmount = caster.maxHealth - caster.health;

		caster.healDamage(healAmount);
		GameManager.m.gameRecording.AddEvent(new RecEventMedpackUsed(caster, healAmount));
		
	}
	
	public override void nextFrameTick ()
	{
		
		if(GameManager.m.currRoundTime >= healSpeed)
		{
			if(!ableToShoot)
			{
				ableToShoot = true;
			}
			
		}
		
		base.nextFrameTick ();
	}
	
	public override void endTurn ()
	{
		base.endTurn ();
	}
}

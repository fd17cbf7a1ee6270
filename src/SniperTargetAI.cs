/*
 * Resolves a single sniper strike entirely in beginRound. The sniper consumable is moved from its
 * item slot into the matching backup slot, with slot two checked first. The strike then deals
 * 250–350 damage to the target, credits a kill if the target dies, and plays a shot sound there.
 */
using UnityEngine;

public class SniperTargetAI : CharacterAI {
	
	public Character character;
	public Character enemyCharacter;

	EquipmentPiece sniper;

	public SniperTargetAI(Character _dude, Character _enemyCharacter)
	{
		character = _dude;
		enemyCharacter = _enemyCharacter;
	}

	public override void beginRound ()
	{
		base.beginRound ();

		PostActionPopup.consumablesUsed++;
		PostActionPopup.sniperUsed++;

		if(character.itemTwo != null && character.itemTwo.consumableType == EquipmentPiece.ConsumableType.Sniper)
		{
			character.backupTwo = character.itemTwo;
			character.itemTwo = null;
		}else if(character.itemOne != null && character.itemOne.consumableType == EquipmentPiece.ConsumableType.Sniper){
			character.backupOne = character.itemOne;
			character.itemOne = null;
		}

		// Integer Random.Range excludes its upper bound, so this yields 250 through 350.
		int damage = Random.Range(250, 351);

		// The damage ticker spawns above the target with a small random horizontal offset.
		OverlayManager.m.SpawnCritHitTicker(enemyCharacter.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(2.0f,2.5f), Random.Range(-0.5f, 0.5f)), damage);
		
		enemyCharacter.takeDamage( damage, Character.damageType.sniper, Vector3.zero, character);

		if(enemyCharacter.isDead())
		{
			character.numKills++;
		}
		
		AudioController.Play("M4Shot", enemyCharacter.transform.position);
		
		
	}

	public override void nextFrameTick ()
	{
		base.nextFrameTick ();
	}

	public override void endTurn ()
	{
		base.endTurn ();

		Object.Destroy(sniper);
	}
}

/*
 * Has the caster turn toward a target character and, after a delay in round time, restore half the
 * target's max health. beginRound fixes the facing angle and puts the caster into fiddling.
 * nextFrameTick heals once, guarded by healed, and keeps turning the caster's view toward the
 * target.
 */
using UnityEngine;

public class StabilizeAI : CharacterAI {
	
	public PlayerCharacter caster;
	public Character affectedCharacter;
	public EquipmentPiece medpack;
	public float healTime;

	private float angleToFace;

	bool healed = false;

	public StabilizeAI(PlayerCharacter _caster, Character _affectedCharacter)
	{
		caster = _caster;
		affectedCharacter = _affectedCharacter;
	}
	
	public override void beginRound ()
	{
		base.beginRound ();

		ableToShoot = false;

		caster.isDefusing = false;

		int spec = caster.ModifiedSpecial();
		healTime = Statistics.healSpeed(spec/2);
		healTime = 3f;

		angleToFace = caster.MyGridCell.angleToFaceCell(affectedCharacter.MyGridCell);

		caster.isFiddling = true;
	}
	
	public override void nextFrameTick ()
	{
		
		// healTime is 3 at this point, so the heal happens on the first frame at or past three
		// seconds of round time.
		if(GameManager.m.currRoundTime >= healTime )
		{
			if(!ableToShoot && !healed)
			{
				heal();
				ableToShoot = true;
				healed = true;
				caster.isFiddling = false;
			}
			
		}

		float diff = Mathf.Abs(caster.directionOfView - angleToFace);

		caster.desiredDirectionOfView = angleToFace;

		// Wrapping keeps the gap on the short side, so 355 against 5 counts as 10.
		if(diff > 180)
			diff = 360 - diff;
		
		if(diff > 1)
		{
			caster.directionOfView = Mathf.LerpAngle(caster.directionOfView, angleToFace, GameRecording.recordingDeltaTime*5f);
		}
		
		base.nextFrameTick ();
	}

	private void heal()
	{
		caster.specialActionsPerformed++;

		// Max health 125 gives 62.5; Mathf.RoundToInt rounds halves to even, giving 62.
		int healAmount = Mathf.RoundToInt(0.5f * affectedCharacter.maxHealth);

		affectedCharacter.healDamage(healAmount);

		ScDebug.Log(caster.myInfo.FullName+" healed "+affectedCharacter.myInfo.FullName+" for "+healAmount+" damage!");
		
		GameManager.m.gameRecording.AddEvent(new RecEventRevive(affectedCharacter, healAmount));
		
	}
	
	
	public override void endTurn ()
	{
		base.endTurn ();
	}
}

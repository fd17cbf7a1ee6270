/*
 * Runs a single reactive shot at one target. beginRound uses up a player's special action, blocks
 * normal firing, takes over rotation and starts a reaction delay. Each tick then turns the view
 * toward the target until the delay runs out, fires once the gun is ready, and ends the action,
 * which gives firing and rotation back.
 */
using UnityEngine;

public class SurpriseAI : CharacterAI {
	
	public Character character;
	public Character target;

	EquipmentPiece sniper;

	public float timeAcquired;
	public float angleWhenAcquired;
	public float acquireTime = 10f;


	public SurpriseAI(Character _dude, Character _enemyCharacter)
	{
		character = _dude;
		target = _enemyCharacter;
	}
	
	public override void beginRound ()
	{
		base.beginRound ();

		PlayerCharacter pc = character as PlayerCharacter;
		if(pc!= null)
		{
			pc.isFinalTacticAvailable = false;
			pc.specialActionsPerformed++;
		}

		ableToShoot = false;

		acquireTarget();

		character.rotateOverride = true;
	}

	public void acquireTarget()
	{
		float dist = character.distanceFromCharacter(target);

		float angle = character.MyGridCell.angleToFaceCell(target.MyGridCell);

		// Folds the heading gap to the shorter way round, e.g. target at 350 and view at 10 give
		// 340, which becomes 20.
		float angleDif = Mathf.Abs(angle - character.directionOfView);

		if(angleDif > 180)
		{
			angleDif = 360-angleDif;
		}

		acquireTime = Statistics.reactionTime(character.ModifiedReaction(), 1.0f, angleDif);

		timeAcquired = GameManager.m.gameRecording.VirtualTotalTime;
		angleWhenAcquired = character.directionOfView;
	}
	
	public override void nextFrameTick ()
	{
		base.nextFrameTick ();

		if(target.isDead())
		{
			endAction();
		}

		// Once the delay is over, a gun that is still cooling down makes this tick return early,
		// so the shot waits.
		if(GameManager.m.gameRecording.VirtualTotalTime - timeAcquired >= acquireTime)
		{
			if(character.myGun.timeToNextShot > 0){ return; }
			takeShot();
			// A kill already ended the action inside takeShot; otherwise it is ended here.
			if(!target.isDead())
			{
				endAction();
			}
		}else{

			float angle = character.MyGridCell.angleToFaceCell(target.MyGridCell);
			
			// The fraction grows from 0 to 1 over acquireTime, e.g. 0.5 halfway through.
			// Quaternion.Lerp clamps it, so the view arrives at the target and stops there.
			Quaternion lerpedRotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0,angleWhenAcquired, 0)), Quaternion.Euler(new Vector3(0,angle, 0)), (GameManager.m.gameRecording.VirtualTotalTime - timeAcquired)/(acquireTime));

			character.directionOfView = lerpedRotation.eulerAngles.y;
			
			character.desiredDirectionOfView = character.directionOfView;

		}

		
	}
	
	public void takeShot()
	{
		character.directionOfView = character.MyGridCell.angleToFaceCell(target.MyGridCell);
		character.desiredDirectionOfView = character.directionOfView;

		character.isShooting = true;
		
		int damage = 1;

		// Visibility is refreshed because the view direction was just snapped to the target.
		character.recalculateVisibleCells();

		bool gotShotHit = false;

		if(character.canSeeTargetCell(target.MyGridCell))
		{
			// Unity's integer Range excludes its upper bound, so a visible target takes 100 to 250
			// damage.
			damage = UnityEngine.Random.Range(100, 251);
			gotShotHit = true;
		}else{
			float dist = character.distanceFromCharacter(target);
			float baseD = Statistics.TotalDamage(character.myGun.ModifiedPower, 0, 0, 0);

			baseD *= Statistics.damageMultiplierForDistance(character.ModifiedSpecial(), dist);

			damage = Mathf.CeilToInt(baseD);

		}

		character.myGun.overrideFireAtTarget(target, damage, gotShotHit);
		

		GameManager.m.gameRecording.AddEvent(new RecEventSurpriseShotParticles(character, target));

		Vector3 startPos = character.MyGridCell.position;
		startPos.y = GridManager.gridManager.grids[0].heightLevel;
		
		Vector3 endPos = target.MyGridCell.position;
		endPos.y = GridManager.gridManager.grids[0].heightLevel;

		Vector3 shotDirVector = Vector3.Normalize(endPos - startPos);


		if(target.isDead())
		{
			endAction();
		}

	}
	
	
	public override void endAction ()
	{
		base.endAction ();
		ableToShoot = true;

		character.rotateOverride = false;
	}
}

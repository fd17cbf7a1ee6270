/*
 * Throws the selected grenade at a target cell and can then hand off to a follow-up move AI. The
 * constructor fixes the arc from the leaning cell, or the own cell, to the target. beginRound
 * registers a timed throw event, tallies usage, clears the selected item and opens any door.
 * nextFrameTick turns the thrower, releases the grenade at 0.925 s of round time, and starts the
 * move at 2 s. It also counts down the fuse and alerts enemies who see the grenade's current cell.
 * When the fuse expires, explode passes every affected character to DamageCharacter.
 */
using UnityEngine;

public class ThrowAndGoAI : CharacterAI {

	public Character character;
	public bool isBreacher;

	public GridCell targetCell;
	public GridCell doorToOpen;
	public GridCell cellLeaningInto;

	public float angleRotatingTo;

	public Grenade myGrenade;

	public bool grenadeSpawned = false;

	public bool hasExploded = false;

	private Vector3 startPos;
	private Vector3 endPos;

	private Vector3 randRotation;

	private float distanceToTarget;

	private float timeToAlertBeforeGoOff = 0.2f;
	
	public float tossStartTime;

	public float maxHeight = 1.25f;
	public float tossLength = 1.0f;
	/// <summary>
	/// The fuse in seconds; nextFrameTick counts it down by the recording delta each frame.
	/// </summary>
	public float timeToGoOff = 2.15f;

	public bool alertedEnemies = false;

	public MoveAlongCurvedPathAI moveAI;

	public RecEventThrowGrenade throwEvent;

	public ThrowAndGoAI(Character _dude, GridCell _targetCell, GridCell _doorToOpen, GridCell _cellLeaningInto, float angleToRotateTo, MoveAlongCurvedPathAI _moveAI)
	{
		character = _dude;

		// Enemies never get breacher bonuses.
		isBreacher = character.isBreacher();
		if(character.isEnemy())
			isBreacher = false;

		targetCell = _targetCell;
		doorToOpen = _doorToOpen;
		cellLeaningInto = _cellLeaningInto;
		
		moveAI = _moveAI;

		distanceToTarget = GridCell.LinearDistanceBetweenCells(character.MyGridCell, targetCell);
		
		angleRotatingTo = angleToRotateTo;

		// Without a move AI the thrower ends where it stands, facing the throw angle.
		if(moveAI!=null)
		{
			endPlace = moveAI.endPlace;
		}else{
			endPlace = new CharacterPlacement(character.MyGridCell, angleRotatingTo);
		}
		
		myGrenade = character.SelectedItem as Grenade;
		
		startPos = character.MyGridCell.position;
		
		if(cellLeaningInto!=null)
		{
			startPos = cellLeaningInto.position;
		}
		
		endPos = targetCell.position;
	}
	
	
	public override void beginRound ()
	{

		character.isDefusing = false;

		PlayerCharacter pc = character as PlayerCharacter;
		if(pc!= null)
		{
			pc.specialActionsPerformed++;
		}

		throwEvent = new RecEventThrowGrenade();
		GameManager.m.gameRecording.AddTimerEvent(throwEvent);

		throwEvent.thrownGrenade = myGrenade;
		throwEvent.thrower = character;
		throwEvent.targetCell = targetCell;
		// timeToExplode receives the full fuse because no tick has decremented it yet.
		throwEvent.timeToExplode= timeToGoOff;

		base.beginRound ();

		PostActionPopup.consumablesUsed++;

		if(myGrenade.behavior == Grenade.GrenadeBehavior.Flashbang)
		{
			PostActionPopup.flashUsed++;
		}else{
			PostActionPopup.fragsUsed++;
		}
	
		// The grenade reference was already captured in the constructor, so clearing the selected
		// item here does not lose it.
		character.SelectedItem = null;

		if(doorToOpen != null)
		{
			doorToOpen.openDoor(LineHelper.isSecondaryDoorDirection(angleRotatingTo), 5f, character);
		}

		ableToShoot = false;

		hasExploded = false;
	}


	public override void nextFrameTick ()
	{
		base.nextFrameTick ();
		
		if(!ableToShoot)
		{
			// DeltaAngle gives the shortest signed gap. Using round time as the lerp factor, which
			// LerpAngle clamps to 1, makes the view reach the target by one second.
			if(Mathf.Abs(Mathf.DeltaAngle(character.directionOfView, angleRotatingTo)) >= 0.5f)
			{
				character.directionOfMove = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, GameManager.m.currRoundTime);
				character.directionOfView = character.directionOfMove;
				character.desiredDirectionOfView = angleRotatingTo;	
				
			}
		}

		// From release until explode clears it, actsWhileDead stays set.
		if(!grenadeSpawned && GameManager.m.currRoundTime >= 0.925f)
		{
			actsWhileDead = true;
			grenadeSpawned = true;
			throwEvent.canActuallyThrowGrenade = true;
		}

		// The move AI ticks only after the throw phase ends and while the thrower lives.
		if(moveAI != null && ableToShoot && !character.isDead())
		{
			moveAI.nextFrameTick();
		}

		if(!hasExploded)
		{
			// At two seconds the thrower is released and the move AI's round begins.
			if(!ableToShoot && GameManager.m.currRoundTime >= 2.0f)
			{
				ableToShoot = true;
				if(moveAI!= null)
					moveAI.beginRound();
			}
			
			timeToGoOff -= GameRecording.recordingDeltaTime;
			if(timeToGoOff <= 0.0f)
			{
				
				explode();
				
			}else if(grenadeSpawned){
				
				// The flight factor is clamped to 0..1 by Vector3.Lerp, so the grenade sits at
				// endPos from 1.925 s; at 1.425 s it is midway.
				float t = GameManager.m.currRoundTime - 0.925f;
				
				Vector3 newPos = Vector3.Lerp(startPos, endPos, t);
				
				GridCell downed = GridManager.gridManager.getCell(new Vector2(newPos.x, newPos.z));
				
				if(downed != null)
				{
					
					// Each frame until detonation, living enemies not already reacting are warned
					// if they are within the outer radius of the target and can see the grenade's
					// current cell.
					foreach(EnemyCharacter e in GameManager.m.enemyCharacters)
					{
						if(e.isDead())
							continue;

						if(e.avoidingGrenade || e.waitingToRunFromGrenade)
							continue;
						
						if(GridCell.LinearDistanceBetweenCells(e.MyGridCell, targetCell) <= myGrenade.outerEffectRadius )
						{
							if(e.canSeeTargetCell(downed))
							{
								e.seeGrenade(targetCell, myGrenade.outerEffectRadius);
							}
						}
					}
				}
			}
		}
	
	}
	
	public override void endTurn ()
	{
		base.endTurn ();
		
	}
	
	private void explode()
	{
		if(!character.isDead())
		{
			GameManager.m.gameRecording.AddEvent(new RecEventAnimStateChange(character, 0, -1));
		}
		actsWhileDead = false;
		hasExploded = true;
		
		ScDebug.Log("BOOM!! "+targetCell);
		
		// Frag hits both players and enemies with a 36 sound radius; flashbang affects enemies
		// only, with 15.
		if(myGrenade.behavior == Grenade.GrenadeBehavior.Frag)
		{
			foreach(PlayerCharacter p in GameManager.m.playerCharacters)
			{
				DamageCharacter(p, false);
			}

			foreach(EnemyCharacter e in GameManager.m.enemyCharacters)
			{
				DamageCharacter(e, false);
			}

			GameManager.m.propogateSound(targetCell, 36f);
			
		}else if(myGrenade.behavior == Grenade.GrenadeBehavior.Flashbang){
			foreach(EnemyCharacter e in GameManager.m.enemyCharacters)
			{
				DamageCharacter(e, true);
			}
			GameManager.m.propogateSound(targetCell, 15f);
		}
	}

	
	
	
	private void DamageCharacter(Character c, bool isFlash)
	{
		ScDebug.Log("checking to hurt "+c.name);

		if(c.unableToTakeDamage())
			return;

		// Out-of-game players are skipped unless they are past DBNO.
		PlayerCharacter pc = c as PlayerCharacter;
		if(pc != null && pc.isOutOfTheGame() && !pc.isPostDbno())
			return;

		float damageRadius = myGrenade.outerEffectRadius;
		float instantRadius = myGrenade.innerEffectRadius;


		// Breacher radius bonuses, scaled by the thrower's Special, apply only against enemies.
		if(c.isEnemy() && isBreacher)
		{
			damageRadius += Statistics.grenadeOuterRadiusIncrease(character.ModifiedSpecial());
			instantRadius += Statistics.grenadeInnerRadiusIncrease(character.ModifiedSpecial());
		}

		float dist = GridCell.LinearDistanceBetweenCells(targetCell, c.MyGridCell);

		ScDebug.Log("distance is "+dist);

		if(dist > damageRadius)
		{
			ScDebug.Log("too far");
			return;
		}

		// Within two cells, line of sight is assumed without a ray check.
		bool isInLOS = (dist <= 2) || !LineHelper.shotBlocked(targetCell, c.MyGridCell);

		if(!isInLOS)
		{
			ScDebug.Log("no line of sight");
			return;
		}


		if(dist <= instantRadius)
		{
			ScDebug.Log("inner radius");
			if(!isFlash)
			{
				// Inner frag damage is 400–699. Breacher level 5+ multiplies it by 1.5, so 500
				// becomes 750.
				int damage = Random.Range(400, 700);

				if(isBreacher && character.myInfo.level >= 5)
				{
					damage = Mathf.RoundToInt((float)damage*1.5f);

				}

				// Any player breacher of level 15+ who is hit, not only the thrower, takes half:
				// 750 becomes 375, then it is capped at health−1, so 300 health takes 299.
				if(c.isPlayer() && c.isBreacher() && c.myInfo.level >= 15)
				{
					damage /= 2;

					if(damage > c.health)
						damage = c.health-1;//so the breacher is never killed by his OWN grenades!
				}

				GameManager.m.gameRecording.AddEvent(new RecEventGrenadeDamage(c, damage, true));

				// Inner hits pass endPos as the hit point; outer hits pass Vector3.zero.
				c.takeDamage(damage, Character.damageType.grenade, endPos, character);

				if(c.isDead())
				{
					character.numKills+=1;
				}

			}else{

				// Inner flash: 7.5 s modifiers at −25, 3 s blindness and immobility, and 1–9 s of
				// friendly fire. Breacher level 10+ raises these to 10, −35, 4, 4 and +1.
				float diz = 7.5f;

				int evasionReaction = -25;

				float blind = 3f;
				float immobility = 3f;
				float fric = Random.Range(1f, 9f);

				if(isBreacher && character.myInfo.level >= 10)
				{
					diz = 10f;

					evasionReaction = -35;

					blind = 4f;
					immobility = 4f;

					fric+=1f;
				}

				c.addStatusEffect(new AccuracyModifier(c, evasionReaction, diz));
				c.addStatusEffect(new EvasionModifier(c, evasionReaction, diz));
				c.addStatusEffect(new ReactionModifier(c, evasionReaction, diz));
				c.addStatusEffect(new TemporaryFuzziness(c as EnemyCharacter, 20f, 30f, diz));

				c.addStatusEffect(new TemporaryMemoryLoss(c as EnemyCharacter, diz));

				c.addStatusEffect(new TemporaryBlindness(c, blind));
				c.addStatusEffect(new TemporaryImmobility(c, immobility));

				c.addStatusEffect(new TemporaryFriendlyFire(c, fric));

				GameManager.m.gameRecording.AddEvent(new RecEventBecomeConfused(c as EnemyCharacter, true));

				(c as EnemyCharacter).isAlerted = true;
				
				ScDebug.Log("flashing "+c.name);
			}
			
			
			
		}else{
			ScDebug.Log("outer radius");

			if(!isFlash)
			{
				// Outer frag uses the grenade's base outer damage with the same breacher and
				// self-breacher rules.
				int damage = Mathf.RoundToInt( (float)myGrenade.outerBaseDamage );

				if(isBreacher && character.myInfo.level >= 5)
				{
					damage = Mathf.RoundToInt((float)damage*1.5f);
				}				

				if(c.isPlayer() && c.isBreacher() && c.myInfo.level >= 15)
				{
					damage /= 2;

					if(damage > c.health)
						damage = c.health-1;//so the breacher is never killed by his OWN grenades!
				}

				GameManager.m.gameRecording.AddEvent(new RecEventGrenadeDamage(c, damage, false));
				
				c.takeDamage(damage, Character.damageType.grenade, Vector3.zero, character);

				if(c.isDead())
				{
					character.numKills+=1;
				}
			}else{

				// Outer flash is weaker: 3.5 s at −15 with random short blindness, immobility and
				// friendly fire. Breacher level 10+ widens these, and memory loss is not applied.
				float diz = 3.5f;
				int evasionReaction = -15;
				float blind = Random.Range(0.2f, 2f);
				float immobility = Random.Range(0f, 1f);
				float fric = Random.Range(0f, 2f);

				if(isBreacher && character.myInfo.level >= 10)
				{
					diz = 5f;
					
					evasionReaction = -20;
					
					blind = Random.Range(0.4f, 3f);
					immobility = Random.Range(0f, 2f);
					
					fric = Random.Range(0f, 3f);
				}

				c.addStatusEffect(new AccuracyModifier(c, evasionReaction, diz));
				c.addStatusEffect(new EvasionModifier(c, evasionReaction, diz));
				c.addStatusEffect(new ReactionModifier(c, evasionReaction, diz));
				c.addStatusEffect(new TemporaryFuzziness(c as EnemyCharacter, 20f, 30f, diz));

				c.addStatusEffect(new TemporaryBlindness(c, blind));
				c.addStatusEffect(new TemporaryImmobility(c, immobility));
				
				c.addStatusEffect(new TemporaryFriendlyFire(c, fric));
				
				GameManager.m.gameRecording.AddEvent(new RecEventBecomeConfused(c as EnemyCharacter, true));
				
				(c as EnemyCharacter).isAlerted = true;
				
				ScDebug.Log("flashing "+c.name);
			}
		}
		
		
	}
}

/*
 * Runs one character's grenade throw over a round. The constructor fixes the thrower, target,
 * optional door and lean cell, and a toss line from the thrower's cell (or lean cell) to the
 * target. beginRound records a timer throw event, counts the item use, clears the selected item
 * and opens any door. nextFrameTick turns the thrower toward the throw angle, releases the grenade
 * at 0.925 s, lets nearby enemies notice it in flight, and counts the fuse down. When the fuse
 * runs out, explode runs DamageCharacter on players and enemies for a frag, or on enemies only for
 * a flashbang, and spreads sound from the target cell.
 */
using UnityEngine;

public class ThrowGrenadeAI : CharacterAI {

	public Character character; // who's throwing the grenade
	public bool isBreacher; // is he b r e a c h i n g?
	public GridCell targetCell; // where the grenade is landing
	public GridCell doorToOpen; // non-null iff the thrower needs to open a door first
	public GridCell cellLeaningInto; // non-null iff the thrower needs to step into a cell and lean first
	public float angleRotatingTo; // the angle the thrower should look at before throwing the grenade
	public Grenade myGrenade; // the grenade of choice
	public bool grenadeSpawned; // set to true when the grenade animation ends and the grenade has been spawned
	public bool isItem2; // is the grenade coming from slot 2?
	/// <summary>
	/// Ground points of the toss, the thrower's cell or the lean cell when one is set, and the
	/// target cell; nextFrameTick interpolates between them to find the cell the grenade is over.
	/// </summary>
	private Vector3 startPos;
	private Vector3 endPos;
	public float maxHeight = 1.25f;
	public float tossLength = 1f;
	Vector3 randRotation;
	private float distanceToTarget;
	public float tossStartTime;
	public RecEventThrowGrenade throwEvent;
	/// <summary>
	/// Fuse in seconds; it is copied into the throw event as its explosion time and decremented by
	/// the recording delta each tick.
	/// </summary>
	public float timeToGoOff = 2.15f;
	public bool isFlash; // is this a flashbang?

	public ThrowGrenadeAI (Character _dude, GridCell _targetCell, GridCell _doorToOpen, GridCell _cellLeaningInto, float angleToRotateTo) {
		endPlace = new CharacterPlacement(_dude.MyGridCell, angleToRotateTo);
		character = _dude;
		isBreacher = character.isBreacher();
		// Enemy throwers never get breacher bonuses (wider radius, extra damage, stronger
		// flashes), whatever isBreacher() reports.
		if (character.isEnemy()) {
			isBreacher = false;
		}
		targetCell = _targetCell;
		doorToOpen = _doorToOpen;
		cellLeaningInto = _cellLeaningInto;
		distanceToTarget = GridCell.LinearDistanceBetweenCells(character.MyGridCell, targetCell);
		angleRotatingTo = angleToRotateTo;
		// The grenade is read from the selected item here, before beginRound clears the selection.
		myGrenade = character.SelectedItem as Grenade;
		// isFlash comes from the grenade's behavior here, but explode branches on
		// myGrenade.behavior directly.
		if (myGrenade.behavior == Grenade.GrenadeBehavior.Flashbang) {
			isFlash = true;
		} else {
			isFlash = false;
		}

		// calculate start and end position for grenade toss
		startPos = character.MyGridCell.position;
		if (cellLeaningInto != null) {
			startPos = cellLeaningInto.position;
		}
		endPos = targetCell.position;
	}

	/// <summary>
	/// Same as the first constructor except that the flashbang flag is taken from the caller rather
	/// than read from the grenade, and isItem2 is forced false.
	/// </summary>
	public ThrowGrenadeAI (Character _dude, GridCell _targetCell, GridCell _doorToOpen, GridCell _cellLeaningInto, float angleToRotateTo, bool _isFlash) {
		endPlace = new CharacterPlacement(_dude.MyGridCell, angleToRotateTo);
		character = _dude;
		isBreacher = character.isBreacher();
		if (character.isEnemy()) {
			isBreacher = false;
		}
		targetCell = _targetCell;
		doorToOpen = _doorToOpen;
		cellLeaningInto = _cellLeaningInto;
		distanceToTarget = GridCell.LinearDistanceBetweenCells(character.MyGridCell, targetCell);
		angleRotatingTo = angleToRotateTo;
		isFlash = _isFlash;
		isItem2 = false;
		myGrenade = character.SelectedItem as Grenade;

		// calculate start and end position for grenade toss
		startPos = character.MyGridCell.position;
		if (cellLeaningInto != null) {
			startPos = cellLeaningInto.position;
		}
		endPos = targetCell.position;
	}

	public override void beginRound () {
		// create the timer event
		throwEvent = new RecEventThrowGrenade();
		// The event is registered first and filled in afterwards; nextFrameTick later marks this
		// same object as released.
		GameManager.m.gameRecording.AddTimerEvent(throwEvent);
		throwEvent.thrownGrenade = myGrenade;
		throwEvent.thrower = character;
		throwEvent.targetCell = targetCell;
		throwEvent.timeToExplode = timeToGoOff;

		// set stuff that might have changed
		character.isDefusing = false;
		
		base.beginRound();
		PostActionPopup.consumablesUsed ++;
		if (myGrenade.behavior == Grenade.GrenadeBehavior.Flashbang) {
			PostActionPopup.flashUsed ++;
		} else {
			PostActionPopup.fragsUsed ++;
		}
		character.SelectedItem = null;
		// A door on the throw path is opened at the start of the round, its swing direction chosen
		// from the throw angle.
		if (doorToOpen != null) {
			doorToOpen.openDoor(LineHelper.isSecondaryDoorDirection(angleRotatingTo), 5f, character);
		}

		// Shooting stays disabled until 2 s into the round, when nextFrameTick restores it.
		ableToShoot = false;
	}

	public override void nextFrameTick () {
		base.nextFrameTick();

		// Turns only while more than 0.5 degrees off. LerpAngle clamps its factor to 0..1, so
		// using the round time as the factor closes a growing share of the remaining gap each tick
		// and reaches the throw angle by 1 s.
		if (Mathf.Abs(Mathf.DeltaAngle(character.directionOfView, angleRotatingTo)) >= 0.5f) {
			character.directionOfMove = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, GameManager.m.currRoundTime);
			character.directionOfView = character.directionOfMove;
			character.desiredDirectionOfView = angleRotatingTo;
		}

		// Release happens once, at 0.925 s; actsWhileDead stays set from here until explode clears
		// it.
		if (!grenadeSpawned && GameManager.m.currRoundTime >= 0.925f) {
			actsWhileDead = true;
			grenadeSpawned = true;
			throwEvent.canActuallyThrowGrenade = true;
		}
		if (!ableToShoot && GameManager.m.currRoundTime >= 2f) {
			ableToShoot = true;
		}

		// The fuse counts from the start of the round, not from release, so a 2.15 s fuse goes off
		// about 1.2 s after the grenade leaves the hand.
		timeToGoOff -= GameRecording.recordingDeltaTime;

		if (timeToGoOff <= 0f) {
			explode();
		} else if (grenadeSpawned) {
			// Vector3.Lerp clamps its factor: at 0.925 s the grenade is at startPos, at 1.425 s
			// halfway, and from 1.925 s on it stays over the target.
			Vector3 pos = Vector3.Lerp(startPos, endPos, GameManager.m.currRoundTime - 0.925f);
			// The grid is looked up by x and z; a point off the grid gives null and no enemy is
			// checked that tick.
			GridCell cellGrenadeIsIn = GridManager.gridManager.getCell(new Vector2(pos.x, pos.z));
			if (cellGrenadeIsIn != null) {
				foreach (EnemyCharacter enemy in GameManager.m.enemyCharacters) {
					if (enemy.isDead()) {
						continue;
					}
					// Enemies already reacting to a grenade are skipped, so seeGrenade is not
					// called on them again.
					if (enemy.avoidingGrenade || enemy.waitingToRunFromGrenade) {
						continue;
					}
					// Uses the grenade's base outer radius around the target, without the breacher
					// increase DamageCharacter adds.
					if (GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, targetCell) <= myGrenade.outerEffectRadius) {
						if (enemy.canSeeTargetCell(cellGrenadeIsIn)) {
							enemy.seeGrenade(targetCell, myGrenade.outerEffectRadius);
						}
					}
				}
			}
		} 
	}

	public override void endTurn () {
		base.endTurn();
	}

	private void explode() {
		if (!character.isDead()) {
			// Resets the thrower's animation state, unless dead, before the blast is applied.
			GameManager.m.gameRecording.AddEvent(new RecEventAnimStateChange(character, 0, -1));
		}

		actsWhileDead = false;
		takingAction = false;

		ScDebug.Log("BOOM!! " + targetCell);

		// A frag hits every player and enemy and carries sound 36 from the target; a flashbang
		// only affects enemies and carries sound 15.
		if (myGrenade.behavior == Grenade.GrenadeBehavior.Frag) {
			foreach (PlayerCharacter player in GameManager.m.playerCharacters) {
				DamageCharacter(player, false);
			}
			foreach (EnemyCharacter enemy in GameManager.m.enemyCharacters) {
				DamageCharacter(enemy, false);
			}
			GameManager.m.propogateSound(targetCell, 36f);
		} else if (myGrenade.behavior == Grenade.GrenadeBehavior.Flashbang) {
			foreach (EnemyCharacter enemy in GameManager.m.enemyCharacters) {
				DamageCharacter(enemy, true);
			}
			GameManager.m.propogateSound(targetCell, 15f);
		}
	}

	/// <summary>
	/// Filters out characters that cannot be hurt, then checks radius and line of sight from the
	/// target cell, and applies inner-ring or outer-ring frag damage, or flash status effects when
	/// isFlash is set.
	/// </summary>
	private void DamageCharacter (Character c, bool isFlash) {
		ScDebug.Log("checking to hurt " + c.name);
		if (c.unableToTakeDamage()) {
			return;
		}
		PlayerCharacter pc = c as PlayerCharacter;
		// Players out of the game are skipped unless they are in the post-DBNO state.
		if (pc != null && pc.isOutOfTheGame() && !pc.isPostDbno()) {
			return;
		}
		
		float outerEffectRadiusToUse = myGrenade.outerEffectRadius;
		float innerEffectRadiusToUse = myGrenade.innerEffectRadius;
		// The thrower's special stat widens both radii only against enemies.
		if (c.isEnemy() && isBreacher) {
			outerEffectRadiusToUse += Statistics.grenadeOuterRadiusIncrease(character.ModifiedSpecial());
			innerEffectRadiusToUse += Statistics.grenadeInnerRadiusIncrease(character.ModifiedSpecial());
		}
		
		float distance = GridCell.LinearDistanceBetweenCells(targetCell, c.MyGridCell);
		ScDebug.Log("distance is " + distance);
		if (distance > outerEffectRadiusToUse) {
			ScDebug.Log("too far");
			return;
		}
		// Within 2 of the target, walls are ignored and the blast always reaches.
		bool lineOfSight = distance <= 2f || !LineHelper.shotBlocked(targetCell, c.MyGridCell);
		if (!lineOfSight) {
			ScDebug.Log("no line of sight");
			return;
		}
		if (distance <= innerEffectRadiusToUse) {
			ScDebug.Log("inner radius");
			if (!isFlash) {
				int damageToDo = Random.Range (400, 700); // random.range for integers is min inclusive, max exclusive
				// Breacher level 5 or higher multiplies by 1.5, so 400..699 becomes about
				// 600..1048.
				if (isBreacher && character.myInfo.level >= 5) {
					damageToDo = Mathf.RoundToInt(damageToDo * 1.5f);
				}
				// Player breachers of level 15 or higher take half and never drop to zero from
				// this hit: 600 becomes 300, and with 120 health it becomes 119.
				if (c.isPlayer() && c.isBreacher() && c.myInfo.level >= 15) {
					damageToDo /= 2;
					if (damageToDo > c.health) {
						damageToDo = c.health - 1;
					}
				}
				// The damage is recorded before it is applied, then kill credit goes to the
				// thrower if the target died.
				GameManager.m.gameRecording.AddEvent(new RecEventGrenadeDamage(c, damageToDo, true));
				c.takeDamage(damageToDo, Character.damageType.grenade, endPos, character);
				if (c.isDead()) {
					character.numKills ++;
				}
			} else {
				// flashbang

				float maxTime = 7.5f;
				// Inner-ring flash: 7.5 s of -25 to accuracy, evasion and reaction, 3 s blind and
				// immobile; breacher level 10 raises these to 10 s, -35 and 4 s and adds 1 s of
				// friendly fire.
				int accuracyFalloff = -25;
				float blindTime = 3f;
				float immobileTime = 3f;
				float friendlyFireTime = Random.Range(1f , 9f);
				if (isBreacher && character.myInfo.level >= 10) {
					maxTime = 10f;
					accuracyFalloff = -35;
					blindTime = 4f;
					immobileTime = 4f;
					friendlyFireTime++;
				}
				c.addStatusEffect(new AccuracyModifier(c, accuracyFalloff, maxTime));
				c.addStatusEffect(new EvasionModifier(c, accuracyFalloff, maxTime));
				c.addStatusEffect(new ReactionModifier(c, accuracyFalloff, maxTime));
				// The EnemyCharacter casts rely on explode passing only enemies on the flash path.
				c.addStatusEffect(new TemporaryFuzziness((EnemyCharacter)c, 20f, 30f, maxTime));
				c.addStatusEffect(new TemporaryMemoryLoss((EnemyCharacter)c, maxTime));
				c.addStatusEffect(new TemporaryBlindness(c, blindTime));
				c.addStatusEffect(new TemporaryImmobility(c, immobileTime));
				c.addStatusEffect(new TemporaryFriendlyFire(c, friendlyFireTime));
				GameManager.m.gameRecording.AddEvent(new RecEventBecomeConfused((EnemyCharacter)c, true));
				((EnemyCharacter)c).isAlerted = true;
				ScDebug.Log("flashing " + c.name);
			}
		} else {
			ScDebug.Log("outer radius");
			if (!isFlash) {
				// The outer ring deals the grenade's fixed outerBaseDamage, with the same breacher
				// scaling and cap as the inner ring.
				int damageToDo = Mathf.RoundToInt((float)(myGrenade.outerBaseDamage));
				if (isBreacher && character.myInfo.level >= 5) {
					damageToDo = Mathf.RoundToInt(damageToDo * 1.5f);
				}
				if (c.isPlayer() && c.isBreacher() && c.myInfo.level >= 15) {
					damageToDo /= 2;
					if (damageToDo > c.health) {
						damageToDo = c.health - 1;
					}
				}
				GameManager.m.gameRecording.AddEvent(new RecEventGrenadeDamage(c, damageToDo, false));
				c.takeDamage(damageToDo, Character.damageType.grenade, Vector3.zero, character);
				if (c.isDead()) {
					character.numKills ++;
				}
			} else {
				// flashbang

				float maxTime = 3.5f;
				int accuracyFalloff = -15;
				float blindTime = Random.Range(0.2f, 2f);
				float immobileTime = Random.Range(0f, 1f);
				float friendlyFireTime = Random.Range(0f , 2f);
				if (isBreacher && character.myInfo.level >= 10) {
					maxTime = 5f;
					accuracyFalloff = -20;
					blindTime = Random.Range(0.4f, 3f);
					immobileTime = Random.Range(0f, 2f);
					friendlyFireTime = Random.Range(0f , 3f);
				}
				c.addStatusEffect(new AccuracyModifier(c, accuracyFalloff, maxTime));
				c.addStatusEffect(new EvasionModifier(c, accuracyFalloff, maxTime));
				c.addStatusEffect(new ReactionModifier(c, accuracyFalloff, maxTime));
				c.addStatusEffect(new TemporaryFuzziness((EnemyCharacter)c, 20f, 30f, maxTime));
				c.addStatusEffect(new TemporaryBlindness(c, blindTime));
				c.addStatusEffect(new TemporaryImmobility(c, immobileTime));
				c.addStatusEffect(new TemporaryFriendlyFire(c, friendlyFireTime));
				GameManager.m.gameRecording.AddEvent(new RecEventBecomeConfused((EnemyCharacter)c, true));
				((EnemyCharacter)c).isAlerted = true;
				ScDebug.Log("flashing " + c.name);
			}
		}
	}
}

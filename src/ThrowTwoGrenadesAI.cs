/*
 * Runs a two-grenade throw by one character in a single round, with the second grenade cloned from
 * the selected one. beginRound records two timer throw events, the second pushed far ahead until
 * it is needed. nextFrameTick works in two phases: before 2 s it turns toward the first angle and
 * releases grenade one at 0.925 s; from 2 s on, while the thrower lives, it turns toward the
 * second angle and releases grenade two at 2.925 s. Each grenade has its own fuse; when one runs
 * out, explode applies the blast from whatever targetCell and myGrenade hold, so they are swapped
 * to the second grenade's values before its blast. While a grenade flies, enemies near its target
 * who can see it are told about it.
 */
using UnityEngine;

public class ThrowTwoGrenadesAI : CharacterAI {

	public Character character; // who's throwing the grenade
	public bool isBreacher; // is he b r e a c h i n g?
	public GridCell targetCell; // where the grenade is landing
	public GridCell doorToOpen; // non-null iff the thrower needs to open a door first
	public GridCell cellLeaningInto; // non-null iff the thrower needs to step into a cell and lean first
	public GridCell targetCell2; // where the grenade is landing
	public GridCell doorToOpen2; // non-null iff the thrower needs to open a door first
	public GridCell cellLeaningInto2; // non-null iff the thrower needs to step into a cell and lean first
	public float angleRotatingTo; // the angle the thrower should look at before throwing the grenade
	public float angleRotatingTo2; // the angle the thrower should look at before throwing the grenade
	public Grenade myGrenade; // the grenade of choice
	public Grenade myGrenade2; // the grenade of choice
	public bool grenadeSpawned; // set to true when the grenade animation ends and the grenade has been spawned
	public bool grenadeSpawned2; // set to true when the grenade animation ends and the 2nd grenade has been spawned
	/// <summary>
	/// Set once each grenade's blast has been applied, so each explodes only once even as its fuse
	/// keeps falling below zero.
	/// </summary>
	public bool grenadeWentOff1;
	public bool grenadeWentOff2;
	private Vector3 startPos;
	private Vector3 startPos2;
	private Vector3 endPos;
	private Vector3 endPos2;
	public float maxHeight = 1.25f;
	public float tossLength = 1f;
	private float distanceToTarget;
	public float tossStartTime;
	public RecEventThrowGrenade throwEvent;
	public RecEventThrowGrenade throwEvent2;
	/// <summary>
	/// Both fuses count from the start of the round; the second runs 2 s longer, matching its
	/// release 2 s later.
	/// </summary>
	public float timeToGoOff = 2.15f;
	public float timeToGoOff2 = 4.15f;
	public bool isFlash; // is this a flashbang?
	/// <summary>
	/// Switches nextFrameTick from the first-throw phase to the second at 2 s round time.
	/// </summary>
	private bool startedThrowingGrenade2;

	/// <summary>
	/// Index 0 of each array describes the first throw and index 1 the second; every array needs at
	/// least two entries.
	/// </summary>
	public ThrowTwoGrenadesAI (Character _dude, GridCell[] _targetCells, GridCell[] _doorsToOpen, GridCell[] _cellsLeaningInto, float[] anglesToRotateTo, bool _isFlash) {
		endPlace = new CharacterPlacement(_dude.MyGridCell, anglesToRotateTo[0]);
		character = _dude;
		isBreacher = character.isBreacher();
		targetCell = _targetCells[0];
		targetCell2 = _targetCells[1];
		doorToOpen = _doorsToOpen[0];
		doorToOpen2 = _doorsToOpen[1];
		cellLeaningInto = _cellsLeaningInto[0];
		cellLeaningInto2 = _cellsLeaningInto[1];
		distanceToTarget = GridCell.LinearDistanceBetweenCells(character.MyGridCell, targetCell);
		angleRotatingTo = anglesToRotateTo[0];
		angleRotatingTo2 = anglesToRotateTo[1];
		isFlash = _isFlash;
		myGrenade = character.SelectedItem as Grenade;
		// Object.Instantiate makes a separate grenade object, so each throw event carries its own
		// grenade.
		myGrenade2 = Object.Instantiate(myGrenade) as Grenade;

		// calculate start and end position for grenade toss
		startPos = character.MyGridCell.position;
		if (cellLeaningInto != null) {
			startPos = cellLeaningInto.position;
		}
		startPos2 = character.MyGridCell.position;
		if (cellLeaningInto2 != null) {
			startPos2 = cellLeaningInto2.position;
		}
		endPos = targetCell.position;
		endPos2 = targetCell2.position;
	}

	public override void beginRound () {
		PlayerCharacter pc = character as PlayerCharacter;
		if (pc != null) {
			// Only player throwers count this as a special action.
			pc.specialActionsPerformed ++;
		}
		
		// create the timer event
		character.isDefusing = false;
		
		throwEvent = new RecEventThrowGrenade();
		GameManager.m.gameRecording.AddTimerEvent(throwEvent);
		throwEvent.thrownGrenade = myGrenade;
		throwEvent.thrower = character;
		throwEvent.targetCell = targetCell;
		throwEvent.timeToExplode = timeToGoOff;
		throwEvent.releaseTime = 1f;
		throwEvent.distanceToTarget = GridCell.LinearDistanceBetweenCells(character.MyGridCell, targetCell);

		throwEvent2 = new RecEventThrowGrenade();
		// Moves the second event's start 1000 frames later than its default so it does not play
		// until nextFrameTick resets startFrame at 2 s.
		throwEvent2.startFrame += 1000;
		GameManager.m.gameRecording.AddTimerEvent(throwEvent2);
		throwEvent2.thrownGrenade = myGrenade2;
		throwEvent2.thrower = character;
		throwEvent2.targetCell = targetCell2;
		// Equals 4.15 s with the default fuse, the same as timeToGoOff2.
		throwEvent2.timeToExplode = timeToGoOff + 2f;
		throwEvent2.releaseTime = 3f;
		throwEvent2.distanceToTarget = GridCell.LinearDistanceBetweenCells(character.MyGridCell, targetCell2);
		
		base.beginRound();
		PostActionPopup.consumablesUsed ++;
		if (myGrenade.behavior == Grenade.GrenadeBehavior.Flashbang) {
			// One consumable use is counted, but two grenades of the chosen type.
			PostActionPopup.flashUsed += 2;
		} else {
			PostActionPopup.fragsUsed += 2;
		}
		character.SelectedItem = null;
		if (doorToOpen != null) {
			// Only the first throw's door is opened; doorToOpen2 is stored but not used in this
			// class.
			doorToOpen.openDoor(LineHelper.isSecondaryDoorDirection(angleRotatingTo), 5f, character);
		}
		
		ableToShoot = false;
	}
	
	public override void nextFrameTick () {
		base.nextFrameTick();

		if (!startedThrowingGrenade2) {
			if (Mathf.Abs(Mathf.DeltaAngle(character.directionOfView, angleRotatingTo)) >= 0.5f) {
				// LerpAngle clamps its factor, so the view reaches the first angle by 1 s of round
				// time.
				character.directionOfMove = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, GameManager.m.currRoundTime);
				character.directionOfView = character.directionOfMove;
				character.desiredDirectionOfView = angleRotatingTo;
			}
			
			if (!grenadeSpawned && GameManager.m.currRoundTime >= 0.925f) {
				actsWhileDead = true;
				grenadeSpawned = true;
				throwEvent.canActuallyThrowGrenade = true;
			}
			// From 2 s the second event is set to start on the next recording frame, without its
			// own audio, and the phase flips.
			if (GameManager.m.currRoundTime >= 2f) {
				throwEvent2.hasAudio = false;
				throwEvent2.startFrame = GameManager.m.currentRecordingFrame + 1;
				startedThrowingGrenade2 = true;
			}
		} else if (!character.isDead()) {
			if (Mathf.Abs(Mathf.DeltaAngle(character.directionOfView, angleRotatingTo2)) >= 0.5f) {
				// The round time is already at least 2 here, so the clamped factor of 1 snaps the
				// view to the second angle at once.
				character.directionOfMove = Mathf.LerpAngle(character.directionOfView, angleRotatingTo2, GameManager.m.currRoundTime);
				character.directionOfView = character.directionOfMove;
				character.desiredDirectionOfView = angleRotatingTo2;
			}

			if (!grenadeSpawned2 && GameManager.m.currRoundTime >= 2.925f) {
				actsWhileDead = true;
				grenadeSpawned2 = true;
				throwEvent2.canActuallyThrowGrenade = true;
			}
		}
		
		timeToGoOff -= GameRecording.recordingDeltaTime;
		
		// Unlike the single-throw class, the blast also waits for release, so an unreleased
		// grenade never goes off.
		if (timeToGoOff <= 0f && !grenadeWentOff1 && grenadeSpawned) {
			explode();
			grenadeWentOff1 = true;
		}

		timeToGoOff2 -= GameRecording.recordingDeltaTime;
		
		if (timeToGoOff2 <= 0f && !grenadeWentOff2 && grenadeSpawned2) {
			// explode and DamageCharacter read targetCell and myGrenade, so these fields are
			// overwritten with the second grenade's values first; the first grenade has already
			// exploded by then with the default fuses.
			targetCell = targetCell2;
			myGrenade = myGrenade2;
			explode();
			if (!character.isDead()) {
				// The animation reset runs only after the second blast, not after the first.
				GameManager.m.gameRecording.AddEvent(new RecEventAnimStateChange(character, 0, -1));
			}
			grenadeWentOff2 = true;
		} 
		
		if (grenadeSpawned && !grenadeWentOff1) {
			// Lands at 1.925 s: the factor is 0 at release and clamps to 1 one second later.
			Vector3 pos = Vector3.Lerp(startPos, endPos, GameManager.m.currRoundTime - 0.925f);
			GridCell cellGrenadeIsIn = GridManager.gridManager.getCell(new Vector2(pos.x, pos.z));
			if (cellGrenadeIsIn != null) {
				foreach (EnemyCharacter enemy in GameManager.m.enemyCharacters) {
					if (enemy.isDead()) {
						continue;
					}
					if (enemy.avoidingGrenade || enemy.waitingToRunFromGrenade) {
						continue;
					}
					// Base outer radius of the first grenade around its target, no breacher
					// increase.
					if (GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, targetCell) <= myGrenade.outerEffectRadius) {
						if (enemy.canSeeTargetCell(cellGrenadeIsIn)) {
							enemy.seeGrenade(targetCell, myGrenade.outerEffectRadius);
						}
					}
				}
			}
		} 

		if (grenadeSpawned2 && !grenadeWentOff2) {
			// The second grenade travels from 2.925 s and is over its target from 3.925 s on.
			Vector3 pos = Vector3.Lerp(startPos2, endPos2, GameManager.m.currRoundTime - 2.925f);
			GridCell cellGrenadeIsIn = GridManager.gridManager.getCell(new Vector2(pos.x, pos.z));
			if (cellGrenadeIsIn != null) {
				foreach (EnemyCharacter enemy in GameManager.m.enemyCharacters) {
					if (enemy.isDead()) {
						continue;
					}
					if (enemy.avoidingGrenade || enemy.waitingToRunFromGrenade) {
						continue;
					}
					// This loop reads targetCell2 and myGrenade2 directly, so it does not depend
					// on the swap made at the second blast.
					if (GridCell.LinearDistanceBetweenCells(enemy.MyGridCell, targetCell2) <= myGrenade2.outerEffectRadius) {
						if (enemy.canSeeTargetCell(cellGrenadeIsIn)) {
							enemy.seeGrenade(targetCell2, myGrenade2.outerEffectRadius);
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
		// Reads the shared targetCell and myGrenade fields, which hold the first grenade until the
		// second blast swaps them.
		ScDebug.Log("BOOM!! " + targetCell);
		
		// Frag reaches every player and enemy with sound 36; flashbang reaches enemies only with
		// sound 15.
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
	/// Same filters and effects as the single-throw version, applied to whichever grenade currently
	/// fills targetCell and myGrenade.
	/// </summary>
	private void DamageCharacter (Character c, bool isFlash) {
		ScDebug.Log("checking to hurt " + c.name);
		if (c.unableToTakeDamage()) {
			return;
		}
		PlayerCharacter pc = c as PlayerCharacter;
		if (pc != null && pc.isOutOfTheGame() && !pc.isPostDbno()) {
			return;
		}
		
		float outerEffectRadiusToUse = myGrenade.outerEffectRadius;
		float innerEffectRadiusToUse = myGrenade.innerEffectRadius;
		// isBreacher is not cleared for enemy throwers in this class, so the radius increase
		// follows isBreacher() alone.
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
		// At distance 2 or less, cover between target and character is ignored.
		bool lineOfSight = distance <= 2f || !LineHelper.shotBlocked(targetCell, c.MyGridCell);
		if (!lineOfSight) {
			ScDebug.Log("no line of sight");
			return;
		}
		if (distance <= innerEffectRadiusToUse) {
			ScDebug.Log("inner radius");
			if (!isFlash) {
				int damageToDo = Random.Range (400, 700); // random.range for integers is min inclusive, max exclusive
				if (isBreacher && character.myInfo.level >= 5) {
					damageToDo = Mathf.RoundToInt(damageToDo * 1.5f);
				}
				// With 400 rolled and no thrower bonus, a level-15 player breacher takes 200, or
				// health - 1 if that is lower.
				if (c.isPlayer() && c.isBreacher() && c.myInfo.level >= 15) {
					damageToDo /= 2;
					if (damageToDo > c.health) {
						damageToDo = c.health - 1;
					}
				}
				GameManager.m.gameRecording.AddEvent(new RecEventGrenadeDamage(c, damageToDo, true));
				// endPos is the first grenade's landing point; it is not swapped at the second
				// blast.
				c.takeDamage(damageToDo, Character.damageType.grenade, endPos, character);
				if (c.isDead()) {
					character.numKills ++;
				}
			} else {
				// flashbang
				
				float maxTime = 7.5f;
				int accuracyFalloff = -25;
				float blindTime = 3f;
				float immobileTime = 3f;
				float friendlyFireTime = Random.Range(1f , 9f);
				// At breacher level 10 the blind and immobile times rise from 3 s to 4 s and
				// friendly fire lasts 2..10 s instead of 1..9 s.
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
				// Outer-ring frag damage has no random part: the grenade's base value, scaled by
				// 1.5 for breachers of level 5 or higher.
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
				// Random.Range on floats can return either bound, so blindness lasts 0.2..2 s
				// here.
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
				// Every flashed enemy is recorded as confused and marked alerted.
				GameManager.m.gameRecording.AddEvent(new RecEventBecomeConfused((EnemyCharacter)c, true));
				((EnemyCharacter)c).isAlerted = true;
				ScDebug.Log("flashing " + c.name);
			}
		}
	}
}

/*
 * Awake sets up what the object lacks: alignment, helper transforms, an animator, character info,
 * a gun and full health. Each sight update writes every soldier he can see into knowledge and
 * alerts him, and hearSound and seeGrenade alert him too. At the start of each round,
 * chooseAIForRound picks myAI from isAlerted, isMarksman and isEngaged, building the two
 * BehaviorSelectors the first time they are needed and falling back to MaintainPosition when myAI
 * is still null. Within a round, takeAINow replaces myAI for grenade flight (counted down in
 * runFrameTick), pursuit and suppression. Every move goes through aiAlongPathTo, which turns a
 * placement into an A* path ending on the wanted facing.
 */
using UnityEngine;
using System.Collections.Generic;

//an enemy: what Character is, plus what he knows of the squad (soldiers seen, sounds heard, comrades' deaths), whether
//he has been alerted, and how he chooses his move each round: unalerted he patrols or holds; alerted he takes the
//first of his spawn point's behaviours whose conditions are met, from the combat set once he is engaged
public class EnemyCharacter : Character {

	/// <summary>
	/// There is one entry per soldier he has seen, updated in place, so the cell and direction are
	/// where the soldier was when last seen, not where he is now.
	/// </summary>
	[System.Serializable]
	public class SoldierKnowledge {
		public PlayerCharacter soldier;
		public GridCell lastKnownCell;
		public float lastKnownDirection;
		public bool hasFullKnowledge;
	}

	/// <summary>
	/// A cell a sound came from; hearSound adds each cell only once.
	/// </summary>
	[System.Serializable]
	public class SoundKnowledge {
		public GridCell cellFrom;
	}

	[System.Serializable]
	public class Knowledge {
		[System.Serializable]
		public class DeathKnowledge {
			public GridCell cell;
		}

		/// <summary>
		/// Holds at most one entry per soldier, because seeSoldier reuses an existing entry and
		/// adds one only when none matches.
		/// </summary>
		public List<SoldierKnowledge> knownPlayerSoldiers = new List<SoldierKnowledge>();
		public List<SoundKnowledge> soundsHeard = new List<SoundKnowledge>();
		public List<DeathKnowledge> deathsAwareOf = new List<DeathKnowledge>();

		//memory losses can overlap: the memory is back when the last one ends
		int memoryLosses;

		//where the soldier is now and which way he looks; full knowledge keeps track of him from then on
		public void seeSoldier(PlayerCharacter soldier, bool gainsFullKnowledge) {
			SoldierKnowledge known = null;
			foreach (SoldierKnowledge k in knownPlayerSoldiers) {
				if (k.soldier == soldier) {
					known = k;
				}
			}
			if (known == null) {
				known = new SoldierKnowledge();
				known.soldier = soldier;
				knownPlayerSoldiers.Add(known);
			}
			known.lastKnownCell = soldier.MyGridCell;
			known.lastKnownDirection = soldier.directionOfView;
			// Once true it stays true: a later sighting without full knowledge does not take it
			// away.
			known.hasFullKnowledge = known.hasFullKnowledge || gainsFullKnowledge;
		}

		public bool isSufferingMemoryLoss() {
			return memoryLosses > 0;
		}

		/// <summary>
		/// Calls must pair with recoverFromMemoryLoss: two losses and one recovery leave the count
		/// at 1, so isSufferingMemoryLoss still returns true.
		/// </summary>
		public void sufferMemoryLoss() {
			memoryLosses++;
		}

		public void recoverFromMemoryLoss() {
			memoryLosses--;
		}
	}

	/// <summary>
	/// Tuning numbers for choosing spots and angles. Apart from the three defaults set below, every
	/// field starts at zero or false until it is set in the Unity inspector.
	/// </summary>
	[System.Serializable]
	public class Personality {
		[System.Serializable]
		public class AngleToFaceConsiderations {
			public float angleLeansIntoCoverWeight;
			public int minNumCellsAngleSees;
			public float belowMinPenaltyWeight;
			public int numCellsAngleSeesThreshold;
			public float numVisibleCellsAngleSeesWeight;
			public float numVisibleCellsAngleSeesBeyondThresholdWeight;
			public float distanceConsiderEnemiesWithinForAngleChoice;
			public float angleDiffersFromFacingPersonThreshold;
			public float angleDiffersFromFacingPersonAngleWeight;
			public float angleDiffersFromFacingPersonAngleOutsideThresholdWeight;
			public float angleDiffersFromFacingSoundThreshold;
			public float angleDiffersFromFacingSoundAngleWeight;
			public float angleDiffersFromFacingSoundAngleOutsideThresholdWeight;
		}

		[System.Serializable]
		public class HiddenAndCoverWeights {
			public float ableToLeanFromWeight;
			public float inCoverFromPlayers360Weight;
			public float inCoverFromSounds360Weight;
			public float hiddenFromPlayersWeight;
			public float inCoverFromPlayersWeight;
			//a spot next to cover is better
			public float fullCoverWeight = 2f;
			public float halfCoverWeight = 1f;
		}

		[System.Serializable]
		public class LineOfSightWeights {
			public float lineOfSightToPlayersWeight;
			public float lineOfSightToPlayersInCoverWeight;
			public float lineOfSightToAtLeastOnePlayerWeight;
			public float lineOfSightToAtLeastOnePlayerInCoverWeight;
			public float lineOfSightToSoundsWeight;
			public float lineOfSightToAtLeastOneSoundWeight;
		}

		[System.Serializable]
		public class DistanceWeights {
			public float distanceFromCurrentSpotWeight;
			//a spot nearer the soldiers he knows of is better
			public float distanceFromPlayersWeight = -1f;
			public float distanceFromOtherEnemiesWeight;
		}

		[System.Serializable]
		public class DeathCellWeights {
			public float distanceToStayAwayFromDeathCell;
			public float nearDeathCellPenaltyWeight;
		}

		[System.Serializable]
		public class SpecialKnowledge {
			/// <summary>
			/// recalculateVisibleCells passes this to seeSoldier for every soldier he sees.
			/// </summary>
			public bool gainsFullKnowedgeOfPlayersSeen;
		}

		public AngleToFaceConsiderations angleToFaceConsiderations = new AngleToFaceConsiderations();
		public HiddenAndCoverWeights hiddenAndCoverWeights = new HiddenAndCoverWeights();
		public LineOfSightWeights lineOfSightWeights = new LineOfSightWeights();
		public DistanceWeights distanceWeights = new DistanceWeights();
		public DeathCellWeights deathCellWeights = new DeathCellWeights();
		public SpecialKnowledge specialKnowledge = new SpecialKnowledge();
		public float angleFuzzinessWeight;
		public float cellFuzzinessWeight;
		public float areaOfOperationsWeight;
		public float areaOfAvoidanceWeight;
	}

	/// <summary>
	/// patrolAI uses this only when doesPatrol is set and there is at least one point; otherwise he
	/// holds position.
	/// </summary>
	[System.Serializable]
	public class PatrolInfo {
		public bool doesPatrol;
		public PatrolPoint[] patrolPoints;
	}

	[System.Serializable]
	public class TacticalPositionPreferences {
		public float distanceToReachWeight;
		public float inCornerWeight;
		public float sneakySpotWeight;
		public float isLeaningWeight;
		public float nextToCoverWeight;
		public float likelyEntryPointSeenWeight;
		public float seesAllLikelyEntryPointsWeight;
		public float unlikelyEntryPointSeenWeight;
	}

	[System.Serializable]
	public class OutOfCoverPreferences {
		public float outOfSightWeight;
		public float coverFromOpponentsWeight;
		public float flanksOpponentWeight;
		public float distanceFromOpponentsWeight;
		public float distanceFromCurrentSpotWeight;
		public float nextToFullCoverWeight;
		public float nextToHalfCoverWeight;
	}

	public Knowledge knowledge = new Knowledge();
	public BehaviorKnowledge behaviorKnowledge;
	public Personality personality = new Personality();
	public PatrolInfo myPatrolInfo;
	public TacticalPositionPreferences tacPosPrefs = new TacticalPositionPreferences();
	public OutOfCoverPreferences outOfCoverPrefs = new OutOfCoverPreferences();

	//how he fights once engaged, and how he acts alerted before that (set by his spawn point)
	public EnemySpawnPoint.behaviorType combatBehavior = EnemySpawnPoint.behaviorType.Normal;
	public EnemySpawnPoint.behaviorType alertedBehavior = EnemySpawnPoint.behaviorType.Normal;

	/// <summary>
	/// Set by becomeAlerted and never cleared in this class. It switches chooseAIForRound from
	/// patrolling to the selectors.
	/// </summary>
	public bool isAlerted;
	/// <summary>
	/// Once alerted, a marksman gets no behaviour from the selectors and holds position;
	/// findSomeoneToShoot records his sight line to each new target.
	/// </summary>
	public bool isMarksman;
	public float timeToTakeMarksmanShot;
	public float fakeArmor;
	public LineRenderer mySightLine;
	public bool hasGrenade;
	/// <summary>
	/// Both flags are cleared at each round's choice in chooseAIForRound, and while either is set
	/// seeGrenade ignores further grenades.
	/// </summary>
	public bool avoidingGrenade;
	public bool waitingToRunFromGrenade;
	public bool doesntRevealWithRoom;
	public bool usesAreaOfOperations;
	public Zone areaOfOperations;
	public bool usesAreaOfAvoidance;
	public Zone areaOfAvoidance;

	/// <summary>
	/// Built on the first alerted round and kept, so later changes to combatBehavior or
	/// alertedBehavior do not reach them.
	/// </summary>
	BehaviorSelector combatSelector;
	BehaviorSelector alertedSelector;
	/// <summary>
	/// Used modulo the number of patrol points in patrolAI, so it always indexes a valid point.
	/// </summary>
	int nextPatrolPoint;
	GridCell grenadeCell;
	float grenadeRadius;
	float timeToRunFromGrenade;
	/// <summary>
	/// The angle of the last field-of-view calculation; a change in angleOfView forces a new one.
	/// </summary>
	int lastAngleOfView;

	void Awake() {
		myAlignment = alignment.enemy;
		// virtuaMan is a separate object with no parent, while bloodPosition below follows him as
		// a child.
		virtuaMan = new GameObject(name + " virtuaMan").transform;
		virtuaMan.position = transform.position;
		bloodPosition = new GameObject("bloodPosition").transform;
		bloodPosition.parent = transform;
		mecanimAnimator = GetComponentInChildren<Animator>();
		if (mecanimAnimator == null) {
			mecanimAnimator = gameObject.AddComponent<Animator>();
		}
		// Without info he gets a CharacterInfo whose first name is his object's name, so each stat
		// starts at 50.
		if (myInfo == null) {
			myInfo = new CharacterInfo(name, string.Empty);
		}
		// With no gun assigned he loads defaultGun, or an empty string when that is null. An
		// assigned gun is held at gunHandle, or at his own transform when there is no handle.
		if (myGun == null) {
			LoadGun(defaultGun == null ? string.Empty : defaultGun);
		} else {
			myGun.Initialize(this, gunHandle != null ? gunHandle : transform);
		}
		recalculateMoveDistance();
		visualHealth = health = maxHealth;
		desiredDirectionOfView = directionOfView;
		setMyRenderers();
	}

	//the simulation moved him onto another cell: the grid knows him there (then a door there opens)
	public override void onNewCell(GridCell cell) {
		// Grid coordinates are redone only when the cell differs from the one he is on; the base
		// handling runs either way.
		if (cell != MyGridCell) {
			setupGridCoordinates();
		}
		base.onNewCell(cell);
	}

	#region Sight
	public override void recalculateVisibleCells() {
		// The field of view is recomputed only when his cell, facing or angle has changed or
		// observedDoorChange is set; otherwise the cached visibleCells are reused.
		if (MyGridCell != cellLastRecalculatedAt || directionOfView != lastDirectionOfView || angleOfView != lastAngleOfView || observedDoorChange) {
			visibleCells = FieldOfViewHelper.visibleCells(this);
			cellLastRecalculatedAt = MyGridCell;
			lastDirectionOfView = directionOfView;
			lastAngleOfView = angleOfView;
			observedDoorChange = false;
		}
		// Runs on every call, even when the cache holds, so a single sighting of any soldier still
		// in the game updates knowledge and alerts him.
		foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
			if (pc.isOutOfTheGame() || !canSeeTargetGuy(pc)) {
				continue;
			}
			knowledge.seeSoldier(pc, personality.specialKnowledge.gainsFullKnowedgeOfPlayersSeen);
			becomeAlerted();
		}
	}

	//the one he is on while he still may, else a new one: a soldier drawing fire first, then the closest
	public override bool findSomeoneToShoot() {
		// A current target he can still shoot is kept and the search is skipped, so
		// numOpponentsCanSee then keeps its value from the last search.
		if (personShootingAt != null && checkIfCanShootAtPerson(personShootingAt)) {
			return true;
		}
		personShootingAt = null;
		Character best = null;
		float bestDistance = float.MaxValue;
		numOpponentsCanSee = 0;
		List<Character> candidates = new List<Character>();
		candidates.AddRange(GameManager.m.playerCharacters);
		if (doingFriendlyFire()) {
			candidates.AddRange(GameManager.m.enemyCharacters);
		}
		foreach (Character c in candidates) {
			if (c.isInnocuous() || !checkIfCanShootAtPerson(c)) {
				continue;
			}
			numOpponentsCanSee++;
			float distance = distanceFromCharacter(c);
			// Drawing fire takes 1000 off the distance, so such a soldier beats any closer one: at
			// distances 12 and 4, the drawing-fire soldier scores -988 against 4.
			if (c.isDrawingFire) {
				distance -= 1000f;
			}
			if (distance < bestDistance) {
				bestDistance = distance;
				best = c;
			}
		}
		// With nothing shootable, personShootingAt stays null and the method returns false.
		if (best == null) {
			return false;
		}
		acquireTarget(best);
		if (isMarksman && mySightLine != null) {
			GameManager.m.gameRecording.AddEvent(new RecEventSightLineTargeting(this, best));
		}
		return true;
	}
	#endregion

	#region Alerting
	public void becomeAlerted() {
		if (isAlerted) {
			return;
		}
		// The early return means alerting is recorded only once; becomeAlertedVisual only sets the
		// animator flag and is called separately.
		isAlerted = true;
		GameManager.m.gameRecording.AddEvent(new RecEventEnemyAlerted(this));
	}

	public void becomeAlertedVisual() {
		mecanimAnimator.SetBool("isAlerted", true);
	}

	//a sound he can't see the source of is kept in mind, and told to the others in his room
	public virtual bool hearSound(GridCell source, bool shareWithEnemies) {
		// Any sound alerts him, even one whose source he can see; such a sound is not remembered,
		// and the call returns false.
		becomeAlerted();
		if (canSeeTargetCell(source)) {
			return false;
		}
		bool known = false;
		foreach (SoundKnowledge s in knowledge.soundsHeard) {
			if (s.cellFrom == source) {
				known = true;
			}
		}
		if (!known) {
			SoundKnowledge sound = new SoundKnowledge();
			sound.cellFrom = source;
			knowledge.soundsHeard.Add(sound);
		}
		// Passing false stops the spread: he tells only those in his own room, and they tell no
		// one else. If he is in no room, nobody else hears.
		if (shareWithEnemies) {
			Room myRoom = MyGridCell.MyRoom();
			foreach (EnemyCharacter ec in GameManager.m.enemyCharacters) {
				if (ec == this || ec.isDead() || !ec.isAlive() || myRoom == null || ec.MyGridCell.MyRoom() != myRoom) {
					continue;
				}
				ec.hearSound(source, false);
			}
		}
		return true;
	}

	//he runs from a grenade he sees land near him, once he has reacted
	public virtual void seeGrenade(GridCell source, float radius) {
		// A grenade that arrives while he is already reacting to or fleeing another is ignored, so
		// the first grenade's cell and radius stand.
		if (avoidingGrenade || waitingToRunFromGrenade) {
			return;
		}
		grenadeCell = source;
		grenadeRadius = radius;
		// The delay comes from his modified reaction, and runFrameTick counts it down by the
		// recording's time step.
		timeToRunFromGrenade = Statistics.TimeToReactToShot(ModifiedReaction());
		waitingToRunFromGrenade = true;
		becomeAlerted();
	}

	public override bool runFrameTick() {
		if (waitingToRunFromGrenade) {
			timeToRunFromGrenade -= GameRecording.recordingDeltaTime;
			// When the delay runs out he flees at once to a spot at least radius plus one from the
			// grenade cell. If no spot or path is found, takeAINow keeps the old AI, and
			// avoidingGrenade is set either way.
			if (timeToRunFromGrenade <= 0f) {
				waitingToRunFromGrenade = false;
				avoidingGrenade = true;
				takeAINow(aiAlongPathTo(EnemyPlaceFinder.idealSpotAwayFromCell(this, currentMaxPathDistance(), grenadeCell, grenadeRadius + 1f)));
			}
		}
		return base.runFrameTick();
	}
	#endregion

	#region ChoosingAI
	//where he may end a move: a free floor cell (his own included), inside his area of operations, outside his area of avoidance
	public bool allowedToGoToCell(GridCell cell) {
		// Doors and impassable cells are never allowed as end cells.
		if (cell == null || !cell.isPassable() || cell.isDoor) {
			return false;
		}
		// His own cell is allowed even when claimed or shared; any other cell must be unclaimed
		// and hold no living character but him, though dead occupants do not block it.
		if (cell != MyGridCell) {
			if (cell.isClaimed()) {
				return false;
			}
			foreach (Character c in cell.occupants) {
				if (c != this && !c.isDead()) {
					return false;
				}
			}
		}
		// A zone applies only when its flag is set and the zone exists; a flag with a null zone is
		// ignored.
		if (usesAreaOfOperations && areaOfOperations != null && !areaOfOperations.IsCellWithinZone(cell)) {
			return false;
		}
		if (usesAreaOfAvoidance && areaOfAvoidance != null && areaOfAvoidance.IsCellWithinZone(cell)) {
			return false;
		}
		return true;
	}

	public virtual void chooseAIForRound() {
		// Grenade flight ends with the round, and myAI is cleared so a dead or pooled enemy ends
		// up with none.
		avoidingGrenade = false;
		waitingToRunFromGrenade = false;
		myAI = null;
		if (!isAlive() || isPooled) {
			return;
		}
		// An unalerted enemy whose patrolAI returns null, and an alerted marksman, both fall
		// through to MaintainPosition below.
		if (!isAlerted) {
			myAI = patrolAI();
		} else if (!isMarksman) {
			if (combatSelector == null) {
				combatSelector = makeSelector(combatBehavior, true);
				alertedSelector = makeSelector(alertedBehavior, false);
			}
			(isEngaged() ? combatSelector : alertedSelector).selectAI();
		}
		if (myAI == null) {
			myAI = new MaintainPosition(this).aiToApply();
		}
	}

	//the behaviours of a type, most wanted first; holding his ground when nothing else can be done
	BehaviorSelector makeSelector(EnemySpawnPoint.behaviorType type, bool combat) {
		BehaviorSelector selector = new BehaviorSelector(this);
		if (combat) {
			switch (type) {
			case EnemySpawnPoint.behaviorType.Aggressive:
				selector.addBehavior(new ThrowGrenadeBehavior(this));
				selector.addBehavior(new AdvancePosition(this));
				selector.addBehavior(new FlankOpponentFromCover(this));
				selector.addBehavior(new SeekCover(this));
				break;
			case EnemySpawnPoint.behaviorType.Defensive:
				selector.addBehavior(new ThrowGrenadeBehavior(this));
				selector.addBehavior(new FallBack(this));
				selector.addBehavior(new SeekCover(this));
				selector.addBehavior(new FromCombatMoveToTacticalPosition(this));
				break;
			case EnemySpawnPoint.behaviorType.Flanker:
				selector.addBehavior(new FlankOpponent(this));
				selector.addBehavior(new FlankOpponentFromCover(this));
				selector.addBehavior(new SeekCover(this));
				break;
			case EnemySpawnPoint.behaviorType.Coward:
				selector.addBehavior(new FleeOpponents(this));
				selector.addBehavior(new FallBack(this));
				selector.addBehavior(new FromCombatMoveToTacticalPosition(this));
				break;
			// Normal, and any type not named above, uses this list.
			default:
				selector.addBehavior(new ThrowGrenadeBehavior(this));
				selector.addBehavior(new SeekCover(this));
				selector.addBehavior(new FlankOpponentFromCover(this));
				break;
			}
		} else {
			switch (type) {
			case EnemySpawnPoint.behaviorType.Aggressive:
			// Aggressive and Flanker share one alerted behaviour but differ in combat.
			case EnemySpawnPoint.behaviorType.Flanker:
				selector.addBehavior(new AggressiveSeekPlayer(this));
				break;
			case EnemySpawnPoint.behaviorType.Coward:
				selector.addBehavior(new AlertedFleeRoom(this));
				selector.addBehavior(new AlertedHoldTacticalPosition(this));
				break;
			default:
				selector.addBehavior(new AlertedHoldTacticalPosition(this));
				break;
			}
		}
		// Appended to every list, combat and alerted alike.
		selector.addBehavior(new MaintainPosition(this));
		return selector;
	}

	//in a fight: he is shooting at a soldier, is shot at by one, or sees one
	bool isEngaged() {
		// Checked afresh each round, so an enemy who loses sight and has no exchange of fire goes
		// back to the alerted selector.
		foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
			if (pc.isOutOfTheGame()) {
				continue;
			}
			if (personShootingAt == pc || pc.personShootingAt == this || canSeeTargetGuy(pc)) {
				return true;
			}
		}
		return false;
	}

	//unalerted, he walks his patrol points in turn (null: he has none)
	CharacterAI patrolAI() {
		if (myPatrolInfo == null || !myPatrolInfo.doesPatrol || myPatrolInfo.patrolPoints == null || myPatrolInfo.patrolPoints.Length == 0) {
			return null;
		}
		// Standing on the current point moves him on to the next: with three points and
		// nextPatrolPoint at 2, reaching point 2 sets it to 0 and he heads back to the first.
		PatrolPoint point = myPatrolInfo.patrolPoints[nextPatrolPoint % myPatrolInfo.patrolPoints.Length];
		if (point.cell() == MyGridCell) {
			nextPatrolPoint = (nextPatrolPoint + 1) % myPatrolInfo.patrolPoints.Length;
			point = myPatrolInfo.patrolPoints[nextPatrolPoint];
		}
		return aiAlongPathTo(new CharacterPlacement(point.cell(), point.directionToFace));
	}

	//defusers call the enemies to them: he heads for the spot nearest the closest soldier he knows of
	public void assignPursuitAI() {
		PlayerCharacter target = null;
		float closest = float.MaxValue;
		// Only soldiers he knows of count, measured from where they are now rather than from
		// lastKnownCell; with none, he keeps his current AI.
		foreach (SoldierKnowledge known in knowledge.knownPlayerSoldiers) {
			if (known.soldier.isOutOfTheGame()) {
				continue;
			}
			float distance = distanceFromCharacter(known.soldier);
			if (distance < closest) {
				closest = distance;
				target = known.soldier;
			}
		}
		if (target != null) {
			takeAINow(aiAlongPathTo(EnemyPlaceFinder.spotWithinRangeClosestToPlayer(this, target, currentMaxPathDistance())));
		}
	}

	//his cell is being suppressed: he moves to cover from it
	public void chooseAItoMoveOutOfSuppression() {
		// A dead enemy gets no new AI.
		if (isAlive()) {
			takeAINow(aiAlongPathTo(EnemyPlaceFinder.idealCoverOutOfSuppression(this, currentMaxPathDistance())));
		}
	}

	//a new AI in the middle of a round starts at once
	void takeAINow(CharacterAI ai) {
		// A null AI, from no spot or no path, leaves the current one running.
		if (ai != null) {
			myAI = ai;
			myAI.beginRound();
		}
	}

	CharacterAI aiAlongPathTo(CharacterPlacement place) {
		if (place == null) {
			return null;
		}
		// A* only reaches the cell. The last placement is then given the wanted facing and made a
		// frame point before the curved path is built from all placements. A null place or no path
		// returns null.
		CharacterPlacementPath path = PathHelper.findPathAStar(this, place.cell, true);
		if (path == null) {
			return null;
		}
		path.lastPlacement().rot = place.rot;
		path.makeFramePoint(path.placements.Count - 1, false);
		return new MoveAlongCurvedPathAI(this, path, new CurvedPath(path.placements, false, true));
	}
	#endregion
}

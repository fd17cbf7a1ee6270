// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class EnemyCharacter : Character {

	[System.Serializable]
	public class SoldierKnowledge {
		public PlayerCharacter soldier;
		public GridCell lastKnownCell;
		public float lastKnownDirection;
		public bool hasFullKnowledge;
	}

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

		public List<SoldierKnowledge> knownPlayerSoldiers = new List<SoldierKnowledge>();
		public List<SoundKnowledge> soundsHeard = new List<SoundKnowledge>();
		public List<DeathKnowledge> deathsAwareOf = new List<DeathKnowledge>();

		public void seeSoldier(PlayerCharacter soldier, bool gainsFullKnowledge) {
		}

		public bool isSufferingMemoryLoss() {
			return false;
		}

		public void sufferMemoryLoss() {
		}

		public void recoverFromMemoryLoss() {
		}
	}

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
			public float fullCoverWeight;
			public float halfCoverWeight;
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
			public float distanceFromPlayersWeight;
			public float distanceFromOtherEnemiesWeight;
		}

		[System.Serializable]
		public class DeathCellWeights {
			public float distanceToStayAwayFromDeathCell;
			public float nearDeathCellPenaltyWeight;
		}

		[System.Serializable]
		public class SpecialKnowledge {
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

	public bool isAlerted;
	public bool isMarksman;
	public float timeToTakeMarksmanShot;
	public float fakeArmor;
	public LineRenderer mySightLine;
	public bool hasGrenade;
	public bool avoidingGrenade;
	public bool waitingToRunFromGrenade;
	public bool doesntRevealWithRoom;
	public bool usesAreaOfOperations;
	public Zone areaOfOperations;
	public bool usesAreaOfAvoidance;
	public Zone areaOfAvoidance;

	public virtual void chooseAIForRound() {
	}

	public virtual bool hearSound(GridCell source, bool shareWithEnemies) {
		return false;
	}

	public virtual void seeGrenade(GridCell source, float radius) {
	}

	public void becomeAlerted() {
	}

	public void becomeAlertedVisual() {
	}

	public void assignPursuitAI() {
	}

	public void chooseAItoMoveOutOfSuppression() {
	}

	public bool allowedToGoToCell(GridCell cell) {
		return false;
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	public enum GameDifficulty {Easy};
	public enum GameMode {TerroristHunt, BombDefusal, Extraction};
	public enum GameState {Running, UavReveal, BreachingCutscene, WaitForTutAction, TurnPlayback, GameOver};

	[System.Serializable]
	public class BreachCutscene {
		public DoorEntryManager.EntryType entryType;
	}

	[System.Serializable]
	public class InsertionPoint {
		public Vector2 doorCell;
		public bool startsOpen;
		public bool allowNormalBreach;
		public bool allowExplosiveBreach;
		public bool allowShotgunBreach;
		public bool allowLockpickBreach;
		public PlayerSpawnPoint[] spawnPoints;
		public Transform cameraPoint;
		public Transform doorIconDrawPoint;
		public BreachCutscene breachCutscene;
	}

	[System.Serializable]
	public class DeathAnimCurves {
		public AnimationCurve fallForward;
		public AnimationCurve fallForward2;
		public AnimationCurve fallBackward;
		public AnimationCurve fallOnButt;
	}

	public static GameManager m;
	public static GameMode currGameMode;
	public static bool useUav;
	public static bool dbnoMode;
	public static int difficulty;
	public static float percDefusalFor2ndWave;

	public GameCamera gameCamera;
	public GameRecording gameRecording;
	public LevelManager levelManager;
	public ParticlePlayer particlePlayer;
	public PlayerCharacter[] playerCharacters;
	public EnemyCharacter[] enemyCharacters;
	public Squad playerSquad;
	public List<Bomb> bombs;
	public Zone extractionZone;

	public ParticleSystem grenadeRadius;
	public OverlayElement fullCoverIcon;
	public OverlayElement halfCoverIcon;
	public OverlayElement bombIcon;
	public OverlayElement extractionIcon;
	public OverlayElement targetIcon;
	public OverlayElement stabilizeIcon;
	public OverlayElement[] healthIcons;
	public GameObject selectedEnemyCircle;
	public Material[] uavMats;
	public Camera overlayCam;
	public Camera behindManCam;
	public DeathAnimCurves deathAnimCurves;

	public PlayerCharacter sealPrefab;
	public PlayerCharacter sfPrefab;
	public PlayerCharacter rangersPrefab;
	public PlayerCharacter jtf2Prefab;
	public PlayerCharacter sasPrefab;
	public PlayerCharacter kskPrefab;
	public PlayerCharacter spetsnazPrefab;
	public PlayerCharacter frozenSynapsePrefab;

	public GameState state;
	public int currentTurn;
	public bool isFirstTurn;
	public int currentRecordingFrame;
	public float currRoundTime;
	public float timeForBombsToGoOff;
	public bool allActionOver;
	public bool hasRecorded;
	public bool doingInstantReplay;
	public bool revealingDudes;
	public bool invincibleMans;
	public bool permadeathLastTurn;
	public PlayerCharacter currentlyFocusedOnSoldier;
	public Tactic currentTactic;
	public List<Room> revealedRooms;
	public List<GridCell> knownWedges;

	public bool doingBombDefusal() {
		return false;
	}

	public bool doingExtraction() {
		return false;
	}

	public bool isPlanningPhase() {
		return false;
	}

	public void makeCurrSoldierPathsLegal() {
	}

	public void propogateSound(GridCell cell, float volume) {
	}

	public void revealRoom(Room room) {
	}

	public bool knownToBeWedged(GridCell cell) {
		return false;
	}

	public void startMakingChoicesForRound() {
	}

	public void startChoosingForMoveIndividual() {
	}

	public void startChoosingForStabilize() {
	}

	public void playerDied(Character.DeathAction deathAction) {
	}

	public void enemyDied(Character.DeathAction deathAction) {
	}

	public void addADeadEnemy(EnemyCharacter enemy) {
	}

	public void spawnNewEnemies(Bomb bomb) {
	}

	public void evaluateWinLose() {
	}

	public void showHealthBlocks() {
	}

	public void hideHealthBlocks() {
	}

	public void showOverShoulderObjects() {
	}

	public void hideOverShoulderObjects() {
	}
}

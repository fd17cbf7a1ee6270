/*
 * Runs one mission from scene load to the after-action report, as a single instance the other
 * classes reach through the static m. Awake and Start build the grid data and spawn the four
 * soldiers, the chosen enemy layout (plus, in bomb defusal, a hidden reserve of enemies) and the
 * bombs; Update then steps through the fly-by, the UAV reveal and the door choice. Each turn the
 * player gives every soldier a tactic: playTurn executes them, simulateTurn runs the whole turn at
 * fixed ticks into GameRecording, and updatePlayback shows that recording frame by frame before
 * the next plan. Deaths, extraction and the bomb timer set allActionOver, which makes the turn
 * being simulated the last; evaluateWinLose then scores the mission into AfterActionReport and the
 * save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//runs a mission: sets the level up, spawns both sides, takes the squad through the fly-by, the UAV and the door choice,
//then loops plan -> simulate and record -> play back until one side is done, and scores the result
public class GameManager : MonoBehaviour {
	/// <summary>
	/// has a single value; the level actually played comes from the static int difficulty.
	/// </summary>
	public enum GameDifficulty {Easy};
	public enum GameMode {TerroristHunt, BombDefusal, Extraction};
	/// <summary>
	/// UavReveal and BreachingCutscene are timed by phaseTimer in Update; WaitForTutAction takes
	/// Running's place during the tutorial, and isPlanningPhase treats the two alike;
	/// startInstantReplay works only in GameOver.
	/// </summary>
	public enum GameState {Running, UavReveal, BreachingCutscene, WaitForTutAction, TurnPlayback, GameOver};

	[System.Serializable]
	public class BreachCutscene {
		/// <summary>
		/// how breach() opens this door on the first turn: Charge and Shotgun break it, Pick
		/// unlocks and opens it, and Regular has no case there, so the door is left as it is.
		/// </summary>
		public DoorEntryManager.EntryType entryType = DoorEntryManager.EntryType.Regular;
	}

	[System.Serializable]
	public class InsertionPoint {
		/// <summary>
		/// the door cell's grid coordinates, looked up with getCell in breach().
		/// </summary>
		public Vector2 doorCell;
		public bool startsOpen;
		public bool allowNormalBreach = true;
		public bool allowExplosiveBreach;
		public bool allowShotgunBreach;
		public bool allowLockpickBreach;
		/// <summary>
		/// spawnSquad uses only those of insertionPoints[0], going round them again when there are
		/// fewer than four.
		/// </summary>
		public PlayerSpawnPoint[] spawnPoints;
		public Transform cameraPoint;
		public Transform doorIconDrawPoint;
		public BreachCutscene breachCutscene = new BreachCutscene();
	}

	[System.Serializable]
	public class DeathAnimCurves {
		public AnimationCurve fallForward;
		public AnimationCurve fallForward2;
		public AnimationCurve fallBackward;
		public AnimationCurve fallOnButt;
	}

	/// <summary>
	/// set in Awake, so a new scene's manager replaces the last one.
	/// </summary>
	public static GameManager m;
	/// <summary>
	/// statics outlive scene loads, so mode, UAV and difficulty can be set before the level loads;
	/// Awake still replaces the mode with the save's active mission when there is one.
	/// </summary>
	public static GameMode currGameMode;
	public static bool useUav;
	/// <summary>
	/// when on, a soldier killed outright is set down-but-not-out instead (playerDied).
	/// </summary>
	public static bool dbnoMode;
	/// <summary>
	/// read only through difficultyIndex, which clamps it to 1..5: 0 plays as 1 and 9 as 5.
	/// </summary>
	public static int difficulty = 1;
	/// <summary>
	/// replaced by the level's value for the difficulty in spawnBombs.
	/// </summary>
	public static float percDefusalFor2ndWave = 0.7f;

	//length of one turn in seconds
	public const float turnLength = 5f;
	/// <summary>
	/// seconds the revealed enemies and bombs stay shown before the door choice, unless a click
	/// ends it sooner.
	/// </summary>
	public const float uavRevealTime = 3f;
	/// <summary>
	/// seconds between playTurn and the first turn's simulation while the breach is shown.
	/// </summary>
	public const float breachCutsceneTime = 1f;
	/// <summary>
	/// added to skillPoints for every level gainExperience grants.
	/// </summary>
	public const int skillPointsPerLevel = 3;

	public GameCamera gameCamera;
	public GameRecording gameRecording;
	public LevelManager levelManager;
	public ParticlePlayer particlePlayer;
	/// <summary>
	/// always four, in the team's order; each recordingId is its index here.
	/// </summary>
	public PlayerCharacter[] playerCharacters;
	/// <summary>
	/// the layout's enemies first, then the pooled reserve; each recordingId is its index here,
	/// which also indexes every soldier's enemyKills and enemyAssists.
	/// </summary>
	public EnemyCharacter[] enemyCharacters;
	public Squad playerSquad;
	/// <summary>
	/// created in Awake; spawnBombs fills it, and each bomb's pin number is its index.
	/// </summary>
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

	//the tutorial's goal for each soldier each turn: [(tutorialTurn-1)*4 + soldier]
	public ChooseTutorialPath.TutorialPathSettings[] tutorialPaths;

	public GameState state;
	/// <summary>
	/// the index in gameRecording.turns of the turn being simulated.
	/// </summary>
	public int currentTurn;
	public bool isFirstTurn = true;
	/// <summary>
	/// the tick being simulated within the current turn, counted from 0.
	/// </summary>
	public int currentRecordingFrame;
	public float currRoundTime;
	/// <summary>
	/// seconds left before undefused bombs go off, taken down by bombsTick in simulated time, not
	/// real time.
	/// </summary>
	public float timeForBombsToGoOff;
	/// <summary>
	/// set during a simulated turn once the outcome is decided (squad out, every enemy dead, bombs
	/// gone off, squad extracted); simulateTurn turns it into missionOver at the turn's end.
	/// </summary>
	public bool allActionOver;
	public bool hasRecorded;
	public bool doingInstantReplay;
	public bool revealingDudes;
	public bool invincibleMans;
	/// <summary>
	/// cleared at the start of every simulated turn.
	/// </summary>
	public bool permadeathLastTurn;
	public PlayerCharacter currentlyFocusedOnSoldier;
	public Tactic currentTactic;
	/// <summary>
	/// rooms already revealed, so revealRoom acts on each room once.
	/// </summary>
	public List<Room> revealedRooms;
	/// <summary>
	/// wedged doors an enemy has stopped next to; knownToBeWedged reads it.
	/// </summary>
	public List<GridCell> knownWedges;

	//where the mission stands outside the GameState
	[System.NonSerialized] public bool flyingBy;
	[System.NonSerialized] public bool choosingDoors;
	[System.NonSerialized] public bool missionOver;
	[System.NonSerialized] public bool missionSuccess;
	/// <summary>
	/// false until doorSelectionDone, so until then startMakingChoicesForRound leads to the UAV or
	/// the door choice instead of planning.
	/// </summary>
	bool doorsChosen;
	/// <summary>
	/// keeps evaluateWinLose from scoring, paying and saving more than once.
	/// </summary>
	bool evaluated;
	/// <summary>
	/// set by abandonMission; it makes the mission a failure whatever else holds.
	/// </summary>
	bool abandoned;
	/// <summary>
	/// counts down the UAV reveal or the breach cutscene, whichever state is on.
	/// </summary>
	float phaseTimer;
	/// <summary>
	/// keeps addADeadEnemy from passing on the same death twice.
	/// </summary>
	List<EnemyCharacter> deadEnemies = new List<EnemyCharacter>();
	/// <summary>
	/// the bomb defusal reserve; spawnNewEnemies clears isPooled on those it calls in, but they
	/// stay in this list.
	/// </summary>
	List<EnemyCharacter> pooledEnemies = new List<EnemyCharacter>();
	/// <summary>
	/// never null: eventsForDifficulty gives an empty array when the level has none.
	/// </summary>
	MissionEvent[] missionEvents = new MissionEvent[0];
	/// <summary>
	/// the item ids each soldier set out with, compared in evaluateWinLose with what he still
	/// holds.
	/// </summary>
	string[] startingInvSlot0 = new string[4];
	string[] startingInvSlot1 = new string[4];
	/// <summary>
	/// its teamMembers[i] is the info of playerCharacters[i] when evaluateWinLose scores the
	/// soldiers.
	/// </summary>
	TeamInfo team;
	/// <summary>
	/// replay cursor: the turn shown, the next event and the next timer event in it, and the timers
	/// started so far in that turn.
	/// </summary>
	int replayTurn;
	int replayEventIndex;
	int replayTimerIndex;
	List<RecTimerEvent> replayActiveTimers = new List<RecTimerEvent>();

	void Awake() {
		m = this;
		// Room.allRooms is static and outlives the last scene, so it is cleared here for setUpGrid
		// to gather this scene's rooms.
		Room.allRooms = null;
		SaveGame.Init();
		//the mission played is the save's active one (the report's NEXT MISSION too), in its own mode
		MetroSaveDataMissions save = MetroData.Instance != null && !PlayerValues.tutorialMode ? MetroData.Instance.CreateMissionObject() : null;
		MetroListDataMission active = save != null && !string.IsNullOrEmpty(save.activeMissionName) ? save.currentMission() : null;
		if (active != null) {
			currGameMode = active.missionType;
		}
		revealedRooms = new List<Room>();
		knownWedges = new List<GridCell>();
		bombs = new List<Bomb>();
		// references left empty in the inspector are found in the scene; the recording is added
		// when the object has none.
		if (levelManager == null) {
			levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		}
		if (gameCamera == null) {
			gameCamera = FindObjectOfType(typeof(GameCamera)) as GameCamera;
		}
		gameRecording = GetComponent<GameRecording>();
		if (gameRecording == null) {
			gameRecording = gameObject.AddComponent<GameRecording>();
		}
		state = useUav ? GameState.UavReveal : GameState.Running;
	}

	/// <summary>
	/// spawnEnemies takes pooled enemies off MyGridCell.occupants, so setUpGrid has to make the
	/// occupant lists first; the kill and assist arrays are sized after all spawning, so they cover
	/// the pooled reserve too.
	/// </summary>
	void Start() {
		setUpGrid();
		spawnSquad();
		spawnEnemies();
		if (doingBombDefusal()) {
			spawnBombs();
		}
		foreach (PlayerCharacter pc in playerCharacters) {
			pc.enemyKills = new bool[enemyCharacters.Length];
			pc.enemyAssists = new bool[enemyCharacters.Length];
		}
		// in extraction the squad, made at the first insertion point, is moved to the extraction
		// spawns.
		if (doingExtraction()) {
			setUpExtraction();
		}
		missionEvents = eventsForDifficulty();
		// the recording's start info lists each soldier's info and loadout and each enemy's info
		// in recordingId order.
		gameRecording.gameInfo = new RecGameStartInfo();
		gameRecording.gameInfo.playerCharacters = new List<CharacterInfo>();
		gameRecording.gameInfo.playerLoadouts = new List<Loadout>();
		foreach (PlayerCharacter pc in playerCharacters) {
			gameRecording.gameInfo.playerCharacters.Add(pc.myInfo);
			gameRecording.gameInfo.playerLoadouts.Add(pc.myLoadout);
		}
		gameRecording.gameInfo.enemyCharacters = new List<CharacterInfo>();
		foreach (EnemyCharacter ec in enemyCharacters) {
			gameRecording.gameInfo.enemyCharacters.Add(ec.myInfo);
		}
		AudioController.SetMusicPlaylist(levelManager.musicPlaylist);
		AudioController.PlayMusicPlaylist();

		// with a usable fly-by its camera replaces the game camera and Update drives it; otherwise
		// the UAV or door choice starts at once.
		LevelFlyby flyby = gameCamera.flybyCam;
		if (flyby != null && flyby.enabled && flyby.cam != null) {
			flyingBy = true;
			flyby.gameCamera = gameCamera;
			flyby.currentPosition = 0;
			flyby.cam.enabled = true;
			gameCamera.camera.enabled = false;
		} else {
			startMakingChoicesForRound();
		}
	}

	#region SetUp
	/// <summary>
	/// gives every cell an occupant list, loads the zones and finds this scene's rooms, searching
	/// tactical positions only for rooms that have none.
	/// </summary>
	void setUpGrid() {
		GridManager.Grid grid = GridManager.gridManager.grids[0];
		foreach (GridCell cell in grid.cells) {
			if (cell != null && cell.occupants == null) {
				cell.occupants = new List<Character>();
			}
		}
		Zone.LoadInternalZoneData();
		if (Room.allRooms == null) {
			Room.allRooms = FindObjectsOfType(typeof(Room)) as Room[];
		}
		foreach (Room room in Room.allRooms) {
			if (room.tacticalPositions == null || room.tacticalPositions.Length == 0) {
				room.FindTacticalPositions();
			}
		}
	}

	/// <summary>
	/// maps difficulty to 0..4 for the per-difficulty lists and arrays; difficulty 3 gives index 2,
	/// the medium set.
	/// </summary>
	int difficultyIndex() {
		return Mathf.Clamp(difficulty, 1, 5) - 1;
	}

	/// <summary>
	/// fills playerCharacters from the first insertion point and gives each soldier his loadout and
	/// carried items; the tutorial always gets its own team.
	/// </summary>
	void spawnSquad() {
		team = null;
		if (PlayerValues.tutorialMode) {
			team = TeamInfo.generateTutorialTeam();
		} else {
			team = PlayerValues.currSquadInfo;
			// fewer than four members would leave soldiers without info, so a new team is made and
			// stored as the current squad.
			if (team == null || team.teamMembers.Count < 4) {
				//the level was started on its own: give it a squad as the menus would
				team = TeamInfo.generateNewTeam();
				PlayerValues.currSquadInfo = team;
			}
		}
		InsertionPoint first = levelManager.insertionPoints[0];
		playerCharacters = new PlayerCharacter[4];
		for (int i = 0; i < 4; i++) {
			// with three spawn points, soldier 3 is made at point 0 again.
			playerCharacters[i] = first.spawnPoints[i % first.spawnPoints.Length].Spawn() as PlayerCharacter;
			playerCharacters[i].recordingId = i;
		}
		playerSquad = new Squad(playerCharacters, team, true);
		for (int i = 0; i < 4; i++) {
			PlayerCharacter pc = playerCharacters[i];
			// the loadout in the soldier's info wins; one with none at all gets new Loadout(true).
			if (pc.myInfo.loadout != null) {
				pc.myLoadout = pc.myInfo.loadout;
			}
			if (pc.myLoadout == null) {
				pc.myLoadout = new Loadout(true);
			}
			//what the save leaves out the soldier wears from his prefab
			if (string.IsNullOrEmpty(pc.myLoadout.uniform)) {
				pc.myLoadout.uniform = pc.defaultUniform;
			}
			if (string.IsNullOrEmpty(pc.myLoadout.vest)) {
				pc.myLoadout.vest = pc.defaultVest;
			}
			if (string.IsNullOrEmpty(pc.myLoadout.helmet)) {
				pc.myLoadout.helmet = pc.defaultHelmet;
			}
			pc.visualHealth = pc.health;
			// kept for consumableUsed, which tells at the end which items were spent.
			startingInvSlot0[i] = pc.myLoadout.invSlot0;
			startingInvSlot1[i] = pc.myLoadout.invSlot1;
			pc.itemOne = loadItem(pc, pc.myLoadout.invSlot0);
			pc.itemTwo = loadItem(pc, pc.myLoadout.invSlot1);
			// slots are counted from 1 here, so itemOne starts selected.
			pc.currItemSlot = 1;
		}
	}

	//the consumable in an inventory slot, carried (out of sight) by the soldier
	EquipmentPiece loadItem(PlayerCharacter pc, string itemId) {
		// an empty id and "none" both mean an empty slot.
		if (string.IsNullOrEmpty(itemId) || itemId == "none") {
			return null;
		}
		EquipmentPiece item = Instantiate(Resources.Load("Equipment/Consumables/" + itemId, typeof(EquipmentPiece))) as EquipmentPiece;
		item.equipmentId = itemId;
		item.holder = pc;
		item.transform.parent = pc.transform;
		// the item rides on the soldier, switched off until used.
		item.gameObject.SetActive(false);
		return item;
	}

	/// <summary>
	/// index 2 (medium) and anything else falls to enemyLayouts, which pickLayout also uses when
	/// the chosen list is empty.
	/// </summary>
	List<LevelManager.EnemyLayout> enemyLayoutsForDifficulty() {
		switch (difficultyIndex()) {
		case 0: return levelManager.enemyLayoutsVeryEasy;
		case 1: return levelManager.enemyLayoutsEasy;
		case 3: return levelManager.enemyLayoutsHard;
		case 4: return levelManager.enemyLayoutsVeryHard;
		}
		return levelManager.enemyLayouts;
	}

	List<LevelManager.BombLayout> bombLayoutsForDifficulty() {
		switch (difficultyIndex()) {
		case 0: return levelManager.bombLayoutsVeryEasy;
		case 1: return levelManager.bombLayoutsEasy;
		case 3: return levelManager.bombLayoutsHard;
		case 4: return levelManager.bombLayoutsVeryHard;
		}
		return levelManager.bombLayouts;
	}

	/// <summary>
	/// unlike the layout lists, medium has its own eventsMedium; a missing list becomes an empty
	/// array so the tick loop needs no null check.
	/// </summary>
	MissionEvent[] eventsForDifficulty() {
		MissionEvent[] events = null;
		switch (difficultyIndex()) {
		case 0: events = levelManager.eventsVeryEasy; break;
		case 1: events = levelManager.eventsEasy; break;
		case 2: events = levelManager.eventsMedium; break;
		case 3: events = levelManager.eventsHard; break;
		case 4: events = levelManager.eventsVeryHard; break;
		}
		return events == null ? new MissionEvent[0] : events;
	}

	//a layout from the list for the difficulty (the medium one when that list is empty)
	static T pickLayout<T>(List<T> layouts, List<T> fallback) where T : class {
		if (layouts == null || layouts.Count == 0) {
			layouts = fallback;
		}
		if (layouts == null || layouts.Count == 0) {
			return null;
		}
		return layouts[Random.Range(0, layouts.Count)];
	}

	//the guaranteed points, then random others until count
	static List<T> pickSpawnPoints<T>(List<T> guaranteed, List<T> others, int count) {
		List<T> chosen = new List<T>();
		if (guaranteed != null) {
			chosen.AddRange(guaranteed);
		}
		List<T> left = new List<T>();
		if (others != null) {
			foreach (T sp in others) {
				if (!chosen.Contains(sp)) {
					left.Add(sp);
				}
			}
		}
		// every guaranteed point is kept even past count, and fewer than count come back when the
		// others run out.
		while (chosen.Count < count && left.Count > 0) {
			int i = Random.Range(0, left.Count);
			chosen.Add(left[i]);
			left.RemoveAt(i);
		}
		return chosen;
	}

	/// <summary>
	/// spawns the chosen layout's enemies, then in bomb defusal the pooled reserve, and numbers
	/// them all by their place in enemyCharacters.
	/// </summary>
	void spawnEnemies() {
		List<EnemyCharacter> enemies = new List<EnemyCharacter>();
		LevelManager.EnemyLayout layout = pickLayout(enemyLayoutsForDifficulty(), levelManager.enemyLayouts);
		if (layout != null) {
			int count = layout.enemiesToSpawn;
			// a negative enemiesToSpawnBomb means bomb defusal uses the normal count.
			if (doingBombDefusal() && layout.enemiesToSpawnBomb >= 0) {
				count = layout.enemiesToSpawnBomb;
			}
			foreach (EnemySpawnPoint sp in pickSpawnPoints(layout.guaranteedSpawnPoints, layout.spawnPoints, count)) {
				// a spawn point that yields no EnemyCharacter is skipped.
				EnemyCharacter ec = sp.Spawn() as EnemyCharacter;
				if (ec == null) {
					continue;
				}
				enemies.Add(ec);
				// a layout that doesn't show its enemies hides them until revealRoom or the UAV
				// shows them.
				if (!layout.showEnemies) {
					ec.hideMe();
				}
			}
		}
		if (doingBombDefusal() && levelManager.bombSpawnEnemyTypes != null && levelManager.bombSpawnEnemyTypes.Count > 0) {
			//the waves that come for the defusers wait off the grid until spawnNewEnemies calls them
			int max = bombEnemiesPerWave(false);
			// the reserve is the largest wave times the number of waves, the enemy types taken in
			// turn; with a largest wave of 3 and two waves, six enemies are made.
			for (int i = 0; i < max * Bomb.numEnemySpawnWaves; i++) {
				EnemyCharacter ec = levelManager.bombSpawnEnemyTypes[i % levelManager.bombSpawnEnemyTypes.Count].Spawn() as EnemyCharacter;
				if (ec == null) {
					continue;
				}
				ec.isPooled = true;
				// taken off his cell's occupants so nothing counts him as standing there while he
				// waits.
				ec.MyGridCell.occupants.Remove(ec);
				ec.hideMe();
				enemies.Add(ec);
				pooledEnemies.Add(ec);
			}
		}
		enemyCharacters = enemies.ToArray();
		// ids are given only once the list is final, pooled enemies included.
		for (int i = 0; i < enemyCharacters.Length; i++) {
			enemyCharacters[i].recordingId = i;
		}
	}

	/// <summary>
	/// the smallest or largest wave spawnNewEnemies may call in at this difficulty; medium's values
	/// are the default.
	/// </summary>
	int bombEnemiesPerWave(bool min) {
		switch (difficultyIndex()) {
		case 0: return min ? levelManager.vryEsyMinBmbEnmySpwns : levelManager.vryEsyMaxBmbEnmySpwns;
		case 1: return min ? levelManager.easyMinBmbEnmySpwns : levelManager.easyMaxBmbEnmySpwns;
		case 3: return min ? levelManager.hardMinBmbEnmySpwns : levelManager.hardMaxBmbEnmySpwns;
		case 4: return min ? levelManager.vryHrdMinBmbEnmySpwns : levelManager.vryHrdMaxBmbEnmySpwns;
		}
		return min ? levelManager.medMinBmbEnmySpwns : levelManager.medMaxBmbEnmySpwns;
	}

	/// <summary>
	/// places the chosen bomb layout, then sets the time limit and the defusal share for the second
	/// wave from the level's values for this difficulty.
	/// </summary>
	void spawnBombs() {
		LevelManager.BombLayout layout = pickLayout(bombLayoutsForDifficulty(), levelManager.bombLayouts);
		if (layout != null) {
			foreach (BombSpawnPoint sp in pickSpawnPoints(layout.guaranteedSpawnPoints, layout.spawnPoints, layout.numBombsToSpawn)) {
				Bomb bomb = sp.Spawn();
				bomb.spawnMyPin(bombs.Count);
				bombs.Add(bomb);
			}
		}
		// both arrays run very easy to very hard, so difficultyIndex picks the entry.
		float[] limits = {levelManager.vryEasyBombTimeLimit, levelManager.easyBombTimeLimit, levelManager.medBombTimeLimit, levelManager.hardBombTimeLimit, levelManager.vryHardBombTimeLimit};
		float[] waves = {levelManager.vryEsyPercForBombWave2, levelManager.easyPercForBombWave2, levelManager.medPercForBombWave2, levelManager.hardPercForBombWave2, levelManager.vryHrdPercForBombWave2};
		timeForBombsToGoOff = limits[difficultyIndex()];
		percDefusalFor2ndWave = waves[difficultyIndex()];
	}

	/// <summary>
	/// picks a random extraction zone and moves the squad to this difficulty's extraction spawns
	/// (medium's when that list is empty).
	/// </summary>
	void setUpExtraction() {
		if (levelManager.extractionZones != null && levelManager.extractionZones.Count > 0) {
			extractionZone = levelManager.extractionZones[Random.Range(0, levelManager.extractionZones.Count)].zone;
		}
		List<PlayerSpawnPoint>[] spawnLists = {levelManager.extractionVESpawns, levelManager.extractionESpawns, levelManager.extractionMSpawns, levelManager.extractionHSpawns, levelManager.extractionVHSpawns};
		List<PlayerSpawnPoint> spawns = spawnLists[difficultyIndex()];
		if (spawns == null || spawns.Count == 0) {
			spawns = levelManager.extractionMSpawns;
		}
		// spawns go round like spawnSquad's; with no spawns at all the soldiers stay where
		// spawnSquad put them.
		for (int i = 0; i < playerCharacters.Length && spawns != null && spawns.Count > 0; i++) {
			PlayerCharacter pc = playerCharacters[i];
			spawns[i % spawns.Count].PlaceInWorld(pc, null, true);
			pc.setPortraitNum(pc.myInfo.portrait);
			pc.loadMyGear();
			pc.recalculateVisibleCells();
		}
	}
	#endregion

	#region Modes
	public bool doingBombDefusal() {
		return currGameMode == GameMode.BombDefusal;
	}

	public bool doingExtraction() {
		return currGameMode == GameMode.Extraction;
	}

	/// <summary>
	/// true only while Running or waiting on the tutorial, after the door choice, before the
	/// mission ends and outside a replay; every planning entry point checks it first.
	/// </summary>
	public bool isPlanningPhase() {
		return (state == GameState.Running || state == GameState.WaitForTutAction) && doorsChosen && !missionOver && !doingInstantReplay;
	}
	#endregion

	#region PrePlay
	/// <summary>
	/// the first matching branch wins: fly-by, UAV timer, breach timer, replay, playback, then the
	/// planning input.
	/// </summary>
	void Update() {
		if (flyingBy) {
			updateFlyby();
		} else if (state == GameState.UavReveal) {
			phaseTimer -= Time.deltaTime;
			// a click ends the reveal early.
			if (phaseTimer <= 0 || Input.GetMouseButtonDown(0)) {
				endUavReveal();
			}
		} else if (state == GameState.BreachingCutscene) {
			phaseTimer -= Time.deltaTime;
			if (phaseTimer <= 0) {
				runTurn();
			}
		} else if (doingInstantReplay) {
			updateReplay();
		} else if (state == GameState.TurnPlayback) {
			updatePlayback();
		} else if (isPlanningPhase() && currentTactic != null) {
			currentTactic.makeChoices();
			// currentTactic is tested again because makeChoices ran in between; once all its
			// choices are made it is kept as the soldier's tactic.
			if (currentTactic != null && currentTactic.allChoicesMade) {
				tacticChosen();
			}
		}
	}

	//the camera runs along the fly-by's nodes; a click or a key skips the rest
	void updateFlyby() {
		LevelFlyby flyby = gameCamera.flybyCam;
		// currentPosition runs 0 to 1 over flyby.length seconds: with a length of 4, after 2
		// seconds it is 0.5; the 0.01 floor keeps a zero length from dividing by zero.
		flyby.currentPosition += Time.deltaTime / Mathf.Max(flyby.length, 0.01f);
		// PutOnPath needs at least two points, so a shorter node list only runs the timer.
		if (flyby.nodes != null && flyby.nodes.Length > 1) {
			Vector3[] path = new Vector3[flyby.nodes.Length];
			for (int i = 0; i < path.Length; i++) {
				path[i] = flyby.nodes[i].position;
			}
			// clamped because the last frame can carry currentPosition past 1.
			iTween.PutOnPath(flyby.cam.transform, path, Mathf.Clamp01(flyby.currentPosition));
		}
		if (flyby.currentPosition >= 1 || Input.GetMouseButtonDown(0) || Input.anyKeyDown) {
			flyingBy = false;
			flyby.SendMessage("Skip");
		}
	}

	//after the fly-by: the UAV (if the player brought one) and the door choice; after every played turn: the next plan
	public void startMakingChoicesForRound() {
		flyingBy = false;
		// until doorSelectionDone the round starts with the UAV (when brought) or the door choice
		// instead of planning.
		if (!doorsChosen) {
			if (useUav) {
				startUavReveal();
			} else {
				startDoorSelection();
			}
			return;
		}
		beginPlanning();
	}

	/// <summary>
	/// spends the save's drone, shows every living layout enemy with an icon and every bomb in the
	/// UAV materials, and starts the timer Update counts down.
	/// </summary>
	void startUavReveal() {
		if (MetroData.Instance != null) {
			MetroSaveDataInventory inventory = MetroData.Instance.CreateInventoryObject();
			inventory.Remove("conUAV");	// the drone the player brought is spent (the PC menu's UAV needs none)
			inventory.Save();
		}
		state = GameState.UavReveal;
		phaseTimer = uavRevealTime;
		revealingDudes = true;
		// pooled and dead enemies get no icon.
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.isPooled || ec.isDead()) {
				continue;
			}
			ec.addUAVRevealIcon();
		}
		foreach (Bomb bomb in bombs) {
			foreach (Renderer r in bomb.myRenderers) {
				if (r) {
					r.enabled = true;
					r.sharedMaterials = uavMats;
				}
			}
		}
		revealingDudes = false;
	}

	/// <summary>
	/// the icons come off; bombs still marked hidden are hidden again, since the reveal switched
	/// their renderers on.
	/// </summary>
	void endUavReveal() {
		foreach (EnemyCharacter ec in enemyCharacters) {
			ec.removeUAVRevealIcon();
		}
		foreach (Bomb bomb in bombs) {
			if (bomb.isHidden) {
				bomb.hideMe();
			}
		}
		startDoorSelection();
	}

	/// <summary>
	/// puts the game in Running with choosingDoors on and opens the door panel; the tutorial's
	/// squad is instead sent through its one door and the choice ended at once.
	/// </summary>
	void startDoorSelection() {
		state = GameState.Running;
		choosingDoors = true;
		DoorEntryManager doors = NGUI_TacOverlay.tacOverlay.doorEntryManager;
		if (TutorialManager.i != null && !doingExtraction()) {
			//the tutorial's squad goes in by its one door
			doors.gameObject.SetActive(true);
			doors.AfterUav();
			// every soldier's assignment is the tutorial's insertion point.
			for (int i = 0; i < doors.doorAssignments.Length; i++) {
				doors.doorAssignments[i] = TutorialManager.i.insertionPoint;
			}
			doors.AssignSpawnPoints();
			NGUI_TacOverlay.tacOverlay.endDoorSelection();
			return;
		}
		// in extraction the door panel isn't switched on; AfterUav still runs.
		if (!doingExtraction()) {
			NGUI_TacOverlay.tacOverlay.doorEntryManager.gameObject.SetActive(true);
		}
		NGUI_TacOverlay.tacOverlay.doorEntryManager.AfterUav();
		NGUI_TacOverlay.tacOverlay.checkBreachButtonActive();
	}

	//the door choice is over (the HUD has placed the squad): plan the first turn
	public void doorSelectionDone() {
		choosingDoors = false;
		doorsChosen = true;
		isFirstTurn = true;
		beginPlanning();
	}
	#endregion

	#region Planning
	/// <summary>
	/// every soldier's tactic is cleared, so each turn is planned from scratch, and outside the
	/// tutorial the first soldier still in the game is focused.
	/// </summary>
	void beginPlanning() {
		// the tutorial keeps WaitForTutAction.
		if (state != GameState.WaitForTutAction) {
			state = GameState.Running;
		}
		currentTactic = null;
		playerSquad.clearAIs();
		foreach (PlayerCharacter pc in playerCharacters) {
			pc.personalTactic = null;
			pc.tacticVariation = Character.TacticVariation.Unassigned;
		}
		NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
		NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
		currentlyFocusedOnSoldier = null;
		if (TutorialManager.i == null) {
			for (int i = 0; i < playerCharacters.Length; i++) {
				if (!playerCharacters[i].isOutOfTheGame()) {
					selectSoldier(i);
					break;
				}
			}
		}
		NGUI_TacOverlay.tacOverlay.checkBreachButtonActive();
	}

	//the player picked a soldier's portrait: keep what the last one chose and go on with this one's choice
	public void selectSoldier(int index) {
		if (!isPlanningPhase() || index < 0 || index >= playerCharacters.Length) {
			return;
		}
		PlayerCharacter pc = playerCharacters[index];
		if (pc.isOutOfTheGame()) {
			return;
		}
		// leaving another soldier keeps or drops his open choice; picking the same one again
		// leaves it open.
		if (currentTactic != null && currentlyFocusedOnSoldier != pc) {
			keepCurrentTactic(false);
		}
		currentlyFocusedOnSoldier = pc;
		NGUI_TacOverlay.tacOverlay.currentMan = index;
		NGUI_TacOverlay.tacOverlay.ToggleActiveSoldierMug(index);
		// a soldier with a kept tactic has it reopened; otherwise the tutorial's path (when it
		// sets one for him) or a plain move starts.
		if (currentTactic == null) {
			if (pc.personalTactic != null) {
				resumeTactic(pc);
			} else if (TutorialManager.i != null && tutorialSettings(index) != null) {
				//the finger points the player at the goal
				if (NGUI_TacOverlay.tacOverlay.verticalFinger == null) {
					NGUI_TacOverlay.tacOverlay.verticalFinger = PoolManager.p.SpawnPooledObject("VerticalFinger").GetComponent<OverlayElement>();
				}
				NGUI_TacOverlay.tacOverlay.verticalFinger.movementType = OverlayElement.OverlayMovement.Hover;
				// goalCell's x and y are the world's x and z.
				NGUI_TacOverlay.tacOverlay.verticalFinger.worldPosition = new Vector3(tutorialSettings(index).goalCell.x, 0, tutorialSettings(index).goalCell.y);
				// on the first turn the path starts from the door he stands at.
				if (isFirstTurn) {
					beginTactic(new TutorialPath(pc, tutorialSettings(index), secondCellFor(pc), pc.directionOfView), Character.TacticVariation.Move);
				} else {
					beginTactic(new TutorialPath(pc, tutorialSettings(index)), Character.TacticVariation.Move);
				}
			} else {
				startChoosingForMoveIndividual();
			}
		}
		gameCamera.CenterOverGuy(pc.MyGridCell);
		NGUI_TacOverlay.tacOverlay.ToggleActiveTacticVariation(index);
		NGUI_TacOverlay.tacOverlay.updateCommandPanelText();
	}

	//the move he was given on being picked, left as it came, is no tactic; anything else is kept
	void keepCurrentTactic(bool confirmAudio) {
		if (untouchedMove(currentTactic)) {
			dropCurrentTactic();
			currentlyFocusedOnSoldier.tacticVariation = Character.TacticVariation.Unassigned;
			NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
		} else {
			confirmCurrentTactic(confirmAudio);
		}
	}

	/// <summary>
	/// true only for a MoveIndividual not in hold mode whose undo list is still empty.
	/// </summary>
	static bool untouchedMove(Tactic tactic) {
		MoveIndividual move = tactic as MoveIndividual;
		return move != null && !move.cwp.holdPositionMode && move.cwp.undoManager.actions.Count == 0;
	}

	/// <summary>
	/// e.g. tutorial turn 2, soldier 3: index (2-1)*4+3 = 7; out of range or no list gives null.
	/// </summary>
	ChooseTutorialPath.TutorialPathSettings tutorialSettings(int soldier) {
		int i = (TutorialManager.i.tutorialTurn - 1) * 4 + soldier;
		if (tutorialPaths == null || i < 0 || i >= tutorialPaths.Length) {
			return null;
		}
		return tutorialPaths[i];
	}

	//on the first turn the squad stands outside: the first step of every path is through its door
	GridCell secondCellFor(PlayerCharacter pc) {
		return pc.entryDoor;
	}

	/// <summary>
	/// the tactic is stored as currentTactic and as the soldier's personalTactic before
	/// startChoices, so dropCurrentTactic clears both.
	/// </summary>
	void beginTactic(Tactic tactic, Character.TacticVariation variation) {
		currentlyFocusedOnSoldier.tacticVariation = variation;
		currentTactic = tactic;
		currentlyFocusedOnSoldier.personalTactic = tactic;
		tactic.startChoices();
		NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
		NGUI_TacOverlay.tacOverlay.updateCommandPanelText();
		NGUI_TacOverlay.tacOverlay.slideInChoices();
	}

	//a confirmed tactic is opened again where it was left
	void resumeTactic(PlayerCharacter pc) {
		// a kept tactic of a known type is rebuilt with its copy constructor and opened again with
		// the same variation; UseGrenade also keeps isFlash.
		Tactic old = pc.personalTactic;
		Character.TacticVariation variation = pc.tacticVariation;
		Tactic resumed = null;
		if (old is MoveIndividual) {
			resumed = new MoveIndividual((MoveIndividual)old);
		} else if (old is MoveHalfSpeed) {
			resumed = new MoveHalfSpeed((MoveHalfSpeed)old);
		} else if (old is Sprint) {
			resumed = new Sprint((Sprint)old);
		} else if (old is WedgeDoor) {
			resumed = new WedgeDoor((WedgeDoor)old);
		} else if (old is UseGrenade) {
			resumed = new UseGrenade((UseGrenade)old, ((UseGrenade)old).isFlash);
		} else if (old is UseItem) {
			resumed = new UseItem((UseItem)old);
		} else if (old is UseStabilize) {
			resumed = new UseStabilize((UseStabilize)old);
		} else if (old is ThrowAndGo) {
			resumed = new ThrowAndGo((ThrowAndGo)old);
		} else if (old is SurpriseTactic) {
			resumed = new SurpriseTactic((SurpriseTactic)old);
		} else if (old is IntelDirectLink) {
			resumed = new IntelDirectLink((IntelDirectLink)old);
		} else if (old is FirstShot) {
			resumed = new FirstShot((FirstShot)old);
		} else if (old is GhostMove) {
			resumed = new GhostMove((GhostMove)old);
		} else if (old is DrawFire) {
			resumed = new DrawFire((DrawFire)old);
		}
		// any type not tested above is cancelled and replaced with a new move.
		if (resumed == null) {
			//what can't be reopened is chosen again
			old.cancel();
			pc.personalTactic = null;
			startChoosingForMoveIndividual();
			return;
		}
		// the soldier's AI is cleared before the tactic is chosen again.
		pc.myAI = null;
		beginTactic(resumed, variation);
	}

	/// <summary>
	/// cancels the open tactic and clears the focused soldier's tactic and AI; nothing happens when
	/// none is open.
	/// </summary>
	void dropCurrentTactic() {
		if (currentTactic != null) {
			currentTactic.cancel();
			currentlyFocusedOnSoldier.personalTactic = null;
			currentlyFocusedOnSoldier.myAI = null;
			currentTactic = null;
		}
	}

	/// <summary>
	/// drops the open choice and starts a move, through the door on the first turn when the soldier
	/// has an entry door.
	/// </summary>
	public void startChoosingForMoveIndividual() {
		PlayerCharacter pc = currentlyFocusedOnSoldier;
		dropCurrentTactic();
		if (isFirstTurn && pc.entryDoor != null) {
			beginTactic(new MoveIndividual(pc, secondCellFor(pc), pc.directionOfView), Character.TacticVariation.Move);
		} else {
			beginTactic(new MoveIndividual(pc), Character.TacticVariation.Move);
		}
	}

	public void startChoosingForStabilize() {
		PlayerCharacter pc = currentlyFocusedOnSoldier;
		dropCurrentTactic();
		beginTactic(new UseStabilize(pc), Character.TacticVariation.Stabilize);
	}

	//a tactic button (by its name): the focused soldier's choice starts over as that tactic; false when he can't use it now
	public bool chooseTactic(string tactic) {
		PlayerCharacter pc = currentlyFocusedOnSoldier;
		if (!isPlanningPhase() || pc == null) {
			return false;
		}
		// on the first turn a soldier with an entry door must go through it, so path tactics start
		// at that door.
		bool firstTurnPath = isFirstTurn && pc.entryDoor != null;
		GridCell second = secondCellFor(pc);
		float rot = pc.directionOfView;
		// the item of the right kind is selected before the tactic, so flash and the checks below
		// see it; when he carries none, those checks fail on SelectedItem.
		if (tactic == "Grenade" || tactic == "ThrowAndGo" || tactic == "Catch") {
			selectItem(pc, true);
		} else if (tactic == "Consumable" || tactic == "Stabilize") {
			selectItem(pc, false);
		}
		// true only when the selected item is a flashbang grenade.
		bool flash = hasGrenade(pc) && ((Grenade)pc.SelectedItem).behavior == Grenade.GrenadeBehavior.Flashbang;
		switch (tactic) {
		case "Move":
			startChoosingForMoveIndividual();
			return true;
		case "HalfSpeed":
			dropCurrentTactic();
			beginTactic(firstTurnPath ? new MoveHalfSpeed(pc, second, rot) : new MoveHalfSpeed(pc), Character.TacticVariation.HalfSpeed);
			return true;
		case "Sprint":
			dropCurrentTactic();
			beginTactic(firstTurnPath ? new Sprint(pc, second, rot) : new Sprint(pc), Character.TacticVariation.Sprint);
			return true;
		case "Hold":
		case "Suppress":
			// hold and suppress need him inside, so neither can be given before the breach.
			if (firstTurnPath) {
				return false;
			}
			dropCurrentTactic();
			// both start as a move, switched to hold or suppress once startChoices has run.
			MoveIndividual hold = new MoveIndividual(pc);
			beginTactic(hold, tactic == "Hold" ? Character.TacticVariation.HoldPosition : Character.TacticVariation.Suppression);
			if (tactic == "Hold") {
				hold.cwp.setHoldPosition(false);
			} else {
				hold.cwp.setSuppress();
			}
			return true;
		case "Grenade":
			if (!hasGrenade(pc)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new UseGrenade(pc, flash), Character.TacticVariation.UseGrenade);
			return true;
		case "ThrowAndGo":
			if (!hasGrenade(pc) || !pc.isBreacher()) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(firstTurnPath ? new ThrowAndGo(pc, second, rot) : new ThrowAndGo(pc), Character.TacticVariation.ThrowAndGo);
			return true;
		case "Catch":
			if (!hasGrenade(pc) || !TacticHelper.isCatchAvailable(pc)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new CatchTactic(pc, flash), Character.TacticVariation.CatchTactic);
			return true;
		case "Consumable":
			// a consumable is any selected item that isn't a grenade.
			if (pc.SelectedItem == null || pc.SelectedItem is Grenade) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new UseItem(pc), Character.TacticVariation.UseConsumable);
			return true;
		case "Stabilize":
			//the downed man is brought round with the medpack the soldier carries (MoveNextToCellAI uses it up)
			if (pc.SelectedItem == null || pc.SelectedItem is Grenade || !TacticHelper.isStabilizeAvailable(pc)) {
				return false;
			}
			startChoosingForStabilize();
			return true;
		case "WedgeDoor":
			if (!TacticHelper.isWedgeDoorAvailable(pc)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new WedgeDoor(pc), Character.TacticVariation.WedgeDoor);
			return true;
		case "Intel":
			if (!pc.isIntelligence()) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new IntelDirectLink(pc), Character.TacticVariation.WedgeDoor);
			return true;
		case "Surprise":
			// each final tactic needs its class at level 30 and the tactic unspent; Surprise also
			// needs TacticHelper's check.
			if (!finalTactic(pc, CharacterInfo.EnumeratedSpec.WeaponsSergeant) || !TacticHelper.isSurpriseAvailable(pc)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new SurpriseTactic(pc), Character.TacticVariation.Surprise);
			return true;
		case "Regeneration":
			if (!finalTactic(pc, CharacterInfo.EnumeratedSpec.Medic)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(new Regeneration(pc), Character.TacticVariation.Regeneration);
			return true;
		case "FirstShot":
			if (!finalTactic(pc, CharacterInfo.EnumeratedSpec.DirectAction)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(firstTurnPath ? new FirstShot(pc, second, rot) : new FirstShot(pc), Character.TacticVariation.FirstShot);
			return true;
		case "Ghost":
			if (!finalTactic(pc, CharacterInfo.EnumeratedSpec.Intelligence)) {
				return false;
			}
			dropCurrentTactic();
			beginTactic(firstTurnPath ? new GhostMove(pc, second, rot) : new GhostMove(pc), Character.TacticVariation.Ghost);
			return true;
		case "DrawFire":
			dropCurrentTactic();
			beginTactic(firstTurnPath ? new DrawFire(pc, second, rot) : new DrawFire(pc), Character.TacticVariation.DrawFire);
			return true;
		}
		// an unknown name gives false and leaves the open choice as it was.
		return false;
	}

	//a class's final tactic is its perk of level 30, used once a mission (the AIs spend it)
	static bool finalTactic(PlayerCharacter pc, CharacterInfo.EnumeratedSpec spec) {
		// e.g. a level 30 Medic whose isFinalTacticAvailable is still true may use Regeneration;
		// at level 29 he may not.
		return pc.myInfo.myOverridenClass() == spec && pc.myInfo.level >= 30 && pc.isFinalTacticAvailable;
	}

	bool hasGrenade(PlayerCharacter pc) {
		return pc.SelectedItem is Grenade;
	}

	//the soldier takes up the first item of that kind he carries; false when he carries none
	bool selectItem(PlayerCharacter pc, bool grenade) {
		// slot one is tried first: with a medkit in slot one and a grenade in slot two,
		// selectItem(pc, true) sets currItemSlot 2 and the HUD's index 1.
		EquipmentPiece[] items = {pc.itemOne, pc.itemTwo};
		for (int slot = 0; slot < 2; slot++) {
			if (items[slot] != null && (items[slot] is Grenade) == grenade) {
				pc.currItemSlot = slot + 1;
				NGUI_TacOverlay.tacOverlay.soldierCurrInv[pc.indexInSquad] = slot;
				return true;
			}
		}
		return false;
	}

	//the focused soldier's choice is kept as his tactic (one that can't stand is dropped)
	public void confirmCurrentTactic(bool confirmAudio) {
		if (currentTactic == null) {
			return;
		}
		// a tactic without a choice has nothing to check and is confirmed by tacticChosen.
		if (currentTactic.choice == null) {
			tacticChosen();
			return;
		}
		//a confirmed choice stands, whether or not it marks itself made (the item, room, stabilize and surprise choices don't)
		if (currentTactic.choice.choiceMade || currentTactic.choice.legalToConfirm()) {
			if (!currentTactic.choice.choiceMade) {
				currentTactic.confirm(confirmAudio);
			}
			tacticChosen();
		} else {
			// a choice that can't be confirmed leaves the soldier with no tactic.
			dropCurrentTactic();
			currentlyFocusedOnSoldier.tacticVariation = Character.TacticVariation.Unassigned;
			NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
		}
	}

	/// <summary>
	/// stores the open tactic as the focused soldier's and closes it, confirming it first when it
	/// has no choice.
	/// </summary>
	void tacticChosen() {
		if (currentTactic.choice == null) {
			currentTactic.confirm(false);
		}
		currentlyFocusedOnSoldier.personalTactic = currentTactic;
		currentTactic = null;
		NGUI_TacOverlay.tacOverlay.UpdateManBarTactics();
		NGUI_TacOverlay.tacOverlay.updateCommandPanelText();
		NGUI_TacOverlay.tacOverlay.checkBreachButtonActive();
	}

	//takes back the focused soldier's last step
	public void undo() {
		if (currentTactic == null) {
			return;
		}
		Choice choice = currentTactic.choice;
		// the first type that matches takes one step back; CatchTactic is tested on the tactic,
		// not its choice, and other choices change nothing but the panel still slides in.
		if (choice is ChooseWaypointPath) {
			((ChooseWaypointPath)choice).undoLastAction();
		} else if (choice is ChooseSprintPath) {
			((ChooseSprintPath)choice).undoLastAction();
		} else if (choice is ChooseTutorialPath) {
			((ChooseTutorialPath)choice).undoLastAction();
		} else if (choice is ChooseThrowAndGo) {
			((ChooseThrowAndGo)choice).undo();
		} else if (currentTactic is CatchTactic) {
			((CatchTactic)currentTactic).undo();
		} else if (choice is ChooseThrowTwoGrenades) {
			((ChooseThrowTwoGrenades)choice).undo();
		}
		NGUI_TacOverlay.tacOverlay.slideInChoices();
	}

	/// <summary>
	/// only waypoint and sprint paths are made legal; other kept tactics are left as they are.
	/// </summary>
	public void makeCurrSoldierPathsLegal() {
		foreach (PlayerCharacter pc in playerCharacters) {
			if (pc.isOutOfTheGame() || pc.personalTactic == null || pc.personalTactic.choice == null) {
				continue;
			}
			Choice choice = pc.personalTactic.choice;
			if (choice is ChooseWaypointPath) {
				((ChooseWaypointPath)choice).makeWaypointPathLegal();
			} else if (choice is ChooseSprintPath) {
				((ChooseSprintPath)choice).makeWaypointPathLegal();
			}
		}
	}
	#endregion

	#region Turn
	//the player's go: everything chosen is kept and the turn runs (after the breach on the first turn)
	public void playTurn() {
		if (!isPlanningPhase()) {
			return;
		}
		// the focused soldier's open choice is kept or dropped, with the confirm sound.
		if (currentTactic != null) {
			keepCurrentTactic(true);
		}
		foreach (PlayerCharacter pc in playerCharacters) {
			// alreadyExecuted keeps a tactic from executing twice.
			if (pc.personalTactic != null && !pc.personalTactic.alreadyExecuted) {
				pc.personalTactic.alreadyExecuted = true;
				pc.personalTactic.execute();
			}
		}
		NGUI_TacOverlay.tacOverlay.ToggleActiveSoldierMug(4);
		NGUI_TacOverlay.tacOverlay.checkBreachButtonActive();
		// outside extraction the first turn waits breachCutsceneTime in BreachingCutscene, and
		// Update then calls runTurn.
		if (isFirstTurn && !doingExtraction()) {
			state = GameState.BreachingCutscene;
			phaseTimer = breachCutsceneTime;
		} else {
			runTurn();
		}
	}

	/// <summary>
	/// every active enemy picks its AI, the turn is simulated in full, then playback starts from
	/// frame 0 with that frame's events and poses already applied.
	/// </summary>
	void runTurn() {
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.isPooled || ec.isDead()) {
				continue;
			}
			ec.chooseAIForRound();
		}
		simulateTurn();
		state = GameState.TurnPlayback;
		gameRecording.currentPlaybackTime = 0;
		gameRecording.ProcessEvents();
		gameRecording.ProcessTimerEvents();
		poseCharacters(gameRecording.CurrentTurn, 0);
	}

	//runs the whole turn at the recording's ticks, keeping every character's state and what happens
	void simulateTurn() {
		permadeathLastTurn = false;
		gameRecording.StartNewTurn();
		// StartNewTurn has just added this turn, so its index is the count minus one.
		currentTurn = gameRecording.turns.Count - 1;
		currRoundTime = 0;
		currentRecordingFrame = 0;
		// mission events note their state at the turn's start.
		foreach (MissionEvent me in missionEvents) {
			me.recordTurnStartState();
		}
		// the breach is done inside the first turn's simulation, so its events go into that turn's
		// recording.
		if (isFirstTurn) {
			breach();
		}
		playerSquad.beginRound();
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.isAlive() && !ec.isPooled && ec.myAI != null) {
				ec.myAI.beginRound();
			}
		}
		// one snapshot before every tick, plus a last one at the end: with a tick of 0.1 s that is
		// 50 ticks and 51 frames; the 0.0001 slack keeps float drift (a time of 4.99999) from
		// adding a 51st tick.
		while (currRoundTime < turnLength - 0.0001f) {
			recordStates();
			tick();
			currentRecordingFrame++;
			currRoundTime += GameRecording.recordingDeltaTime;
		}
		recordStates();
		currRoundTime = turnLength;
		gameRecording.CurrentTurn.totalFramesRecorded = currentRecordingFrame + 1;
		endOfTurn();
		gameRecording.FinishedRecordingTurn();
		// the mission ends only at the end of a whole simulated turn, and endPlayback acts on it
		// once the turn has been shown.
		if (allActionOver) {
			missionOver = true;
		}
	}

	void recordStates() {
		foreach (PlayerCharacter pc in playerCharacters) {
			recordState(pc);
		}
		foreach (EnemyCharacter ec in enemyCharacters) {
			recordState(ec);
		}
	}

	/// <summary>
	/// the recording keeps virtuaMan's simulated position, not the transform, which playback moves.
	/// </summary>
	void recordState(Character c) {
		Vector3 at = c.virtuaMan.position;
		gameRecording.UpdateCharacterState(c.myAlignment, c.recordingId, c.MyGridCell, at.x, at.z, c.directionOfMove, c.directionOfView, c.MyAnimState);
	}

	/// <summary>
	/// one tick: the squad, then each active enemy's AI (dead ones run their death tick, and an AI
	/// flagged actsWhileDead still runs), then everyone's sight and shooting, the mission events
	/// and the bombs, and last the check that the squad is out.
	/// </summary>
	void tick() {
		playerSquad.runFrameTick();
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.isPooled) {
				continue;
			}
			if (ec.isDead()) {
				ec.deathTick();
			}
			if (ec.isAlive() || (ec.myAI != null && ec.myAI.actsWhileDead)) {
				ec.runFrameTick();
			}
		}
		foreach (PlayerCharacter pc in playerCharacters) {
			actorTick(pc);
		}
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (!ec.isPooled) {
				actorTick(ec);
			}
		}
		foreach (MissionEvent me in missionEvents) {
			me.runFrameTick();
		}
		if (doingBombDefusal()) {
			bombsTick();
		}
		// no active soldier and no extraction ends the action.
		if (!missionOver && !allActionOver && !playerSquad.hasActiveCharacters() && !squadExtracted()) {
			allActionOver = true;
		}
	}

	//what every living character does each tick besides its AI: look, let effects run, shoot
	void actorTick(Character c) {
		if (!c.isAlive()) {
			return;
		}
		PlayerCharacter pc = c as PlayerCharacter;
		// extracted soldiers take no further part.
		if (pc != null && pc.isExtracted) {
			return;
		}
		c.recalculateVisibleCells();
		c.runStatusEffects();
		// status effects run first, so being alive is checked again before he shoots.
		if (c.isAlive()) {
			c.shootGun();
		}
		// a character flagged for rollback has his recorded path cut back to the cell he stands
		// on, and an enemy stopped this way learns of wedged doors next to him.
		if (c.markForCellRollback) {
			c.markForCellRollback = false;
			List<RecWaypointPath> paths = c.isPlayer() ? gameRecording.CurrentTurn.playerPaths : gameRecording.CurrentTurn.enemyPaths;
			paths[c.recordingId].RollBackToCell(c.MyGridCell);
			if (c.isEnemy()) {
				foreach (GridCell cell in c.MyGridCell.GetDirectlyAdjacentCells()) {
					if (cell.isDoorWedged() && !knownWedges.Contains(cell)) {
						knownWedges.Add(cell);
					}
				}
			}
		}
	}

	/// <summary>
	/// bombs tick every tick, but the timer stops once the action is over; at zero every undefused
	/// bomb explodes with a recorded effect and the action ends.
	/// </summary>
	void bombsTick() {
		foreach (Bomb bomb in bombs) {
			bomb.runFrameTick();
		}
		if (allActionOver) {
			return;
		}
		timeForBombsToGoOff -= GameRecording.recordingDeltaTime;
		// e.g. with a tick of 0.1 s, 0.04 s left counts as zero.
		if (timeForBombsToGoOff < GameRecording.recordingDeltaTime / 2) {	//up to the float drift of the ticks taken off it
			timeForBombsToGoOff = 0;
			foreach (Bomb bomb in bombs) {
				if (bomb.isntDefused()) {
					bomb.explode();
					gameRecording.AddEvent(new RecEventPlayParticleEffect("frag", bomb.transform.position));
				}
			}
			allActionOver = true;
		}
	}

	//the breach: each used door opens the way its entry type says
	void breach() {
		MetroSaveDataInventory inventory = MetroData.Instance != null ? MetroData.Instance.CreateInventoryObject() : null;
		List<InsertionPoint> used = new List<InsertionPoint>();
		foreach (PlayerCharacter pc in playerCharacters) {
			// each insertion point in use is handled once, however many soldiers came in by it.
			if (pc.insertionPoint != null && !used.Contains(pc.insertionPoint)) {
				used.Add(pc.insertionPoint);
			}
		}
		foreach (InsertionPoint ip in used) {
			GridCell door = GridManager.gridManager.getCell(ip.doorCell);
			PlayerCharacter breacher = null;
			foreach (PlayerCharacter pc in playerCharacters) {
				// the soldier at the front of the stack is the breacher; only the lockpick passes
				// him on, to openDoor.
				if (pc.insertionPoint == ip && pc.placeInStack == 0) {
					breacher = pc;
				}
			}
			// cells that aren't doors, and doors already open or broken, are left alone.
			if (door == null || !door.isDoor || door.myDoorState == GridCell.doorState.Open || door.myDoorState == GridCell.doorState.Broken) {
				continue;
			}
			switch (ip.breachCutscene.entryType) {
			case DoorEntryManager.EntryType.Charge:
				if (ip.doorIconDrawPoint != null) {
					gameRecording.AddEvent(new RecEventBreachChargeEffect(ip.doorIconDrawPoint));
				}
				gameRecording.AddEvent(new RecEventPlayParticleEffect("breachCharge", door.position));
				door.breakDoor();
				useConsumable(inventory, "conBreachCharge");
				break;
			case DoorEntryManager.EntryType.Shotgun:
				door.breakDoor();
				break;
			case DoorEntryManager.EntryType.Pick:
				door.lockPicked = true;
				door.openDoor(false, 0f, breacher);
				useConsumable(inventory, "conLockpick");
				break;
			}
			// a broken door reveals the rooms it connects at once; a picked one doesn't.
			if (door.myDoorState == GridCell.doorState.Broken) {
				foreach (Room room in door.ConnectedRooms()) {
					revealRoom(room);
				}
			}
		}
	}

	/// <summary>
	/// takes one of the item from the save, and only when the save holds it; without MetroData
	/// nothing is spent.
	/// </summary>
	void useConsumable(MetroSaveDataInventory inventory, string itemId) {
		if (inventory != null && inventory.HasItem(itemId) > 0) {
			inventory.Remove(itemId);
			inventory.Save();
		}
	}

	/// <summary>
	/// ends the squad's and each living enemy's actions for the turn, then in extraction marks
	/// soldiers standing in the zone as extracted.
	/// </summary>
	void endOfTurn() {
		playerSquad.endActions();
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.isPooled || !ec.isAlive()) {
				continue;
			}
			if (ec.myAI != null) {
				if (ec.myAI.takingAction) {
					ec.myAI.endAction();
				}
				ec.myAI.endTurn();
			}
			ec.statusEffectsEndTurn();
		}
		// extraction is checked only at the end of a turn, so a soldier must be in the zone when
		// the turn ends.
		if (doingExtraction() && extractionZone != null) {
			foreach (PlayerCharacter pc in playerCharacters) {
				if (pc.isAlive() && !pc.isExtracted && extractionZone.IsCharacterInZone(pc)) {
					pc.isExtracted = true;
				}
			}
			if (!allActionOver && squadExtracted()) {
				allActionOver = true;
			}
		}
	}

	/// <summary>
	/// true only in extraction, when at least one soldier is out and none is left alive inside: two
	/// extracted and two dead gives true, and one still alive inside gives false.
	/// </summary>
	bool squadExtracted() {
		if (!doingExtraction()) {
			return false;
		}
		bool any = false;
		foreach (PlayerCharacter pc in playerCharacters) {
			if (pc.isExtracted) {
				any = true;
			} else if (pc.isAlive()) {
				return false;
			}
		}
		return any;
	}
	#endregion

	#region Playback
	void updatePlayback() {
		RecTurn turn = gameRecording.CurrentTurn;
		// playback time is counted in recording ticks, so with 10 ticks a second a 0.05 s frame
		// moves it 0.5 ticks.
		gameRecording.currentPlaybackTime += Time.deltaTime * GameRecording.ticksPerSecond;
		// held at the last recorded frame so TweenWaypoint never reads past it.
		if (gameRecording.currentPlaybackTime > turn.totalFramesRecorded - 1) {
			gameRecording.currentPlaybackTime = turn.totalFramesRecorded - 1;
		}
		gameRecording.ProcessEvents();
		gameRecording.ProcessTimerEvents();
		poseCharacters(turn, gameRecording.currentPlaybackTime);
		if (gameRecording.currentPlaybackTime >= turn.totalFramesRecorded - 1) {
			endPlayback();
		}
	}

	//puts every character where the recording had him at that time
	void poseCharacters(RecTurn turn, float playbackTime) {
		foreach (PlayerCharacter pc in playerCharacters) {
			pose(pc, turn.TweenWaypoint(Character.alignment.player, pc.recordingId, playbackTime));
		}
		foreach (EnemyCharacter ec in enemyCharacters) {
			pose(ec, turn.TweenWaypoint(Character.alignment.enemy, ec.recordingId, playbackTime));
		}
	}

	/// <summary>
	/// the height matches the one Spawn uses; characters without an animator are turned to their
	/// direction of view here.
	/// </summary>
	void pose(Character c, RecWaypoint wp) {
		c.transform.position = new Vector3(wp.locX, -0.5f, wp.locZ);
		c.directionOfMove = wp.directionOfMove;
		c.directionOfView = wp.directionOfView;
		c.MyAnimState = wp.myAnimState;
		if (c.mecanimAnimator != null) {
			c.handleLegAnimation();
		} else {
			c.transform.eulerAngles = new Vector3(0, wp.directionOfView, 0);
		}
	}

	/// <summary>
	/// after a turn is shown extracted soldiers are hidden; a finished mission starts its ending
	/// once the action camera is idle, and otherwise the next plan begins.
	/// </summary>
	void endPlayback() {
		foreach (PlayerCharacter pc in playerCharacters) {
			if (pc.isExtracted && !pc.isHidden) {
				pc.hideMe();
			}
		}
		NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
		if (missionOver) {
			// only starts the ending when the game isn't already over and the action camera is
			// neither busy nor tweening.
			if (state != GameState.GameOver && gameCamera.actionCam.actionCamMode == ActionCamera.ActionCamMode.Idle && !gameCamera.actionCam.tweening) {
				//nothing to watch (no kill cam): the end comes now
				allActionOver = false;
				gameCamera.actionCam.tweening = true;
				gameCamera.actionCam.StartCoroutine(gameCamera.actionCam.endMissionCoroutine());
			}
			return;
		}
		isFirstTurn = false;
		// the tutorial waits for its next action before planning.
		state = TutorialManager.i != null ? GameState.WaitForTutAction : GameState.Running;
		if (TutorialManager.i != null) {
			TutorialManager.i.NextTurn();
		}
		startMakingChoicesForRound();
	}
	#endregion

	#region Happenings
	//sound spreads over the grid from the cell, each cell it crosses taking its absorption; enemies it reaches hear it
	public void propogateSound(GridCell cell, float volume) {
		if (cell == null || volume <= 0) {
			return;
		}
		Dictionary<GridCell, float> left = new Dictionary<GridCell, float>();
		List<GridCell> open = new List<GridCell>();
		left[cell] = volume;
		open.Add(cell);
		// each cell keeps the loudest volume that reached it: from 10 through cells absorbing 3
		// each it is 10, 7, 4, 1, and the next step, -2, stops it.
		while (open.Count > 0) {
			GridCell from = open[0];
			open.RemoveAt(0);
			foreach (GridCell next in from.GetDirectlyAdjacentCells()) {
				float rest = left[from] - next.soundAbsorption;
				float had;
				// a cell is reached again only by a louder way, so the search ends.
				if (rest < 0 || (left.TryGetValue(next, out had) && had >= rest)) {
					continue;
				}
				left[next] = rest;
				open.Add(next);
			}
		}
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.isPooled || !ec.isAlive()) {
				continue;
			}
			// every living active enemy on a reached cell hears the sound, even with 0 left.
			if (left.ContainsKey(ec.MyGridCell)) {
				ec.hearSound(cell, true);
			}
		}
	}

	/// <summary>
	/// shows the hidden enemies and bombs of a room once; enemies flagged doesntRevealWithRoom and
	/// pooled ones stay hidden.
	/// </summary>
	public void revealRoom(Room room) {
		if (room == null || revealedRooms.Contains(room)) {
			return;
		}
		revealedRooms.Add(room);
		foreach (Character c in room.getAllOccupants()) {
			EnemyCharacter ec = c as EnemyCharacter;
			if (ec == null || ec.isPooled || ec.doesntRevealWithRoom) {
				continue;
			}
			ec.showMe();
		}
		foreach (Bomb bomb in bombs) {
			// a bomb's first cell decides which room it is in.
			if (bomb.isHidden && room.IsCellWithinZone(bomb.myGridCells[0])) {
				bomb.showMe();
			}
		}
	}

	public bool knownToBeWedged(GridCell cell) {
		return knownWedges.Contains(cell);
	}

	/// <summary>
	/// in down-but-not-out mode a soldier who died outright is set down instead; when no soldier is
	/// still active and the squad isn't extracted, the mission ends with the kill cam.
	/// </summary>
	public void playerDied(Character.DeathAction deathAction) {
		if (dbnoMode && deathAction.victim != null && deathAction.victim.myCondition == Character.condition.dead) {
			deathAction.victim.setDbno();
		}
		if (!allActionOver && !playerSquad.hasActiveCharacters() && !squadExtracted()) {
			endWithKillcam(deathAction);
		}
	}

	public void enemyDied(Character.DeathAction deathAction) {
		// only terrorist hunt ends on the last enemy's death, and pooled enemies are made only in
		// bomb defusal, so here every enemy is from the layout.
		if (allActionOver || currGameMode != GameMode.TerroristHunt) {
			return;
		}
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (!ec.isDead()) {
				return;
			}
		}
		endWithKillcam(deathAction);
	}

	/// <summary>
	/// the kill cam is recorded as an event in the turn, and allActionOver makes that turn the
	/// last.
	/// </summary>
	void endWithKillcam(Character.DeathAction deathAction) {
		allActionOver = true;
		gameRecording.AddEvent(new RecEventKillcam(deathAction));
	}

	//the other enemies who see where he fell will keep it in mind
	public void addADeadEnemy(EnemyCharacter enemy) {
		if (deadEnemies.Contains(enemy)) {
			return;
		}
		deadEnemies.Add(enemy);
		foreach (EnemyCharacter ec in enemyCharacters) {
			// only living active enemies who can see the cell learn of the death.
			if (ec == enemy || ec.isPooled || !ec.isAlive() || !ec.canSeeTargetCell(enemy.MyGridCell)) {
				continue;
			}
			EnemyCharacter.Knowledge.DeathKnowledge death = new EnemyCharacter.Knowledge.DeathKnowledge();
			death.cell = enemy.MyGridCell;
			ec.knowledge.deathsAwareOf.Add(death);
		}
	}

	//a bomb's defusal calls in a wave of the enemies kept waiting
	public void spawnNewEnemies(Bomb bomb) {
		// the int Random.Range leaves out its upper bound, hence +1: with a wave of 2 to 4, it
		// gives 2, 3 or 4.
		int count = Random.Range(bombEnemiesPerWave(true), bombEnemiesPerWave(false) + 1);
		for (int i = 0; i < pooledEnemies.Count && count > 0; i++) {
			EnemyCharacter ec = pooledEnemies[i];
			if (!ec.isPooled) {
				continue;
			}
			// a waiting enemy whose cell is taken stays in reserve, so fewer than count may come.
			if (ec.MyGridCell.occupants.Count > 0) {
				continue;
			}
			ec.isPooled = false;
			ec.setupGridCoordinates();
			ec.showMe();
			count--;
		}
	}
	#endregion

	#region End
	/// <summary>
	/// bomb defusal needs every bomb defused (no bombs is a failure), extraction needs the squad
	/// out, and terrorist hunt needs every enemy dead; an abandoned mission or a squad with no one
	/// active and not extracted fails in every mode.
	/// </summary>
	public void evaluateWinLose() {
		if (evaluated) {
			return;
		}
		evaluated = true;
		int d = difficultyIndex();
		bool success = false;
		if (doingBombDefusal()) {
			success = bombs.Count > 0;
			foreach (Bomb bomb in bombs) {
				if (bomb.myState != Bomb.BombState.defused) {
					success = false;
				}
			}
		} else if (doingExtraction()) {
			success = squadExtracted();
		} else {
			success = true;
			foreach (EnemyCharacter ec in enemyCharacters) {
				if (!ec.isDead()) {
					success = false;
				}
			}
		}
		if (abandoned || (!playerSquad.hasActiveCharacters() && !squadExtracted())) {
			success = false;
		}
		missionSuccess = success;

		AfterActionReport.cameFromMission = true;
		AfterActionReport.eMissionSuccess = success;
		// the win streak counts up on success and goes back to 0 on failure.
		AfterActionReport.consecutiveWins = success ? AfterActionReport.consecutiveWins + 1 : 0;
		AfterActionReport.eFactionType = PlayerValues.CurrentlySelectedSquadIndex;
		AfterActionReport.eTimeTaken = gameRecording.turns.Count > 0 ? gameRecording.VirtualTotalTime : 0f;
		AfterActionReport.eSoldiersWounded = 0;
		AfterActionReport.eSoldiersCritical = 0;
		AfterActionReport.eSoldiersDead = 0;
		AfterActionReport.eTotalDamageTaken = 0;
		AfterActionReport.eConsumablesUsed = 0;
		AfterActionReport.eUsedSilverDoubler = false;
		AfterActionReport.eUsedXPDoubler = false;
		int[] xps = {levelManager.veryEasyXP, levelManager.easyXP, levelManager.mediumXP, levelManager.hardXP, levelManager.veryHardXP};
		int[] silvers = {levelManager.veryEasySilver, levelManager.easySilver, levelManager.mediumSilver, levelManager.hardSilver, levelManager.veryHardSilver};
		float[] optimalTimes = {levelManager.veryEasyOptimalTime, levelManager.easyOptimalTime, levelManager.mediumOptimalTime, levelManager.hardOptimalTime, levelManager.veryHardOptimalTime};
		bool tutorial = PlayerValues.tutorialMode;
		for (int i = 0; i < 4; i++) {
			PlayerCharacter pc = playerCharacters[i];
			CharacterInfo info = team.teamMembers[i];
			int kills = 0;
			int assists = 0;
			// a kill takes the place of an assist on the same enemy: kills {T, F, F} and assists
			// {T, T, F} count one kill and one assist.
			for (int e = 0; e < pc.enemyKills.Length; e++) {
				if (pc.enemyKills[e]) {
					kills++;
				} else if (pc.enemyAssists[e]) {
					assists++;
				}
			}
			AfterActionReport.eEnemiesKilled[i] = kills;
			AfterActionReport.eEnemiesAssisted[i] = assists;
			AfterActionReport.eDamageTaken[i] = pc.totalDamageTaken;
			AfterActionReport.eSpecialActions[i] = pc.specialActionsPerformed;
			AfterActionReport.eTotalDamageTaken += pc.totalDamageTaken;
			// permadead soldiers count as dead and, outside the tutorial, are marked dead in the
			// team; down or dead but not permadead counts as critical; otherwise hurt counts as
			// wounded.
			if (pc.isPermadead()) {
				AfterActionReport.eSoldiersDead++;
				if (!tutorial) {
					info.isDead = true;
				}
			} else if (pc.isDead() || pc.isDbno()) {
				AfterActionReport.eSoldiersCritical++;
			} else if (pc.health < pc.maxHealth) {
				AfterActionReport.eSoldiersWounded++;
			}
			AfterActionReport.eConsumablesUsedSlot1[i] = consumableUsed(startingInvSlot0[i], pc.itemOne);
			AfterActionReport.eConsumablesUsedSlot2[i] = consumableUsed(startingInvSlot1[i], pc.itemTwo);
			if (AfterActionReport.eConsumablesUsedSlot1[i] != string.Empty) {
				AfterActionReport.eConsumablesUsed++;
			}
			if (AfterActionReport.eConsumablesUsedSlot2[i] != string.Empty) {
				AfterActionReport.eConsumablesUsed++;
			}
			// a failure gives a quarter of the experience, rounded down by integer division (150
			// becomes 37); a permadead soldier gets none.
			int xp = pc.isPermadead() ? 0 : (success ? xps[d] : xps[d] / 4);
			AfterActionReport.eXpGained[i] = xp;
			AfterActionReport.eLeveledUp[i] = false;
			if (!tutorial) {
				AfterActionReport.eLeveledUp[i] = gainExperience(info, xp);
				info.lifetimeKills += kills;
				info.lifetimeAssists += assists;
				info.lifetimeDamageTaken += pc.totalDamageTaken;
				info.lifetimeSpecialActions += pc.specialActionsPerformed;
			}
		}
		// a success earns one star, plus one each for beating the optimal time, losing no soldier
		// to critical or dead, and taking no damage: four at most.
		int stars = 0;
		if (success) {
			stars = 1;
			if (AfterActionReport.eTimeTaken <= optimalTimes[d]) {
				stars++;
			}
			if (AfterActionReport.eSoldiersCritical == 0 && AfterActionReport.eSoldiersDead == 0) {
				stars++;
			}
			if (AfterActionReport.eTotalDamageTaken == 0) {
				stars++;
			}
		}
		AfterActionReport.eStarsRecieved = stars;
		int silver = success ? silvers[d] : 0;
		// expenses can make the result negative; only a positive amount is paid into the player's
		// silver.
		AfterActionReport.eSilverGained = silver - AfterActionReport.silverExpenses();
		if (!tutorial) {
			if (AfterActionReport.eSilverGained > 0) {
				PlayerValues.addSilver(AfterActionReport.eSilverGained);
			}
			if (success) {
				PlayerValues.totalCompletedMissions++;
			}
			if (MetroData.Instance != null) {
				MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
				AfterActionReport.eStarsBefore = save.GetTotalStars();
				if (!string.IsNullOrEmpty(save.activeMissionName)) {
					// the rating is stored against the difficulty index d for the save's active
					// mission.
					save.SetRating(save.activeMissionCategory, save.activeMissionName, d, stars, AfterActionReport.eTimeTaken, AfterActionReport.eTotalDamageTaken);
					save.Save();
				}
			}
		}
		LoadScreen.levelComingFrom = Application.loadedLevelName;
	}

	//the item the soldier set out with and no longer has
	static string consumableUsed(string before, EquipmentPiece now) {
		// an item counts as used when the soldier set out with one and no longer holds it;
		// otherwise the result is empty.
		if (!string.IsNullOrEmpty(before) && before != "none" && now == null) {
			return before;
		}
		return string.Empty;
	}

	//experience goes into the level bar; every full bar is a level and skill points
	public static bool gainExperience(CharacterInfo info, int xp) {
		bool leveled = false;
		info.experience += xp;
		// e.g. at level 3 with 10 experience and levelThreshold[3] of 40, gaining 50 makes 60,
		// then 20 at level 4 with three more skill points; at level 30 experience only builds up.
		while (info.level < 30 && info.experience >= Statistics.levelThreshold[info.level]) {
			info.experience -= Statistics.levelThreshold[info.level];
			info.level++;
			info.skillPoints += skillPointsPerLevel;
			leveled = true;
		}
		return leveled;
	}

	//the player quits while planning: the mission ends there, a failure
	public void abandonMission() {
		// only from the planning phase; the open choice is dropped and the ending starts at once.
		if (!isPlanningPhase()) {
			return;
		}
		dropCurrentTactic();
		missionOver = true;
		abandoned = true;
		gameCamera.actionCam.tweening = true;
		gameCamera.actionCam.StartCoroutine(gameCamera.actionCam.endMissionCoroutine());
	}

	//after the mission: the report (or the menu after the tutorial), through the loading screen
	public void viewAfterActionReport() {
		// timeScale goes back to 1 in case the ending slowed time.
		Time.timeScale = 1;
		if (TutorialManager.i != null) {
			PlayerValues.tutorialMode = false;
			LoadScreen.levelToLoad = LoadScreen.menuLevel;
		} else {
			LoadScreen.levelToLoad = "AfterActionReportUI";
		}
		Application.LoadLevel("LoadingLand");
	}
	#endregion

	#region Replay
	//plays every recorded turn again from the mission's start
	public void startInstantReplay() {
		// only once the game is over and a turn was recorded.
		if (state != GameState.GameOver || gameRecording.turns.Count == 0) {
			return;
		}
		Time.timeScale = 1;
		doingInstantReplay = true;
		gameRecording.destroyOnReplay();
		NGUI_TacOverlay.tacOverlay.replayButton.SetActive(false);
		NGUI_TacOverlay.tacOverlay.prePostActionPopup.SetActive(false);
		NGUI_TacOverlay.tacOverlay.missionCompleteTextHolder.SetActive(false);
		startReplayTurn(0);
	}

	/// <summary>
	/// turn 0 puts health, life, hidden enemies and doors back to the mission's start state, then
	/// every turn poses its first frame.
	/// </summary>
	void startReplayTurn(int t) {
		replayTurn = t;
		replayEventIndex = 0;
		replayTimerIndex = 0;
		replayActiveTimers.Clear();
		RecTurn turn = gameRecording.turns[t];
		gameRecording.currentPlaybackTime = 0;
		if (t == 0) {
			for (int i = 0; i < playerCharacters.Length; i++) {
				PlayerCharacter pc = playerCharacters[i];
				pc.visualHealth = turn.playerCharactersStartState[i].health;
				if (!pc.isAlive()) {
					pc.reviveAfterReplay();
				}
			}
			for (int i = 0; i < enemyCharacters.Length; i++) {
				EnemyCharacter ec = enemyCharacters[i];
				ec.visualHealth = turn.enemyCharactersStartState[i].health;
				if (!ec.isAlive() && !ec.isPooled) {
					ec.unDefeatVisual();
				}
				if (turn.enemyCharactersStartState[i].isHidden) {
					ec.hideMe();
				}
			}
			if (WorldDoor.worldDoors != null) {
				int d = 0;
				// d moves only on non-null doors, so the saved door states line up with the
				// non-null world doors in order.
				foreach (WorldDoor wd in WorldDoor.worldDoors) {
					if (wd != null && d < turn.doorsStartState.Count) {
						wd.SetStateVisual(turn.doorsStartState[d].myDoorState, turn.doorsStartState[d].secondary);
						d++;
					}
				}
			}
			NGUI_TacOverlay.tacOverlay.UpdateSoldierHealthOverlays();
		}
		poseCharacters(turn, 0);
	}

	/// <summary>
	/// events and timer events are run up to the current frame, so both lists must be in startFrame
	/// order; kill cams are not shown again.
	/// </summary>
	void updateReplay() {
		RecTurn turn = gameRecording.turns[replayTurn];
		gameRecording.currentPlaybackTime += Time.deltaTime * GameRecording.ticksPerSecond;
		float t = Mathf.Min(gameRecording.currentPlaybackTime, turn.totalFramesRecorded - 1);
		while (replayEventIndex < turn.events.Count && turn.events[replayEventIndex].startFrame <= (int)t) {
			if (!(turn.events[replayEventIndex] is RecEventKillcam)) {
				turn.events[replayEventIndex].execute();
			}
			replayEventIndex++;
		}
		while (replayTimerIndex < turn.timerEvents.Count && turn.timerEvents[replayTimerIndex].startFrame <= (int)t) {
			turn.timerEvents[replayTimerIndex].start();
			replayActiveTimers.Add(turn.timerEvents[replayTimerIndex]);
			replayTimerIndex++;
		}
		// timers started this turn tick until they end.
		foreach (RecTimerEvent te in replayActiveTimers) {
			if (!te.hasEnded) {
				te.tick();
			}
		}
		poseCharacters(turn, t);
		if (t >= turn.totalFramesRecorded - 1) {
			// after the last turn the end screen comes back.
			if (replayTurn + 1 < gameRecording.turns.Count) {
				startReplayTurn(replayTurn + 1);
			} else {
				doingInstantReplay = false;
				NGUI_TacOverlay.tacOverlay.replayButton.SetActive(true);
				NGUI_TacOverlay.tacOverlay.prePostActionPopup.SetActive(true);
				NGUI_TacOverlay.tacOverlay.missionCompleteTextHolder.SetActive(true);
			}
		}
	}
	#endregion

	#region Visuals
	public void showHealthBlocks() {
		toggleHealthBlocks(true);
	}

	public void hideHealthBlocks() {
		toggleHealthBlocks(false);
	}

	/// <summary>
	/// hidden characters and pooled enemies keep their health blocks off.
	/// </summary>
	void toggleHealthBlocks(bool show) {
		foreach (PlayerCharacter pc in playerCharacters) {
			if (pc.myHealthBlocks != null) {
				pc.myHealthBlocks.gameObject.SetActive(show && !pc.isHidden);
			}
		}
		foreach (EnemyCharacter ec in enemyCharacters) {
			if (ec.myHealthBlocks != null) {
				ec.myHealthBlocks.gameObject.SetActive(show && !ec.isHidden && !ec.isPooled);
			}
		}
	}

	public void showOverShoulderObjects() {
		toggleOverShoulderObjects(true);
	}

	public void hideOverShoulderObjects() {
		toggleOverShoulderObjects(false);
	}

	/// <summary>
	/// toggles the level's over-shoulder objects; none is fine.
	/// </summary>
	void toggleOverShoulderObjects(bool show) {
		if (levelManager.overShoulderObjects == null) {
			return;
		}
		foreach (GameObject g in levelManager.overShoulderObjects) {
			if (g != null) {
				g.SetActive(show);
			}
		}
	}
	#endregion
}

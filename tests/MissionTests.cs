// The mission on the small level (SCN_OFF_BLD_01): set-up, door choice and breach, planning through the HUD, the turn
// simulated and played back, the end; then the rules they rest on.
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact boots the SCN_OFF_BLD_01 level in one game mode with a fixed random seed, then plays
/// it through the HUD with Do commands or reads the GameManager and grid straight away; the later
/// facts check single rules the same way.
/// </summary>
public class MissionTests : GameTest
{
	/// <summary>
	/// read from GameManager.m on each use, so it is always the manager of the scene loaded last.
	/// </summary>
	GameManager gm { get { return GameManager.m; } }

	void BootMission(GameManager.GameMode mode, TeamInfo team = null)
	{
		// all of these statics are set before Boot, so the scene starts with them; a fact may
		// change one after, as the Downed facts do with dbnoMode.
		GameManager.currGameMode = mode;
		GameManager.useUav = false;
		GameManager.dbnoMode = false;
		// difficulty 3 is the one the levelManager's medium values go with, as the XP, silver and
		// enemy wave checks show.
		GameManager.difficulty = 3;
		// with no team given, the scene supplies its own squad, which the Downed facts later read
		// back from currSquadInfo.
		PlayerValues.currSquadInfo = team;
		// the fixed seed makes every run of a fact take the same rolls, so exact cells and counts
		// can be asserted.
		Random.seed = 7;
		Boot("SCN_OFF_BLD_01");
	}

	// skips the fly-by and sends the four soldiers in by the front door
	void ToFirstPlan()
	{
		Do("key Space");
		// bomb defusal puts up a popup first, which must be closed before the doors can be
		// clicked.
		if (gm.doingBombDefusal()) {
			Do("click PopupOkButton");
		}
		// the front door, all four soldiers at it, then Breach to open the first turn's plan.
		Do("click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
	}

	/// <summary>
	/// the grid is addressed by x and z, the level's floor axes.
	/// </summary>
	static GridCell Cell(int x, int z)
	{
		return GridManager.gridManager.getCell(x, z);
	}

	[Fact]
	public void SetUp_SpawnsBothSides_AndTheSkippedFlybyLeadsToTheDoorChoice()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		// four soldiers and the level's two enemies are spawned before anything is clicked.
		Assert.Equal(4, gm.playerCharacters.Length);
		Assert.Equal(2, gm.enemyCharacters.Length);
		Assert.True(gm.flyingBy);
		string screen = Do("key Space", "show");
		Assert.False(gm.flyingBy);
		Assert.Contains("label Phase: CHOOSE DOORS", screen);
		Assert.Contains("button DoorButton,0", screen);
		Assert.DoesNotContain("button BreachButton", screen);
	}

	[Fact]
	public void Breach_StacksTheSquadAtItsDoor_AndOpensThePlanOfTheFirstTurn()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		Assert.True(gm.isPlanningPhase());
		Assert.True(gm.isFirstTurn);
		foreach (PlayerCharacter pc in gm.playerCharacters) {
			// all four stand at z 2, one row short of the door cell (6, 3).
			Assert.Equal(Cell(6, 3), pc.entryDoor);
			Assert.Equal(2, pc.gridZ);
		}
		string screen = Do("show");
		Assert.Contains("label Phase: PLAN TURN 1", screen);
		Assert.Contains("label Label: BREACH", screen);
	}

	[Fact]
	public void Planning_PortraitPathUndoAndConfirm_GiveTheSoldierHisTactic()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		PlayerCharacter pc = gm.playerCharacters[3];
		// soldier 3 is focused through his portrait, and a click on a cell becomes a waypoint of
		// his move.
		Do("click PortraitHolder,3", "wait 1", "cell 6 6");
		Assert.Equal(pc, gm.currentlyFocusedOnSoldier);
		MoveIndividual move = gm.currentTactic as MoveIndividual;
		Assert.Equal(Cell(6, 6), move.cwp.waypointPath.lastCell());
		Do("click UndoButton");
		// undo takes the path back to where it starts, the entry door (6, 3).
		Assert.Equal(Cell(6, 3), move.cwp.waypointPath.lastCell());
		string screen = Do("cell 5 6", "click ConfirmButton", "show");
		Assert.Null(gm.currentTactic);
		// Confirm hands the tactic from the manager to the soldier and clears it, and his AI
		// becomes the curved-path follower.
		Assert.Same(move, pc.personalTactic);
		Assert.IsType<MoveAlongCurvedPathAI>(pc.myAI);
		Assert.Contains("label Tactic: MOVE", screen);
	}

	[Fact]
	public void Turn_IsSimulatedRecordedAndPlayedBack_ThenTheNextPlanBegins()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		PlayerCharacter pc = gm.playerCharacters[3];
		Do("click PortraitHolder,0", "wait 1", "cell 5 6", "click PortraitHolder,1", "wait 1", "cell 3 5", "click PortraitHolder,2", "wait 1", "cell 4 7");
		Do("click PortraitHolder,3", "wait 1", "cell 6 6", "click BreachButton");
		// Breach first runs the breach cutscene; 1.2 s later the turn is already simulated and
		// playing back.
		Assert.Equal(GameManager.GameState.BreachingCutscene, gm.state);
		Do("wait 1.2");
		Assert.Equal(GameManager.GameState.TurnPlayback, gm.state);
		RecTurn turn = gm.gameRecording.turns[0];
		// the turn is recorded ahead of playback, 151 frames, the last (index 150) at (6, 6); the
		// soldier is already on that cell while his body is still short of z 5.
		Assert.Equal(151, turn.totalFramesRecorded);
		Assert.Equal(Cell(6, 6), turn.playerPaths[3].waypoints[150].gridCell);
		Assert.Equal(Cell(6, 6), pc.MyGridCell);
		Assert.True(pc.transform.position.z < 5f);
		string screen = Do("wait 6", "show");
		Assert.True(gm.isPlanningPhase());
		Assert.False(gm.isFirstTurn);
		// after playback his body stands at z 6 and the second turn's plan opens, the button now
		// reading GO.
		Assert.Equal(6f, pc.transform.position.z, 1);
		Assert.Contains("label Phase: PLAN TURN 2", screen);
		Assert.Contains("label Label: GO", screen);
	}

	[Fact]
	public void Extraction_TheWholeSquadOutInTheStreet_IsAWin()
	{
		BootMission(GameManager.GameMode.Extraction);
		// from the back of the office: two hold, facing the office's enemy; then into the inner door, facing the lobby's
		Do("key Space", "click PortraitHolder,2", "wait 1", "click Tactic,Hold", "drag 11 6 10 8", "click PortraitHolder,3", "wait 1", "click Tactic,Hold", "drag 12 6 10 8", "click BreachButton", "wait 8");
		Do("click PortraitHolder,0", "wait 1", "cell 6 7", "drag 6 7 4 9", "click PortraitHolder,1", "wait 1", "cell 6 6", "drag 6 6 4 9",
			"click PortraitHolder,2", "wait 1", "cell 8 8", "click PortraitHolder,3", "wait 1", "cell 9 7", "click BreachButton", "wait 8");
		for (int i = 0; i < 4; i++) {
			// soldiers 0 to 3 go to (3,1), (4,1), (5,1) and (6,1), out in the street.
			Do("click PortraitHolder," + i, "wait 1", "cell " + (3 + i) + " 1");
		}
		string screen = Do("click BreachButton", "wait 12", "show");
		Assert.Equal(GameManager.GameState.GameOver, gm.state);
		Assert.True(gm.playerCharacters[2].isExtracted);
		Assert.True(AfterActionReport.eMissionSuccess);
		// four stars when the squad took no damage, three otherwise.
		Assert.Equal(AfterActionReport.eTotalDamageTaken == 0 ? 4 : 3, AfterActionReport.eStarsRecieved);
		// each extracted soldier earns the medium XP, and the squad the medium silver.
		Assert.Equal(gm.levelManager.mediumXP, AfterActionReport.eXpGained[3]);
		Assert.Equal(gm.levelManager.mediumSilver, AfterActionReport.eSilverGained);
		Assert.Contains("label Phase: SUCCESS", screen);
		PlayerCharacter last = gm.playerCharacters[3];
		// each line gives the soldier's surname in capitals, his health as current/max, and
		// EXTRACTED.
		Assert.Contains("label Name: " + last.myInfo.lastName.ToUpper() + " " + last.maxHealth + "/" + last.maxHealth + " EXTRACTED", screen);
		// the star sprites count from 0, so the last star lit is numbered one less than the stars
		// received.
		Assert.Contains("sprite Star" + (AfterActionReport.eStarsRecieved - 1) + ": star", screen);
		Do("click ViewAARButton", "wait 2");
		Assert.Equal("AfterActionReportUI", Application.loadedLevelName);
	}

	[Fact]
	public void GrenadeTactic_TheSoldierThrowsHisGrenadeWhereChosen_AndItIsUsedUp()
	{
		SaveGame.Init();
		TeamInfo team = TeamInfo.generateNewTeam();
		// a team built in code lets soldier 3's first slot hold a frag grenade before the scene
		// reads it.
		team.teamMembers[3].loadout.invSlot0 = "conGenericFragGrenade";
		BootMission(GameManager.GameMode.TerroristHunt, team);
		ToFirstPlan();
		PlayerCharacter pc = gm.playerCharacters[3];
		Assert.IsType<Grenade>(pc.itemOne);
		// the entry door is wedged first; choosing the grenade tactic leaves its state as it was.
		Cell(6, 3).myDoorState = GridCell.doorState.Wedged;
		Do("click PortraitHolder,3", "wait 1", "click Tactic,Grenade", "cell 5 8", "click ConfirmButton");
		Assert.IsType<ThrowGrenadeAI>(pc.myAI);
		Assert.Equal(GridCell.doorState.Wedged, Cell(6, 3).myDoorState);
		Do("click BreachButton", "wait 8");
		// the turn's first timed event is the throw; the grenade leaves the soldier's first slot
		// and wounds the lobby's enemy.
		Assert.IsType<RecEventThrowGrenade>(gm.gameRecording.turns[0].timerEvents[0]);
		Assert.Null(pc.itemOne);
		Assert.True(gm.enemyCharacters[0].health < gm.enemyCharacters[0].maxHealth);
	}

	[Fact]
	public void ChoicesWithoutAPath_AMedpackAndTheIntelOnARoom_StayTheSoldiersTactics_AndAreCarriedOut()
	{
		SaveGame.Init();
		TeamInfo team = TeamInfo.generateNewTeam();
		team.teamMembers[1].loadout.invSlot0 = "conGenericMedpack";
		team.teamMembers[2].setSpecialization(CharacterInfo.EnumeratedSpec.Intelligence);
		BootMission(GameManager.GameMode.TerroristHunt, team);
		ToFirstPlan();
		// the medpack on himself; the intel on the office, picked by holding on it
		Do("click PortraitHolder,1", "wait 1", "click Tactic,Consumable", "click ConfirmButton");
		Do("click PortraitHolder,2", "wait 1", "click Tactic,Intel", "drag 10 6 10 6", "click ConfirmButton");
		Assert.IsType<UseItem>(gm.playerCharacters[1].personalTactic);
		// an intel pick is carried out through RevealRoomAI, where the medpack stays a UseItem
		// tactic on the soldier himself.
		Assert.IsType<RevealRoomAI>(gm.playerCharacters[2].myAI);
		Do("click BreachButton", "wait 3");
		Assert.Null(gm.playerCharacters[1].itemOne);
		// the medpack is used up and the office's enemy is shown, though a door opening alone
		// leaves him hidden (OpeningTheFrontDoor...).
		Assert.False(gm.enemyCharacters[1].isHidden);
	}

	[Fact]
	public void ThrowAndGo_OnTheFirstTurn_TheBreacherThrowsThroughTheDoor_ThenGoesIn()
	{
		SaveGame.Init();
		TeamInfo team = TeamInfo.generateNewTeam();
		team.teamMembers[3].setSpecialization(CharacterInfo.EnumeratedSpec.Breacher);
		team.teamMembers[3].loadout.invSlot0 = "conGenericFlashGrenade";
		BootMission(GameManager.GameMode.TerroristHunt, team);
		ToFirstPlan();
		PlayerCharacter pc = gm.playerCharacters[3];
		// two cells: the first is where the flash grenade goes, the second where he moves; he ends
		// on (5, 6) with his grenade spent.
		Do("click PortraitHolder,3", "wait 1", "click Tactic,ThrowAndGo", "cell 4 8", "cell 5 6", "click ConfirmButton", "click BreachButton", "wait 8");
		Assert.Null(pc.itemOne);
		Assert.Equal(Cell(5, 6), pc.MyGridCell);
	}

	[Fact]
	public void TerroristHunt_BothEnemiesDown_IsAWin_AfterTheKillCam()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		Do("click PortraitHolder,0", "wait 1", "cell 5 6", "click PortraitHolder,1", "wait 1", "cell 3 5",
			"click PortraitHolder,2", "wait 1", "cell 6 7", "click PortraitHolder,3", "wait 1", "cell 2 7", "click BreachButton", "wait 8");
		Assert.True(gm.enemyCharacters[0].isDead());
		// one enemy down leaves the mission running; the second, killed the next turn, ends it.
		Assert.False(gm.missionOver);
		Do("click PortraitHolder,2", "wait 1", "cell 9 7", "click PortraitHolder,0", "wait 1", "cell 8 6", "click BreachButton", "wait 12");
		Assert.True(gm.enemyCharacters[1].isDead());
		Assert.Equal(GameManager.GameState.GameOver, gm.state);
		Assert.True(AfterActionReport.eMissionSuccess);
		int kills = 0;
		// the kills are counted per soldier and summed here to the two enemies.
		foreach (int k in AfterActionReport.eEnemiesKilled) {
			kills += k;
		}
		Assert.Equal(2, kills);
		// two turns of 5 s each: the 30 s bomb limit below lasts six.
		Assert.Equal(10f, AfterActionReport.eTimeTaken);
	}

	[Fact]
	public void Patrol_TheOfficesEnemy_WalksToHisPointsTurnByTurn_WhileUnalerted()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		EnemyCharacter ec = gm.enemyCharacters[1];
		Do("click BreachButton", "wait 8");
		// unalerted, the office enemy walks (9, 10) on the first turn and (10, 8) on the second.
		Assert.Equal(Cell(9, 10), ec.MyGridCell);
		Do("click BreachButton", "wait 8");
		Assert.Equal(Cell(10, 8), ec.MyGridCell);
		Assert.False(ec.isAlerted);
	}

	[Fact]
	public void MissionEvent_TheSquadInTheOffice_AlertsItsEnemy_WhoHoldsNextTurnInsteadOfPatrolling()
	{
		BootMission(GameManager.GameMode.Extraction);
		EnemyCharacter ec = gm.enemyCharacters[1];
		// in extraction the squad starts in the office, so the first turn alerts its enemy, who
		// then stays at (9, 10) in turn two where the patrol would have taken him to (10, 8).
		Do("key Space", "click BreachButton", "wait 8");
		Assert.True(ec.isAlerted);
		Do("click BreachButton", "wait 8");
		Assert.Equal(Cell(9, 10), ec.MyGridCell);
	}

	[Fact]
	public void BombTimer_RunningOut_IsALoss_AndTheReplayPlaysItAgain()
	{
		BootMission(GameManager.GameMode.BombDefusal);
		ToFirstPlan();
		// 2 s is less than one 5 s turn, so the bomb goes off during the first.
		gm.timeForBombsToGoOff = 2f;
		Do("click BreachButton", "wait 8");
		Assert.Equal(GameManager.GameState.GameOver, gm.state);
		Assert.False(AfterActionReport.eMissionSuccess);
		Assert.Equal(0, AfterActionReport.eStarsRecieved);
		// a loss gives no stars and a quarter of the medium XP.
		Assert.Equal(gm.levelManager.mediumXP / 4, AfterActionReport.eXpGained[0]);
		string screen = Do("click ReplayButton", "show");
		Assert.True(gm.doingInstantReplay);
		Assert.Contains("label Phase: REPLAY", screen);
		// after the replay the screen returns to the failure state with the report button.
		screen = Do("wait 7", "show");
		Assert.False(gm.doingInstantReplay);
		Assert.Contains("label Phase: FAILURE", screen);
		Assert.Contains("label MissionCompleteText: MISSION OVER", screen);
		Assert.Contains("button ViewAARButton", screen);
	}

	[Fact]
	public void TheBomb_GoesOffAtTheEndOfTheTurnItsTimeRunsOutIn()
	{
		BootMission(GameManager.GameMode.BombDefusal);
		ToFirstPlan();
		gm.timeForBombsToGoOff = gm.levelManager.easyBombTimeLimit;	// 30 s: six turns
		for (int turn = 1; turn < 6; turn++) {
			Do("click BreachButton", "wait 8");
		}
		// five turns of 5 s leave 30 - 25 = 5 on the bomb clock, and it goes off only at the end
		// of the sixth.
		Assert.Contains("label BombTime: 5", Do("show"));
		Do("click BreachButton", "wait 12");
		Assert.Equal(Bomb.BombState.exploded, gm.bombs[0].myState);
		Assert.Contains("label Phase: FAILURE", Do("show"));
	}

	[Fact]
	public void TheSavesActiveMission_IsPlayedInItsMode_AndItsWinRatedForIt()
	{
		// as the report's NEXT MISSION leaves it after Clear the Floor: the bomb mission active, the hunt's mode kept
		MetroSaveDataMissions save = Catalogue.Build().CreateMissionObject();
		save.activeMissionCategory = Catalogue.missionList;
		save.activeMissionName = "OfficeMission2";
		save.Save();
		// the mode passed is Terrorist Hunt, yet the popup is bomb defusal's: the save's active
		// mission decides what is played.
		BootMission(GameManager.GameMode.TerroristHunt);
		Assert.Contains("label PopupTitle: WELCOME TO BOMB DEFUSAL", Do("key Space", "show"));
		Do("click PopupOkButton", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		// defusing the only bomb by hand lets one turn end the mission as a win.
		gm.bombs[0].becomeDefused(gm.playerCharacters[0]);
		Do("click BreachButton", "wait 12");
		Assert.True(AfterActionReport.eMissionSuccess);
		save = MetroData.Instance.CreateMissionObject();
		// the win is rated for the active mission at save difficulty 2, the one matching
		// difficulty 3, and not for the first mission.
		Assert.True(save.GetRating(Catalogue.missionList, "OfficeMission2", 2) > 0);
		Assert.Equal(0, save.GetRating(Catalogue.missionList, "OfficeMission1", 2));
	}

	[Fact]
	public void BombWave_CallsAsManyWaitingEnemiesAsTheDifficultySays()
	{
		BootMission(GameManager.GameMode.BombDefusal);
		ToFirstPlan();
		gm.spawnNewEnemies(gm.bombs[0]);
		int called = 0;
		// the first two enemies are the level's own; the rest wait in the pool until a wave calls
		// them.
		for (int i = 2; i < gm.enemyCharacters.Length; i++) {
			if (!gm.enemyCharacters[i].isPooled) {
				called++;
			}
		}
		Assert.InRange(called, gm.levelManager.medMinBmbEnmySpwns, gm.levelManager.medMaxBmbEnmySpwns);
	}

	[Fact]
	public void Quitting_WhilePlanning_EndsTheMissionAsAFailure()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		string screen = Do("click QuitButton", "wait 3", "show");
		Assert.Equal(GameManager.GameState.GameOver, gm.state);
		Assert.False(AfterActionReport.eMissionSuccess);
		// quitting while planning counts as a loss, and no silver is given.
		Assert.Equal(0, AfterActionReport.eSilverGained);
		Assert.Contains("label Phase: FAILURE", screen);
	}

	// ---- the rules ----

	[Fact]
	public void OpeningTheFrontDoor_ShowsTheLobbysEnemy_NotTheOneBehindTheClosedInnerDoor()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		EnemyCharacter lobby = gm.enemyCharacters[0];
		EnemyCharacter office = gm.enemyCharacters[1];
		Assert.True(lobby.isHidden);
		// soldier 3 steps in to (6, 5): the lobby's enemy is seen, the office behind its closed
		// inner door is not, and one room is counted revealed.
		Do("click PortraitHolder,3", "wait 1", "cell 6 5", "click BreachButton", "wait 8");
		Assert.False(lobby.isHidden);
		Assert.True(office.isHidden);
		Assert.Equal(1, gm.revealedRooms.Count);
		Assert.Equal(GridCell.doorState.Open, Cell(6, 3).myDoorState);
	}

	[Fact]
	public void ChargeBreach_BreaksTheDoorAtTheStart_AndUsesUpABreachCharge()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		MetroData.Instance.CreateInventoryObject().AddItem("conBreachCharge", "Consumables", 0);
		// with a charge in the inventory, the door's charge button sets the breach cutscene to a
		// charge entry.
		Do("key Space", "click DoorButton,0", "click BreachOpenButton");
		Assert.Equal(DoorEntryManager.EntryType.Charge, gm.levelManager.insertionPoints[0].breachCutscene.entryType);
		Do("click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton", "click BreachButton", "wait 2");
		Assert.Equal(GridCell.doorState.Broken, Cell(6, 3).myDoorState);
		Assert.False(gm.enemyCharacters[0].isHidden);
		// the charge breaks the door, shows the lobby's enemy and is taken from the inventory.
		Assert.Equal(0, MetroData.Instance.CreateInventoryObject().HasItem("conBreachCharge"));
	}

	[Fact]
	public void PickEntry_OpensTheDoorAtTheStart_AndUsesUpALockPick()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		MetroData.Instance.CreateInventoryObject().AddItem("conLockpick", "Consumables", 0);
		Do("key Space", "click DoorButton,0", "click PickOpenButton", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3",
			"click BreachButton", "click BreachButton", "wait 2");
		Assert.Equal(GridCell.doorState.Open, Cell(6, 3).myDoorState);
		// a picked door is open and marked lockPicked, and the pick is used up.
		Assert.True(Cell(6, 3).lockPicked);
		Assert.Equal(0, MetroData.Instance.CreateInventoryObject().HasItem("conLockpick"));
	}

	[Fact]
	public void Uav_SpendsTheDroneThePlayerBrought()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		MetroData.Instance.CreateInventoryObject().AddItem("conUAV", "Consumables", 0);
		GameManager.useUav = true;
		Do("key Space");
		// with the UAV flag set and a drone owned, skipping the fly-by goes to the UAV reveal and
		// spends the drone.
		Assert.Equal(GameManager.GameState.UavReveal, gm.state);
		Assert.Equal(0, MetroData.Instance.CreateInventoryObject().HasItem("conUAV"));
	}

	[Fact]
	public void Downed_InPermadeathMode_ASoldierGoesDownFirst_ThenDiesForGood()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		// set after BootMission, which clears dbnoMode for every fact.
		GameManager.dbnoMode = true;
		ToFirstPlan();
		PlayerCharacter pc = gm.playerCharacters[1];
		EnemyCharacter shooter = gm.enemyCharacters[0];
		// damage equal to his health downs him; a downed man is already out of the game, and one
		// more point of damage kills him for good.
		pc.takeDamage(pc.health, Character.damageType.bullet, Vector3.zero, shooter);
		Assert.True(pc.isDbno());
		Assert.True(pc.isOutOfTheGame());
		pc.takeDamage(1, Character.damageType.bullet, Vector3.zero, shooter);
		Assert.True(pc.isPermadead());
		Assert.True(gm.permadeathLastTurn);
		gm.evaluateWinLose();
		Assert.Equal(1, AfterActionReport.eSoldiersDead);
		Assert.Equal(0, AfterActionReport.eXpGained[1]);
		// the death is written into the squad's record and costs him his XP.
		Assert.True(PlayerValues.currSquadInfo.teamMembers[1].isDead);
	}

	[Fact]
	public void Downed_WithoutPermadeath_ASoldierIsOutOfTheMissionOnly()
	{
		BootMission(GameManager.GameMode.TerroristHunt);
		ToFirstPlan();
		PlayerCharacter pc = gm.playerCharacters[1];
		// in plain mode the same damage kills him in the mission only; the report counts him as
		// critical, not dead, and his record stays alive.
		pc.takeDamage(pc.health, Character.damageType.bullet, Vector3.zero, gm.enemyCharacters[0]);
		Assert.True(pc.isDead());
		Assert.False(pc.isDbno());
		gm.evaluateWinLose();
		Assert.Equal(1, AfterActionReport.eSoldiersCritical);
		Assert.Equal(0, AfterActionReport.eSoldiersDead);
		Assert.False(PlayerValues.currSquadInfo.teamMembers[1].isDead);
	}

	[Fact]
	public void Stabilize_TheSoldiersMedpackBringsADownedManRound()
	{
		SaveGame.Init();
		TeamInfo team = TeamInfo.generateNewTeam();
		team.teamMembers[3].loadout.invSlot0 = "conGenericFragGrenade";
		// the grenade fills the first slot so the medpack sits in the second, which is the one the
		// stabilize uses.
		team.teamMembers[3].loadout.invSlot1 = "conGenericMedpack";
		BootMission(GameManager.GameMode.TerroristHunt, team);
		GameManager.dbnoMode = true;
		ToFirstPlan();
		Do("click PortraitHolder,0", "wait 1", "cell 6 7", "click PortraitHolder,1", "wait 1", "cell 3 5", "click PortraitHolder,2", "wait 1", "cell 4 6",
			"click PortraitHolder,3", "wait 1", "cell 6 6", "click BreachButton", "wait 8");
		PlayerCharacter downed = gm.playerCharacters[2];
		downed.takeDamage(downed.health, Character.damageType.bullet, Vector3.zero, gm.enemyCharacters[0]);
		Assert.True(downed.isDbno());
		// a drag from the downed man's cell to itself picks him as the target; his helper walks
		// next to him.
		Do("click PortraitHolder,3", "wait 1", "click Tactic,Stabilize", "drag " + downed.gridX + " " + downed.gridZ + " " + downed.gridX + " " + downed.gridZ, "click ConfirmButton");
		Assert.IsType<MoveNextToCellAI>(gm.playerCharacters[3].myAI);
		Do("click BreachButton", "wait 8");
		Assert.True(downed.isAlive());
		// he comes round at an eighth of his maximum health, rounded: 10 of 80.
		Assert.Equal(Mathf.RoundToInt(.125f * downed.maxHealth), downed.health);
		Assert.Null(gm.playerCharacters[3].itemTwo);
		Assert.IsType<Grenade>(gm.playerCharacters[3].itemOne);
	}

	[Fact]
	public void FinalTactic_OnlyForItsClassAtLevel30_OnceAMission()
	{
		SaveGame.Init();
		TeamInfo team = TeamInfo.generateNewTeam();
		team.teamMembers[0].setSpecialization(CharacterInfo.EnumeratedSpec.DirectAction);
		team.teamMembers[0].level = 30;
		team.teamMembers[3].setSpecialization(CharacterInfo.EnumeratedSpec.WeaponsSergeant);
		team.teamMembers[3].level = 30;
		BootMission(GameManager.GameMode.TerroristHunt, team);
		ToFirstPlan();
		Do("click PortraitHolder,3", "wait 1", "click Tactic,FirstShot");
		// soldier 3's class has no first shot, so his tactic stays a move.
		Assert.Equal(Character.TacticVariation.Move, gm.playerCharacters[3].tacticVariation);
		Do("click PortraitHolder,0", "wait 1", "click Tactic,FirstShot", "cell 6 7", "click BreachButton", "wait 8");
		Assert.False(gm.playerCharacters[0].isFinalTacticAvailable);
		Do("click PortraitHolder,0", "wait 1", "click Tactic,FirstShot");
		// used once, the first shot is no longer offered to soldier 0 for the rest of the mission.
		Assert.Equal(Character.TacticVariation.Move, gm.playerCharacters[0].tacticVariation);
	}

	[Fact]
	public void Experience_FillsLevelBars_GivesSkillPointsPerLevel_AndStopsAt30()
	{
		CharacterInfo info = new CharacterInfo("Pete", "Stone");
		info.level = 1;
		info.experience = 100;
		// 100 and 100 make 200, enough for level 2; the rest over the level threshold is kept, and
		// true reports the level gained.
		Assert.True(GameManager.gainExperience(info, 100));
		Assert.Equal(2, info.level);
		Assert.Equal(200 - Statistics.levelThreshold[1], info.experience);
		Assert.Equal(GameManager.skillPointsPerLevel, info.skillPoints);
		// a single point gains no level, so false; at level 30 no amount of XP raises it.
		Assert.False(GameManager.gainExperience(info, 1));
		info.level = 30;
		info.experience = 0;
		Assert.False(GameManager.gainExperience(info, 99999));
		Assert.Equal(30, info.level);
	}
}

// The screens: the after-action report (its XP bars, level-ups, stat points and perks, and where its buttons lead),
// the tutorial, the instant replay, the trade-show start screens; then the rules they rest on.
using UnityEngine;
using Xunit;

public class ScreensTests : GameTest
{
	/// <summary>
	/// The squad made by FinishMission, kept so that each test can reach its soldiers after the
	/// report has been booted.
	/// </summary>
	TeamInfo team;

	// a squad back from a mission, its results as the GameManager leaves them for the report
	void FinishMission(bool success, int stars, int[] xp)
	{
		// A fresh save and a newly generated team, so each test's report starts from the same
		// results and not from an earlier test's.
		SaveGame.Init();
		team = TeamInfo.generateNewTeam();
		PlayerValues.currSquadInfo = team;
		// Emptied so that each later check of levelToLoad sees only what the report's buttons set;
		// the share test counts on it still being empty while the box is posting.
		LoadScreen.levelToLoad = string.Empty;
		AfterActionReport.cameFromMission = true;
		AfterActionReport.eMissionSuccess = success;
		AfterActionReport.eStarsRecieved = stars;
		AfterActionReport.eSilverGained = 300;
		AfterActionReport.eTimeTaken = 42f;
		AfterActionReport.eSoldiersDead = 0;
		for (int i = 0; i < 4; i++) {
			AfterActionReport.eXpGained[i] = xp[i];
			// gainExperience already applies the XP to the soldier, so the levels the report shows
			// have changed before it is booted; its result is kept as that soldier's level-up
			// flag.
			AfterActionReport.eLeveledUp[i] = GameManager.gainExperience(team.teamMembers[i], xp[i]);
			// Both slots are left empty, so no consumables are listed as used.
			AfterActionReport.eConsumablesUsedSlot1[i] = string.Empty;
			AfterActionReport.eConsumablesUsedSlot2[i] = string.Empty;
		}
	}

	[Fact]
	public void AfterActionReport_CountsTheMissionUp_LevelsUp_AndSpendsTheNewStatPoints()
	{
		// The report adds the four gains: 200+50+50+50 shows as +350. Only soldier 0 levels, to
		// LVL 2, and the other three stay at LVL 1.
		FinishMission(true, 2, new int[] {200, 50, 50, 50});
		CharacterInfo leveled = team.teamMembers[0];
		// Read before any points are spent, so the later checks can compare it against +2.
		int accuracy = leveled.accuracy.rating;
		Boot("AfterActionReportUI");
		// The 12 seconds let the report's XP bars run to their end before the text is read.
		string report = Do("wait 12", "show");
		Assert.Contains("text SuccessFail: SUCCESS", report);
		Assert.Contains("text XpGained: +350", report);
		Assert.Contains("text SilverEarned: +300", report);
		Assert.Contains("text TimeTaken: 42.0 sec", report);
		Assert.Contains("text LevelUp0: LEVEL UP!", report);
		Assert.Contains("text CurrLevel0: LVL 2", report);
		Assert.Contains("text CurrLevel1: LVL 1", report);

		// Continue leaves the summary for the stat page of the soldier who leveled.
		string stats = Do("click ContinueButton", "show");
		Assert.Contains("text Name: " + leveled.FullName.ToUpper(), stats);
		Assert.Contains("text SkillPointsRemaining: +3", stats);
		// Stat 1 gets two points and stat 4 gets one, then the Minus takes stat 4's back: 3 - 3 +
		// 1 leaves 1, with accuracy up by 2.
		stats = Do("click Plus,1", "click Plus,1", "click Plus,4", "click Minus,4", "show");
		Assert.Contains("text SkillPointsRemaining: +1", stats);
		// The stat value appears in lime, followed by the cap of 100 in gray.
		Assert.Contains("text SkillAmount1: " + GarnotixExtensions.colLime + (accuracy + 2) + "/</color><color=gray>100</color>", stats);

		// The last Continue writes the spent points onto the character, keeps the unspent one in
		// skillPoints and loads the menu.
		Do("click ContinueButton");
		Assert.Equal(accuracy + 2, leveled.accuracy.rating);
		Assert.Equal(1, leveled.skillPoints);
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);
	}

	[Fact]
	public void AfterActionReport_TheTooltipOverTheSpecialStat_ShowsItsNameAndDescription_AndNoneOverAStatWithout()
	{
		FinishMission(true, 2, new int[] {200, 50, 50, 50});
		Boot("AfterActionReportUI");
		// Stat4 is the special stat; the tooltip is compared with the report's own fifth tooltip
		// object.
		string screen = Do("wait 12", "click ContinueButton", "click Stat4", "show");
		PCTooltipObject special = ((AfterActionReport)Object.FindObjectOfType(typeof(AfterActionReport))).sTooltips[4];
		Assert.NotEmpty(special.bodyText);
		Assert.Contains("label TooltipHeader: " + special.headerText, screen);
		Assert.Contains("label TooltipBody: " + special.bodyText, screen);
		// Stat 1 has no tooltip, so clicking it leaves no header on the screen.
		Assert.DoesNotContain("label TooltipHeader", Do("click Stat1", "show"));
	}

	// the mission the menus started (the catalogue's first, its next one needs a star on the lowest difficulty)
	void ActiveMission(int starsEarned)
	{
		// The save is built from the catalogue, and its first mission is made the active one at
		// the lowest difficulty.
		MetroSaveDataMissions save = Catalogue.Build().CreateMissionObject();
		save.activeMissionCategory = Catalogue.missionList;
		save.activeMissionName = "OfficeMission1";
		save.activeMissionDifficulty = 0;
		// With one star at difficulty 0 the next mission is unlocked, and the report offers NEXT
		// MISSION. With none, as after the loss, it offers only CONTINUE.
		save.SetRating(Catalogue.missionList, "OfficeMission1", 0, starsEarned, 42f, 0f);
		save.Save();
		// The scene that Replay reloads, and that Next Mission loads when the next mission lives
		// in the same building.
		LoadScreen.levelComingFrom = "SCN_OFF_BLD_01";
	}

	[Fact]
	public void AfterActionReport_Buttons_LeadOnAfterAWin_BackToTheMenuAfterALoss_ReplayAndQuit()
	{
		FinishMission(true, 1, new int[] {10, 10, 10, 10});
		ActiveMission(1);
		Boot("AfterActionReportUI");
		// The win leads to OfficeMission2, loaded into the same SCN_OFF_BLD_01 scene.
		Assert.Contains("text ContinueText: NEXT MISSION", Do("wait 12", "show"));
		Do("click ContinueButton");
		Assert.Equal("SCN_OFF_BLD_01", LoadScreen.levelToLoad);
		Assert.Equal("OfficeMission2", PlayerValues.currentMissionName);

		// a win with a soldier killed leads back to the menu, as its label says
		FinishMission(true, 1, new int[] {10, 10, 10, 10});
		// Set after FinishMission, which would otherwise reset it to 0.
		AfterActionReport.eSoldiersDead = 1;
		ActiveMission(1);
		Boot("AfterActionReportUI");
		Assert.Contains("text ContinueText: CONTINUE", Do("wait 12", "show"));
		Do("click ContinueButton");
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);

		FinishMission(false, 0, new int[] {10, 10, 10, 10});
		ActiveMission(0);
		Boot("AfterActionReportUI");
		Assert.Contains("text ContinueText: CONTINUE", Do("wait 12", "show"));
		Do("click ContinueButton");
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);

		// The loss's results are still held in the report's static fields, so the screen boots
		// again without a new FinishMission.
		Boot("AfterActionReportUI");
		Do("wait 12", "click ReplayButton");
		Assert.Equal("SCN_OFF_BLD_01", LoadScreen.levelToLoad);
		Boot("AfterActionReportUI");
		Do("wait 12", "click ExitToDesktopButton");
		// Exit to desktop is seen only through the quit request.
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void AfterActionReport_StatPoints_StopAt100_MinusGivesOnlyWhatWasAdded_AndSaveAndQuitKeepsThem()
	{
		// Only soldier 0 earns enough to level; the others gain nothing.
		FinishMission(true, 1, new int[] {200, 0, 0, 0});
		CharacterInfo leveled = team.teamMembers[0];
		// Reaction is raised to 98 after the level-up, so only two of the three Plus clicks on
		// stat 0 can land.
		leveled.reaction.rating = 98;
		int speed = leveled.speed.rating;
		Boot("AfterActionReportUI");
		// Three Plus clicks on reaction stop at 100 and spend only 2 of the 3 points. The Minus on
		// stat 2, speed, had nothing added, so it gives nothing back.
		string stats = Do("wait 12", "click ContinueButton", "click Plus,0", "click Plus,0", "click Plus,0", "click Minus,2", "show");
		Assert.Contains("text SkillAmount0: " + GarnotixExtensions.colLime + "100/</color><color=gray>100</color>", stats);
		Assert.Contains("text SkillPointsRemaining: +1", stats);
		// Save and quit commits the points as Continue does, then loads the menu.
		Do("click SaveQuitButton");
		Assert.Equal(100, leveled.reaction.rating);
		Assert.Equal(speed, leveled.speed.rating);
		Assert.Equal(1, leveled.skillPoints);
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);
	}

	[Fact]
	public void AfterActionReport_ALevelWithAPerk_ShowsThePerkOfTheSoldiersClass_AfterHisStatPoints()
	{
		// Nobody gains XP here; soldier 2 is set up by hand afterwards.
		FinishMission(true, 1, new int[] {0, 0, 0, 0});
		CharacterInfo breacher = team.teamMembers[2];
		breacher.setSpecialization(CharacterInfo.EnumeratedSpec.Breacher);
		// Level 4 with no XP: the threshold amount below takes him to level 5, the level where
		// this test expects the Breacher perk.
		breacher.level = 4;
		breacher.experience = 0;
		AfterActionReport.eXpGained[2] = Statistics.levelThreshold[4];
		// Worked out again after the override, because FinishMission's pass gave him 0 XP.
		AfterActionReport.eLeveledUp[2] = GameManager.gainExperience(breacher, Statistics.levelThreshold[4]);
		Boot("AfterActionReportUI");
		// The first Continue goes from the summary to the stat page, and the second goes on to the
		// perk page.
		Do("wait 12", "click ContinueButton");
		string perks = Do("click ContinueButton", "show");
		Assert.Contains("text PerkName: FRAG PRO", perks);
		Assert.Contains("text PerkLevel: 5", perks);
		Assert.Contains("sprite PerkIcon: BC_Icons_grenade", perks);
		Do("click ContinueButton");
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);
	}

	[Fact]
	public void AfterActionReport_ShareBox_PostsThenRewardsSilver_ThenClosesAndTheButtonsWorkAgain()
	{
		FinishMission(true, 1, new int[] {10, 10, 10, 10});
		ActiveMission(1);
		Boot("AfterActionReportUI");
		// Silver is read once the report has run, so the difference measures only the share
		// reward.
		Do("wait 12");
		int silver = PlayerValues.silver;
		// While the post is in flight the OK button is hidden and Continue does nothing, so no
		// level is set.
		string box = Do("click FacebookButton", "click FacebookOKButton", "click ContinueButton", "show");
		Assert.Contains("text FacebookMessage: Posting...", box);
		Assert.DoesNotContain("button FacebookOKButton", box);
		Assert.Equal(string.Empty, LoadScreen.levelToLoad);
		// One second lets the post finish and the box show its result.
		box = Do("wait 1", "show");
		Assert.Single(Facebook.posted);
		// The reward is at least 100 silver; its exact amount is read back from the difference in
		// the message.
		Assert.True(PlayerValues.silver >= silver + 100);
		Assert.Contains("text FacebookMessage: Posted! You have been rewarded: /  / " + (PlayerValues.silver - silver) + " Silver", box);
		// Each successful post adds one to the TimesShared count in PlayerPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt("TimesShared", 0));
		// Once the box is closed, Continue works again and leads on to the next mission.
		Do("click FacebookOKButton", "click ContinueButton");
		Assert.Equal("SCN_OFF_BLD_01", LoadScreen.levelToLoad);
	}

	[Fact]
	public void AfterActionReport_AFailedPostSaysSo_ATryAgainThatIsTheFifthShareGivesTheMk16()
	{
		FinishMission(true, 1, new int[] {10, 10, 10, 10});
		// Four earlier shares, so the next post that succeeds is the fifth.
		PlayerPrefs.SetInt("TimesShared", 4);
		// The first post fails and the count stays at 4.
		Facebook.FailNextPostForTest("not signed in");
		Boot("AfterActionReportUI");
		string box = Do("wait 12", "click FacebookButton", "click FacebookOKButton", "wait 1", "show");
		Assert.Contains("text FacebookMessage: Posting failed. Please try again.", box);
		Assert.Equal(4, PlayerPrefs.GetInt("TimesShared", 0));

		int silver = PlayerValues.silver;
		// After the failure box is closed, sharing again succeeds. As the fifth share it gives the
		// rifle instead of silver, and the rifle shows up in the gun save.
		box = Do("click FacebookOKButton", "click FacebookButton", "click FacebookOKButton", "wait 1", "show");
		Assert.Contains("text FacebookMessage: Posted! You have been rewarded: /  / Mk16 Desert Raider Rifle", box);
		Assert.Equal(silver, PlayerValues.silver);
		Assert.Contains(MetroSaveDataGuns.GunSave.Values, gun => gun.baseGunId == "Prefab_Mk16_Desert_Raider");
	}

	// ---- the tutorial ----

	static readonly string[][] tutorialMoves = {
		// turn 1 (soldiers 3 to 0): a click on the goal; turn 2 the same; turn 3 the goal, then a drag to face the door;
		// turn 4 the goal and its facing, then the stop in the inner door and its facing
		new string[] {"cell 4 5", "cell 8 5", "cell 5 6", "cell 7 6"},
		new string[] {"cell 4 8", "cell 10 6", "cell 8 8", "cell 3 6"},
		new string[] {"cell 5 8,drag 5 8 8 11", "cell 9 8,drag 9 8 6 11", "cell 7 8,drag 7 8 4 11", "cell 4 7,drag 4 7 7 10"},
		new string[] {"cell 4 10,drag 4 10 1 10,cell 6 9,drag 6 9 6 12", "cell 8 10,drag 8 10 11 13,cell 6 9,drag 6 9 6 12",
			"cell 5 11,drag 5 11 2 11,cell 6 9,drag 6 9 6 12", "cell 7 11,drag 7 11 10 11,cell 6 9,drag 6 9 6 12"},
	};

	// the first step: the camera moved, turned and zoomed
	void TutorialCamera()
	{
		Boot("TutorialLand2");
		// Every key and the scroll are done in one go, so the camera step finishes before the
		// squad messages.
		Do("key Space", "key W", "key W", "key W", "key Q", "key Q", "key Q", "key Q", "key Q", "scroll 1");
	}

	// each soldier's portrait, then his moves
	string TutorialTurn(int turn)
	{
		// Soldiers are taken from 3 down to 0, matching the columns of tutorialMoves. Each entry
		// is split on commas into separate commands: turn 3's first entry becomes "cell 5 8" and
		// then "drag 5 8 8 11".
		for (int i = 0; i < 4; i++) {
			Do("click PortraitHolder," + (3 - i));
			Do(tutorialMoves[turn - 1][i].Split(','));
		}
		// Returns the screen after the last soldier, where the next tutorial message is shown.
		return Do("show");
	}

	[Fact]
	public void Tutorial_TalksTheSquadThroughItsFourTurns_ToTheEndOfTheMission_ThenTheMenu()
	{
		Boot("TutorialLand2");
		// The tutorial starts by waiting on the camera.
		Assert.Equal(TutorialManager.TutorialState.MovingCamera, TutorialManager.i.state);
		TutorialCamera();
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tSquadStacked"], Do("show"));
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tBreach"], TutorialTurn(1));
		Assert.Equal(TutorialManager.TutorialState.WaitingToBreach, TutorialManager.i.state);
		// Each breach is given 8 seconds to play out the turn before the next message is read.
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tCoverIntro"], Do("click BreachButton", "wait 8", "show"));
		TutorialTurn(2);
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tDirection"], Do("click BreachButton", "wait 8", "show"));
		TutorialTurn(3);
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tAdditionalWaypoints"], Do("click BreachButton", "wait 8", "show"));
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tBreach2"], TutorialTurn(4));
		PlayerCharacter pc = GameManager.m.playerCharacters[3];
		string end = Do("click BreachButton", "wait 12", "show");
		// Soldier 3's goal in turn 4 is cell 4 10, where he ends the mission.
		Assert.Equal(GridManager.gridManager.getCell(4, 10), pc.MyGridCell);
		Assert.True(GameManager.m.missionSuccess);
		// Line breaks in the localised text appear as " / " in the screen dump.
		Assert.Contains("text AViewAARText: " + LocStrings.strings["tComplete"].Replace("\n", " / "), end);
		// The tutorial's end offers no replay.
		Assert.DoesNotContain("button ReplayButton", end);
		Do("click ViewAARButton");
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);
		// Leaving the tutorial clears tutorialMode.
		Assert.False(PlayerValues.tutorialMode);
	}

	[Fact]
	public void Tutorial_AWrongFacing_IsTold_AndUndoneAndTriedAgain_BeforeTheNextSoldier()
	{
		// TutorialCamera boots the scene itself.
		TutorialCamera();
		TutorialTurn(1);
		Do("click BreachButton", "wait 8");
		TutorialTurn(2);
		Do("click BreachButton", "wait 8");
		// Soldier 3's right facing in turn 3 is a drag towards 8 11; a drag towards 2 8 is the
		// wrong one.
		string wrong = Do("click PortraitHolder,3", "cell 5 8", "drag 5 8 2 8", "show");
		Assert.Contains("text TutorialMessage: " + LocStrings.strings["tMessedUpRotation"], wrong);
		// The tutorial stays on soldier 3 until the facing is right; after the undo and the
		// correct drag it moves on to soldier 2.
		Assert.Equal(3, TutorialManager.i.currentSoldierMan);
		Do("click UndoButton", "cell 5 8", "drag 5 8 8 11");
		Assert.Equal(2, TutorialManager.i.currentSoldierMan);
		// The corrected facing is stored as 45 on the path's last waypoint.
		Assert.Equal(45f, ((TutorialPath)GameManager.m.playerCharacters[3].personalTactic).ctp.waypointPath.lastWaypoint().placement.rot);
		// The test ends mid-tutorial, so the mode is cleared here.
		PlayerValues.tutorialMode = false;
	}

	// ---- the instant replay ----

	[Fact]
	public void InstantReplay_PlaysTheRecordedMissionAgainFromItsStart_WithItsHits_ThenOffersItAgain()
	{
		// Mode, options, difficulty and seed are fixed so that the mission and its recording
		// repeat the same way.
		GameManager.currGameMode = GameManager.GameMode.BombDefusal;
		GameManager.useUav = false;
		GameManager.dbnoMode = false;
		GameManager.difficulty = 3;
		Random.seed = 7;
		Boot("SCN_OFF_BLD_01");
		Do("key Space", "click PopupOkButton", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		GameManager gm = GameManager.m;
		// The bombs are set to go off after 2 seconds, so the mission is over within the 8-second
		// wait.
		gm.timeForBombsToGoOff = 2f;
		PlayerCharacter pc = gm.playerCharacters[3];
		Do("click PortraitHolder,3", "wait 1", "cell 6 6", "click BreachButton", "wait 8");
		Assert.Equal(GameManager.GameState.GameOver, gm.state);
		// The soldier's final position, which the replay must end on again.
		Vector3 end = pc.transform.position;

		string replay = Do("click ReplayButton", "show");
		Assert.True(gm.doingInstantReplay);
		Assert.Contains("label Phase: REPLAY", replay);
		Assert.DoesNotContain("button ReplayButton", replay);
		// At the start of the replay the soldier is back near the entry.
		Assert.True(pc.transform.position.z < 3f);
		bool hitShown = false;
		// The check runs at most 12 half-second steps, 6 seconds, while the replay lasts; a single
		// Ticker line at any step counts as a hit shown.
		for (int i = 0; i < 12 && gm.doingInstantReplay; i++) {
			replay = Do("wait 0.5", "show");
			hitShown |= replay.Contains("Ticker: ");
		}
		Assert.True(hitShown);
		Assert.False(gm.doingInstantReplay);
		Assert.Equal(end, pc.transform.position);
		Assert.Contains("button ReplayButton", Do("show"));
		// The game mode is set back for the tests that follow.
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
	}

	[Fact]
	public void GrenadeTimer_IsShownOverTheCellTheThrowIsAimedAt()
	{
		SaveGame.Init();
		team = TeamInfo.generateNewTeam();
		// Soldier 3 carries a frag grenade in his first inventory slot.
		team.teamMembers[3].loadout.invSlot0 = "conGenericFragGrenade";
		PlayerValues.currSquadInfo = team;
		Boot("SCN_OFF_BLD_01");
		Do("key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		// The grenade tactic is aimed at cell 5 8, where the timer should appear.
		Do("click PortraitHolder,3", "wait 1", "click Tactic,Grenade", "cell 5 8");
		OverlayElement timer = null;
		// The timer is found by its object name among all overlay elements.
		foreach (OverlayElement e in Object.FindObjectsOfType(typeof(OverlayElement))) {
			if (e.name == "GrenadeTimer")
				timer = e;
		}
		Assert.True(timer.renderer.enabled);
	}

	// ---- the trade-show start screens ----

	[Fact]
	public void PaxMenu_TapAPlaceAUnitAndStart_TheMissionLoadsThroughLoadingLand_AndIsWon()
	{
		Boot("PaxMenu");
		// The level button carries the scene and the place name, and the Canada button picks JTF2.
		string screen = Do("wait 2", "click TapToStart", "click LvlButton,SCN_OFF_RM06,SIVAS", "click CanadaButton", "show");
		Assert.Contains("text Location: SIVAS", screen);
		Assert.Contains("text SelectedUnit: JTF2", screen);
		Do("click StartMission");
		// Start sets the level to load and moves the PlayMaker machine into its fade-out.
		Assert.Equal("FadeOut", Object.FindObjectOfType<PlayMakerFSM>().ActiveStateName);
		Assert.Equal("SCN_OFF_RM06", LoadScreen.levelToLoad);
		// One second lets the load finish before the breach is set up.
		Do("wait 1", "key Space", "click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton");
		Assert.Equal("SCN_OFF_RM06", Application.loadedLevelName);
		Do("click PortraitHolder,0", "wait 1", "cell 3 5", "click PortraitHolder,1", "wait 1", "cell 5 5",
			"click PortraitHolder,2", "wait 1", "cell 4 6", "click PortraitHolder,3", "wait 1", "cell 6 5");
		// With all four soldiers moved into the room, the breach ends in SUCCESS.
		Assert.Contains("label Phase: SUCCESS", Do("click BreachButton", "wait 8", "show"));
	}

	[Theory]
	[InlineData("QuickTapToStart")]
	[InlineData("QuickTapToStart2")]
	public void QuickTapToStart_TapThenADivision_LoadsTheOfficesRoom(string scene)
	{
		Boot(scene);
		Assert.Contains("label TapToStart: SELECT DIVISION", Do("wait 2", "click TapToStart", "show"));
		// The SEALs button alone loads the offices room after 1.5 seconds, and it opens in the
		// fly-by.
		Do("click sealsButton", "wait 1.5");
		Assert.Equal("SCN_OFF_RM06", Application.loadedLevelName);
		Assert.Contains("label Phase: FLY-BY", Do("show"));
	}

	// ---- the overlays and the pool ----

	[Fact]
	public void Overlay_AnElementLetGo_GoesBackToThePoolForTheNextOne_TwiceLetGoIsStillOne_ASceneIconOnlyHides()
	{
		Boot("SCN_OFF_BLD_01");
		Transform grenade = GameManager.m.playerCharacters[0].transform;
		// A timer showing 2, spawned over soldier 0.
		OverlayElement timer = OverlayManager.m.SpawnGrenadeTimer(2, grenade);
		Assert.Contains("label GrenadeTimer: 2", Do("show"));
		// Letting it go hides it after the next frames and returns it to the pool, so the next
		// spawn hands back the same object.
		timer.isActive = false;
		Assert.DoesNotContain("GrenadeTimer", Do("wait 0.1", "show"));
		Assert.Same(timer, OverlayManager.m.SpawnGrenadeTimer(3, grenade));
		Assert.Contains("label GrenadeTimer: 3", Do("show"));

		// the tutorial lets its finger go both ways at once
		OverlayElement finger = PoolManager.p.SpawnPooledObject("VerticalFinger").GetComponent<OverlayElement>();
		finger.isActive = false;
		finger.GetComponent<PooledObject>().ReturnToPool();
		Do("wait 0.1");
		Assert.NotSame(PoolManager.p.SpawnPooledObject("VerticalFinger"), PoolManager.p.SpawnPooledObject("VerticalFinger"));

		// The cover icon belongs to the scene rather than the pool, so isActive only hides and
		// shows it again.
		OverlayElement cover = GameManager.m.fullCoverIcon;
		cover.GetComponent<UISprite>().enabled = true;
		cover.isActive = false;
		Assert.DoesNotContain("sprite FullCoverIcon", Do("wait 0.1", "show"));
		cover.isActive = true;
		Assert.Contains("sprite FullCoverIcon", Do("wait 0.1", "show"));
	}
}

// The desktop menu's jobs (the PCMenu scene), played through the host's commands, and the rules they rest on.
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PcTests : GameTest
{
	public PcTests()
	{
		// the menu's statics, as a fresh start of the game has them
		PCMenuListManager.firstLaunch = true;
		// superFirstLaunch is not public, so reflection is the only way to set it back to true
		// before each test.
		typeof(PCMenuListManager).GetField("superFirstLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		PCMenuListManager.lastGameMode = string.Empty;
		PCMenuListManager.lastLocation = string.Empty;
		PCMenuListManager.quitPopupUp = false;
		// The menu manager keeps state in statics too. Clearing them here keeps one test's open
		// menus from carrying into the next.
		PCMenuManager.clearStaticVariables();
		PCColorPicker.isActive = false;
	}

	void Prefs(string lines)
	{
		// Replaces the whole prefs file in the save folder with the given lines, so the next boot
		// reads exactly them.
		File.WriteAllText(Path.Combine(saveFolder, "pizzaprefs.txt"), lines);
	}

	// boots the menu past "press any key"; with no squad yet, one is made on the creation page (the first is free)
	void StartWithASquad()
	{
		Boot("PCMenu");
		Do("key Space");
		SquadCreationPage page = (SquadCreationPage)PCMenuManager.GetPCMenuByName("SquadCreationMenu");
		// The page's setters count from 0, so the loop below fills soldiers 0 to 3, all with the
		// same portrait and class index.
		page.setCurrentSquad(1);
		for (int i = 0; i < 4; i++) {
			page.selectMan(i);
			page.setCurrentPortrait(i);
			page.setCurrentClass(i);
			page.saveCurrentMan();
		}
		// The first squad costs nothing (costOfSquad(0) is 0), so this succeeds with any silver.
		// Engine.Run gives the menu a second to move on from the creation page.
		page.createSquad();
		Engine.Run(1f);
	}

	MetroSaveDataSquaddie Soldier(int n)
	{
		// Squads and soldiers are both counted from 1 here, so Soldier(1) is the first man of
		// squad 1.
		return MetroData.Instance.GetSquaddie(1, n);
	}

	int Silver
	{
		get { return MetroData.Instance.Silver; }
		set { MetroData.Instance.Silver = value; }
	}

	int Owned(string item)
	{
		// Returns the count held in the inventory, 0 when none, so tests can compare before and
		// after a purchase or sale.
		return MetroData.Instance.CreateInventoryObject().HasItem(item);
	}

	string Buy(params string[] clicks)
	{
		// The marketplace needs its three-second transition before its tabs can be clicked; the
		// clicks then run one by one and the last screen is returned.
		string screen = Do("click MARKETPLACE", "wait 3");
		foreach (string click in clicks)
			screen = Do(click);
		return screen;
	}

	// ---- the jobs ----

	[Fact]
	public void AnyKeyStartsTheMenuAtTheSquadCreationWhenThereIsNoSquad()
	{
		Boot("PCMenu");
		Assert.Contains("label PressAnyKey: PRESS ANY KEY", Do("show"));
		string screen = Do("key Space", "show");
		// With no squad saved, the key press leads straight to squad creation and not to the squad
		// list.
		Assert.Equal("SquadCreationMenu", PCMenuManager.activeMenu.name);
		Assert.Contains("button SEALS", screen);
		Assert.DoesNotContain("PressAnyKey", screen);
		// The side menu stays blocked until a squad exists, so the player can't leave creation
		// without one.
		Assert.True(PCMenuListManager.instance.sideMenuBlocked);
	}

	[Fact]
	public void ASquadIsCreatedWithTheClassesAndNamesChosen()
	{
		Boot("PCMenu");
		Do("key Space", "click SEALS", "click Portrait2", "click MEDIC", "click ConfirmClass",
			"click FirstName", "type Bob", "key Return", "click LastName", "type Hicks", "key Return", "click SaveSoldier");
		for (int i = 2; i <= 4; i++)
			Do("click EditSoldier" + i, "click Portrait1", "click BREACHER", "click ConfirmClass", "click SaveSoldier");
		Do("click SquadName", "type Wolfpack", "key Return");
		string screen = Do("click CompleteSquad", "wait 1", "show");

		Assert.Equal(1, MetroData.numSquadsOwned);
		// The first squad made becomes the selected one.
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);
		Assert.Equal("Wolfpack", ((MetroSaveDataSquad)MetroData.Instance.GetSave("Squad1")).teamName);
		Assert.Equal("Bob Hicks", Soldier(1).name);
		Assert.Equal((int)CharacterInfo.EnumeratedSpec.Medic, Soldier(1).specID);
		// Portrait buttons count from 1 and the save counts from 0, so clicking Portrait2 stores
		// 1.
		Assert.Equal(1, Soldier(1).portrait);
		Assert.Equal((int)CharacterInfo.EnumeratedSpec.Breacher, Soldier(3).specID);
		// A medic starts with a medpack in his first consumable slot.
		Assert.Equal("conGenericMedpack", Soldier(1).invSlot0);
		Assert.Contains("label SquadNameLabel: Wolfpack", screen);
		// The soldier's label shows the first initial and the last name in capitals.
		Assert.Contains("label Soldier1Name: B. HICKS", screen);
		// The star in the squad list marks the active squad.
		Assert.Contains("label Wolfpack: * Wolfpack", screen);
		// Completing the squad writes the prefs file at once, so the new squad is on disk.
		Assert.Contains("Squad1", File.ReadAllText(Path.Combine(saveFolder, "pizzaprefs.txt")));
	}

	[Fact]
	public void AnEmptyNameKeepsTheOldOne()
	{
		Boot("PCMenu");
		Do("key Space", "click SEALS", "click Portrait2", "click MEDIC", "click ConfirmClass");
		UILabel last = GameObject.Find("LastName").GetComponent<UILabel>();
		string old = last.text;
		// The bar shows an empty field being edited once the label is clicked.
		Assert.Contains("label LastName: |", Do("click LastName", "show"));
		Do("key Return");
		// Return with nothing typed puts back the name the field held before.
		Assert.Equal(old, last.text);
	}

	[Fact]
	public void SquadsAreSelectedViewedAndDeleted()
	{
		StartWithASquad();
		Silver = 600;
		Do("click New Squad", "click OK", "click ARMY RANGERS");
		for (int i = 0; i < 4; i++)
			Do("click EditSoldier" + (i + 1), "click Portrait1", "click MEDIC", "click ConfirmClass", "click SaveSoldier");
		// Squad 2 costs costOfSquad(1) = 500, so 600 silver leaves 100.
		Do("click CompleteSquad", "wait 1");
		Assert.Equal(2, MetroData.numSquadsOwned);
		Assert.Equal(2, PlayerValues.CurrentlySelectedSquadIndex);
		Assert.Equal(100, Silver);

		string screen = Do("click SEALS Alpha Squad", "show");
		Assert.Contains("label SquadNameLabel: SEALS Alpha Squad", screen);
		// Viewing a squad does not select it; only MakeActive switches the selected index back to
		// 1.
		Do("click MakeActive");
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);

		screen = Do("click Army Rangers Bravo Squad", "click DeleteSquad", "click OK", "show");
		Assert.Equal(1, MetroData.numSquadsOwned);
		// Deleting a squad that isn't active leaves the selection on squad 1.
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);
		Assert.DoesNotContain("Army Rangers Bravo Squad", screen);
		Assert.Contains("label SEALS Alpha Squad: * SEALS Alpha Squad", screen);
		// The deleted squad's four soldiers give back their Multicam uniforms, so four are owned
		// afterwards.
		Assert.Equal(4, Owned("Prefab_Uniform_Multicam"));
	}

	[Fact]
	public void ADeadSoldierIsReplacedAndRememberedOnTheMemorial()
	{
		StartWithASquad();
		string fallen = Soldier(3).firstName + " " + Soldier(3).lastName;
		// The soldier is marked dead only in his save. Nothing in the menu runs until the next
		// click, which shows how the menu reacts.
		Soldier(3).isDead = true;
		Soldier(3).lifetimeKills = 7;
		Soldier(3).Save();

		string screen = Do("click MARKETPLACE", "wait 3", "show");
		// With a dead soldier in the active squad, the marketplace click leads to the replacement
		// page instead.
		Assert.Equal("SquadReplacementMenu", PCMenuManager.activeMenu.name);
		Assert.Contains("label Soldier3: SOLDIER / INCOMPLETE", screen);
		// The save button stays hidden while a replacement is incomplete.
		Assert.DoesNotContain("SaveReplacements", screen);

		Do("click EditSoldier3", "click Portrait4", "click INTELLIGENCE", "click ConfirmClass",
			"click FirstName", "type Dan", "key Return", "click SaveSoldier", "click SaveReplacements", "wait 1");
		Assert.False(Soldier(3).isDead);
		Assert.StartsWith("Dan ", Soldier(3).name);
		// The replacement starts afresh at level 1 with no kills. The fallen man's 7 kills move to
		// the memorial.
		Assert.Equal(1, Soldier(3).level);
		Assert.Equal(0, Soldier(3).lifetimeKills);

		screen = Do("click OPTIONS", "wait 3", "click MEMORIAL", "show");
		Assert.Contains("label FallenName: " + fallen, screen);
		Assert.Contains("label FallenKills: 7", screen);
		Assert.DoesNotContain("NoneDead", screen);
	}

	[Fact]
	public void BackInTheMenuWithASoldierLost_TheReplacementPageComesUpAtOnce()
	{
		StartWithASquad();
		Soldier(3).isDead = true;
		Soldier(3).Save();
		Boot("PCMenu");
		// A boot with a dead soldier opens the replacement page at once, without "press any key".
		Assert.Equal("SquadReplacementMenu", PCMenuManager.activeMenu.name);
		Assert.Contains("label Soldier3: SOLDIER / INCOMPLETE", Do("show"));
	}

	[Fact]
	public void SkillPointsAreSpentOnTheStatsPageAndKept()
	{
		StartWithASquad();
		Soldier(2).skillPoints = 3;
		int accuracy = Soldier(2).accuracy;
		// Worked count: 3 points, minus 2 for accuracy, minus 1 for speed, plus 1 back for speed
		// minus, leaves 1.
		string screen = Do("click Stats2", "click AccuracyPlus", "click AccuracyPlus", "click SpeedPlus", "click SpeedMinus", "show");
		Assert.Contains("label SkillPoints: SKILL POINTS REMAINING: 1", screen);
		Assert.Contains("ACCURACY " + (accuracy + 2) + "/100", screen);
		// Until Apply, the points spent exist only on the page; the save still holds 3.
		Assert.Equal(3, Soldier(2).skillPoints);

		screen = Do("click Apply", "click NextMan", "show");
		Assert.Equal(accuracy + 2, Soldier(2).accuracy);
		Assert.Equal(1, Soldier(2).skillPoints);
		// NextMan moves the page on to soldier 3, named by first initial and last name in
		// capitals.
		Assert.Contains("label ManName: " + Soldier(3).firstInitialLastName().ToUpper(), screen);
		// Apply also writes the new accuracy to the prefs file on disk.
		Assert.Contains("AccuracyLv\":" + (accuracy + 2), File.ReadAllText(Path.Combine(saveFolder, "pizzaprefs.txt")));
	}

	[Fact]
	public void TheTooltipShowsWhatThePointerRestsOn_APerkAGunsAttachmentsAndAStat()
	{
		StartWithASquad();
		MetroGunSaveInfo mp5 = new MetroGunSaveInfo();
		mp5.baseGunId = mp5.originalGunId = "Prefab_MP5";
		mp5.suppId = "Prefab_Suppressor";
		// Add returns the new gun's id, which the loadout uses to name its button "Gun" plus that
		// id.
		int gun = ((MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase")).Add(mp5);
		string screen = Do("click Stats1", "click Perk1", "show");
		// The first perk's tooltip object holds the text that Perk1 shows in the shared tooltip
		// labels.
		PCTooltipObject perk = ((PCSoldierStatsPage)PCMenuManager.GetPCMenuByName("SoldierStatsMenu")).perkTooltips[0];
		Assert.NotEmpty(perk.bodyText);
		Assert.Contains("label TooltipHeader: " + perk.headerText, screen);
		Assert.Contains("label TooltipBody: " + perk.bodyText, screen);

		// the first click equips the gun and lays the cards out anew; the pointer rests on it after the second
		screen = Do("click Back", "wait 3", "click Loadout1", "click Guns", "click Gun" + gun, "click Gun" + gun, "show");
		// The gun's tooltip body lists its attachments, here the suppressor set above.
		Assert.Contains("label TooltipBody: " + mp5.attachmentsListed(), screen);
		screen = Do("click Stat1", "show");
		Assert.Contains("label TooltipHeader: Accuracy", screen);
		Assert.Contains("label TooltipBody: Improves chance of shots hitting and of critical shots.", screen);
	}

	[Fact]
	public void ColoursPickedForASoldiersGearAreKept()
	{
		StartWithASquad();
		Do("click Loadout1", "click ColorUniform");
		Assert.True(PCColorPicker.isActive);
		Color swatch = PCColorPicker.instance.swatchList[2].GetComponent<PCColorPickerSwatch>().getColor();
		Do("click Swatch3", "click UseSwatch", "click ColorUniform");
		// Clicking ColorUniform a second time closes the picker.
		Assert.False(PCColorPicker.isActive);
		Color kept = PCColorPicker.IntToColor(Soldier(1).uniformColor);
		// The colour is stored as an int and rebuilt with IntToColor, so each channel is only
		// compared within 0.02.
		Assert.Equal(swatch.r, kept.r, 0.02f);
		Assert.Equal(swatch.g, kept.g, 0.02f);
		Assert.Equal(swatch.b, kept.b, 0.02f);

		Do("click ColorGun", "click Swatch5", "click UseSwatch", "click ColorGun");
		// A picked gun colour is stored on that soldier's gun record, so it is no longer 0.
		Assert.NotEqual(0, MetroSaveDataGuns.GunSave[Soldier(1).gunId].baseGunColor);
	}

	[Fact]
	public void GunsAttachmentsGearAndConsumablesAreBoughtAndSoldBack()
	{
		StartWithASquad();
		Silver = 3000;
		string screen = Buy("click Guns", "click Prefab_MP5", "show");
		Assert.Contains("label PurchaseBody: Would you like to purchase", screen);
		Do("click Purchase", "click BackToTabs", "click Suppressors", "click attSuppressor", "click More", "click Purchase",
			"click BackToTabs", "click GearTab", "click Clothes", "click Prefab_Uniform_Desert", "click Purchase",
			"click BackToTabs", "click ConsumablesTab", "click Consumables", "click conGenericMedpack", "click Purchase");
		// Worked sum: the MP5 costs 800, two suppressors (More adds a second) 2 × 300, the desert
		// uniform 300 and the medpack 60. That is 1760 spent, leaving 1240.
		Assert.Equal(3000 - 800 - 2 * 300 - 300 - 60, Silver);
		Assert.Equal(2, Owned("attSuppressor"));
		Assert.Equal(1, Owned("Prefab_Uniform_Desert"));
		Assert.Equal(1, Owned("conGenericMedpack"));
		Assert.Contains("SILVER: " + Silver, Do("show"));

		int before = Silver;
		screen = Do("click SELL", "click Guns", "show");
		// The bought MP5 got id 5 and is listed for sale; gun 1, carried by soldier 1, is not.
		Assert.Contains("button Gun5", screen);
		Assert.DoesNotContain("button Gun1", screen);
		Do("click Gun5", "click SellGun", "click BackToTabs", "click Suppressors", "click attSuppressor", "click Purchase");
		// Items sell back for a fifth of their price: 800 / 5 = 160 for the gun and 300 / 5 = 60
		// for one suppressor, 220 in all.
		Assert.Equal(before + 800 / 5 + 300 / 5, Silver);
		Assert.False(MetroSaveDataGuns.GunSave.ContainsKey(5));
		// Two suppressors were bought and one sold, so one is left.
		Assert.Equal(1, Owned("attSuppressor"));
	}

	[Fact]
	public void ASoldierIsEquippedFromHisLoadout()
	{
		StartWithASquad();
		Silver = 3000;
		Buy("click Guns", "click Prefab_MP5", "click Purchase", "click BackToTabs", "click Suppressors", "click attSuppressor", "click Purchase",
			"click BackToTabs", "click GearTab", "click Clothes", "click Prefab_Uniform_Desert", "click Purchase");
		string screen = Do("click SQUADS", "wait 3", "click Loadout1", "click Guns", "show");
		Assert.Contains("button Gun1", screen);
		Assert.Contains("button Gun5", screen);
		// Soldier 1's loadout lists his own gun and the unequipped gun 5, but not soldier 2's gun.
		Assert.DoesNotContain("button Gun2", screen);

		Do("click Gun5", "click BackToTabs", "click Suppressors", "click attSuppressor",
			"click BackToTabs", "click GearTab", "click Clothes", "click Prefab_Uniform_Desert",
			"click BackToTabs", "click ConsumablesTab", "click ConsumableSlot2", "click conGenericFragGrenade");
		Assert.Equal(5, Soldier(1).gunId);
		Assert.Equal("Prefab_MP5", Soldier(1).gun);
		Assert.Equal("Prefab_Suppressor", MetroSaveDataGuns.GunSave[5].suppId);
		// The one suppressor bought is now on gun 5, so none is left in the inventory.
		Assert.Equal(0, Owned("attSuppressor"));
		Assert.Equal("Prefab_Uniform_Desert", Soldier(1).uniform);
		// The Multicam uniform he wore goes back to the inventory when the desert one goes on.
		Assert.Equal(1, Owned("Prefab_Uniform_Multicam"));
		Assert.Equal("conGenericFragGrenade", Soldier(1).invSlot1);
		// The menu's soldier model carries the new gun too, not only the save.
		Assert.Equal("Prefab_MP5", PCMenuSoldierMeshes.Instance.characters[0].myGun.name);

		Do("click BackToTabs", "click WeaponsTab", "click Suppressors", "click None");
		Assert.Equal(string.Empty, MetroSaveDataGuns.GunSave[5].suppId);
		// Taking the suppressor off returns it to the inventory.
		Assert.Equal(1, Owned("attSuppressor"));

		// in the mission he carries that gun, with what is on it
		Do("click attSuppressor", "click MISSIONS", "wait 3", "click StartMission", "wait 4");
		// Clicking attSuppressor put it back on gun 5, so the mission's first player character
		// carries the MP5 with it as the muzzle attachment.
		Gun gun = GameManager.m.playerCharacters[0].myGun;
		Assert.Equal("Prefab_MP5", gun.name);
		Assert.Equal("Prefab_Suppressor", gun.muzzleAttachment.name);
	}

	[Fact]
	public void AGunIsNamedOnTheLoadout()
	{
		StartWithASquad();
		string screen = Do("click Loadout2", "click GunName", "type Old Faithful", "key Return", "show");
		Assert.Contains("label GunName: Old Faithful", screen);
		Assert.Equal("Old Faithful", MetroSaveDataGuns.GunSave[Soldier(2).gunId].customName);
		// The prefs file holds the name between commas in the gun's record.
		Assert.Contains(",Old Faithful,", File.ReadAllText(Path.Combine(saveFolder, "pizzaprefs.txt")));

		Do("click GunName", "key Return");
		// As with soldier names, Return on an empty field keeps the old gun name.
		Assert.Equal("Old Faithful", MetroSaveDataGuns.GunSave[Soldier(2).gunId].customName);
	}

	[Fact]
	public void AMissionIsChosenWithItsDifficultyAndStartedThroughTheLoadingScreen()
	{
		StartWithASquad();
		string screen = Do("click MISSIONS", "wait 3", "show");
		// The mission name comes from the localized strings, shown in capitals.
		Assert.Contains("label MissionName: " + LocStrings.strings["OfficeMission1"].ToUpper(), screen);
		Assert.Contains("label Difficulty: EASY", screen);
		// Return closes a list for good: the next DownArrow changes nothing
		Do("click Difficulty", "key DownArrow", "key Return", "key DownArrow", "click UAV", "key DownArrow", "key Return", "click StartMission");
		Assert.Equal("SCN_OFF_BLD_01", LoadScreen.levelToLoad);
		// Only the first DownArrow in the difficulty list counted, so the second difficulty (2) is
		// chosen; the UAV list likewise turns the UAV on.
		Assert.Equal(2, GameManager.difficulty);
		Assert.True(GameManager.useUav);
		Assert.Equal(GameManager.GameMode.TerroristHunt, GameManager.currGameMode);
		Assert.Equal("OfficeMission1", MetroData.Instance.CreateMissionObject().activeMissionName);
		// The location stored for the way back is the chosen mission's.
		Assert.Equal("AFGHANISTAN", PCMenuListManager.lastLocation);

		Do("wait 3");
		Assert.Equal("SCN_OFF_BLD_01", Application.loadedLevelName);
		// After the loading screen, the mission's squad is the active one, its first member being
		// soldier 1.
		Assert.Equal(Soldier(1).name, PlayerValues.currSquadInfo.teamMembers[0].FullName);
		GameManager.useUav = false;
		// These settings are statics, so they are set back for the tests that follow.
		GameManager.difficulty = 1;
	}

	[Fact]
	public void TheTutorialPageStartsTheTrainingLevel()
	{
		StartWithASquad();
		string screen = Do("click TRAINING", "wait 3", "show");
		Assert.Equal("TutorialMenu", PCMenuManager.activeMenu.name);
		Assert.Contains("button StartTutorial", screen);
		Do("click StartTutorial");
		Assert.NotEqual("PCMenu", Application.loadedLevelName);
		Assert.Equal("TutorialLand2", LoadScreen.levelToLoad);
		Assert.True(PlayerValues.tutorialMode);
		// Starting the tutorial records in the prefs that its prompt has been seen.
		Assert.Equal(1, PizzaPrefs.GetInt("TutorialPrompt", 0));
		// tutorialMode is static and would leak into other tests if left on.
		PlayerValues.tutorialMode = false;
	}

	[Fact]
	public void SettingsAreAppliedAndKeptInThePrefs()
	{
		StartWithASquad();
		string screen = Do("click OPTIONS", "wait 3", "show");
		// The screen starts at 1024x768; one ResolutionPlus step moves it to a width of 1280.
		Assert.Contains("text Resolution: 1024x768", screen);
		screen = Do("click ResolutionPlus", "click AntiAliasingPlus", "click AntiAliasingPlus", "click FullscreenToggle",
			"click Permadeath", "click ApplyButton", "click Save", "show");
		Assert.Equal(1280, Screen.width);
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.True(Screen.fullScreen);
		// The Permadeath toggle drives GameManager.dbnoMode.
		Assert.True(GameManager.dbnoMode);
		Assert.Contains("text AntiAliasing: 4x", screen);
		string prefs = File.ReadAllText(Path.Combine(saveFolder, "pizzaprefs.txt"));
		// Prefs are written one per line as type, key and value separated by tabs; i marks an int.
		Assert.Contains("i\tAAQuality\t4", prefs);
		Assert.Contains("i\tFullscreen\t1", prefs);
		Assert.Contains("i\tPermadeath\t1", prefs);
		// the screen's, as Unity's player keeps them for the next start
		prefs = File.ReadAllText(Path.Combine(saveFolder, "playerprefs.txt"));
		Assert.Contains("i\tScreenmanager Resolution Width\t1280", prefs);
		Assert.Contains("i\tScreenmanager Is Fullscreen mode\t1", prefs);
		QualitySettings.antiAliasing = 0;
		// Quality and dbno settings are global, so they are restored after the test.
		GameManager.dbnoMode = false;
	}

	[Fact]
	public void TheCreditsRollUpThePage()
	{
		StartWithASquad();
		Do("click OPTIONS", "wait 3", "click CREDITS");
		Transform credits = ((PCCreditsMenu)PCMenuManager.activeMenu).creditsText;
		float start = credits.localPosition.y;
		Do("wait 2");
		// A rise of 100 over 2 seconds is 50 units a second, allowed a margin of 5.
		Assert.Equal(start + 100f, credits.localPosition.y, 5f);
	}

	[Fact]
	public void ReturnToTitleShowsTheLogoThenBringsTheMenuBack()
	{
		StartWithASquad();
		Do("click OPTIONS", "wait 3", "click ReturnToTitle");
		Assert.True(PCMenuManager.instance.garnotixLogo.activeSelf);
		// While the logo shows, the active menu's object is turned off and the side menu hidden.
		Assert.False(PCMenuManager.activeMenu.gameObject.activeSelf);
		Assert.True(PCMenuListManager.instance.sideMenuHidden);
		Do("wait 4");
		Assert.False(PCMenuListManager.instance.sideMenuHidden);
		// After 4 seconds the side menu returns with its MISSIONS button.
		Assert.Contains("button MISSIONS", Do("show"));
	}

	[Fact]
	public void QuitAsksFirstThenSavesAndEndsTheGame()
	{
		StartWithASquad();
		Do("click OPTIONS", "wait 3", "click QUIT");
		Assert.Contains("label PopupHeader: QUIT", Do("show"));
		Do("click Cancel");
		// Cancel closes the popup without quitting.
		Assert.False(Application.quitRequested);
		Do("click QUIT", "click OK");
		Assert.True(Application.quitRequested);
		// Quitting saves the prefs file before the game ends.
		Assert.True(File.Exists(Path.Combine(saveFolder, "pizzaprefs.txt")));
	}

	// ---- the rules ----

	[Fact]
	public void ASquadPastTheFirstCostsSilverThatDoublesAndIsRefusedWithoutIt()
	{
		Assert.Equal(0, SquadCreationPage.costOfSquad(0));
		Assert.Equal(500, SquadCreationPage.costOfSquad(1));
		Assert.Equal(1000, SquadCreationPage.costOfSquad(2));
		// The price doubles from 500 for each squad owned: 500, 1000, 2000, 4000.
		Assert.Equal(4000, SquadCreationPage.costOfSquad(4));

		StartWithASquad();
		Silver = 499;
		string screen = Do("click New Squad", "show");
		Assert.Contains("label PopupHeader: CANNOT CREATE NEW SQUAD", screen);
		Assert.Contains("cost 500", screen);
		Do("click OK");
		// After the refusal popup the squad list stays open and no silver is taken.
		Assert.Equal("SquadMenu", PCMenuManager.activeMenu.name);
		Assert.Equal(499, Silver);
	}

	[Fact]
	public void StarsLockMarketplaceItemsAndMissionDifficulties()
	{
		StartWithASquad();
		Silver = 5000;
		// Raising the M870's stars above what the save holds hides its buy button and shows it as
		// locked.
		MetroData.Instance.Get("Guns", "Prefab_M870").starsRequired = 3;
		string screen = Buy("click Guns", "show");
		Assert.Contains("button Prefab_MP5", screen);
		Assert.DoesNotContain("button Prefab_M870", screen);
		Assert.Contains("label Locked: LOCKED", screen);

		screen = Do("click MISSIONS", "wait 3", "click Difficulty", "key DownArrow", "key DownArrow", "key Return", "show");
		Assert.Contains("label Difficulty: HARD", screen);
		// Hard, the third difficulty, needs 4 stars, so the mission button is withheld.
		Assert.Contains("label StarsRequired: 4", screen);
		Assert.DoesNotContain("button Mission2", screen);

		// With 4 stars the M870's requirement of 3 is met and its purchase popup opens.
		PlayerValues.totalStars = 4;
		screen = Do("click MARKETPLACE", "wait 3", "click Guns", "click Prefab_M870", "show");
		Assert.Contains("label PurchaseBody:", screen);
	}

	[Fact]
	public void TheCatalogueLocksAnItemUntilTheSaveHoldsItsStars_SellsChargesAndPicks_AndBriefsTheMission()
	{
		StartWithASquad();
		Silver = 5000;
		string screen = Buy("click GearTab", "click Vests", "show");
		Assert.Contains("label Locked: LOCKED", screen);
		// The vest category is locked until the save holds 2 stars.
		Assert.Contains("label StarsNeeded: 2", screen);
		Do("click BackToTabs", "click ConsumablesTab", "click Consumables", "click conBreachCharge", "click Purchase", "click conLockpick", "click Purchase");
		Assert.Equal(1, Owned("conBreachCharge"));
		Assert.Equal(1, Owned("conLockpick"));
		Assert.Contains("label Briefing: Gunmen hold the office floor.", Do("click MISSIONS", "wait 3", "show"));

		// This records a rating for OfficeMission1 and saves it; the reboot then makes the menu
		// start from the save holding those stars.
		MetroData.Instance.CreateMissionObject().SetRating(Catalogue.missionList, "OfficeMission1", 0, 2, 42f, 0f);
		MetroData.Instance.SaveAll();
		Boot("PCMenu");
		Do("key Space", "wait 3");
		Buy("click GearTab", "click Vests", "click Prefab_Vest_SAS", "click Purchase");
		Assert.Equal(1, Owned("Prefab_Vest_SAS"));
	}

	[Fact]
	public void WithoutTheSilverNothingIsBought()
	{
		StartWithASquad();
		Silver = 799;
		string screen = Buy("click Guns", "click Prefab_MP5", "show");
		Assert.Contains("label PopupHeader: NOT ENOUGH SILVER", screen);
		Assert.DoesNotContain("button Purchase", screen);
		Assert.Equal(799, Silver);
		// The refused purchase creates no gun record, so id 5 is still free.
		Assert.False(MetroSaveDataGuns.GunSave.ContainsKey(5));

		Silver = 1000;
		Do("click OK", "click Prefab_MP5", "click More", "click Purchase");
		// With 1000 silver the 800 MP5 goes through, leaving 200, and one gun record is added to
		// the four the squad had.
		Assert.Equal(200, Silver);
		Assert.Equal(5, MetroSaveDataGuns.GunSave.Count);
	}

	[Fact]
	public void AGunSellsBackForAFifthOfItsValueWithOrWithoutItsAttachments()
	{
		StartWithASquad();
		MetroSaveDataGuns guns = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");
		MetroGunSaveInfo mp5 = new MetroGunSaveInfo();
		mp5.baseGunId = mp5.originalGunId = "Prefab_MP5";
		mp5.suppId = "Prefab_Suppressor";
		mp5.gripId = "Prefab_Foregrip";
		int sold = guns.Add(mp5);
		int kept = guns.Add(mp5);
		// Worked value: MP5 800 + suppressor 300 + foregrip 150 = 1250, of which a fifth is 250.
		Assert.Equal((800 + 300 + 150) / 5, (int)(PCPopupWindow.GetGunValue(mp5) * 0.2f));

		Silver = 0;
		string screen = Do("click MARKETPLACE", "wait 3", "click SELL", "click Guns", "click Gun" + sold, "show");
		// By default the sale counts only the gun: 800 / 5 = 160.
		Assert.Contains("label SellSilver: 160", screen);
		Do("click AttachmentsToggle");
		// With the toggle on, the attachments are sold with the gun, worth 250.
		Assert.Contains("label SellSilver: 250", Do("show"));
		Do("click SellGun");
		Assert.Equal(250, Silver);
		// Sold with the gun, the suppressor does not come back to the inventory.
		Assert.Equal(0, Owned("attSuppressor"));

		Do("click Gun" + kept, "click SellGun");
		Assert.Equal(250 + 160, Silver);
		// Sold without them, the second copy's suppressor and foregrip go back to the inventory.
		Assert.Equal(1, Owned("attSuppressor"));
		Assert.Equal(1, Owned("attForegrip"));
	}
}

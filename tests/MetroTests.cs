// The mobile menus (the MetroUI scene), driven as a player does through the host's commands; then the rules they rest on.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// the tests play the menus by feeding Do the host's commands, such as click, type, key, wait and
/// show, and then read the statics, the save objects and PizzaPrefs to check what the clicks left
/// behind
/// </summary>
public class MetroTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so these resets run before every test and no test
	/// sees the menu panel, tutorial flag or UAV choice a previous test set
	/// </summary>
	public MetroTests()
	{
		// what the game keeps in statics from one scene to the next, as a new run of the program starts it
		MetroTab.lastPanel = string.Empty;
		PlayerValues.tutorialMode = false;
		GameManager.useUav = false;
	}

	// a squad made through the squad select and creation panels, each soldier keeping the class the dice gave him
	void CreateSquad(int faction, string squadName)
	{
		// the faction number picks the SquadGuy card, and the four Next clicks step through the
		// soldier pages to the squad name page, so a change in the squad's size would break this
		// helper
		Do("click SquadGuy" + faction, "click PurchaseSquadButton", "click OKButton", "wait 3");
		for (int i = 0; i < 4; i++)
			Do("click NextSoldierButton", "wait 3");
		Do("click SquadNameButton", "type " + squadName, "click CreateSquadButton", "wait 3");
	}

	void BootWithSquad()
	{
		Boot("MetroUI");
		CreateSquad(1, "Bravo Six");
	}

	/// <summary>
	/// every call starts from Home, so the buttons listed are always clicked from the home menu no
	/// matter which panel the test left open
	/// </summary>
	void Open(params string[] buttons)
	{
		Do("click HomeButton", "wait 3");
		foreach (string button in buttons)
			Do("click " + button, "wait 3");
	}

	static MetroSaveDataSquaddie Soldier(int n)
	{
		return MetroData.Instance.GetSquaddie(n);
	}

	static MetroSaveDataInventory Inventory()
	{
		return MetroData.Instance.CreateInventoryObject();
	}

	[Fact]
	public void CreatesASquadWithPortraitsClassesNamesAndRestart()
	{
		Boot("MetroUI");
		Do("click SquadGuy1", "click PurchaseSquadButton", "click OKButton", "wait 3");
		for (int i = 0; i < 4; i++)
			Do("click NextSoldierButton", "wait 3");
		Do("click RestartButton", "wait 3");
		Assert.Contains("Breadcrumbs: NEW SQUAD > SOLDIER 1", Do("show"));
		// the name fields reformat what is typed: "mike" becomes "Mike" and "o'brien7" becomes
		// "O'brien", with the first letter raised and the digit dropped, as the confirm page
		// checks below
		Do("click FirstNameButton", "type mike", "click LastNameButton", "type o'brien7", "click Portrait5", "click Class2", "click SetClassButton");
		for (int i = 0; i < 4; i++)
			Do("click NextSoldierButton", "wait 3");
		string confirm = Do("show");
		Assert.Contains("Name1: Mike / O'brien", confirm);
		Assert.Contains("Class1: Breacher", confirm);
		Do("click SquadNameButton", "type Bravo Six", "click CreateSquadButton", "wait 3");

		Assert.Contains("Breadcrumbs: SQUAD", Do("show"));
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad1");
		Assert.True(squad.isCreated);
		Assert.Equal("Bravo Six", squad.teamName);
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);
		Assert.Equal("Mike O'brien", Soldier(1).name);
		Assert.Equal(5, Soldier(1).portrait);
		Assert.Equal(CharacterInfo.EnumeratedSpec.Breacher, (CharacterInfo.EnumeratedSpec)Soldier(1).specID);
		// the class chosen sets the starting kit: here Breacher is given a frag grenade in slot 0
		// and a gun whose saved entry in GunSave has SOPMOD as its base
		Assert.Equal("conGenericFragGrenade", Soldier(1).invSlot0);
		Assert.Equal("Prefab_SOPMOD", MetroSaveDataGuns.GunSave[Soldier(1).gunId].baseGunId);
	}

	[Fact]
	public void SelectsAnotherSquad()
	{
		BootWithSquad();
		Open("SquadSelectButton");
		CreateSquad(2, "Delta Two");
		Assert.Equal(2, PlayerValues.CurrentlySelectedSquadIndex);

		Open("SquadSelectButton");
		Do("click SquadGuy1", "click ActivateSquadButton", "wait 3");
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);
		Assert.Contains("SquadName: Bravo Six", Do("show"));
	}

	[Fact]
	public void ReplacesADeadSoldier()
	{
		BootWithSquad();
		// marking the soldier dead is not enough on its own: the flag has to be saved and written
		// out so the next boot reads it as killed in action
		Soldier(2).isDead = true;
		Soldier(2).Save();
		MetroData.Instance.SaveAll();
		string fallen = Soldier(2).firstName + " " + Soldier(2).lastName;

		Boot("MetroUI");
		Do("wait 3");
		string kia = Do("show");
		Assert.Contains("Header: SOLDIER KIA", kia);
		Assert.Contains(fallen, kia);
		Assert.Contains("Breadcrumbs: NEW SQUAD > SOLDIER 2", kia);
		Do("click OKButton", "click FirstNameButton", "type Rookie", "click Class5", "click SetClassButton", "click NextSoldierButton", "wait 3");

		Assert.Contains("Breadcrumbs: HOME", Do("show"));
		Assert.False(Soldier(2).isDead);
		Assert.Equal("Rookie", Soldier(2).firstName);
		// the replacement takes the dead soldier's place as a new soldier at level 1, with the
		// class picked on his page
		Assert.Equal(1, Soldier(2).level);
		Assert.Equal(5, Soldier(2).specID);
	}

	[Fact]
	public void ViewsStatsSpendsSkillPointsAndSeesPerks()
	{
		BootWithSquad();
		Soldier(1).skillPoints = 2;
		int accuracy = Soldier(1).accuracy;
		Open("SquadButton", "Member1");
		Assert.Contains("Breadcrumbs: SQUAD > " + Soldier(1).name, Do("show"));
		// two skill points cover only two of the three Plus clicks, so the third changes nothing
		// and accuracy rises by 2, not 3
		Do("click StatsButton", "wait 3", "click Plus,1", "click Plus,1", "click Plus,1");
		Assert.Contains("SkillPoints: +0", Do("show"));
		Do("click ConfirmButton");
		Assert.Equal(accuracy + 2, Soldier(1).accuracy);
		Assert.Equal(0, Soldier(1).skillPoints);

		Do("click BackButton", "wait 3", "click Member1", "wait 3", "click PerksButton", "wait 3");
		Assert.Contains("PerkLevel: 5", Do("show"));
	}

	[Fact]
	public void ColoursAUniformWithThePickerAndItsSwatches()
	{
		BootWithSquad();
		Open("SquadButton", "Member1");
		Do("click ColorButton", "wait 1", "click PickUniform", "wait 1", "click Swatch#4", "click ConfirmButton", "wait 1");
		// the fourth swatch holds the fourth of the game's colours, kept as hue, saturation and brightness
		Color chosen = MetroColorpicker.IntToColor(Soldier(1).uniformColor);
		Color swatch = MetroListDataItem.colors[3];
		// the margin of 0.03 on each channel allows for rounding in the round trip from Color to
		// the saved int and back; Swatch#4 counts from one while colors counts from zero
		Assert.True(Mathf.Abs(chosen.r - swatch.r) < 0.03f && Mathf.Abs(chosen.g - swatch.g) < 0.03f && Mathf.Abs(chosen.b - swatch.b) < 0.03f);
		Assert.False(MetroColorpicker.IsActive);
	}

	[Fact]
	public void BuysWithQuantityAndSellsBack()
	{
		BootWithSquad();
		PlayerValues.silver = 2000;
		Open("MarketButton", "GunsButton");
		// each MP5 costs 800: buying an amount of 2 from 2000 silver leaves 400
		Do("click ItemCard(Clone)#2", "wait 3", "click PurchasableButton", "click RightArrow");
		Assert.Contains("Amount: 2", Do("show"));
		Do("click OKButton");
		Assert.Equal(400, PlayerValues.silver);
		Assert.Contains("Owned: OWNED: 2", Do("show"));

		Open("MarketButton", "SellButton");
		Do("click PickCard(Clone)#1", "click OKButton", "wait 1");
		// selling one back pays 160, taking 400 to 560, and removes that gun from GunSave, which
		// leaves one MP5 of the two bought
		Assert.Equal(560, PlayerValues.silver);
		int mp5s = 0;
		foreach (KeyValuePair<int, MetroGunSaveInfo> gun in MetroSaveDataGuns.GunSave)
			if (gun.Value.baseGunId == "Prefab_MP5")
				mp5s++;
		Assert.Equal(1, mp5s);
	}

	[Fact]
	public void EquipsGunGearConsumableAndPatch()
	{
		BootWithSquad();
		PlayerValues.silver = 2000;
		Open("MarketButton", "GunsButton");
		Do("click ItemCard(Clone)#2", "wait 3", "click PurchasableButton", "click OKButton");
		Open("MarketButton", "GearButton");
		Do("click ItemCard(Clone)#2", "wait 3", "click PurchasableButton", "click OKButton");

		Open("SquadButton", "Member1", "WeaponButton");
		Do("click ItemCard(Clone)#5", "wait 3", "click PurchasableButton", "wait 3");
		Assert.Equal("Prefab_MP5", MetroSaveDataGuns.GunSave[Soldier(1).gunId].baseGunId);
		Assert.Contains("WeaponNameLabel: MP5 Submachine Gun", Do("show"));

		Do("click UniformButton", "wait 3", "click ItemCard(Clone)#5", "wait 3", "click PurchasableButton", "wait 3");
		Assert.Equal("Prefab_Uniform_Desert", Soldier(1).uniform);
		// the Multicam uniform the soldier took off goes back into the inventory, so its count
		// there is 1
		Assert.Equal(1, Inventory().HasItem("Prefab_Uniform_Multicam"));

		Do("click Slot1Button", "wait 3");
		// Slot1Button sets CurrentItemSlot to 1, and the card then picked is written to invSlot0,
		// the first slot
		Assert.Equal(1, MetroData.Instance.CurrentItemSlot);
		Do("click PickCard(Clone)#4", "wait 3");
		Assert.Equal("conGenericMedpack", Soldier(1).invSlot0);
		// emptied through the None card, the slot is saved empty
		Do("click Slot1Button", "wait 3", "click PickCard(Clone)#1", "wait 3");
		// reads the saved JSON under Squad1Soldier1 instead of the object in memory, so it checks
		// what was written out
		Assert.Contains("\"InvSlot0\":\"\"", PizzaPrefs.GetString("Squad1Soldier1", string.Empty));

		Do("click Patch1Button", "wait 3", "click PickCard(Clone)#3", "wait 3");
		Assert.Equal(1, Soldier(1).patchID);
		// the patch card picked sets patchID, and the page shows the matching patch icon
		Assert.Contains("Patch1Icon: CharityPatch2", Do("show"));
	}

	[Fact]
	public void TakingGearWornByAnotherSoldierSavesHisSwappedGear()
	{
		BootWithSquad();
		Soldier(2).uniform = "Prefab_Uniform_Desert";
		Soldier(2).Save();
		Open("SquadButton", "Member1");
		// soldier 1 takes the Desert uniform soldier 2 was wearing; in exchange soldier 2 gets
		// soldier 1's Multicam, and that change has to reach soldier 2's own save, not only the
		// object in memory
		Do("click UniformButton", "wait 3", "click ItemCard(Clone)#2", "wait 3", "click PurchasableButton", "wait 3");
		Assert.Contains("\"Uniform\":\"Prefab_Uniform_Multicam\"", PizzaPrefs.GetString("Squad1Soldier2", string.Empty));
	}

	[Fact]
	public void WorkbenchAttachesAGripAndNamesTheGun()
	{
		BootWithSquad();
		PlayerValues.silver = 500;
		Open("MarketButton", "AttachmentsButton");
		Do("click ItemCard(Clone)#1", "wait 3", "click PurchasableButton", "click OKButton");
		// the bought foregrip sits in the inventory until the workbench fits it; fitting it takes
		// it out again, so the count drops to 0
		Assert.Equal(1, Inventory().HasItem("attForegrip"));

		Open("WorkbenchButton");
		Do("click ItemCard(Clone)#1", "wait 3", "click Grips", "wait 3", "click ItemCard(Clone)#2", "wait 3", "click PurchasableButton", "wait 3");
		MetroGunSaveInfo gun = MetroSaveDataGuns.GunSave[Soldier(1).gunId];
		Assert.Equal("Prefab_Foregrip", gun.gripId);
		Assert.Equal(0, Inventory().HasItem("attForegrip"));
		Assert.Contains("Breadcrumbs: WORKBENCH > GUN", Do("show"));

		Do("click GunName", "type old faithful!");
		// the typed name is reformatted the same way as soldier names: "old faithful!" becomes
		// "Old faithful" and is written into the comma-separated save_GunDatabase
		Assert.Equal("Old faithful", gun.customName);
		Assert.Contains(",Old faithful,", PizzaPrefs.GetString("save_GunDatabase", string.Empty));
	}

	[Fact]
	public void WorkbenchColoursTheGunThroughARestart()
	{
		BootWithSquad();
		Open("WorkbenchButton");
		Do("click ItemCard(Clone)#1", "wait 3", "click GunColorButton", "wait 1", "click PickGun", "wait 1", "click Swatch#4", "click ConfirmButton", "wait 1");
		int colour = MetroSaveDataGuns.GunSave[Soldier(1).gunId].baseGunColor;
		Assert.NotEqual(0, colour);
		// the gun's picker must not write a soldier save under index -1
		Assert.False(PizzaPrefs.HasKey("Squad1Soldier-1"));
		// the soldier's colour picker opened next colours the uniform, not the gun
		Open("SquadButton", "Member1");
		Do("click ColorButton", "wait 1", "click PickUniform", "wait 1", "click Swatch#2", "click ConfirmButton", "wait 1");
		Assert.Equal(colour, MetroSaveDataGuns.GunSave[Soldier(1).gunId].baseGunColor);

		// clearing GunSave before the new boot means the colour shown afterwards can only come
		// from what was saved
		MetroSaveDataGuns.GunSave.Clear();
		Boot("MetroUI");
		Open("WorkbenchButton");
		Do("click ItemCard(Clone)#1", "wait 3");
		Color shown = GameObject.Find("PreviewObj").renderer.material.color;
		// the comparison is exact, since both sides come from the same IntToColor conversion of
		// the saved int
		Assert.Equal(MetroColorpicker.IntToColor(colour), shown);
	}

	[Fact]
	public void StartsAMissionWithItsDifficultyModeAndUav()
	{
		BootWithSquad();
		// a UAV in Consumables gives the UAV toggle something to use, so clicking it can set
		// useUav
		Inventory().AddItem("conUAV", "Consumables", 0);
		// with TrainingPrompt set to 1 the tutorial question is not asked, and Campaign opens
		// directly on the mission map
		PizzaPrefs.SetInt("TrainingPrompt", 1);
		Open("CampaignButton");
		// only the last mode clicked counts: bomb defusal is replaced by terrorist hunt
		Do("click bombDefusalMode", "click terroristHuntMode", "click OfficeDot", "wait 1", "click OfficeMission1Button", "wait 3");
		Assert.Contains("Title: OFFICE: CLEAR THE FLOOR", Do("show"));
		Do("click Difficulty3", "click UAVToggle", "click StartMissionButton");

		Assert.Equal(3, GameManager.difficulty);
		Assert.True(GameManager.useUav);
		Assert.Equal(GameManager.GameMode.TerroristHunt, GameManager.currGameMode);
		Assert.Equal("SCN_OFF_BLD_01", LoadScreen.levelToLoad);
		Assert.Equal("OfficeMission1", PlayerValues.currentMissionName);
		// the mission save counts difficulties from zero: Difficulty3 sets GameManager.difficulty
		// to 3 but stores 2 as activeMissionDifficulty
		Assert.Equal(2, MetroData.Instance.CreateMissionObject().activeMissionDifficulty);
		// the panel the mission was started from is kept in lastPanel; the constructor clears it
		// for each test
		Assert.Equal("OfficeMissionsTabPanel0", MetroTab.lastPanel);
		Do("wait 3");
		Assert.Equal("SCN_OFF_BLD_01", Application.loadedLevelName);
	}

	[Fact]
	public void AMissionsBestTimeShowsForItsDifficulty()
	{
		BootWithSquad();
		// the rating is stored at difficulty 2, which is the index Difficulty3 shows, so the best
		// time of 12.5 appears only for that button
		MetroData.Instance.CreateMissionObject().SetRating("Office", "OfficeMission1", 2, 3, 12.5f, 0f);
		PizzaPrefs.SetInt("TrainingPrompt", 1);
		Open("CampaignButton");
		Do("click terroristHuntMode", "click OfficeDot", "wait 1", "click OfficeMission1Button", "wait 3", "click Difficulty3");
		Assert.Contains("BestTime: <color='#ffffffff'>Best Time: 12.5 sec</color>", Do("show"));
	}

	[Fact]
	public void TrainingPromptAsksOnceAndStartsTheTutorial()
	{
		BootWithSquad();
		Open("CampaignButton");
		Assert.Contains("Header: Tutorial?", Do("show"));
		// cancelling leaves Campaign open and records the answer, so the next visit skips the
		// question
		Do("click CancelButton", "wait 3");
		Assert.Contains("Breadcrumbs: CAMPAIGN", Do("show"));
		Open("CampaignButton");
		Assert.DoesNotContain("Tutorial?", Do("show"));

		Open("TrainingButton");
		Do("click OKButton");
		Assert.True(PlayerValues.tutorialMode);
		Assert.Equal("TutorialLand2", LoadScreen.levelToLoad);
	}

	[Fact]
	public void IapCardsAndRestoreLeaveEverythingLockedOnTheUnpaidStore()
	{
		BootWithSquad();
		Open("StoreButton");
		// no StoreKit products are registered, so every price reads N/A and the restore call has
		// nothing to unlock
		Assert.Contains("Price: N/A", Do("show"));
		Do("click Breacher_Patch", "wait 1", "click RestorePurchasesButton", "wait 1");
		Assert.Contains("Label: Purchases restored.", Do("show"));
		Do("click OKButton");
		Assert.Equal(0, PizzaPrefs.GetInt("Breacher_Patch", 0));
		// restoring purchases leaves the active squad as it was
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);

		Open("SquadSelectButton");
		Do("click SquadGuy8");
		string squad8 = Do("show");
		Assert.Contains("SquadCost: N/A", squad8);
		// a squad with no price offers neither a purchase nor an activate button
		Assert.DoesNotContain("button PurchaseSquadButton", squad8);
		Assert.DoesNotContain("button ActivateSquadButton", squad8);
	}

	[Fact]
	public void SettingsTogglesAndSlidersAreKept()
	{
		BootWithSquad();
		Open("SettingsButton");
		Do("click PermadeathToggle", "click MusicSlider", "key RightArrow");
		Assert.Contains("Tick: UI_ICON_checkbox_checked", Do("show"));
		Assert.Equal(1, PizzaPrefs.GetInt("Permadeath", 0));
		Assert.True(GameManager.dbnoMode);
		// the slider's value has to survive the menu scene loading again below
		Assert.Equal(0.625f, GameObject.Find("MusicSlider").GetComponent<UISlider>().sliderValue, 3);

		// back from a mission: the menu scene loads again
		Engine.LoadScene("MetroUI");
		Do("wait 1");
		Open("SettingsButton");
		Assert.Equal(0.625f, GameObject.Find("MusicSlider").GetComponent<UISlider>().sliderValue, 3);
		Do("click PermadeathToggle");
		Assert.Equal(0, PizzaPrefs.GetInt("Permadeath", 1));
		Assert.False(GameManager.dbnoMode);
	}

	[Fact]
	public void WhatThePlayerChangedIsOnDiskWhenTheGameEnds()
	{
		BootWithSquad();
		// the program's own run: the slider keeps its value as it is destroyed, when the game ends
		System.Console.SetIn(new StringReader("click HomeButton\nwait 3\nclick SettingsButton\nwait 3\nclick MusicSlider\nkey RightArrow\nquit\n"));
		Program.Main(new string[] { "MetroUI" });
		// pizzaprefs.txt keeps one entry per line, tab-separated into type, key and value, with f
		// for a float
		Assert.Contains("f\tSlider_MusicSlider\t0.625", File.ReadAllText(Path.Combine(saveFolder, "pizzaprefs.txt")));
	}

	// The rules the jobs rest on.

	[Fact]
	public void NavigationWaitsForTheFirstSquad()
	{
		Boot("MetroUI");
		// until a squad exists, Home leads to squad selection and not to the home menu
		Do("click HomeButton", "wait 3");
		Assert.Contains("Breadcrumbs: SELECT SQUAD", Do("show"));
		CreateSquad(1, "Bravo Six");
		Do("click HomeButton", "wait 3");
		Assert.Contains("Breadcrumbs: HOME", Do("show"));
	}

	[Fact]
	public void ANewRunShowsTheSavedSquadAndItsGuns()
	{
		BootWithSquad();
		MetroData.Instance.SaveAll();
		// emptying GunSave makes the second boot load the weapon name from disk
		MetroSaveDataGuns.GunSave.Clear();
		Boot("MetroUI");
		Assert.Contains("Breadcrumbs: HOME", Do("show"));
		Open("SquadButton", "Member1");
		Assert.Contains("WeaponNameLabel: SOPMOD M4 Carbine", Do("show"));
	}

	[Fact]
	public void PurchasesStopAtTheSilverThePlayerHas()
	{
		BootWithSquad();
		PlayerValues.silver = 1000;
		Open("MarketButton", "GunsButton");
		// an amount of 2 would cost 1600, more than the 1000 held, so OK buys nothing and BUY is
		// shown greyed
		Do("click ItemCard(Clone)#2", "wait 3", "click PurchasableButton", "click RightArrow", "click OKButton");
		Assert.Equal(1000, PlayerValues.silver);
		Assert.Contains("OKLabel: <color='grey'>BUY</color>", Do("show"));
		// the two left clicks leave the amount at 1 and not 0, as the 800 spent shows: 1000 goes
		// to 200
		Do("click LeftArrow", "click LeftArrow", "click OKButton");
		Assert.Equal(200, PlayerValues.silver);

		Do("click BackButton", "wait 3", "click ItemCard(Clone)#3", "wait 3", "click PurchasableButton");
		// the third card's price is above the 200 left, and the player is told so instead of being
		// shown the purchase
		Assert.Contains("Header: Insufficient Silver", Do("show"));
		Do("click OKButton", "wait 3");
		Assert.Contains("Breadcrumbs: STORE", Do("show"));
	}

	[Fact]
	public void LockedDifficultiesCannotBeChosen()
	{
		BootWithSquad();
		PizzaPrefs.SetInt("TrainingPrompt", 1);
		Open("CampaignButton");
		Do("click bombDefusalMode", "click OfficeDot", "wait 1", "click OfficeMission2Button", "wait 3");
		Assert.Contains("NumStarsText: 2", Do("show"));
		// difficulty 2 is locked here, so Start neither loads a level nor sets levelToLoad
		Do("click Difficulty2", "click StartMissionButton", "wait 3");
		Assert.Equal("MetroUI", Application.loadedLevelName);
		Assert.Null(LoadScreen.levelToLoad);

		// a star unlocks the first difficulty; the second stays as its lock left it
		PlayerValues.totalStars = 1;
		Do("click StartMissionButton");
		Assert.Equal(1, GameManager.difficulty);
		Assert.Equal(GameManager.GameMode.BombDefusal, GameManager.currGameMode);
	}

	[Fact]
	public void TheMissionsBriefFadesUpAndDown()
	{
		BootWithSquad();
		PizzaPrefs.SetInt("TrainingPrompt", 1);
		Open("CampaignButton");
		Do("click OfficeDot", "wait 1", "click OfficeMission1Button", "wait 3", "click BriefButton", "wait 1");
		// the panel found by name is the one the mission button opened; its children are read
		// directly to see the fade state
		Transform panel = GameObject.Find("OfficeMissionsTabPanel0").transform;
		Assert.False(MetroHelper.GetChild(panel, "BriefButton").gameObject.activeSelf);
		// while the brief is showing, its own button is hidden and its background is fully opaque
		Assert.Equal(1f, MetroHelper.GetComponent<UISprite>(panel, "BriefBackground").color.a);
		// shown, the brief takes the panel's clicks: one on it fades it down, and the start button is reached again
		Do("click Brief", "wait 1");
		Assert.Equal(0f, MetroHelper.GetComponent<UISprite>(panel, "BriefBackground").color.a);
		Do("click StartMissionButton");
		Assert.Equal("SCN_OFF_BLD_01", LoadScreen.levelToLoad);
	}

	[Fact]
	public void CreditsScrollAndATrainingVideoPlaysFromHome()
	{
		BootWithSquad();
		Open("VideoButton");
		// the video button hands the file to Handheld, and lastMovie records which file was played
		Assert.Equal("PlanningPaths.mp4", Handheld.lastMovie);
		Open("CreditsButton");
		Assert.Contains("Credits: BREACH & CLEAR / MIGHTY RABBIT STUDIOS / DEVOLVER DIGITAL", Do("show"));
		float y = GameObject.Find("Credits").transform.localPosition.y;
		Do("wait 1");
		// one second later the credits sit higher than before, so they are moving upward
		Assert.True(GameObject.Find("Credits").transform.localPosition.y > y);
	}

	[Fact]
	public void AStorePurchaseAloneUnlocksAnIapItem()
	{
		BootWithSquad();
		StoreKitProduct product = new StoreKitProduct();
		product.productIdentifier = "breacherpatch";
		product.title = "Breacher Patch";
		product.price = "0.99";
		// registering the product gives the patch card a price to show in place of N/A
		IapManager.iapProducts["breacherpatch"] = product;
		Open("SquadButton", "Member1", "Patch1Button");
		Do("click PickCard(Clone)#2");
		Assert.Contains("OKLabel: <color=#f26f21ff>Buy for 0.99</color>", Do("show"));
		Do("click OKButton", "wait 1");
		Assert.Contains("Cannot connect to the store", Do("show"));
		Assert.Equal(0, PizzaPrefs.GetInt("Breacher_Patch", 0));
		// the failed store connection leaves the patch locked, and patchID stays at -1, meaning no
		// patch
		Assert.Equal(-1, Soldier(1).patchID);

		Do("click OKButton", "wait 3");
		// completing the purchase from the store's side is enough on its own to unlock the patch;
		// no further menu step is needed
		StoreKitManager.CompletePurchaseForTest("Breacher_Patch");
		Do("click Patch1Button", "wait 3");
		string patches = Do("show");
		Assert.DoesNotContain("Unavailable: PURCHASE", patches);
		Do("click PickCard(Clone)#2", "wait 3");
		Assert.Equal(2, Soldier(1).patchID);
		Open("StoreButton");
		// after that purchase the store card shows OWNED in place of a price
		Assert.Contains("Price: OWNED", Do("show"));
	}
}

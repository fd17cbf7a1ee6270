// The profile: the save loaded at start and written back, LoadingLand, and the rules the profile rests on.
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	// a new run of the program on the same save: a fresh folder holding what was written to disk, nothing else
	void Restart()
	{
		// Copying the files into a new folder lets the restart see only what reached disk.
		// Engine.Reset and clearing SaveGame.initialized drop what was in memory, so the next Init
		// reads everything back from the files.
		string again = saveFolder + "-again";
		Directory.CreateDirectory(again);
		foreach (string f in Directory.GetFiles(saveFolder))
			File.Copy(f, Path.Combine(again, Path.GetFileName(f)), true);
		PlayerPrefs.folder = again;
		SaveGame.initialized = false;
		Engine.Reset();
		// The item catalogue is rebuilt because the reset cleared it.
		Catalogue.Build();
	}

	// the Metro menu's squad creation, as its buttons drive it
	static void CreateSquad(int faction, string name)
	{
		// The order matters: creation is started for a faction, named, then created.
		MetroSquadCreationData.startCreation(faction);
		MetroSquadCreationData.squadName = name;
		MetroSquadCreationData.createSquad();
	}

	[Fact]
	public void SavedProfileLoadsBackAfterRestart()
	{
		Catalogue.Build();
		CreateSquad(2, "Ghost Team");
		// Init loads the selected squad into PlayerValues.currSquadInfo.
		SaveGame.Init();
		TeamInfo team = PlayerValues.currSquadInfo;
		Assert.Equal(4, team.teamMembers.Count);
		// what a mission and its report change, then save
		team.teamMembers[0].experience += 150;
		team.teamMembers[0].skillPoints = 3;
		team.teamMembers[1].isDead = true;
		PlayerValues.addSilver(250);
		// Changes made on currSquadInfo reach the save only through this call.
		SaveGame.SaveToPlayerPrefs();
		string firstName = team.teamMembers[0].FullName;

		Restart();
		SaveGame.Init();
		TeamInfo loaded = PlayerValues.currSquadInfo;
		Assert.Equal("Ghost Team", loaded.teamName);
		Assert.Equal(firstName, loaded.teamMembers[0].FullName);
		Assert.Equal(150, loaded.teamMembers[0].experience);
		Assert.Equal(3, loaded.teamMembers[0].skillPoints);
		Assert.True(loaded.teamMembers[1].isDead);
		Assert.Equal(250, PlayerValues.silver);
		// The second team member is soldier 2 of squad 2, as the save counts both from 1.
		Assert.True(MetroData.Instance.GetSquaddie(2, 2).isDead);
		Assert.Equal("Prefab_SOPMOD", loaded.teamMembers[3].loadout.gunId);
	}

	[Fact]
	public void LoadingLandLoadsTheLevelItWasGiven()
	{
		LoadScreen.levelToLoad = "ProfileTestLevel";
		Boot("LoadingLand");
		Assert.Equal("ProfileTestLevel", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingTipComesFromTheMenuTipsOnlyOnTheWayToTheMenu()
	{
		string menuTips = File.ReadAllText(Path.Combine(Resources.root, "loadScreenMenuTips_en.txt"));
		string gameTips = File.ReadAllText(Path.Combine(Resources.root, "loadScreenGameTips_en.txt"));

		LoadScreen.levelToLoad = LoadScreen.menuLevel;
		Engine.LoadScene("LoadingLand");
		string tip = GameObject.Find("Tip").GetComponent<TextMesh>().text;
		Assert.Contains(tip, menuTips);
		// menuLevel is PCMenu, so that first load counts as going to the menu.
		Assert.Equal("PCMenu", LoadScreen.menuLevel);

		LoadScreen.levelToLoad = "SCN_OFF_BLD_01";
		LoadScreen.missionLocation = "Office";
		Engine.LoadScene("LoadingLand");
		tip = GameObject.Find("Tip").GetComponent<TextMesh>().text;
		Assert.Contains(tip, gameTips);
		Assert.DoesNotContain(tip, menuTips);
		// The location label shows the mission location given to the load screen.
		Assert.Equal("Office", GameObject.Find("MissionLocation").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void SelectedSquadFollowsTheMenusEditsButKeepsAMissionsChanges()
	{
		Catalogue.Build();
		// no squad yet: a team set by hand is played (a level started on its own makes one)
		TeamInfo generated = TeamInfo.generateNewTeam();
		PlayerValues.currSquadInfo = generated;
		// The hand-set team is kept as is, not copied.
		Assert.Same(generated, PlayerValues.currSquadInfo);

		CreateSquad(1, "Alpha Team");
		Assert.Equal(1, PlayerValues.currSquadInfo.squadIndex);

		// a menu renames a soldier and saves him: the squad the mission gets has the new name
		MetroSaveDataSquaddie sq = MetroData.Instance.GetSquaddie(1, 1);
		sq.firstName = "Renamed";
		sq.Save();
		// A soldier edited and saved in the menu shows up at once in the squad the mission gets.
		Assert.Equal("Renamed", PlayerValues.currSquadInfo.teamMembers[0].firstName);

		// a mission's experience stays until saved, and the save then holds it
		PlayerValues.currSquadInfo.teamMembers[0].experience = 90;
		Assert.Equal(90, PlayerValues.currSquadInfo.teamMembers[0].experience);
		SaveGame.SaveToPlayerPrefs();
		// The save picks up the mission's experience only when SaveToPlayerPrefs runs.
		Assert.Equal(90, MetroData.Instance.GetSquaddie(1, 1).experience);

		// another squad made and selected: its own soldiers
		CreateSquad(3, "Charlie Team");
		Assert.Equal(3, PlayerValues.currSquadInfo.squadIndex);
		Assert.Equal("Charlie Team", PlayerValues.currSquadInfo.teamName);
	}

	[Fact]
	public void WhatThePcWritesOnlyToDiskSurvivesARestart()
	{
		Catalogue.Build();
		MetroData.numSquadsOwned = 2;
		PlayerValues.CurrentlySelectedSquadIndex = 2;
		MetroData.Instance.SaveAll();
		// a squad deleted and another made active: the PC only writes the store to disk after
		MetroData.numSquadsOwned--;
		// These two changes come after SaveAll and reach disk only through SaveToDisk, yet the
		// restart sees both.
		PlayerValues.CurrentlySelectedSquadIndex = 1;
		PizzaPrefs.SaveToDisk();

		Restart();
		SaveGame.Init();
		Assert.Equal(1, MetroData.numSquadsOwned);
		Assert.Equal(1, PlayerValues.CurrentlySelectedSquadIndex);
	}

	[Fact]
	public void TheNextLaunchKeepsTheSquadsTheOtherMenusMade_AndThePermadeathSetting()
	{
		Catalogue.Build();
		CreateSquad(1, "Ghost Team");
		PizzaPrefs.SetInt("Permadeath", 1);
		PizzaPrefs.SaveToDisk();

		Restart();
		SaveGame.Init();
		Assert.Equal(1, MetroData.numSquadsOwned);
		// A Permadeath pref of 1 turns dbnoMode on when the save is loaded.
		Assert.True(GameManager.dbnoMode);
	}

	[Fact]
	public void ASquadSaveMadeByHandTakesOverTheOneMadeWhenAskedFor()
	{
		Catalogue.Build();
		MetroSaveDataSquad asked = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad3");
		Assert.False(asked.isCreated);
		// as the PC's squad creation makes it
		GameObject go = new GameObject("Squad3");
		MetroSaveDataSquad made = go.AddComponent<MetroSaveDataSquad>();
		made.SquadIndex = 3;
		made.transform.parent = MetroData.Instance.saveTransform();
		made.teamName = "Made";
		made.isCreated = true;
		// Once the hand-made component is under the save transform, GetSave returns it instead of
		// the empty one handed out before.
		Assert.Same(made, MetroData.Instance.GetSave("Squad3"));
		MetroData.Instance.SaveAll();

		Restart();
		MetroSaveDataSquad loaded = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad3");
		Assert.True(loaded.isCreated);
		Assert.Equal("Made", loaded.teamName);
		// the active squad is PlayerValues' own: saving all doesn't put back the one "SelectedSquad" read
		MetroData.Instance.GetSave("SelectedSquad");
		PlayerValues.CurrentlySelectedSquadIndex = 3;
		MetroData.Instance.SaveAll();
		// Saving all leaves the selection as PlayerValues holds it, not as "SelectedSquad" read
		// it.
		Assert.Equal(3, PlayerValues.CurrentlySelectedSquadIndex);
	}

	[Fact]
	public void BuyingAndSellingCountsItemsAndSilver()
	{
		Catalogue.Build();
		MetroData.Instance.Silver = 300;
		MetroListDataItem frag = MetroData.Instance.Get("Consumables", "conGenericFragGrenade");
		frag.OnPurchase();
		frag.OnPurchase();
		MetroSaveDataInventory inv = MetroData.Instance.CreateInventoryObject();
		Assert.Equal(2, inv.HasItem("conGenericFragGrenade"));
		// Two grenades took 100 of the 300 silver.
		Assert.Equal(200, PlayerValues.getSilver());
		Assert.Equal(new string[] { "Consumables" }, inv.GetCategories());

		inv.Remove("conGenericFragGrenade");
		Assert.Equal(1, inv.HasItem("conGenericFragGrenade"));
		inv.Remove("conGenericFragGrenade");
		Assert.Equal(0, inv.HasItem("conGenericFragGrenade"));
		Assert.Empty(inv.GetCategory("Consumables"));
		// A category left empty drops out of the category list.
		Assert.Empty(inv.GetCategories());

		MetroData.Instance.Get("GearHelmets", "Prefab_Helmet_Boonie").OnPurchase();
		Restart();
		inv = MetroData.Instance.CreateInventoryObject();
		Assert.Equal(new string[] { "Prefab_Helmet_Boonie" }, inv.GetCategory("GearHelmets"));
		// The helmet bought before the restart is in the inventory read back from disk, with a
		// count of 1.
		Assert.Equal(1, inv.Get("Prefab_Helmet_Boonie").count);
		Assert.Equal(0, MetroData.Instance.Silver);
	}

	[Fact]
	public void StorePurchasesStayUnpaidUntilTheStoreConfirmsOne()
	{
		Catalogue.Build();
		IapManager iap = new GameObject("IapManager").AddComponent<IapManager>();
		MetroListDataItem patch = MetroData.Instance.Get("Patches", "BreacherPatchIAP");
		MetroSaveDataInventory inv = MetroData.Instance.CreateInventoryObject();

		iap.BuyTheThing(patch, null);
		Engine.Run(0.1f);
		Assert.Empty(IapManager.iapProducts);
		Assert.Equal(0, PizzaPrefs.GetInt("Breacher_Patch", 0));
		// Without the store's confirmation, nothing is granted: no pref, no item.
		Assert.Equal(0, inv.HasItem("BreacherPatchIAP"));

		int purchases = PlayerValues.totalRealPurchases;
		iap.BuyTheThing(patch, null);
		// This confirms the pending purchase as the store would, which grants the patch and counts
		// a real purchase.
		StoreKitManager.CompletePurchaseForTest("Breacher_Patch");
		Assert.Equal(1, PizzaPrefs.GetInt("Breacher_Patch", 0));
		Assert.Equal(1, inv.HasItem("BreacherPatchIAP"));
		Assert.Equal(purchases + 1, PlayerValues.totalRealPurchases);
		Restart();
		// The granted patch is on disk and survives the restart.
		Assert.Equal(1, PizzaPrefs.GetInt("Breacher_Patch", 0));
	}

	[Fact]
	public void LevelProgressAndClassFollowTheThresholdsAndPatches()
	{
		LocStrings.Init();
		CharacterInfo c = new CharacterInfo("John", "Doe");
		c.experience = 90;
		Assert.Equal(0.5f, c.percentageTowardsNextLevel());		// level 1 -> 2 takes 180
		c.level = 2;
		// From level 2 the next level takes 275, so 90 experience is 90/275 of the way.
		Assert.Equal(90f / 275f, c.percentageTowardsNextLevel());
		// 110 experience at level 2 is 110 / 275 = 0.4 of a level.
		Assert.Equal(0.4f, c.percentageGainedFromExp(110));
		// 1000 experience is more than a level's worth and gives 1, not more.
		Assert.Equal(1f, CharacterInfo.staticPercentage(2, 1000));
		Assert.Equal(0f, CharacterInfo.staticPercentage(30, 500));

		c.setSpecialization(CharacterInfo.EnumeratedSpec.Medic);
		Assert.Equal("Medic", c.mySpecializationString());
		c.patchID2 = 2;
		// The patch overrides the class shown while the soldier's own specialization stays Medic.
		Assert.Equal(CharacterInfo.EnumeratedSpec.Breacher, c.myOverridenClass());
		Assert.Equal("Medic", CharacterInfo.SpecNameFromInt(3));

		CharacterInfo copy = c.Copy();
		copy.accuracy.rating = 99;
		// Copy gives the copy its own stats, so changing them leaves the original at 50.
		Assert.Equal(50, c.accuracy.rating);
	}

	[Fact]
	public void TeamNamesAreTakenByTeamsAndCreatedSquads()
	{
		Catalogue.Build();
		CreateSquad(1, "Alpha Team");
		SaveGame.Init();
		Assert.False(PlayerValues.isTeamNameAvailable("Alpha Team"));
		Assert.True(PlayerValues.isTeamNameAvailable("Bravo Team"));
		CreateSquad(2, "Bravo Team");
		Assert.False(PlayerValues.isTeamNameAvailable("Bravo Team"));
		TeamInfo generated = TeamInfo.generateNewTeam();
		// With Alpha and Bravo taken, a generated team gets the next free name.
		Assert.Equal("Charlie Team", generated.teamName);
		Assert.Equal(4, generated.teamMembers.Count);
	}
}

// a level for LoadingLand to load
public static class Scene_ProfileTestLevel
{
	/// <summary>
	/// Nothing needs setting up; the test only checks that LoadingLand loads this level by name.
	/// </summary>
	public static void Setup()
	{
	}
}

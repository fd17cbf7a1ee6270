// The legacy menu's jobs (the splash and MainMenuMinotro), played through the host's commands.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts at MainMenuMinotro through the splash, with the save read from the test's own
/// saveFolder.
/// </summary>
public class LegacyTests : GameTest
{
	/// <summary>
	/// Half a second of game time takes the splash on to MainMenuMinotro, as the first test
	/// asserts.
	/// </summary>
	void StartAtTheMenu()
	{
		Boot("Splash");
		Engine.Run(0.5f);
	}

	void CreateTeam()
	{
		// Confirming the generated team straight away makes it the squad.
		Do("click TeamCreate_Button", "click TeamMember_Confirm");
	}

	[Fact]
	public void TheSplashOpensTheMenuAtTapToStartWithTheSaveLoaded()
	{
		// A save is written before boot, with one integer entry holding Silver at 1234, so the
		// menu shows what it loaded.
		File.WriteAllText(Path.Combine(saveFolder, "pizzaprefs.txt"), "i\tSilver\t1234\n");
		StartAtTheMenu();
		string screen = Do("show");
		Assert.Equal("MainMenuMinotro", Application.loadedLevelName);
		Assert.Contains("text TapToStart:", screen);
		Assert.Contains("label Silver: 1234", screen);
		Assert.DoesNotContain("DebugStatsButton", screen);
	}

	[Fact]
	public void CreatingATeamNamesItsSoldiersAndMakesItTheSquad()
	{
		StartAtTheMenu();
		string screen = Do("click TeamCreate_Button", "show");
		TeamInfo team = MainMenu_Controller.teamInProgress;
		Assert.Equal(4, team.teamMembers.Count);
		Assert.Contains("text SquadMember1: " + team.teamMembers[0].firstName + " " + team.teamMembers[0].lastName, screen);
		// The second soldier is renamed on the squad screen, and the confirm stores the change on
		// the team made the squad.
		Do("click TeamMember_Confirm", "click Squad_Button", "click Button2", "click FirstNameButton", "type Hicks", "click LastNameButton", "type O'Neil 2", "click ConfirmNameChange");
		Assert.Same(team, PlayerValues.currSquadInfo);
		// Clearing the flag and booting again makes the game read its save from disk again, as a
		// restart would; the name shows as Hicks / O'Neil.
		SaveGame.initialized = false;
		StartAtTheMenu();
		Assert.Contains("text SoldierName2: Hicks / O'Neil", Do("click Squad_Button", "show"));
	}

	[Fact]
	public void TheSquadScreenShowsTheSquadsMen()
	{
		StartAtTheMenu();
		CreateTeam();
		string screen = Do("click Squad_Button", "show");
		TeamInfo team = PlayerValues.currSquadInfo;
		Assert.Contains("text SquadName: <i>" + team.teamName.ToUpper() + "</i>", screen);
		Assert.Contains("text SoldierName4: " + team.teamMembers[3].firstName + " / " + team.teamMembers[3].lastName, screen);
		// The soldier's camera must draw into a rect of non-zero width, both at first and after
		// another soldier is picked.
		Assert.True(MainMenu_3DCamera.camera3d.manCamera.pixelRect.width > 0);
		Do("click Button2");
		Assert.True(MainMenu_3DCamera.camera3d.manCamera.pixelRect.width > 0);
	}

	[Fact]
	public void AnUpgradeChosenFromTheInventoryIsEquipped()
	{
		StartAtTheMenu();
		CreateTeam();
		string screen = Do("click Squad_Button", "click Button1", "click Weapon_Button", "click Button_Optics", "show");
		Assert.Contains("text ItemName: Red Dot Sight", screen);
		Do("click Item_Button2", "click Button_Equip");
		Assert.Equal("opticsRedDot", PlayerValues.currSquadInfo.teamMembers[0].loadout.opticsId);
	}

	[Fact]
	public void EachClassBoxGivesTheClassItsLabelNamesAndTheSaveKeepsIt()
	{
		StartAtTheMenu();
		Do("click TeamCreate_Button");
		// After the loop the first soldier has the sixth class; the confirm and restart show the
		// save kept it as Medic.
		for (int i = 1; i <= 6; i++) {
			string screen = Do("click Spec" + i, "show");
			CharacterInfo man = MainMenu_Controller.teamInProgress.teamMembers[0];
			Assert.Contains("label Spec" + i + ": " + man.specialization, screen);
			Assert.Equal(LocStrings.strings[man.enumeratedSpec.ToString()], man.specialization);
			Assert.Contains("text SpecDescription: " + LocStrings.strings["specDesc" + i], screen);
		}
		Do("click TeamMember_Confirm");
		SaveGame.initialized = false;
		StartAtTheMenu();
		Assert.Equal(CharacterInfo.EnumeratedSpec.Medic, PlayerValues.currSquadInfo.teamMembers[0].enumeratedSpec);
	}

	[Fact]
	public void SquadOnANewProfileLeadsToTeamCreation()
	{
		StartAtTheMenu();
		Assert.Contains("text TeamName: <i>ALPHA TEAM</i>", Do("click Squad_Button", "show"));
		CreateTeam();
		Assert.Contains("text SquadName: <i>ALPHA TEAM</i>", Do("click Squad_Button", "show"));
	}

	[Fact]
	public void EveryPartListOfTheWeaponScreenEquipsItsPart()
	{
		StartAtTheMenu();
		CreateTeam();
		// The red dot is picked but then cancelled, not equipped, so the saved loadout still has
		// the carry handle.
		Do("click Squad_Button", "click Button1", "click Weapon_Button", "click Button_Optics", "click Item_Button2", "click Button_Cancel");
		foreach (string part in new string[] { "Grips", "SideRails", "UpperRails", "Magazines" })
			Do("click Button_" + part, "click Item_Button" + (part == "Magazines" ? 2 : 1), "click Button_Equip", "click Button_Cancel");
		// The loadout saves as its part ids joined by '*', in a fixed order.
		Assert.Equal("gunM4*stockLE6*triggerMILSPEC*magazinePMAG*opticsCarryHandle*barrel145*railSystemM4Grips*sideRailLaser*upperRailFlashlight*gripVertical*muzzleA2Birdcage*none*none", PlayerValues.currSquadInfo.teamMembers[0].loadout.Save());
	}

	[Fact]
	public void AnEquippedUpgradeIsThereAfterARestart()
	{
		StartAtTheMenu();
		CreateTeam();
		Do("click Squad_Button", "click Button1", "click Weapon_Button", "click Button_Optics", "click Item_Button2", "click Button_Equip", "click Button_Cancel", "click Button_Cancel", "click FirstNameButton", "type Hicks", "click ConfirmNameChange");
		SaveGame.initialized = false;
		StartAtTheMenu();
		Assert.Equal("opticsRedDot", PlayerValues.currSquadInfo.teamMembers[0].loadout.opticsId);
	}

	[Fact]
	public void TheWeaponScreensStatsAreTheCataloguesGun()
	{
		StartAtTheMenu();
		CreateTeam();
		Do("click Squad_Button", "click Button1", "click Weapon_Button");
		Gun gun = Object.FindObjectOfType<MainMenu_GunStatsBox>().gunToAnimate;
		MetroListDataWeapon sopmod = (MetroListDataWeapon)MetroData.Instance.Get("Guns", "Prefab_SOPMOD");
		Assert.Equal(sopmod.accuracy, gun.accuracy);
		// The catalogue's damage shows up on the gun as its power.
		Assert.Equal(sopmod.damage, gun.power);
	}

	[Fact]
	public void DeployingSpendsFuelAndTheSquadPlaysTheRoomsLevel()
	{
		StartAtTheMenu();
		CreateTeam();
		int fuel = CampaignProgression.fuel;
		string screen = Do("click Mission_Button", "click Button_Room2", "show");
		Assert.Contains("text RewardSilver: 400", screen);
		// Deploying costs Room2 four fuel at once, while the menu level stays loaded until three
		// more seconds have run.
		Do("click Button_Deploy");
		Assert.Equal(fuel - 4, CampaignProgression.fuel);
		Assert.Equal("MainMenuMinotro", Application.loadedLevelName);
		screen = Do("wait 3", "show");
		Assert.Equal("SCN_OFF_BLD_01", Application.loadedLevelName);
		Assert.Contains("button PC1 " + PlayerValues.currSquadInfo.teamMembers[1].FullName, screen);
	}

	[Fact]
	public void ARoomWithNoLevelCannotBeDeployedTo()
	{
		StartAtTheMenu();
		int fuel = CampaignProgression.fuel;
		// The room to the right has no level: no fuel is spent and the menu stays.
		Do("click Mission_Button", "click Button_SwitchRight", "click Button_Deploy", "wait 3");
		Assert.Equal(fuel, CampaignProgression.fuel);
		Assert.Equal("MainMenuMinotro", Application.loadedLevelName);
	}

	[Fact]
	public void FuelNeverGoesBelowEmpty()
	{
		CampaignProgression.fuel = 3;
		// Using four fuel from three leaves zero, not minus one.
		CampaignProgression.UseFuel(4);
		Assert.Equal(0, CampaignProgression.fuel);
	}

	[Fact]
	public void SwipingTheMapMovesBetweenMissionsBothWays()
	{
		StartAtTheMenu();
		Do("click Mission_Button");
		// A drag one way shows Warehouse, and two drags back the other way show it again.
		Swipe(300, 700);
		Assert.Contains("text MissionName: Warehouse", Do("show"));
		Swipe(700, 300);
		Swipe(700, 300);
		Assert.Contains("text MissionName: Warehouse", Do("show"));
	}

	/// <summary>
	/// Move, press, move and release each take a frame of their own, so the input sees a drag and
	/// not a single click; half a second of game time then runs before the screen is read.
	/// </summary>
	void Swipe(float fromX, float toX)
	{
		Input.SetMousePosition(new Vector3(fromX, 600, 0));
		Engine.Frame();
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMousePosition(new Vector3(toX, 600, 0));
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Run(0.5f);
	}
}

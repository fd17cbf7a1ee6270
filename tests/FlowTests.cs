// The chains across the areas, played from the start as a player plays them: menu, mission, report, and back.
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
	// the README's won mission: the squad in by door A, two turns (after a replay, the fly-by is already skipped)
	void WinTheMission(bool skipFlyby)
	{
		if (skipFlyby)
			Do("key Space");
		Do("click DoorButton,0", "click SoldierSlot,0", "click SoldierSlot,1", "click SoldierSlot,2", "click SoldierSlot,3", "click BreachButton",
			"click PortraitHolder,0", "wait 1", "cell 5 6", "click PortraitHolder,1", "wait 1", "cell 3 5",
			"click PortraitHolder,2", "wait 1", "cell 6 7", "click PortraitHolder,3", "wait 1", "cell 2 7", "click BreachButton", "wait 8",
			"click PortraitHolder,2", "wait 1", "cell 9 7", "click PortraitHolder,0", "wait 1", "cell 8 6", "click BreachButton", "wait 12");
		Assert.Contains("label Phase: SUCCESS", Do("show"));
	}

	string Report()
	{
		return Do("click ViewAARButton", "wait 12", "show");
	}

	[Fact]
	public void ATeamMadeOnTheLegacyMenu_PlaysAMission_ThenGoesOnFromThePcMenu_AndTheSaveCarriesOver()
	{
		// The legacy menu makes a team, renames one soldier Bob and deploys. The mission scene is
		// up after the 4-second wait.
		Boot("Splash");
		Do("wait 1", "click Mission_Button", "click TeamCreate_Button", "wait 1", "click TeamMember_Confirm", "wait 1",
			"click Squad_Button", "wait 1", "click Button1", "wait 1", "click FirstNameButton", "type Bob", "click ConfirmNameChange",
			"click Mission_Button", "click Button_Deploy", "wait 4");
		Assert.Equal("SCN_OFF_BLD_01", Application.loadedLevelName);
		WinTheMission(true);
		string report = Report();
		Assert.Contains("text XpGained: +300", report);
		Assert.Contains("text SilverEarned: +75", report);
		Do("click ContinueButton", "wait 5");

		// the desktop menu is the menu level here: the legacy team is its squad, with what the mission gave
		Assert.Equal("PCMenu", Application.loadedLevelName);
		string squad = Do("key Space", "wait 1", "click SQUADS", "wait 1", "show");
		Assert.Contains("label Alpha Team: * Alpha Team", squad);
		Assert.Equal("Bob", MetroData.Instance.GetSquaddie(1, 1).firstName);
		// Bob is squaddie (1,1), the first soldier of squad 1.
		Assert.Equal(75, MetroData.Instance.GetSquaddie(1, 1).experience);
		int kills = 0;
		for (int n = 1; n <= 4; n++) {
			kills += MetroData.Instance.GetSquaddie(1, n).lifetimeKills;
		}
		Assert.Equal(2, kills);	// both enemies, on the soldiers' lifetime stats
		Assert.Equal(75 + 100, PlayerValues.silver);	// the menu gave the soldiers the database gun they lacked, and its silver

		// From the desktop menu the same mission starts again. This win and the replayed one each
		// add 75 silver, counted in the sum after the new run.
		Do("click MISSIONS", "wait 3", "click StartMission", "wait 4");
		WinTheMission(true);
		Report();
		Do("click ReplayButton", "wait 5");
		Assert.Equal("SCN_OFF_BLD_01", Application.loadedLevelName);
		WinTheMission(false);
		report = Report();
		Assert.Contains("text LevelUp0: LEVEL UP!", report);
		Do("click SaveQuitButton", "wait 5");
		Assert.Equal("PCMenu", Application.loadedLevelName);
		// Three wins bring the first soldier to level 2 and the total stars to 3.
		Assert.Equal(2, PlayerValues.currSquadInfo.teamMembers[0].level);
		Assert.Equal(3, PlayerValues.totalStars);

		// a new run on the same save: the gun and its silver are not given again
		typeof(GameTest).GetMethod("RestoreLaunchStatics", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		SaveGame.initialized = false;
		Boot("PCMenu");
		Do("key Space", "wait 1");
		// That is 75 for the first win, 100 for the gun, and 75 for each later win: 325, with no
		// second 100.
		Assert.Equal(75 + 100 + 75 + 75, PlayerValues.silver);
		Assert.Contains("Office/OfficeMission1`3`", File.ReadAllText(Path.Combine(saveFolder, "pizzaprefs.txt")));
	}
}

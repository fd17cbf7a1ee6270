// The screens: the after-action report (its XP bars, level-ups, stat points and perks, and where its buttons lead),
// the tutorial, the instant replay; then the rules they rest on.
using UnityEngine;
using Xunit;

public class ScreensTests : GameTest
{
	TeamInfo team;

	// a squad back from a mission, its results as the GameManager leaves them for the report
	void FinishMission(bool success, int stars, int[] xp)
	{
		SaveGame.Init();
		team = TeamInfo.generateNewTeam();
		PlayerValues.currSquadInfo = team;
		AfterActionReport.cameFromMission = true;
		AfterActionReport.eMissionSuccess = success;
		AfterActionReport.eStarsRecieved = stars;
		AfterActionReport.eSilverGained = 300;
		AfterActionReport.eTimeTaken = 42f;
		AfterActionReport.eSoldiersDead = 0;
		for (int i = 0; i < 4; i++) {
			AfterActionReport.eXpGained[i] = xp[i];
			AfterActionReport.eLeveledUp[i] = GameManager.gainExperience(team.teamMembers[i], xp[i]);
			AfterActionReport.eConsumablesUsedSlot1[i] = string.Empty;
			AfterActionReport.eConsumablesUsedSlot2[i] = string.Empty;
		}
	}

	[Fact]
	public void AfterActionReport_CountsTheMissionUp_LevelsUp_AndSpendsTheNewStatPoints()
	{
		FinishMission(true, 2, new int[] {200, 50, 50, 50});
		CharacterInfo leveled = team.teamMembers[0];
		int accuracy = leveled.accuracy.rating;
		Boot("AfterActionReportUI");
		string report = Do("wait 12", "show");
		Assert.Contains("text SuccessFail: SUCCESS", report);
		Assert.Contains("text XpGained: +350", report);
		Assert.Contains("text SilverEarned: +300", report);
		Assert.Contains("text TimeTaken: 42.0 sec", report);
		Assert.Contains("text LevelUp0: LEVEL UP!", report);
		Assert.Contains("text CurrLevel0: LVL 2", report);
		Assert.Contains("text CurrLevel1: LVL 1", report);

		string stats = Do("click ContinueButton", "show");
		Assert.Contains("text Name: " + leveled.FullName.ToUpper(), stats);
		Assert.Contains("text SkillPointsRemaining: +3", stats);
		stats = Do("click Plus,1", "click Plus,1", "click Plus,4", "click Minus,4", "show");
		Assert.Contains("text SkillPointsRemaining: +1", stats);
		Assert.Contains("text SkillAmount1: " + GarnotixExtensions.colLime + (accuracy + 2) + "/</color><color=gray>100</color>", stats);

		Do("click ContinueButton");
		Assert.Equal(accuracy + 2, leveled.accuracy.rating);
		Assert.Equal(1, leveled.skillPoints);
		Assert.Equal("LoadingLand", Application.loadedLevelName);
		Assert.Equal(LoadScreen.menuLevel, LoadScreen.levelToLoad);
	}
}

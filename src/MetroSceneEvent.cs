/*
 * Drives a mission launch button. Each frame it watches the difficulty toggles, and when the
 * selected difficulty changes it fills the best-time label from saved mission data. On click it
 * records the chosen difficulty, the UAV option and the active mission in the save object and in
 * PlayerValues, sends an analytics event, and loads LoadingLand with LoadScreen.levelToLoad set to
 * this scene. Difficulty cards are numbered from 1, while saved ratings, times and unlock
 * thresholds are indexed from 0, hence the repeated minus one.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MetroUI/OnClick Load Scene")]
public class MetroSceneEvent : MonoBehaviour
{
    public string sceneName;
    /// <summary>
    /// Holds the last difficulty shown in the label; starting at -1 matches no card, so the first
    /// frame with a selected card always refreshes the label.
    /// </summary>
    public int difficultySetTo = -1;
    public MetroSelectToggle useUAV;
    public MetroSelectToggle[] difficulty;

    public MetroListDataMission mission;
    public MetroListDataMission nextMission;

    public TextMesh lblBestTime;
    public Color bestTimeColor;

    void Update()
    {  

        for (int i = 0; i < difficulty.Length; i++)
        {
            if (difficulty[i].selected)
            {
                int currDiff = difficulty[i].gameObject.GetComponent<MetroDifficultyCard>().difficulty;
                // Reloads save data only when the selection changes, not every frame.
                if (difficultySetTo != currDiff)
                {
                    difficultySetTo = currDiff;
                    MetroSaveDataMissions missionSave = MetroData.Instance.CreateMissionObject();
                    int rating = missionSave.GetRating(mission.transform.parent.name, mission.gameObject.name, currDiff - 1);
                    if (rating > 0)
                    {
                        float time = missionSave.GetTime(mission.transform.parent.name, mission.gameObject.name, currDiff - 1);
                        // Rounds to two decimals, so 12.346 becomes 1235 and then 12.35.
                        int pointTime = Mathf.RoundToInt(time * 100);
                        time = pointTime / 100f;
                        // A rated mission whose time is zero, or rounds to zero, shows N/A.
                        if (time > 0f)
                        {
                            lblBestTime.text = "<color='#" + LocalizedUILabel.ColorToHex(bestTimeColor) + "'>" + LocStrings.strings["bestTime"] + ": " + time + " " + LocStrings.strings["secondsAbbrev"] + "</color>";
                        }
                        else
                        {
                            lblBestTime.text = "<color='#" + LocalizedUILabel.ColorToHex(bestTimeColor) + "'>" + LocStrings.strings["bestTime"] + ": " + "N/A" + "</color>";
                        }
                    }
                    else
                    {
                        // With no rating for this difficulty, the best time is hidden.
                        lblBestTime.text = string.Empty;
                    }
                }
            }
        }
    }

    void OnClick()
    {
        if (MetroUISlider.Instance.NotScrolling())
        {
            if (useUAV)
                GameManager.useUav = useUAV.selected;

            // Defaults to 1 when no card is selected; if several are selected, the last one in the
            // array wins.
            int difficultySetting = 1;
            for (int i = 0; i < difficulty.Length; i++)
            {
                if (difficulty[i].selected)
                {
                    difficultySetting = difficulty[i].gameObject.GetComponent<MetroDifficultyCard>().difficulty;
                }
            }
            // Stays on the menu when the stars needed to unlock this difficulty exceed the
            // player's total.
            if (mission != null && mission.difficultyUnlocks[difficultySetting - 1] > PlayerValues.totalStars)
                return;
            GameManager.difficulty = difficultySetting;
            if (mission != null)
            {

                GameManager.currGameMode = mission.missionType;

                MetroSaveDataMissions missionSave = MetroData.Instance.CreateMissionObject();

                missionSave.activeMissionCategory = mission.transform.parent.name;
                missionSave.activeMissionName = mission.gameObject.name;
                missionSave.activeMissionDifficulty = difficultySetting - 1;
                missionSave.Save();

                PlayerValues.currentMissionDifficulty = missionSave.activeMissionDifficulty;
                PlayerValues.currentMissionLocation = missionSave.activeMissionCategory;
                PlayerValues.currentMissionName = missionSave.activeMissionName;
            }

            // Builds the analytics id from PlayerValues, so without a mission it reuses whatever
            // mission was set earlier.
            string missionID = "terr_" + PlayerValues.currMissionLocationShort() + "_";
            missionID += PlayerValues.currentMissionName;

            Dictionary<string, object> myDataDict = new Dictionary<string, object>();
            myDataDict.Add("mission_id", missionID);
            Apsalar.SendEvent(myDataDict, "clk_begin_mission");

            // Stores the parent panel's name in a static field before the scene changes.
            MetroTab.lastPanel = transform.parent.name;
            LoadScreen.levelToLoad = sceneName;
            Application.LoadLevel("LoadingLand");
        }
    }
}

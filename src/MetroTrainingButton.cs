/*
 * Asks the player to confirm starting the tutorial. On yes, it turns on tutorial mode, sets
 * MainPanel as the panel to return to, and loads the loading scene with TutorialLand2 queued.
 */
using UnityEngine;

public class MetroTrainingButton : MonoBehaviour
{
    public bool pcVersionMain = false;

    void Awake()
    {
            }

	public void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			Apsalar.SendEvent("clk_training_mission_start");
			// TrainingPrompt is stored as 1 as soon as the prompt is shown, before the player
			// answers.
			PizzaPrefs.SetInt("TrainingPrompt", 1);
			MetroMessageBox.Show(LocStrings.strings["startTutorial"], LocStrings.strings["startTutorialQuestion2"], MetroMsg.OKCancel, EnterTheTrainingZone, LocStrings.strings["yes"], null, LocStrings.strings["no"], null, 0, null, false, true);
            
        }
	}
	
	public void EnterTheTrainingZone()
	{
		PlayerValues.tutorialMode = true;
		MetroTab.lastPanel = "MainPanel";
		// levelToLoad has to be set before LoadingLand loads, because it names the scene that
		// comes after the loading screen.
		LoadScreen.levelToLoad = "TutorialLand2";
		Application.LoadLevel("LoadingLand");
	}
}

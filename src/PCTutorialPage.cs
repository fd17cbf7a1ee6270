/*
 * Tutorial menu page that shows a fixed map image and launches the tutorial mission.
 */
using UnityEngine;

public class PCTutorialPage : PCMenu {
	
	public string dataString;
	public UITexture missionImage;
	public UILabel missionLabel;
	public UILabel briefingLabel;
	
	public UIPopupList difficultyPopup;
	public UIPopupList uavPopup;
	
	public PCMenuMissionCard firstMissionCard;
	public PCMenuMissionCard[] missionCards;
	public PCMenuMissionCard activeCard;
	
	public bool isTutorial;
	
	public override void activateMenu(int num)	{
		base.activateMenu(num);
		initialize();
	}
	
	public override void initialize()	{
		// The uvRect crops the loaded map material to a sub-area that starts 13% up and spans
		// about 64% by 63%.
		missionImage.material = Resources.Load("MapImages/ART_OFF_BLD_03", typeof(Material)) as Material;
		missionImage.uvRect = new Rect(0.0f, 0.13f, 0.6435f, 0.63f);
	}
	
	/// <summary>
	/// Marks the tutorial prompt as seen and forces a tutorial Terrorist Hunt without UAV. It then
	/// stores the target level in LoadScreen.levelToLoad before loading the LoadingLand scene.
	/// </summary>
	public void startMission()	{
		PizzaPrefs.SetInt("TutorialPrompt", 1);
		GameManager.useUav = false;
		
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
		PlayerValues.tutorialMode = true;
		PCMenuListManager.lastLocation = "AFGHANISTAN";
		PCMenuListManager.lastGameMode = "TERRORIST HUNT";
		
		LoadScreen.levelToLoad = "TutorialLand2";
		Application.LoadLevel("LoadingLand");
	}
	
	void Update()	{
	}

}

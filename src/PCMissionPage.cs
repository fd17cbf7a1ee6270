using UnityEngine;
using System.Collections.Generic;

//the page of one mission list (a location of a game mode): a card a mission, the difficulty and UAV choices, and the
//start of the chosen mission through the loading screen
public class PCMissionPage : PCMenu {
	
	//the MetroData mission list to show (the menu node's missionDataString)
	public string dataString;
	public UITexture missionImage;
	public UILabel missionLabel;
	public UILabel briefingLabel;
	
	public UIPopupList difficultyPopup;
	public UIPopupList uavPopup;
	
	public PCMenuMissionCard[] missionCards;
	public PCMenuMissionCard activeCard;
	
	public override void activateMenu(int num) {
		base.activateMenu(num);
		initialize();
	}
	
	public override void initialize() {
		List<MetroListDataItem> missions = MetroData.Instance.GetCategory(dataString);
		MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
		int difficulty = getDifficulty();
		PCMenuMissionCard firstOpen = null;
		PCMenuMissionCard lastPlayed = null;
		activeCard = null;
		
		for (int i = 0; i < missionCards.Length; i++) {
			PCMenuMissionCard card = missionCards[i];
			if (i >= missions.Count) {
				card.gameObject.SetActive(false);
				continue;
			}
			card.gameObject.SetActive(true);
			card.missionPage = this;
			card.setMissionData(missions[i] as MetroListDataMission, difficulty, i);
			card.becomeUnselected();
			if (card.data.difficultyUnlocks[difficulty] <= PlayerValues.totalStars) {
				if (firstOpen == null)
					firstOpen = card;
				if (save.activeMissionCategory == dataString && save.activeMissionName == card.data.gameObject.name)
					lastPlayed = card;
			}
		}
		
		if (lastPlayed != null)
			makeCardActive(lastPlayed);
		else if (firstOpen != null)
			makeCardActive(firstOpen);
		else
			showMission(null);
	}
	
	public void makeCardActive(PCMenuMissionCard card) {
		if (activeCard != null && activeCard != card)
			activeCard.becomeUnselected();
		activeCard = card;
		card.becomeSelected();
		showMission(card.data);
		AudioController.Play("UI_Click");
	}
	
	private void showMission(MetroListDataMission data) {
		if (data == null) {
			missionLabel.text = string.Empty;
			briefingLabel.text = string.Empty;
			return;
		}
		missionLabel.text = LocStrings.strings[data.localizedMissionString].ToUpper();
		briefingLabel.text = LocStrings.strings.ContainsKey(data.description) ? LocStrings.strings[data.description] : data.description;
		missionImage.material = activeCard.missionImage.material;
		uavPopup.gameObject.SetActive(data.allowsUAV);
	}
	
	//the chosen difficulty, from 0 (the index into a mission's difficultyUnlocks)
	public int getDifficulty() {
		return Mathf.Max(0, difficultyPopup.items.IndexOf(difficultyPopup.selection));
	}
	
	//the difficulty popup's choice: the cards lock and unlock for it
	void OnSelectionChange(string item) {
		initialize();
	}
	
	public void startMission() {
		if (activeCard == null)
			return;
		
		MetroListDataMission mission = activeCard.data;
		int difficulty = getDifficulty();
		
		GameManager.useUav = mission.allowsUAV && uavPopup.items.IndexOf(uavPopup.selection) > 0;
		GameManager.difficulty = difficulty + 1;
		GameManager.currGameMode = mission.missionType;
		PlayerValues.tutorialMode = false;
		
		MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
		save.activeMissionCategory = mission.transform.parent.name;
		save.activeMissionName = mission.gameObject.name;
		save.activeMissionDifficulty = difficulty;
		save.Save();
		
		PlayerValues.currentMissionDifficulty = save.activeMissionDifficulty;
		PlayerValues.currentMissionLocation = save.activeMissionCategory;
		PlayerValues.currentMissionName = save.activeMissionName;
		
		//come back to this list after the mission
		PCMenuListManager.MenuNode node = PCMenuListManager.instance.selectedLabelNode;
		if (node != null && node.parent != null) {
			PCMenuListManager.lastLocation = node.displayedText;
			PCMenuListManager.lastGameMode = node.parent.displayedText;
		}
		
		MetroData.Instance.SaveAll();	// the save objects too: a gun the menu gave a soldier who had none in the database is kept
		AudioController.Play("UI_Click");
		
		LoadScreen.missionLocation = missionLabel.text;
		LoadScreen.levelToLoad = mission.levelID;
		Application.LoadLevel("LoadingLand");
	}
}

/*
 * Mission select screen: a row of mission maps slides in from the side when the player swipes or
 * presses the switch buttons, wrapping at either end. Picking a room shows its name and the silver
 * and XP reward for its difficulty. Deploy spends fuel and starts loading that room's level.
 * curMission and curRoom index into missions and its rooms, and lastMission keeps the map that is
 * sliding out.
 */
using UnityEngine;

public class MainMenu_MapGroup : MainMenu_Submenu 
{	public missionData[] missions; //Store these all here
	
	public TextMesh roomNameText;
	
	public TextMesh missionNameText;
	
	public TextMesh missionNumberText;
	
	public int curMission;
	
	public int curRoom;
	
	/// <summary>
	/// Mission shown before the latest switch, so the Switch methods know which map to slide away.
	/// </summary>
	private int lastMission = 0;
	
	public TextMesh rewardSilver;
	public TextMesh rewardXP;
	
	public int[] silverRewards = new int[5];
	public int[] xpRewards = new int[5];
	
	public MainMenu_Controller mainScript;
	
	void Start()
	{	
	}
	
	void Update()
	{	if(fUp || fDown)
			handleFading();
	}
	
	/// <summary>
	/// Only the sign of the swipe's X matters, and a swipe with zero X does nothing. Unlike
	/// ButtonPressed, this runs whether or not the menu is activated.
	/// </summary>
	public void handleSwipe(SwipeInfo s)
	{	ScDebug.Log(s.direction);
		if(s.direction.x > 0)
		{	lastMission = curMission;
			curMission ++;
			if(curMission >= missions.Length)
				curMission = 0;
			SwitchMissionRight();
		}
		else if(s.direction.x < 0)
		{	lastMission = curMission;
			curMission --;
			if(curMission < 0)
				curMission = missions.Length-1;
			SwitchMissionLeft();
		}
	}
	
	/// <summary>
	/// Subscribed while enabled and removed in OnDisable, so a re-enabled menu holds just one
	/// handler.
	/// </summary>
	void OnEnable()
	{	Gesture.onSwipeE += handleSwipe;
	}
	
	void OnDisable()
	{	Gesture.onSwipeE -= handleSwipe;
	}
	
	public void ButtonPressed(string buttonName)
	{	if(!activated)
			return;
		if(buttonName == "Button_Deploy")
		{	string level = missions[curMission].rooms[curRoom].levelToLoad;
			// A room with no level set returns before any fuel is spent.
			if(level == string.Empty) return;
			CampaignProgression.UseFuel(4);
			LoadScreen.levelToLoad = level;
			mainScript.StartLoad();
		}
		if(buttonName == "Button_SwitchRight")
		{	lastMission = curMission;
			curMission ++;
			if(curMission >= missions.Length)
				curMission = 0;
			SwitchMissionRight();
		}
		if(buttonName == "Button_SwitchLeft")
		{	lastMission = curMission;
			curMission --;
			if(curMission < 0)
				curMission = missions.Length-1;
			SwitchMissionLeft();
		}
		// Room buttons are numbered from 1, so Button_Room2 selects room index 1; the range comes
		// from the mission that is current after any switch above.
		for(int i = 0; i < missions[curMission].rooms.Length; i ++)
		{	if(buttonName == "Button_Room"+(i+1))
				ChoiceSelected(i);
		}
	}
	
	public void setCurrentRoom(int room)
	{	curRoom = 0; 
	}
								  
	/// <summary>
	/// The outgoing map slides to x 900 over 0.5 seconds, while the incoming one is placed at x
	/// -900 and slides to 0 over 0.6 seconds; SwitchMissionRight mirrors these signs.
	/// </summary>
	public void SwitchMissionLeft()
	{	TweenPosition.Begin(missions[lastMission].myMap,0.5f,new Vector3(900f,missions[curMission].myMap.transform.localPosition.y,450f));
		missions[curMission].myMap.SetActive(true);
		missions[curMission].myMap.transform.localPosition = new Vector3(-900f,missions[curMission].myMap.transform.localPosition.y,450f);
		TweenPosition.Begin(missions[curMission].myMap,0.6f,new Vector3(0f,missions[curMission].myMap.transform.localPosition.y,450f));
		setCurrentRoom(0);
		setMission();
	}
	
	public void SwitchMissionRight()
	{	TweenPosition.Begin(missions[lastMission].myMap,0.5f,new Vector3(-900f,missions[curMission].myMap.transform.localPosition.y,450f));
		missions[curMission].myMap.SetActive(true);
		missions[curMission].myMap.transform.localPosition = new Vector3(900f,missions[curMission].myMap.transform.localPosition.y,450f);
		TweenPosition.Begin(missions[curMission].myMap,0.6f,new Vector3(0f,missions[curMission].myMap.transform.localPosition.y,450f));
		setCurrentRoom(0);
		setMission();
	}
	
	public void ChoiceSelected(int number)
	{	roomNameText.text = missions[curMission].rooms[number].roomName;
		curRoom = number;
		// Difficulty picks the reward slot in order, veryEasy 0 to veryHard 4, so both reward
		// arrays need five entries.
		switch(missions[curMission].rooms[number].baseDifficulty)
		{	case roomData.difficulty.veryEasy:
				rewardSilver.text = string.Empty+silverRewards[0];
				rewardXP.text = string.Empty+xpRewards[0];
				break;
			case roomData.difficulty.easy:
				rewardSilver.text = string.Empty+silverRewards[1];
				rewardXP.text = string.Empty+xpRewards[1];
				break;
			case roomData.difficulty.medium:
				rewardSilver.text = string.Empty+silverRewards[2];
				rewardXP.text = string.Empty+xpRewards[2];
				break;
			case roomData.difficulty.hard:
				rewardSilver.text = string.Empty+silverRewards[3];
				rewardXP.text = string.Empty+xpRewards[3];
				break;
			case roomData.difficulty.veryHard:
				rewardSilver.text = string.Empty+silverRewards[4];
				rewardXP.text = string.Empty+xpRewards[4];
				break;
		}
	}
	
	public void setMission()
	{	missionNumberText.text = "MISSION "+(curMission+1);
		missionNameText.text = missions[curMission].missionName;
		roomNameText.text = missions[curMission].rooms[curRoom].roomName;
	}
	
	/// <summary>
	/// Called by the base activate, so the labels show the current mission and room each time the
	/// menu opens.
	/// </summary>
	public override void additionalInit ()
	{	setMission();
	}
	
	[System.Serializable]
	public class roomData
	{	public string roomName;
		
		public string levelToLoad;
		
		public enum difficulty
		{	veryEasy,
			easy,
			medium,
			hard,
			veryHard
		}
		
		public difficulty baseDifficulty;
		
	}
	
	[System.Serializable]
	public class missionData
	{	public string missionName;
		
		public roomData[] rooms;
		
		public GameObject myMap; //needs to be an aprent of all the rooms, contain its own buttons, and have background for it
		
		public GameObject myCheckboxGroup; //Has a related checkbox for each room
	}
}

/*
 * Team creation screen: edits a generated team held in the controller's static teamInProgress. It
 * shows the names of all four members and lets a specialization be picked for the selected member.
 * Confirm gives the team the lowest unused squad index, makes it the current squad, saves and
 * moves to menu 1. Localized specialization names and descriptions load on first activation.
 */
using UnityEngine;

public class MainMenu_TeamCreate : MainMenu_Submenu 
{	public TextMesh[] squadName = new TextMesh[4];
	
	public TextMesh firstNameLabel;
	
	public TextMesh lastNameLabel;
	
	public TextMesh specializationDescription;
	
	public TextMesh teamName;
	
	private int curSelectedMan = 0;
	
	
	/// <summary>
	/// Indexed alike: slot i of names, descriptions and checkboxes is the same specialization as
	/// case i in changeSpecialization.
	/// </summary>
	public string[] specDescs = new string[6];
	public string[] specNames = new string[6];
	public UICheckbox[] specBoxes = new UICheckbox[6];
	
	private int curSpec = 0;
	
	private bool locSet = false;
	
	public MainMenu_Controller mainScript;

	
	public void initLocalizationStuff() //Need to call this where other stuff might be set elsewhere
	{	specNames[0] = LocStrings.strings["FireteamLeader"];
		specNames[1] = LocStrings.strings["WeaponsSergeant"];
		specNames[2] = LocStrings.strings["Breacher"];
		specNames[3] = LocStrings.strings["Intelligence"];
		specNames[4] = LocStrings.strings["DirectAction"];
		specNames[5] = LocStrings.strings["Medic"];
		for(int i = 0; i < 6; i ++)
			specDescs[i] = LocStrings.strings["specDesc"+(i+1)];
		locSet = true;
	}
	
	void Update()
	{	if(fUp || fDown)
			handleFading();
	}
	
	/// <summary>
	/// Pressing the member who is already selected does nothing.
	/// </summary>
	public void ButtonPressed(string bN)
	{	if(bN == "TeamMember1" && curSelectedMan != 0)
			changeTeamMember(0);
		if(bN == "TeamMember2" && curSelectedMan != 1)
			changeTeamMember(1);
		if(bN == "TeamMember3" && curSelectedMan != 2)
			changeTeamMember(2);
		if(bN == "TeamMember4" && curSelectedMan != 3)
			changeTeamMember(3);
		if(bN == "TeamMember_Confirm")
		{	TeamInfo team = MainMenu_Controller.teamInProgress;
			// Cleared so the next visit to this screen generates a fresh team.
			MainMenu_Controller.teamInProgress = null;
			// The loop below takes the first index from 1 that has no created team: with squads 1
			// and 2 saved, the new team gets 3.
			team.squadIndex = 1;
			while(new TeamInfo(team.squadIndex).isCreated) team.squadIndex ++;
			team.isCreated = true;
			PlayerValues.currSquadInfo = team;
			PlayerValues.CurrentlySelectedSquadIndex = team.squadIndex;
			ScDebug.Log("Currently Selected Squad: "+PlayerValues.CurrentlySelectedSquadIndex);
			SaveGame.SaveToPlayerPrefs();
			mainScript.TransitionMenu(1);
		}
	}
	
	public void changeSpecialization(int num)
	{	MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].specialization = specNames[num];
		switch(num)
		{	case 0:
				MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].enumeratedSpec = CharacterInfo.EnumeratedSpec.FireteamLeader;
				break;
			case 1:
				MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].enumeratedSpec = CharacterInfo.EnumeratedSpec.WeaponsSergeant;
				break;
			case 2:
				MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].enumeratedSpec = CharacterInfo.EnumeratedSpec.Breacher;
				break;
			case 3:
				MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].enumeratedSpec = CharacterInfo.EnumeratedSpec.Intelligence;
				break;
			case 4:
				MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].enumeratedSpec = CharacterInfo.EnumeratedSpec.DirectAction;
				break;
			case 5:
				MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].enumeratedSpec = CharacterInfo.EnumeratedSpec.Medic;
				break;
		}
		
		specializationDescription.text = specDescs[num];
		
		squadName[curSelectedMan].text = MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].FullName+"\n"+MainMenu_Controller.teamInProgress.teamMembers[curSelectedMan].specialization;
	}
	
	/// <summary>
	/// If no name matches, the checkboxes and description keep their previous state.
	/// </summary>
	public void setSpecialization(string spec)
	{	for(int i = 0; i < 6; i ++)
		{	if(spec == specNames[i])
			{	curSpec = i;
				specBoxes[i].isChecked = true;
				specializationDescription.text = specDescs[i];
			}
		}
	}
	
	public void changeTeamMember(int index)
	{	firstNameLabel.text = MainMenu_Controller.teamInProgress.teamMembers[index].firstName;
		lastNameLabel.text = MainMenu_Controller.teamInProgress.teamMembers[index].lastName;
		curSelectedMan = index;
		setSpecialization(MainMenu_Controller.teamInProgress.teamMembers[index].specialization);
	}
	
	public override void additionalInit ()
	{	if(!locSet) initLocalizationStuff();
		// A team is generated only when none is in progress, so edits survive leaving and
		// returning before Confirm.
		if(MainMenu_Controller.teamInProgress == null) MainMenu_Controller.teamInProgress = TeamInfo.generateNewTeam();
		
		for(int i = 0; i < 4; i ++)
		{	squadName[i].text = MainMenu_Controller.teamInProgress.teamMembers[i].FullName+"\n"+MainMenu_Controller.teamInProgress.teamMembers[i].specialization;
		}
		
		teamName.text = "<i>"+MainMenu_Controller.teamInProgress.teamName.ToUpper()+"</i>";
		// Starts with the first member selected, which also fills the name labels, checkbox and
		// description for that member.
		changeTeamMember(0);
	}
}

/*
 * Lets the player replace each dead member of the selected squad with a new soldier. initialize
 * rolls four random candidates into soldiers and shows the overview, where slot n is squaddie n+1.
 * Picking a dead slot with selectMan walks through the portrait, class and name steps, and
 * saveCurrentMan marks that slot complete. Once every dead slot is complete, the complete button
 * appears, and saveReplacements writes the candidates over the dead squaddies.
 */
using UnityEngine;

public class SquadReplacementPage : PCMenu {

	public PCMenuListManager listMan;
	public PCFirstNameSoldierButton firstNameButton;
	public PCLastNameSoldierButton lastNameButton;
	public GameObject portraitOptionGroup;
	public GameObject classOptionGroup;
	public GameObject nameOptionGroup;
	public GameObject overviewGroup;
	public GameObject completeButton;
	
	/// <summary>
	/// Slot 0 to 3 currently being edited; every setCurrent method writes into soldiers at this
	/// index.
	/// </summary>
	public int currManIndex;
	public bool typingFirstName;
	public bool typingLastName;
	
	public SilhouetteHolder[] silhouetteHolders;
	public UISprite[] classToggles;
	public UILabel boxClassName;
	public UILabel boxClassPerk;
	public UILabel boxClassSkill1;
	public UILabel boxClassSkill2;	
	public UISprite skillIcon1;
	public UISprite skillIcon2;
	
	public string[] classPerks;
	public string[] classSkills1;
	public string[] classSkills2;
	public GameObject confirmClassButton;
	public GameObject bigBox;
	/// <summary>
	/// Class previewed by toggleClassDisplay and confirmed by the parameterless setCurrentClass; it
	/// stays -1 until a class is previewed.
	/// </summary>
	private int currClass = -1;
	
	/// <summary>
	/// Candidate data for all four slots, indexed like the squaddies; only entries for dead
	/// squaddies are saved.
	/// </summary>
	public soldierInfo[] soldiers = new soldierInfo[4];
	
	public struct soldierInfo
	{
		public string firstName;
		public string lastName;
		public int specialization;
		public int portrait;
		public bool isComplete;
	}
	
	/// <summary>
	/// Does not call base.activateMenu; it only resets the page through initialize.
	/// </summary>
	public override void activateMenu(int num)	{
		initialize();
	}
	
	public void initialize()	{
		
		portraitOptionGroup.SetActive(false);
		classOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		startOffReplacementData();
		overviewGroup.SetActive(true);
		setupOverviewPage();
		// Disables the menu list options while this page is open; saveReplacements turns them back
		// on.
		listMan.setAllOptionsActive(false, null);
		
		PCMenuManager.instance.toggleFunLines(false);
	}

	public void toggleClassDisplay(int classIndex)
	{
		// Highlights only the chosen toggle. classIndex must be valid for classToggles,
		// classPerks, classSkills1 and classSkills2, and its CharacterInfo.EnumeratedSpec name is
		// the LocStrings key for the title.
		foreach(UISprite s in classToggles)
		{
			s.enabled = false;
		}

		classToggles[classIndex].enabled = true;
		boxClassName.transform.parent.gameObject.SetActive(true);
		boxClassName.text = LocStrings.strings[((CharacterInfo.EnumeratedSpec)classIndex).ToString()].ToUpper();
		boxClassPerk.text = classPerks[classIndex];
		boxClassSkill1.text = classSkills1[classIndex];
		boxClassSkill2.text = classSkills2[classIndex];

		currClass = classIndex;
		// setCurrentPortrait hides the confirm button and only this method shows it, so confirming
		// passes a previewed index.
		confirmClassButton.SetActive(true);
		bigBox.SetActive(true);
	}
	
	public void setCurrentClass()
	{
		setCurrentClass(currClass);
	}
	
	public void startOffReplacementData()
	{
		if(!NameGenerator.namesLoaded)
		{
			NameGenerator.LoadNames();
		}
		
		soldiers = new soldierInfo[4];
		for(int i=0; i<4; i++)
		{
			soldiers[i].firstName = NameGenerator.GetFirstName();
			soldiers[i].lastName = NameGenerator.GetLastName();
			// Unity's integer Random.Range excludes its maximum, so portraits run from 0 to 15 and
			// classes from 0 to 5, the six cases that soldierString names.
			soldiers[i].portrait = Random.Range(0,16);
			soldiers[i].specialization = Random.Range(0,6);
			soldiers[i].isComplete = false;
		}
		currManIndex = 0;
		PCMenuSoldierMeshes.Instance.hideDudes();
	}
	
	public void saveReplacements()
	{
		PCMenuSoldierMeshes.Instance.hideDudes();
		
		// The squad list entry named by the save's squadType supplies the starting stats for every
		// replacement.
		MetroSaveDataSquad currSquadSave = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + PlayerValues.CurrentlySelectedSquadIndex);
		MetroListDataSquad currList = (MetroListDataSquad)MetroData.Instance.Get("Squads", ("Squad" + currSquadSave.squadType));
		
		for (int soldierNumber = 0; soldierNumber < 4; soldierNumber++) 
		{
			MetroSaveDataSquaddie soldierSave = MetroData.Instance.GetSquaddie( soldierNumber+1 );
			if( soldierSave.isDead == true )
			{
				// The dead soldier is written to the memorial before its fields are overwritten
				// with the candidate's.
				soldierSave.SaveToMemorial();
				soldierSave.firstName = soldiers[soldierNumber].firstName;
				soldierSave.lastName = soldiers[soldierNumber].lastName;
				soldierSave.name = soldierSave.firstName + " " + soldierSave.lastName;
				soldierSave.level = 1;
				soldierSave.specID = soldiers[soldierNumber].specialization;
				soldierSave.portrait = soldiers[soldierNumber].portrait;
				soldierSave.accuracy = currList.defaultAccuracy;
				soldierSave.evasion = currList.defaultEvasion;
				soldierSave.health = currList.defaultHealth;
				soldierSave.reaction = currList.defaultReaction;
				soldierSave.speed = currList.defaultSpeed;
				soldierSave.special = currList.defaultSpecial;
				// Counters restart at zero and level at 1. Because isDead is cleared, a second
				// call finds no dead squaddies and changes nothing.
				soldierSave.skillPoints = 0;
				soldierSave.experience = 0;
				soldierSave.lifetimeAssists = 0;
				soldierSave.lifetimeDamageTaken = 0;
				soldierSave.lifetimeKills = 0;
				soldierSave.lifetimeSpecialActions = 0;
				soldierSave.isDead = false;
				soldierSave.Save();
			}
		}
		
		PCMenuManager.deactivateCurrentMenu();
		PCMenuListManager.instance.setAllOptionsActive(true, null);
		
		PCMenuListManager.instance.showMenu(null);
		
		
		// Flushes PizzaPrefs to disk after all squaddies have been saved.
		PizzaPrefs.SaveToDisk();
		
		PCMenuManager.instance.toggleFunLines(true);
	}
	
	
	/// <summary>
	/// First step of editing a slot: stores the portrait and opens the class step with nothing
	/// highlighted and the details hidden. It also shows the slot's mesh, with its skin colour
	/// taken from the portrait.
	/// </summary>
	public void setCurrentPortrait(int portraitIndex)
	{
		soldiers[currManIndex].portrait = portraitIndex;
		classOptionGroup.SetActive(true);
		portraitOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		overviewGroup.SetActive(false);
		foreach(UISprite spr in classToggles)
		{
			spr.enabled = false;
		}
		boxClassName.transform.parent.gameObject.SetActive(false);
		confirmClassButton.SetActive(false);
		bigBox.SetActive(false);
		
		MetroSaveDataSquad currSquadSave = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + PlayerValues.CurrentlySelectedSquadIndex);
		MetroListDataSquad currList = (MetroListDataSquad)MetroData.Instance.Get("Squads", ("Squad" + currSquadSave.squadType));
		
		PCMenuSoldierMeshes.Instance.parentGuysToTransform(transform);
		PCMenuSoldierMeshes.Instance.positionGuyForNaming(currManIndex);
		PCMenuSoldierMeshes.Instance.showDude(currManIndex);
		PCMenuSoldierMeshes.Instance.showDude(currManIndex);
		PCMenuSoldierMeshes.Instance.SetSkinColor(currManIndex, soldiers[currManIndex].portrait);
		
		for(int i=0; i<4; ++i)
		{
			PCMenuSoldierMeshes.Instance.SetLayerRecursive(PCMenuSoldierMeshes.Instance.characters[i].gameObject, 10);
		}
	}
	
	/// <summary>
	/// Stores the class and opens the name step, seeding both name buttons with the slot's names so
	/// an emptied field falls back to them.
	/// </summary>
	public void setCurrentClass(int classIndex)
	{
		soldiers[currManIndex].specialization = classIndex;
		nameOptionGroup.SetActive(true);
		classOptionGroup.SetActive(false);
		portraitOptionGroup.SetActive(false);
		overviewGroup.SetActive(false);
		firstNameButton.setName(soldiers[currManIndex].firstName);
		lastNameButton.setName(soldiers[currManIndex].lastName);
	}
	
	public void setCurrentFirstName(string fName)
	{
		soldiers[currManIndex].firstName = fName;
	}
	public void setCurrentLastName(string lName)
	{
		soldiers[currManIndex].lastName = lName;
	}
	public void saveCurrentMan()
	{
		soldiers[currManIndex].isComplete = true;
		setupOverviewPage();
	}
	private void setupOverviewPage()
	{
		
		overviewGroup.SetActive(true);
		
		portraitOptionGroup.SetActive(false);
		classOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		
		MetroSaveDataSquad currSquadSave = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + PlayerValues.CurrentlySelectedSquadIndex);
		MetroListDataSquad currList = (MetroListDataSquad)MetroData.Instance.Get("Squads", ("Squad" + currSquadSave.squadType));
		
		PCMenuSoldierMeshes.Instance.ChangeSquad(PlayerValues.CurrentlySelectedSquadIndex, false);
		PCMenuSoldierMeshes.Instance.parentGuysToTransform(transform);
		PCMenuSoldierMeshes.Instance.lineup4Guys(-154.159f);
		
		
		// A slot counts as filled when its squaddie is alive or its candidate is complete. Any
		// unfilled slot shows a silhouette, hides its mesh and keeps the complete button hidden.
		bool completeGuys = true;
		for(int i=0; i<4; i++)
		{
			MetroSaveDataSquaddie soldierSave = MetroData.Instance.GetSquaddie( i+1 );
			if(soldiers[i].isComplete == true || soldierSave.isDead == false)
			{
				silhouetteHolders[i].hideSilhoutte(soldierString(i));
				if(soldierSave.isDead)	{
					PCMenuSoldierMeshes.Instance.SetSkinColor(i, soldiers[i].portrait);
				}
				PCMenuSoldierMeshes.Instance.showDude(i);
			}	else	{
				completeGuys = false;
				silhouetteHolders[i].showSilhoutte();
				PCMenuSoldierMeshes.Instance.hideDude(i);
			}
		}

		if(completeGuys == true)	{
			completeButton.SetActive(true);
		}	else	{
			completeButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds the label from the squaddie, or from the candidate if the squaddie is dead. For
	/// example, "Xy", "Zed" and spec 3 give "X. ZED" and "MEDIC" on two lines. The first name must
	/// not be empty, and a spec outside 0 to 5 adds no class text.
	/// </summary>
	private string soldierString(int i)
	{
		MetroSaveDataSquaddie soldierSave = MetroData.Instance.GetSquaddie( i+1 );
		
		string fName = soldierSave.firstName;
		string lName = soldierSave.lastName;
		int spec = soldierSave.specID;
		
		if(soldierSave.isDead == true)
		{
			fName = soldiers[i].firstName;
			lName = soldiers[i].lastName;
			spec = soldiers[i].specialization;
		}
		
		string str = fName.Substring(0,1) + ". " + lName;
		str = str.ToUpper();
		str += '\n';
		switch(spec)
		{
			case 0:
				str += "FT LEADER";
				break;
			case 1:
				str += "WEAPONS SGT.";
				break;
			case 2:
				str += "BREACHER";
				break;
			case 3:
				str += "MEDIC";
				break;
			case 4:
				str += "DIR. ACTION";
				break;
			case 5:
				str += "INTELLIGENCE";
				break;
		}
		
		return str;
	}
	public void selectMan(int manIndex)
	{
		
		MetroSaveDataSquaddie soldierSave = MetroData.Instance.GetSquaddie( manIndex+1 );
		
		// Only dead slots can be edited; picking a living slot does nothing.
		if(soldierSave.isDead == true)
		{
			currManIndex = manIndex;
			portraitOptionGroup.SetActive(true);
			classOptionGroup.SetActive(false);
			nameOptionGroup.SetActive(false);
			overviewGroup.SetActive(false);
			
			PCMenuSoldierMeshes.Instance.hideDudes();
		}
	}
	
	public void startedTypingFirstName()
	{
		// Starting a first name commits and closes any last name still being typed, so the two
		// fields do not both stay in typing state.
		typingFirstName = true;
		if(typingLastName == true)
		{
			lastNameButton.FinishKeyboardInput();
			typingLastName = false;
		}
	}
	
	public void startedTypingLastName()
	{
		typingLastName = true;
		if(typingFirstName == true)
		{
			firstNameButton.FinishKeyboardInput();
			typingFirstName = false;
		}
	}
}

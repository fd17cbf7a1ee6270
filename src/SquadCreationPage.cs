/*
 * Runs a step-by-step wizard that builds a four-soldier squad and writes it into the save data.
 * The steps go: pick a squad type, then for each soldier pick a portrait, a class and names, then
 * review the overview. selectMan reopens the portrait step for any soldier. Each step turns on one
 * option group and turns off the rest. The shared state is soldiers, currManIndex, squadType and
 * squadName. createSquad turns that state into squad and squaddie save objects, charges
 * costOfSquad silver and saves.
 */
using System;
using UnityEngine;

public class SquadCreationPage : PCMenu
{
	/// <summary>
	/// The menu number is ignored, so every activation resets the wizard.
	/// </summary>
	public override void activateMenu(int num)
	{
		initialize();
	}

	public void initialize()
	{
		MetroData.checkFrozenSynapseDLC();
		// The cancel button is hidden while no squad is owned.
		if (MetroData.numSquadsOwned == 0)
		{
			cancelButton.SetActive(false);
		}
		else
		{
			cancelButton.SetActive(true);
		}
		startNewSquad();
		// Owning the Frozen Synapse content swaps in the alternative squad option group.
		if (MetroData.hasFrozenSynapseContent)
		{
			squadOptionGroupFrozenSynapse.SetActive(true);
			squadOptionGroup.SetActive(false);
		}
		else
		{
			squadOptionGroupFrozenSynapse.SetActive(false);
			squadOptionGroup.SetActive(true);
		}
		portraitOptionGroup.SetActive(false);
		classOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		overviewGroup.SetActive(false);
	}

	public void startNewSquad()
	{
		// Gives every soldier random defaults. Portrait is 0–15 and specialization is 0–5, because
		// the int Random.Range excludes its upper bound. isComplete is false, so the overview
		// shows silhouettes until each soldier is saved.
		if (!NameGenerator.namesLoaded)
		{
			NameGenerator.LoadNames();
		}
		squadType = 0;
		// A new array discards any choices left from an earlier run.
		soldiers = new SquadCreationPage.soldierInfo[4];
		for (int i = 0; i < 4; i++)
		{
			soldiers[i].firstName = NameGenerator.GetFirstName();
			soldiers[i].lastName = NameGenerator.GetLastName();
			soldiers[i].portrait = UnityEngine.Random.Range(0, 16);
			soldiers[i].specialization = UnityEngine.Random.Range(0, 6);
			soldiers[i].isComplete = false;
		}
		squadName = "NEW SQUAD";
		currManIndex = 0;
		PCMenuSoldierMeshes.Instance.hideDudes();
		PCMenuManager.instance.toggleFunLines(false);
	}

	public void createSquad()
	{
		// The price is computed from the count before it is incremented.
		int cost = costOfSquad(MetroData.numSquadsOwned);
		PCMenuSoldierMeshes.Instance.hideDudes();
		// The compound assignment yields the new count, so squadIndex is 1-based. With 2 squads
		// owned it becomes 3, the object is named "Squad3", and the selected index is set to 2.
		int squadIndex = MetroData.numSquadsOwned += 1;
		Transform transform = MetroData.Instance.saveTransform();
		GameObject gameObject = new GameObject();
		gameObject.name = "Squad" + squadIndex;
		MetroSaveDataSquad metroSaveDataSquad = gameObject.AddComponent<MetroSaveDataSquad>();
		metroSaveDataSquad.SquadIndex = squadIndex;
		metroSaveDataSquad.transform.parent = transform;
		PlayerValues.CurrentlySelectedSquadIndex = squadIndex - 1;
		metroSaveDataSquad.teamName = squadName;
		metroSaveDataSquad.squadType = squadType;
		metroSaveDataSquad.isCreated = true;
		// Defaults come from list data keyed by squadType, not by the new squadIndex.
		MetroListDataSquad metroListDataSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + squadType);
		for (int i = 0; i < 4; i++)
		{
			GameObject squaddieObject = new GameObject();
			// Produces names such as "Sq3Squaddie1". soldierID is 1-based to match.
			squaddieObject.name = string.Concat(new object[]
			{
				"Sq",
				squadIndex,
				"Squaddie",
				i + 1
			});
			MetroSaveDataSquaddie metroSaveDataSquaddie = squaddieObject.AddComponent<MetroSaveDataSquaddie>();
			metroSaveDataSquaddie.squadID = squadIndex;
			metroSaveDataSquaddie.soldierID = i + 1;
			metroSaveDataSquaddie.transform.parent = transform;
			metroSaveDataSquaddie.firstName = soldiers[i].firstName;
			metroSaveDataSquaddie.lastName = soldiers[i].lastName;
			metroSaveDataSquaddie.name = metroSaveDataSquaddie.firstName + " " + metroSaveDataSquaddie.lastName;
			metroSaveDataSquaddie.level = 1;
			metroSaveDataSquaddie.specID = soldiers[i].specialization;
			metroSaveDataSquaddie.portrait = soldiers[i].portrait;
			metroSaveDataSquaddie.accuracy = metroListDataSquad.defaultAccuracy;
			metroSaveDataSquaddie.evasion = metroListDataSquad.defaultEvasion;
			metroSaveDataSquaddie.health = metroListDataSquad.defaultHealth;
			metroSaveDataSquaddie.reaction = metroListDataSquad.defaultReaction;
			metroSaveDataSquaddie.speed = metroListDataSquad.defaultSpeed;
			metroSaveDataSquaddie.special = metroListDataSquad.defaultSpecial;
			// Each specialization gets two starting consumables. A specID outside these cases
			// leaves both slots unset.
			switch ((CharacterInfo.EnumeratedSpec)metroSaveDataSquaddie.specID)
			{
			case CharacterInfo.EnumeratedSpec.Breacher:
				metroSaveDataSquaddie.invSlot0 = "conGenericFragGrenade";
				metroSaveDataSquaddie.invSlot1 = "conGenericFlashGrenade";
				break;
			case CharacterInfo.EnumeratedSpec.DirectAction:
				metroSaveDataSquaddie.invSlot0 = "conGenericFragGrenade";
				metroSaveDataSquaddie.invSlot1 = "conGenericMedpack";
				break;
			case CharacterInfo.EnumeratedSpec.FireteamLeader:
				metroSaveDataSquaddie.invSlot0 = "conGenericMedpack";
				metroSaveDataSquaddie.invSlot1 = "conGenericFlashGrenade";
				break;
			case CharacterInfo.EnumeratedSpec.Intelligence:
				metroSaveDataSquaddie.invSlot0 = "conGenericFlashGrenade";
				metroSaveDataSquaddie.invSlot1 = "conGenericMedpack";
				break;
			case CharacterInfo.EnumeratedSpec.Medic:
				metroSaveDataSquaddie.invSlot0 = "conGenericMedpack";
				metroSaveDataSquaddie.invSlot1 = "conGenericFlashGrenade";
				break;
			case CharacterInfo.EnumeratedSpec.WeaponsSergeant:
				metroSaveDataSquaddie.invSlot0 = "conGenericFlashGrenade";
				metroSaveDataSquaddie.invSlot1 = "conGenericMedpack";
				break;
			}
			metroSaveDataSquaddie.skillPoints = 0;
			metroSaveDataSquaddie.experience = 0;
			metroSaveDataSquaddie.gun = metroListDataSquad.defaultGun;
			MetroListDataWeapon metroListDataWeapon = (MetroListDataWeapon)MetroData.Instance.Get("Guns", metroSaveDataSquaddie.gun);
			MetroSaveDataGuns metroSaveDataGuns = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");
			// Registers a new gun entry copied from the base weapon's stats and stores the id that
			// Add returns.
			metroSaveDataSquaddie.gunId = metroSaveDataGuns.Add(new MetroGunSaveInfo
			{
				originalGunId = metroListDataWeapon.gameObject.name,
				baseGunId = metroSaveDataSquaddie.gun,
				accuracy = metroListDataWeapon.accuracy,
				noise = metroListDataWeapon.noise,
				damage = metroListDataWeapon.damage,
				fireDelay = metroListDataWeapon.fireDelay
			}, string.Empty, true, 0);
			metroSaveDataSquaddie.uniform = metroListDataSquad.defaultUniform;
			metroSaveDataSquaddie.vest = metroListDataSquad.defaultVest;
			metroSaveDataSquaddie.helmet = metroListDataSquad.defaultHelmet;
		}
		// Only types 1–4 and 8 award an achievement.
		switch (squadType)
		{
		case 1:
			AchievementManager.madeSEALS();
			break;
		case 2:
			AchievementManager.madeSF();
			break;
		case 3:
			AchievementManager.madeRangers();
			break;
		case 4:
			AchievementManager.madeJTF2();
			break;
		case 8:
			AchievementManager.madePetrovsShard();
			break;
		}
		// Silver is deducted before SaveAll so that the charge is saved with the new squad.
		MetroData.Instance.Silver -= cost;
		MetroData.Instance.SaveAll();
		PCMenuListManager.instance.addSquad(metroSaveDataSquad.name);
		PCMenuListManager.instance.setAllOptionsActive(true, null);
		PCMenuManager.instance.toggleFunLines(true);
		// Expects menu slot 2 to carry a PCSquadPage.
		PCMenuManager.instance.pcMenus[2].GetComponent<PCSquadPage>().makeCurrentlyViewedActive();
		PizzaPrefs.SaveToDisk();
	}

	public void cancelCreation()
	{
		PCMenuManager.deactivateCurrentMenu();
		PCMenuListManager.instance.setAllOptionsActive(true, null);
		// Reopens the squad node at CurrentlySelectedSquadIndex - 1.
		PCMenuListManager.instance.showMenu(PCMenuListManager.instance.squadsNode.children[PlayerValues.CurrentlySelectedSquadIndex - 1]);
	}

	public void setCurrentPortrait(int portraitIndex)
	{
		// Records the portrait and moves to the class step. All class toggles, the class info box
		// and the confirm button stay off until toggleClassDisplay picks a class.
		soldiers[currManIndex].portrait = portraitIndex;
		classOptionGroup.SetActive(true);
		portraitOptionGroup.SetActive(false);
		squadOptionGroup.SetActive(false);
		squadOptionGroupFrozenSynapse.SetActive(false);
		nameOptionGroup.SetActive(false);
		overviewGroup.SetActive(false);
		for (int i = 0; i < classToggles.Length; i++)
		{
			classToggles[i].enabled = false;
		}
		boxClassName.transform.parent.gameObject.SetActive(false);
		confirmClassButton.SetActive(false);
		MetroListDataSquad metroListDataSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + squadType);
		PCMenuSoldierMeshes.Instance.parentGuysToTransform(base.transform);
		PCMenuSoldierMeshes.Instance.positionGuyForNaming(currManIndex);
		PCMenuSoldierMeshes.Instance.showDude(currManIndex);
		PCMenuSoldierMeshes.Instance.setGear(currManIndex, metroListDataSquad.defaultUniform, metroListDataSquad.defaultVest, metroListDataSquad.defaultHelmet, string.Empty);
		PCMenuSoldierMeshes.Instance.RefreshGun(currManIndex, metroListDataSquad.defaultGun);
		PCMenuSoldierMeshes.Instance.showDude(currManIndex);
		PCMenuSoldierMeshes.Instance.SetSkinColor(currManIndex, soldiers[currManIndex].portrait);
		// Layer 10 is applied to all four character meshes, not only to the one shown.
		for (int j = 0; j < 4; j++)
		{
			PCMenuSoldierMeshes.Instance.SetLayerRecursive(PCMenuSoldierMeshes.Instance.characters[j].gameObject, 10);
		}
	}

	/// <summary>
	/// Builds a default name from the type and the number of squads owned. For example, type 3 with
	/// 1 owned gives "Army Rangers Bravo Squad". From 15 owned the suffix is just " Squad". A type
	/// outside 1–8 keeps the previous squadName, such as "NEW SQUAD".
	/// </summary>
	public void setCurrentSquad(int squadID)
	{
		PCMenuSoldierMeshes.Instance.ChangeSquad(squadID, true);
		squadType = squadID;
		portraitOptionGroup.SetActive(true);
		squadOptionGroup.SetActive(false);
		squadOptionGroupFrozenSynapse.SetActive(false);
		classOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		overviewGroup.SetActive(false);
		switch (squadID)
		{
		case 1:
			squadName = "SEALS";
			break;
		case 2:
			squadName = "Special Forces";
			break;
		case 3:
			squadName = "Army Rangers";
			break;
		case 4:
			squadName = "JTF2";
			break;
		case 5:
			squadName = "SAS";
			break;
		case 6:
			squadName = "KSK";
			break;
		case 7:
			squadName = "Spetsnaz";
			break;
		case 8:
			squadName = "Petrov's Shard";
			break;
		}
		switch (MetroData.numSquadsOwned)
		{
		case 0:
			squadName += " Alpha Squad";
			break;
		case 1:
			squadName += " Bravo Squad";
			break;
		case 2:
			squadName += " Charlie Squad";
			break;
		case 3:
			squadName += " Delta Squad";
			break;
		case 4:
			squadName += " Echo Squad";
			break;
		case 5:
			squadName += " Foxtrot Squad";
			break;
		case 6:
			squadName += " Golf Squad";
			break;
		case 7:
			squadName += " Hotel Squad";
			break;
		case 8:
			squadName += " India Squad";
			break;
		case 9:
			squadName += " Juliett Squad";
			break;
		case 10:
			squadName += " Kilo Squad";
			break;
		case 11:
			squadName += " Lima Squad";
			break;
		case 12:
			squadName += " Mike Squad";
			break;
		case 13:
			squadName += " November Squad";
			break;
		case 14:
			squadName += " Oscar Squad";
			break;
		default:
			squadName += " Squad";
			break;
		}
		squadNameButton.setName(squadName);
	}

	public void toggleClassDisplay(int classIndex)
	{
		// Highlights just one class. classIndex also indexes classPerks, classSkills1 and
		// classSkills2, so each array needs an entry per class.
		for (int i = 0; i < classToggles.Length; i++)
		{
			classToggles[i].enabled = false;
		}
		classToggles[classIndex].enabled = true;
		boxClassName.transform.parent.gameObject.SetActive(true);
		// The localization key is the enum member's name.
		boxClassName.text = LocStrings.strings[((CharacterInfo.EnumeratedSpec)classIndex).ToString()].ToUpper();
		boxClassPerk.text = classPerks[classIndex];
		boxClassSkill1.text = classSkills1[classIndex];
		boxClassSkill2.text = classSkills2[classIndex];
		currClass = classIndex;
		confirmClassButton.SetActive(true);
	}

	/// <summary>
	/// Uses currClass, which is -1 until toggleClassDisplay has run.
	/// </summary>
	public void setCurrentClass()
	{
		setCurrentClass(currClass);
	}

	public void setCurrentClass(int classIndex)
	{
		// Stores the class and moves to the naming step, with the buttons prefilled from the
		// soldier's current names.
		soldiers[currManIndex].specialization = classIndex;
		nameOptionGroup.SetActive(true);
		classOptionGroup.SetActive(false);
		portraitOptionGroup.SetActive(false);
		squadOptionGroup.SetActive(false);
		squadOptionGroupFrozenSynapse.SetActive(false);
		overviewGroup.SetActive(false);
		firstNameButton.setName(soldiers[currManIndex].firstName);
		lastNameButton.setName(soldiers[currManIndex].lastName);
	}

	public void setCurrentFirstName(string fName)
	{
		soldiers[currManIndex].firstName = fName;
	}

	public void setCurrentSquadName(string sName)
	{
		squadName = sName;
	}

	public void setCurrentLastName(string lName)
	{
		soldiers[currManIndex].lastName = lName;
	}

	public void saveCurrentMan()
	{
		// Marks the soldier as finished and shows the overview.
		soldiers[currManIndex].isComplete = true;
		setupOverviewPage();
	}

	private void setupOverviewPage()
	{
		overviewGroup.SetActive(true);
		portraitOptionGroup.SetActive(false);
		squadOptionGroup.SetActive(false);
		squadOptionGroupFrozenSynapse.SetActive(false);
		classOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		MetroListDataSquad metroListDataSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + squadType);
		PCMenuSoldierMeshes.Instance.ChangeSquad(squadType, true);
		PCMenuSoldierMeshes.Instance.parentGuysToTransform(base.transform);
		// Lines up all four meshes. Finished soldiers get the squad's default gear, gun and skin.
		// Unfinished soldiers are hidden behind a silhouette.
		PCMenuSoldierMeshes.Instance.lineup4Guys(-154.159f);
		bool allComplete = true;
		for (int i = 0; i < 4; i++)
		{
			if (soldiers[i].isComplete)
			{
				silhouetteHolders[i].hideSilhoutte(soldierString(i));
				PCMenuSoldierMeshes.Instance.setGear(i, metroListDataSquad.defaultUniform, metroListDataSquad.defaultVest, metroListDataSquad.defaultHelmet, string.Empty);
				PCMenuSoldierMeshes.Instance.SetSkinColor(i, soldiers[i].portrait);
				PCMenuSoldierMeshes.Instance.RefreshGun(i, metroListDataSquad.defaultGun);
				PCMenuSoldierMeshes.Instance.showDude(i);
				PCMenuSoldierMeshes.Instance.SetLayerRecursive(PCMenuSoldierMeshes.Instance.characters[i].gameObject, 10);
			}
			else
			{
				allComplete = false;
				silhouetteHolders[i].showSilhoutte();
				PCMenuSoldierMeshes.Instance.hideDude(i);
			}
		}
		// The complete button appears only when all four soldiers are finished.
		if (allComplete)
		{
			completeButton.SetActive(true);
		}
		else
		{
			completeButton.SetActive(false);
		}
	}

	private string soldierString(int i)
	{
		// For first name "Ann", last name "Lee" and spec 3, this gives "A. LEE\nMEDIC". An empty
		// first name makes Substring throw. A spec outside 0–5 leaves only the name and a trailing
		// newline.
		string label = soldiers[i].firstName.Substring(0, 1) + ". " + soldiers[i].lastName;
		label = label.ToUpper();
		label += "\n";
		switch (soldiers[i].specialization)
		{
		case 0:
			label += "FT LEADER";
			break;
		case 1:
			label += "WEAPONS SGT.";
			break;
		case 2:
			label += "BREACHER";
			break;
		case 3:
			label += "MEDIC";
			break;
		case 4:
			label += "DIR. ACTION";
			break;
		case 5:
			label += "INTELLIGENCE";
			break;
		}
		return label;
	}

	public void selectMan(int manIndex)
	{
		// Returns to the portrait step for the chosen soldier and hides all meshes.
		currManIndex = manIndex;
		portraitOptionGroup.SetActive(true);
		squadOptionGroup.SetActive(false);
		squadOptionGroupFrozenSynapse.SetActive(false);
		classOptionGroup.SetActive(false);
		nameOptionGroup.SetActive(false);
		overviewGroup.SetActive(false);
		PCMenuSoldierMeshes.Instance.hideDudes();
	}

	public void startedTypingFirstName()
	{
		// Only one of the first-name and last-name inputs stays open. Starting one finishes the
		// other.
		typingFirstName = true;
		if (typingLastName)
		{
			lastNameButton.FinishKeyboardInput();
			typingLastName = false;
		}
	}

	public void startedTypingLastName()
	{
		typingLastName = true;
		if (typingFirstName)
		{
			firstNameButton.FinishKeyboardInput();
			typingFirstName = false;
		}
	}

	public void startedTypingSquadName()
	{
		typingSquadName = true;
	}

	/// <summary>
	/// Gives 0 for the first squad and 500 for the second, then doubles. For example, 3 owned gives
	/// 500 × 2 × 2 = 2000.
	/// </summary>
	public static int costOfSquad(int currNumSquads)
	{
		int cost = 0;
		if (currNumSquads > 0)
		{
			cost = 500;
		}
		for (int i = 0; i < currNumSquads - 1; i++)
		{
			cost *= 2;
		}
		return cost;
	}

	public PCFirstNameSoldierButton firstNameButton;

	public PCLastNameSoldierButton lastNameButton;

	public PCNameSquadButton squadNameButton;

	public GameObject squadOptionGroup;

	public GameObject squadOptionGroupFrozenSynapse;

	public GameObject portraitOptionGroup;

	public GameObject classOptionGroup;

	public GameObject nameOptionGroup;

	public GameObject overviewGroup;

	public GameObject completeButton;

	public GameObject cancelButton;

	public string squadName;

	public int squadType;

	/// <summary>
	/// Always four entries, and startNewSquad reallocates them.
	/// </summary>
	public SquadCreationPage.soldierInfo[] soldiers = new SquadCreationPage.soldierInfo[4];

	public int currManIndex;

	public bool typingFirstName;

	public bool typingLastName;

	public bool typingSquadName;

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

	private int currClass = -1;

	public enum CreationStep
	{
		chooseSquad,
		choosePortrait,
		chooseClass,
		chooseName,
		squadOverview,
		squadConfirm
	}

	/// <summary>
	/// A struct, so assignments through soldiers[i] change the array element in place.
	/// </summary>
	public struct soldierInfo
	{
		public string firstName;

		public string lastName;

		public int specialization;

		public int portrait;

		public bool isComplete;
	}
}

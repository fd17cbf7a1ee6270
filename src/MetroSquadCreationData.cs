/*
 * Holds the state of a four-man squad while the player builds it, then writes it into the save
 * system. It also drives the flow for replacing a dead squaddie. startCreation fills the static
 * soldiers array with random names, distinct portraits and specializations. The UI then edits one
 * man at a time through the current-name, portrait and specialization accessors, moving on with
 * toNextMan. completeCreation copies everything into the per-squaddie saves and clears squadIndex.
 * In replacement mode, checkForNeededReplacement rewrites a dead squaddie's save, the accessors
 * edit that save directly, and saveReplacement revives and persists it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroSquadCreationData {
	
	/// <summary>
	/// Set whenever checkForNeededReplacement resets a dead squaddie; nothing in this class clears
	/// it.
	/// </summary>
	public static bool waitingToShowMessage = false;
	
	/// <summary>
	/// When true, the name and portrait accessors read and write the squaddie save selected by
	/// replacementIndex instead of the soldiers array.
	/// </summary>
	public static bool replacementMode = false;
	/// <summary>
	/// Zero-based slot of the squaddie being replaced; -1 makes checkForNeededReplacement scan from
	/// the first slot.
	/// </summary>
	public static int replacementIndex = -1;
	
	/// <summary>
	/// Selects the save keys, for example 2 gives "Squad2" and "Sq2Squaddie1" to "Sq2Squaddie4";
	/// createSquad resets it to -1 and returns early while it is negative.
	/// </summary>
	public static int squadIndex = -1;
	/// <summary>
	/// Index into soldiers of the man being edited, kept in 0..3 by toNextMan.
	/// </summary>
	public static int currentMan = 0;
	/// <summary>
	/// Once true, toNextMan stops advancing until startCreation resets it.
	/// </summary>
	public static bool reachedConfirmation = false;
	/// <summary>
	/// Array of structs, so soldiers[i].field assigns in place; copying an element to a local and
	/// editing it would leave the array unchanged.
	/// </summary>
	public static soldierInfo[] soldiers = new soldierInfo[4];
	public static string squadName;
	
	private static int[] defaultMugs;
	
	public static string deadGuyFirstName;
	public static string deadGuyLastName;
	
	public MetroSquadCreationData () {}
	
	/// <summary>
	/// Names are loaded only on first use, and squadName is assigned only for indices 1 to 8, so
	/// other values keep the previous name.
	/// </summary>
	public static void startCreation (int _squadIndex) {
		reachedConfirmation = false;
		if (!NameGenerator.namesLoaded) {
			NameGenerator.LoadNames();
		}
		
		squadIndex = _squadIndex;
		currentMan = 0;
		
		// generate mugs
		defaultMugs = new int[4];
		// Unity's integer Random.Range excludes the maximum, so portraits fall in 0..15; each
		// later draw is retried until it differs from all earlier ones, giving four distinct mugs.
		defaultMugs[0] = Random.Range(0, 16);
		defaultMugs[1] = Random.Range(0, 16);
		while (defaultMugs[1] == defaultMugs[0]) {
			defaultMugs[1] = Random.Range(0, 16);			
		}
		defaultMugs[2] = Random.Range(0, 16);
		while (defaultMugs[2] == defaultMugs[0] || defaultMugs[2] == defaultMugs[1]) {
			defaultMugs[2] = Random.Range(0, 16);			
		}
		defaultMugs[3] = Random.Range(0, 16);
		while (defaultMugs[3] == defaultMugs[0] || defaultMugs[3] == defaultMugs[1] || defaultMugs[3] == defaultMugs[2]) {
			defaultMugs[3] = Random.Range(0, 16);			
		}
		
		// generate names and specializations
		soldiers = new soldierInfo[4];
		for (int i = 0; i < 4; i++) {
			soldiers[i].firstName = NameGenerator.GetFirstName();
			soldiers[i].lastName = NameGenerator.GetLastName();
			soldiers[i].portrait = defaultMugs[i];
			// Specializations are 0..5, the same range that toNextSpecialization wraps around.
			soldiers[i].specialization = (int) Random.Range(0, 6);
		}
		
		switch (squadIndex) {
		case 1:
			squadName = "Navy SEALs Bravo Team";
			break;
		case 2:
			squadName = "Army SF Delta Team";
			break;
		case 3:
			squadName = "Rangers Charlie Team";
			break;
		case 4:
			squadName = "JTF2 Alpha Team";
			break;
		case 5:
			squadName = "SAS Echo Team";
			break;
		case 6:
			squadName = "KSK FOXTROT TEAM";
			break;
		case 7:
			squadName = "SPETSNAZ GOLF TEAM";
			break;
		case 8:
			squadName = "PETROV'S SHARD HOTEL TEAM";
			break;
		}
	}
	
	/// <summary>
	/// startCreation must run before the name texts are set, because the getters read the freshly
	/// regenerated soldiers; only creation manager 0 is refreshed.
	/// </summary>
	public static void startOver () {
		MetroUISlider.Instance.ScrollTo("PortraitPanel1");
		startCreation(squadIndex);
		MetroUISlider.Instance.squadCreationManagers[0].refreshMeshes();
		MetroUISlider.Instance.squadCreationManagers[0].refreshPortraits();
		MetroUISlider.Instance.squadCreationManagers[0].setFirstNameText(MetroSquadCreationData.getCurrentFirstName());
		MetroUISlider.Instance.squadCreationManagers[0].setLastNameText(MetroSquadCreationData.getCurrentLastName());
	}
	
	/// <summary>
	/// createSquad clears squadIndex, so a second call does nothing until startCreation runs again.
	/// </summary>
	public static void completeCreation () {
		createSquad();
		MetroUISlider.Instance.ScrollTo("SquadPanel");
	}
	
	public static void setCurrentFirstName (string fname) {
		if (!replacementMode) {
			soldiers[currentMan].firstName = fname;		
		} else {
			// Slot 0 maps to key suffix 1, e.g. squadIndex 3 and replacementIndex 1 give
			// "Sq3Squaddie2".
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
			sq.firstName = fname;
		}
	}
	public static string getCurrentFirstName () {
		if (!replacementMode) {
			return soldiers[currentMan].firstName;
		} else {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
			return sq.firstName;
		}
	}
	
	public static void setCurrentLastName (string lname) {
		if (!replacementMode) {
			soldiers[currentMan].lastName = lname;		
		} else {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
			sq.lastName = lname;
		}
	}
	public static string getCurrentLastName () {
		if (!replacementMode) {
			return soldiers[currentMan].lastName;
		} else {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
			return sq.lastName;
		}
	}
	
	public static void setCurrentPortrait (int portraitIndex) {
		if (!replacementMode) {
			soldiers[currentMan].portrait = portraitIndex;		
		} else {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
			sq.portrait = portraitIndex;
		}
	}
	public static int getCurrentPortrait () {
		if (!replacementMode) {
			return soldiers[currentMan].portrait;
		} else {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
			return sq.portrait;
		}
	}
	
	/// <summary>
	/// Specialization ignores replacementMode; during a replacement it is still held in
	/// soldiers[currentMan] and copied over by saveReplacement.
	/// </summary>
	public static void setCurrentSpecialization (int specIndex) {
		soldiers[currentMan].specialization = specIndex;
	}
	public static int getCurrentSpecialization () {
		return soldiers[currentMan].specialization;
	}
	
	public static void toNextSpecialization () {
		// Wraps forward: 5 becomes 6, then 6 % 6 gives 0.
		soldiers[currentMan].specialization ++;
		soldiers[currentMan].specialization %= 6;
	}
	public static void toPrevSpecialization () {
		soldiers[currentMan].specialization --;
		if (soldiers[currentMan].specialization < 0) {
			soldiers[currentMan].specialization = 5;
		}
	}
	
	/// <summary>
	/// Returns true while moving to another man; at the end it leaves currentMan on the last man
	/// and returns false.
	/// </summary>
	public static bool toNextMan () {
		
		if (reachedConfirmation) {
			return false;
		}
		
		currentMan ++;
		if (currentMan < 4) {
			
			// avoid same portrait
			List<int> notAvailablePorts = new List<int>();
			
			// Gathers the portraits of all men before this one, so the new man's default mug is
			// redrawn to differ from choices the player already made.
			for (int i = 0; i < currentMan; i ++) {
				notAvailablePorts.Add(soldiers[i].portrait);
			}
			
			int newPort = Random.Range(0, 16);
			while (notAvailablePorts.Contains(newPort)) {
				newPort = Random.Range(0, 16);
			}
			
			soldiers[currentMan].portrait = newPort;
			return true;
		} else {
			// Stepping past the fourth man (3 to 4) clamps back to 3 and marks confirmation.
			currentMan = 3;
			reachedConfirmation = true;
			return false;
		}
	}
	
	public static void createSquad () {
		if (squadIndex < 0) {
			return;
		}
		
		string squadType = string.Empty;

		MetroListDataSquad squad = (MetroListDataSquad) MetroData.Instance.Get("Squads", "Squad"+squadIndex);
		
		// squadType stays empty for squad 8 and any index outside 1 to 4, so it appears only as
		// the leading part of squadSetup.
		switch (squadIndex) {
		case 1:
			AchievementManager.madeSEALS();
			squadType = "NavySeals";
			break;
		case 2:
			AchievementManager.madeSF();
			squadType = "SF";
			break;
		case 3:
			AchievementManager.madeRangers();
			squadType = "ArmyRangers";
			break;
		case 4:
			AchievementManager.madeJTF2();
			squadType = "JTF2";
			break;
		case 8:
			AchievementManager.madePetrovsShard();
			break;
		}
		
		List<string> specNames = new List<string>();
		
		for (int i = 0; i < 4; i ++) {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(i+1));
			
			sq.firstName = soldiers[i].firstName;
			sq.lastName = soldiers[i].lastName;
			sq.name = sq.firstName+" "+sq.lastName;
			sq.level = squad.startingLevel;
			sq.specID = soldiers[i].specialization;
			sq.portrait = soldiers[i].portrait;
			
			// Stats
			sq.accuracy = squad.defaultAccuracy;
			sq.evasion = squad.defaultEvasion;
			sq.health = squad.defaultHealth;
			sq.reaction = squad.defaultReaction;
			sq.speed = squad.defaultSpeed;
			sq.special = squad.defaultSpecial;
			
			// A specID outside the listed specializations leaves both inventory slots as they were
			// in the save.
			switch ((CharacterInfo.EnumeratedSpec) sq.specID) {
			case CharacterInfo.EnumeratedSpec.Breacher:
				sq.invSlot0 = "conGenericFragGrenade";
				sq.invSlot1 = "conGenericFlashGrenade";
				break;
			case CharacterInfo.EnumeratedSpec.DirectAction:
				sq.invSlot0 = "conGenericFragGrenade";
				sq.invSlot1 = "conGenericMedpack";
				break;
			case CharacterInfo.EnumeratedSpec.FireteamLeader:
				sq.invSlot0 = "conGenericMedpack";
				sq.invSlot1 = "conGenericFlashGrenade";
				break;
			case CharacterInfo.EnumeratedSpec.Intelligence:
				sq.invSlot0 = "conGenericFlashGrenade";
				sq.invSlot1 = "conGenericMedpack";
				break;
			case CharacterInfo.EnumeratedSpec.Medic:
				sq.invSlot0 = "conGenericMedpack";
				sq.invSlot1 = "conGenericFlashGrenade";
				break;
			case CharacterInfo.EnumeratedSpec.WeaponsSergeant:
				sq.invSlot0 = "conGenericFlashGrenade";
				sq.invSlot1 = "conGenericMedpack";
				break;
			}
			
			sq.skillPoints = 0;
			sq.experience = 0;
			sq.gun = squad.defaultGun;
			
			MetroListDataWeapon gunInfo = (MetroListDataWeapon) MetroData.Instance.Get("Guns", sq.gun);
			MetroSaveDataGuns gunsSaveData = (MetroSaveDataGuns) MetroData.Instance.GetSave("GunDatabase");
			// Registers a new gun entry built from the squad's default gun stats, and keeps the
			// returned id as this squaddie's gun.
			sq.gunId = gunsSaveData.Add(new MetroGunSaveInfo() { originalGunId=gunInfo.gameObject.name, baseGunId=sq.gun, accuracy=gunInfo.accuracy, noise=gunInfo.noise, damage=gunInfo.damage, fireDelay=gunInfo.fireDelay }, string.Empty, true, 0);
			
			sq.uniform = squad.defaultUniform;
			sq.vest = squad.defaultVest;
			sq.helmet = squad.defaultHelmet;
			
			sq.RefreshLinks();
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Name", sq.name);
			parameters.Add("First Name", sq.firstName);
			parameters.Add("Last Name", sq.lastName);
			parameters.Add("Specialization", CharacterInfo.SpecNameFromInt(sq.specID));
			parameters.Add("Squad ID", squadIndex+string.Empty);
			
			specNames.Add(CharacterInfo.SpecNameFromInt(sq.specID));
		}
		
		// Sorting makes squadSetup independent of slot order: squadType, then each spec name after
		// a comma.
		specNames.Sort();
		
		string squadSetup = squadType;
		
		for (int i = 0; i < specNames.Count; i ++) {
			squadSetup += ","+specNames[i];
		}
		
		int numSquadsPlayersOn = 1;
		for (int i = 1; i <= PlayerValues.numTotalTeams; i ++) {
			MetroSaveDataSquad sq = (MetroSaveDataSquad) MetroData.Instance.GetSave("Squad"+i);
			if (sq.isCreated) {
				numSquadsPlayersOn ++;
				break;
			}
		}
		
		Dictionary<string, object> squadParams = new Dictionary<string, object>();
		
		squadParams.Add("type", squadType);
		squadParams.Add("squad_setup", squadSetup);
		squadParams.Add("num_squads", numSquadsPlayersOn + "");
		
		Apsalar.SendEvent(squadParams, "squad_created");
		
		MetroSaveDataSquad squadSave = (MetroSaveDataSquad) MetroData.Instance.GetSave("Squad"+squadIndex);
		MetroSaveDataSquad currentSquad = (MetroSaveDataSquad) MetroData.Instance.GetSave("SelectedSquad");
		
		// Looked up before SquadIndex is reassigned below, so it refers to the squad that was
		// selected before this one.
		MetroListDataItem currSquadItem = (MetroListDataItem) MetroData.Instance.Get("Squads", "Squad"+currentSquad.SquadIndex);
		
		// A squad named exactly "One Direction" sets the CheatMode preference, adds 600000 silver
		// and raises all four squaddies to level 30 with every stat at 100, overriding the
		// defaults written above.
		if (squadName == "One Direction") {
			PlayerPrefs.SetInt("CheatMode", 1);
			MetroData.Instance.Silver += 600000;
			MetroHeaderBar.Instance.UpdateBar();
			
			for (int j = 0; j < 4; j++) {
				MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(j+1));
				sq.level = 30;
				sq.accuracy = 100;
				sq.evasion = 100;
				sq.health = 100;
				sq.speed = 100;
				sq.special = 100;
				sq.reaction = 100;
			}
		}
		
		squadSave.teamName = squadName;
		currentSquad.SquadIndex = squadIndex;
		// The index is copied before squadIndex is cleared, so the selected squad index still gets
		// the value.
		int theSquad = squadIndex;
		squadIndex = -1;
		PlayerValues.CurrentlySelectedSquadIndex = theSquad;
		currentSquad.isCreated = true;
		squadSave.isCreated = true;
		
		currentSquad.RefreshLinks();
		if (currSquadItem) {
			currSquadItem.RefreshLinks();
		}
		
		// Squad 1 sets currDebugMans to true and currDebugStats to 50; any other squad sets false
		// and 100.
		if (currentSquad.SquadIndex == 1) {
			MainMenu_Controller.currDebugMans = true;
			MainMenu_Controller.currDebugStats = 50;
		} else {
			MainMenu_Controller.currDebugMans = false;
			MainMenu_Controller.currDebugStats = 100;
		}
		
		// Persists every change made above, including the new gun entries, in one call.
		MetroData.Instance.SaveAll();
		
		if (MetroSquadSelect.instance != null) {
			MetroSquadSelect.instance.setInfo();
		}
	}
	
	/// <summary>
	/// Resumes after replacementIndex, so repeated calls walk through dead squaddies in slot order;
	/// it returns true on the first one found and false when none remain, leaving replacementIndex
	/// unchanged.
	/// </summary>
	public static bool checkForNeededReplacement () {
		squadIndex = PlayerValues.CurrentlySelectedSquadIndex;
		for (int i = replacementIndex + 1; i < 4; i ++) {
			MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(i+1));
			if (sq.isDead) {
				// The dead squaddie's name is kept before the save is overwritten, since the same
				// save object becomes the replacement.
				deadGuyFirstName = sq.firstName;
				deadGuyLastName = sq.lastName;
				
				replacementIndex = i;
				sq.portrait = Random.Range(0, 16);
				sq.firstName = NameGenerator.GetFirstName();
				sq.lastName = NameGenerator.GetLastName();
				// This random specID is overwritten by saveReplacement with
				// soldiers[currentMan].specialization.
				sq.specID = Random.Range(0, 6);
				sq.level = 1;
				sq.experience = 0;
				sq.lifetimeAssists = 0;
				sq.lifetimeDamageTaken = 0;
				sq.lifetimeKills = 0;
				sq.lifetimeSpecialActions = 0;
				sq.skillPoints = 0;
				
				MetroListDataSquad squad = (MetroListDataSquad) MetroData.Instance.Get("Squads", "Squad"+squadIndex);
				sq.accuracy = squad.defaultAccuracy;
				sq.evasion = squad.defaultEvasion;
				sq.health = squad.defaultHealth;
				sq.reaction = squad.defaultReaction;
				sq.speed = squad.defaultSpeed;
				sq.special = squad.defaultSpecial;
				
				waitingToShowMessage = true;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Marks the replacement alive, rebuilds the full name from any edits made through the
	/// accessors, then saves and refreshes links.
	/// </summary>
	public static void saveReplacement () {
		MetroSaveDataSquaddie sq = (MetroSaveDataSquaddie) MetroData.Instance.GetSave("Sq"+squadIndex+"Squaddie"+(replacementIndex+1));
		sq.isDead = false;
		sq.specID = soldiers[currentMan].specialization;
		sq.name = sq.firstName+" "+sq.lastName;
		sq.Save();
		sq.RefreshLinks();
	}
	
	public struct soldierInfo {
		public string firstName;
		public string lastName;
		public int specialization;
		public int portrait;
	}
}

using UnityEngine;
using System.Collections.Generic;

// The player's profile. Silver and the active squad live in PizzaPrefs itself; the counters are read and written by
// loadPlayerInfo/savePlayerInfo; the teams and their soldiers are TeamInfo/CharacterInfo built from the squads' saved forms ("Squad{i}", "Squad{i}Soldier{n}": MetroSaveDataSquad and
// MetroSaveDataSquaddie) and written back to them.
public class PlayerValues {
	// cast from the squad index: 1 SEALs, 2 Special Forces, 3 Rangers, 4 JTF2, 5 SAS, 6 KSK, 7 Spetsnaz, 8 Frozen Synapse
	public enum TeamType {None, Seals, SpecialForces, Rangers, Canada, UK, Germany, Russia, FrozenSynapse};

	// the squad being played (-1: none yet); kept in the store at once, as the PC's buttons only write the store to disk
	public static int CurrentlySelectedSquadIndex {
		get { return PizzaPrefs.GetInt("SelectedSquadIndex", -1); }
		set { PizzaPrefs.SetInt("SelectedSquadIndex", value); }
	}

	public static int silver {
		get { return PizzaPrefs.GetInt("Silver", 0); }
		set { PizzaPrefs.SetInt("Silver", value); }
	}

	public static List<TeamInfo> teams = new List<TeamInfo>();
	public static List<CharacterInfo> characters = new List<CharacterInfo>();
	public static int numTotalTeams = 8;	// the squads of the eight factions

	public static bool tutorialMode;
	public static int totalStars;
	public static int totalVirtPurchases;
	public static int totalRealPurchases;
	public static int totalLaunches;
	public static int totalCompletedMissions;

	public static string currentMissionName;
	public static string currentMissionLocation;
	public static int currentMissionDifficulty;

	// the saved form each team was built from or last written as; a team whose save changed since is built again
	private static Dictionary<int, string> loadedForms = new Dictionary<int, string>();

	// a team set by hand, played while no created squad is selected (a level started on its own)
	private static TeamInfo assignedTeam;

	// the selected squad's team, built again from its save when that changed (the menus edit the saves)
	public static TeamInfo currSquadInfo {
		get {
			int index = CurrentlySelectedSquadIndex;
			TeamInfo team = teamWithIndex(index);
			if (team == null || saveChanged(index)) {
				team = loadTeam(index);
			}
			return team != null ? team : assignedTeam;
		}
		set {
			assignedTeam = value;
			if (value != null && value.squadIndex > 0) {
				teams.Remove(teamWithIndex(value.squadIndex));
				teams.Add(value);
				loadedForms[value.squadIndex] = savedForm(value.squadIndex);
				listCharacters();
			}
		}
	}

	public static string currMissionLocationShort() {
		if (currentMissionLocation == null) {
			return string.Empty;
		}
		return currentMissionLocation.Substring(0, Mathf.Min(3, currentMissionLocation.Length)).ToLower();
	}

	public static int getSilver() {
		return silver;
	}

	public static void addSilver(int amount) {
		silver += amount;
	}

	// no team in the profile nor created squad in the save goes by that name
	public static bool isTeamNameAvailable(string teamName) {
		for (int i = 0; i < teams.Count; i++) {
			if (teams[i].teamName == teamName) {
				return false;
			}
		}
		for (int i = 1; i <= numTotalTeams || PizzaPrefs.HasKey("Squad" + i); i++) {
			TeamInfo saved = new TeamInfo(i);
			if (saved.isCreated && saved.teamName == teamName) {
				return false;
			}
		}
		return true;
	}

	public static void loadPlayerInfo() {
		totalStars = PizzaPrefs.GetInt("TotalStars", 0);
		totalVirtPurchases = PizzaPrefs.GetInt("TotalVirtPurchases", 0);
		totalRealPurchases = PizzaPrefs.GetInt("TotalRealPurchases", 0);
		totalCompletedMissions = PizzaPrefs.GetInt("TotalCompletedMissions", 0);
		totalLaunches = PizzaPrefs.GetInt("TotalLaunches", 0) + 1;
		PizzaPrefs.SetInt("TotalLaunches", totalLaunches);
		GameManager.dbnoMode = PizzaPrefs.GetInt("Permadeath", 0) == 1;	// the setting as saved (its toggle sets it too, once the settings page opens)
	}

	public static void savePlayerInfo() {
		PizzaPrefs.SetInt("TotalStars", totalStars);
		PizzaPrefs.SetInt("TotalVirtPurchases", totalVirtPurchases);
		PizzaPrefs.SetInt("TotalRealPurchases", totalRealPurchases);
		PizzaPrefs.SetInt("TotalCompletedMissions", totalCompletedMissions);
		PizzaPrefs.SetInt("TotalLaunches", totalLaunches);
	}

	// the legacy equipment (itemTypes) and who owns it
	public static void loadInventoryFromSaveGame() {
		Inventory.LoadInventoryItems();
	}

	public static void saveInventoryToSaveGame() {
		Inventory.SaveInventoryEquipmentStates();
	}

	// every created squad, the factions' and any squad made past them
	public static void loadTeamsFromSaveGame() {
		teams.Clear();
		loadedForms.Clear();
		for (int i = 1; i <= numTotalTeams || PizzaPrefs.HasKey("Squad" + i); i++) {
			TeamInfo team = new TeamInfo(i);
			if (team.isCreated) {
				teams.Add(team);
				loadedForms[i] = savedForm(i);
			}
		}
	}

	public static void saveTeamsToSaveGame() {
		for (int i = 0; i < teams.Count; i++) {
			int index = teams[i].squadIndex;
			if (index > 0 && !saveChanged(index)) {
				teams[i].saveTeam();
				loadedForms[index] = savedForm(index);
			}
		}
	}

	public static void loadCharactersFromSaveGame() {
		for (int i = 0; i < teams.Count; i++) {
			loadMembers(teams[i]);
		}
		listCharacters();
	}

	// writes the soldiers back to their saves; a squad whose save changed since it was read (a menu edited it) keeps that
	public static void saveCharactersToSaveGame() {
		for (int i = 0; i < teams.Count; i++) {
			TeamInfo team = teams[i];
			int index = team.squadIndex;
			if (index <= 0 || saveChanged(index)) {
				continue;
			}
			for (int n = 0; n < team.teamMembers.Count && n < 4; n++) {
				MetroSaveDataSquaddie sq = squaddieSave(index, n + 1);
				writeSquaddie(team.teamMembers[n], sq);
				sq.Save();
			}
			loadedForms[index] = savedForm(index);
		}
	}

	private static TeamInfo teamWithIndex(int index) {
		for (int i = 0; i < teams.Count; i++) {
			if (teams[i].squadIndex == index) {
				return teams[i];
			}
		}
		return null;
	}

	private static bool saveChanged(int index) {
		string form;
		return !loadedForms.TryGetValue(index, out form) || form != savedForm(index);
	}

	private static string savedForm(int index) {
		string form = PizzaPrefs.GetString("Squad" + index, string.Empty);
		for (int n = 1; n <= 4; n++) {
			form += "\n" + PizzaPrefs.GetString("Squad" + index + "Soldier" + n, string.Empty);
		}
		return form;
	}

	// (re)builds one squad's team in the list; null when that squad was never created
	private static TeamInfo loadTeam(int index) {
		TeamInfo old = teamWithIndex(index);
		if (old != null) {
			teams.Remove(old);
		}
		TeamInfo team = new TeamInfo(index);
		if (!team.isCreated) {
			listCharacters();
			return null;
		}
		teams.Add(team);
		loadMembers(team);
		listCharacters();
		return team;
	}

	private static void loadMembers(TeamInfo team) {
		team.teamMembers.Clear();
		for (int n = 1; n <= 4; n++) {
			if (PizzaPrefs.HasKey("Squad" + team.squadIndex + "Soldier" + n)) {
				team.addTeamMember(readSquaddie(squaddieSave(team.squadIndex, n)));
			}
		}
		loadedForms[team.squadIndex] = savedForm(team.squadIndex);
	}

	private static void listCharacters() {
		characters.Clear();
		for (int i = 0; i < teams.Count; i++) {
			characters.AddRange(teams[i].teamMembers);
		}
	}

	// the squaddie's save object: MetroData's when there is one (so both stay alike), else one read from the store
	private static MetroSaveDataSquaddie squaddieSave(int squad, int soldier) {
		if (MetroData.Instance != null) {
			return MetroData.Instance.GetSquaddie(squad, soldier);
		}
		GameObject go = new GameObject("Sq" + squad + "Squaddie" + soldier);
		go.SetActive(false);
		MetroSaveDataSquaddie sq = go.AddComponent<MetroSaveDataSquaddie>();
		sq.squadID = squad;
		sq.soldierID = soldier;
		sq.Load();
		Object.Destroy(go);
		return sq;
	}

	private static CharacterInfo readSquaddie(MetroSaveDataSquaddie sq) {
		CharacterInfo c = new CharacterInfo(sq.firstName, sq.lastName);
		c.portrait = sq.portrait;
		c.level = sq.level;
		c.experience = sq.experience;
		c.skillPoints = sq.skillPoints;
		c.isDead = sq.isDead;
		c.lifetimeKills = sq.lifetimeKills;
		c.lifetimeAssists = sq.lifetimeAssists;
		c.lifetimeDamageTaken = sq.lifetimeDamageTaken;
		c.lifetimeSpecialActions = sq.lifetimeSpecialActions;
		c.health.rating = sq.health;
		c.speed.rating = sq.speed;
		c.accuracy.rating = sq.accuracy;
		c.reaction.rating = sq.reaction;
		c.evasion.rating = sq.evasion;
		c.special.rating = sq.special;
		LocStrings.Init();
		c.setSpecialization((CharacterInfo.EnumeratedSpec)sq.specID);
		c.patchID = sq.patchID;
		c.patchID2 = sq.patchID2;
		c.uniformColor = sq.uniformColor;
		c.vestColor = sq.vestColor;
		c.helmetColor = sq.helmetColor;
		c.hasSecondSlot = sq.hasSecondSlot;
		c.loadout.Load(sq.loadout);	// the parts the legacy weapon screens equip, under the gun and slots the save names
		c.loadout.gunId = sq.gun;	// on the new soldier's default loadout, whose stock attachments the legacy weapon screens read
		c.loadout.invSlot0 = sq.invSlot0;
		c.loadout.invSlot1 = sq.invSlot1;
		c.loadout.metroGunID = sq.gunId;
		c.loadout.uniform = sq.uniform;
		c.loadout.alternateUniform = sq.alternateUniform;
		c.loadout.vest = sq.vest;
		c.loadout.helmet = sq.helmet;
		c.loadout.alternateHelmet = sq.alternateHelmet;
		c.loadout.facegear = sq.facegear;
		c.loadout.alternateFacegear = sq.alternateFacegear;
		return c;
	}

	// what a mission and its report change: progress, stats, looks, class and loadout
	private static void writeSquaddie(CharacterInfo c, MetroSaveDataSquaddie sq) {
		sq.firstName = c.firstName;
		sq.lastName = c.lastName;
		sq.name = c.FullName;
		sq.portrait = c.portrait;
		sq.level = c.level;
		sq.experience = c.experience;
		sq.skillPoints = c.skillPoints;
		sq.isDead = c.isDead;
		sq.lifetimeKills = c.lifetimeKills;
		sq.lifetimeAssists = c.lifetimeAssists;
		sq.lifetimeDamageTaken = c.lifetimeDamageTaken;
		sq.lifetimeSpecialActions = c.lifetimeSpecialActions;
		sq.health = c.health.rating;
		sq.speed = c.speed.rating;
		sq.accuracy = c.accuracy.rating;
		sq.reaction = c.reaction.rating;
		sq.evasion = c.evasion.rating;
		sq.special = c.special.rating;
		sq.specID = (int)c.enumeratedSpec;
		sq.patchID = c.patchID;
		sq.patchID2 = c.patchID2;
		sq.uniformColor = c.uniformColor;
		sq.vestColor = c.vestColor;
		sq.helmetColor = c.helmetColor;
		sq.hasSecondSlot = c.hasSecondSlot;
		sq.SetLoadout(c.loadout);
		sq.gun = c.loadout.gunId;
		sq.gunId = c.loadout.metroGunID;
		sq.invSlot0 = c.loadout.invSlot0;
		sq.invSlot1 = c.loadout.invSlot1;
		sq.uniform = c.loadout.uniform;
		sq.alternateUniform = c.loadout.alternateUniform;
		sq.vest = c.loadout.vest;
		sq.helmet = c.loadout.helmet;
		sq.alternateHelmet = c.loadout.alternateHelmet;
		sq.facegear = c.loadout.facegear;
		sq.alternateFacegear = c.loadout.alternateFacegear;
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class PlayerValues {
	// cast from the squad index: 1 SEALs, 2 Special Forces, 3 Rangers, 4 JTF2, 5 SAS, 6 KSK, 7 Spetsnaz, 8 Frozen Synapse
	public enum TeamType {None, Seals, SpecialForces, Rangers, Canada, UK, Germany, Russia, FrozenSynapse};

	public static int CurrentlySelectedSquadIndex;
	public static TeamInfo currSquadInfo;
	public static List<TeamInfo> teams = new List<TeamInfo>();
	public static List<CharacterInfo> characters = new List<CharacterInfo>();
	public static int numTotalTeams;

	public static bool tutorialMode;
	public static int silver;
	public static int totalStars;
	public static int totalVirtPurchases;
	public static int totalRealPurchases;
	public static int totalLaunches;
	public static int totalCompletedMissions;

	public static string currentMissionName;
	public static string currentMissionLocation;
	public static int currentMissionDifficulty;

	public static string currMissionLocationShort() {
		return null;
	}

	public static int getSilver() {
		return 0;
	}

	public static void addSilver(int amount) {
	}

	public static bool isTeamNameAvailable(string teamName) {
		return false;
	}

	public static void loadPlayerInfo() {
	}

	public static void savePlayerInfo() {
	}

	public static void loadCharactersFromSaveGame() {
	}

	public static void saveCharactersToSaveGame() {
	}

	public static void loadTeamsFromSaveGame() {
	}

	public static void saveTeamsToSaveGame() {
	}

	public static void loadInventoryFromSaveGame() {
	}

	public static void saveInventoryToSaveGame() {
	}
}

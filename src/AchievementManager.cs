using UnityEngine;

// The achievements. No platform takes them here: each one is kept in PizzaPrefs, "Achievement_<id>" = 1 once earned,
// and what builds up over missions is counted in "AchievementCount_<id>".
public class AchievementManager {

	public static void madeSEALS() {
		earn("MadeSEALs");
	}

	public static void madeSF() {
		earn("MadeSF");
	}

	public static void madeRangers() {
		earn("MadeRangers");
	}

	public static void madeJTF2() {
		earn("MadeJTF2");
	}

	public static void madePetrovsShard() {
		earn("MadePetrovsShard");
	}

	public static void useTactic() {
		count("Tactics", 1);
	}

	public static void assisted() {
		count("Assists", 1);
	}

	public static void grenade() {
		count("Grenades", 1);
	}

	public static void bombDefused() {
		count("BombsDefused", 1);
	}

	public static void enemiesStunned(int count) {
		AchievementManager.count("EnemiesStunned", count);
	}

	public static void frozenSynapseEnemyKilled() {
		count("FrozenSynapseKills", 1);
	}

	public static void clearFrozenSynapseLevel(int squad) {
		earn("ClearedFrozenSynapseLevelSquad" + squad);
	}

	public static void completedMissionOnMediumNoDamage() {
		earn("NoDamageOnMedium");
	}

	// the most stars the player has held
	public static void getStars(int totalStars) {
		if (totalStars > PizzaPrefs.GetInt("AchievementCount_Stars", 0)) {
			PizzaPrefs.SetInt("AchievementCount_Stars", totalStars);
		}
	}

	private static void earn(string id) {
		PizzaPrefs.SetInt("Achievement_" + id, 1);
	}

	private static void count(string id, int amount) {
		PizzaPrefs.SetInt("AchievementCount_" + id, PizzaPrefs.GetInt("AchievementCount_" + id, 0) + amount);
	}
}

// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class AchievementManager {

	public static void madeSEALS() {
	}

	public static void madeSF() {
	}

	public static void madeRangers() {
	}

	public static void madeJTF2() {
	}

	public static void madePetrovsShard() {
	}

	public static void useTactic() {
	}

	public static void assisted() {
	}

	public static void grenade() {
	}

	public static void bombDefused() {
	}

	public static void enemiesStunned(int count) {
	}

	public static void frozenSynapseEnemyKilled() {
	}

	public static void clearFrozenSynapseLevel(int squad) {
	}

	public static void completedMissionOnMediumNoDamage() {
	}

	public static void getStars(int totalStars) {
	}
}

/*
 * Keeps end-of-mission tallies in static fields so other code can fill them before this popup
 * exists, then copies some of them into TextMesh labels when SetLabels runs. Statics keep their
 * values across instances until something resets them.
 */
using UnityEngine;

public class PostActionPopup : MonoBehaviour {
	public static int roundsUsed = 0;
	public static int enemiesKilled = 0;
	public static float timeTaken = 0;
	public static int wounded = 0;
	public static int criticallyWounded = 0;
	public static int equipmentUpkeep = 0;
	public static float diffBonus = 0;
	public static int consumablesUsed = 0;
	public static int fragsUsed = 0;
	public static int flashUsed = 0;
	public static int energyUsed = 0;
	public static int medpackUsed = 0;
	public static int advmedpackUsed = 0;
	public static int sniperUsed = 0;

	public static int totalSilver = 0;
	public static int totalXp = 0;

	public TextMesh roundsUsedText;
	public TextMesh timeTakenText;
	public TextMesh woundedText;
	public TextMesh criticallyWoundedText;
	public TextMesh equipmentUpkeepText;
	public TextMesh difficultyBonusText;
	public TextMesh consumablesUsedText;
	public TextMesh silverRewardText;
	public TextMesh xpRewardText;

	public TextMesh successText;

	/// <summary>
	/// Chooses the heading by outcome from the localized string table; the lookup throws if the
	/// "success" or "failure" key is missing.
	/// </summary>
	public void SetLabels(bool won) {
		if (won) {
			successText.text = LocStrings.strings["success"];
		} else {
			successText.text = LocStrings.strings["failure"];
		}

		// Labels and their sources do not pair by name: this label gets enemiesKilled, and the
		// next gets a turn count read through GameManager.m rather than timeTaken.
		roundsUsedText.text = enemiesKilled.ToString();
		timeTakenText.text = GameManager.m.currentTurn.ToString();
		woundedText.text = wounded.ToString();
		criticallyWoundedText.text = criticallyWounded.ToString();
		equipmentUpkeepText.text = equipmentUpkeep.ToString();
		difficultyBonusText.text = diffBonus.ToString();
		consumablesUsedText.text = consumablesUsed.ToString();

		silverRewardText.text = totalSilver.ToString ();
	}

	public void ButtonPressed(string buttonId){

	}
}

/*
 * Writes a mission summary into NGUI labels from static counters set elsewhere, so Init must run
 * after they are filled. The right column stacks one value per line, each colour-tagged by whether
 * it counts as good or bad, and two labels show the silver and XP totals.
 */
using UnityEngine;

public class PostActionReport : MonoBehaviour {

	public static int roundsUsed = 0;
	public static float timeTaken = 0;
	public static int wounded = 0;
	public static int criticallyWounded = 0;
	public static int intelligenceFound =  0;
	public static int equipmentUpkeep =  0;
	public static float diffBonus =  0;
	public static int totalSilver = 0;
	public static int totalXp = 0;
	public static bool leveledUpSquad = false;

	public UILabel leftText;
	public UILabel rightText;

	public UILabel totalSilverLabel;
	public UILabel totalXpLabel;
	public UILabel totalIpLabel;

	private static string colorWhite = "[ffffff]";
	private static string colorRed = "[ff0000]";
	private static string colorGreen = "[00ff00]";

	public void Init(){
		leftText.text = LocStrings.strings["afterActionReport"].ToUpper();

		string newText = roundsUsed.ToString() + "\n";
		int minutes = 0;
		// Splits seconds into whole minutes by repeated subtraction, leaving only the remainder in
		// the static timeTaken; for example, 125.5 gives 2 minutes and 5.5, shown as "2:05.50",
		// while 42.3 shows as "42.30".
		while(timeTaken >= 60f){ minutes++; timeTaken -= 60f;}
		newText += ((minutes > 0) ? (minutes.ToString () + ":") : string.Empty)+string.Format("{0:00.00}",timeTaken) + "\n";
		newText += ((wounded>0)?colorRed:colorGreen)+wounded.ToString() + "\n";
		newText += ((criticallyWounded>0)?colorRed:colorGreen)+criticallyWounded.ToString() + "\n";
		newText += ((intelligenceFound > 0)?colorGreen:colorWhite)+intelligenceFound.ToString() + "\n";
		// Upkeep always shows as a red cost; the "0,0" format groups digits, so 1500 becomes
		// "1,500" and 5 becomes "05".
		newText += colorRed+"-$"+string.Format("{0:0,0}",equipmentUpkeep) + "\n";
		newText += ((diffBonus > 0f)?colorGreen:colorWhite)+"+"+string.Format("{0:0.0}",diffBonus) + "%\n";

		rightText.text = newText;

		totalSilverLabel.text = LocStrings.strings["totalSilver"].ToUpper() + "\n" + totalSilver;
		totalXpLabel.text = LocStrings.strings["totalXp"].ToUpper() + "\n" + totalXp;
	}
}

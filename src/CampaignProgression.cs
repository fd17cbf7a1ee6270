// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class CampaignProgression {
	public static int fuel;

	public static void UseFuel(int amount) {
	}
}

using UnityEngine;

// Small helpers of the studio's code.
public class GarnotixExtensions {
	// rich-text colour tags, closed by "</color>"
	public static string colOrange = "<color=#f26f21>";
	public static string colLime = "<color=lime>";

	// value brought into [min, max) by adding or taking whole turns of (max - min)
	public static float WrapValue(float value, int min, int max) {
		float range = max - min;
		if (range <= 0f) {
			return min;
		}
		value = (value - min) % range;
		if (value < 0f) {
			value += range;
		}
		return value + min;
	}

	// true with a chance of chances in outOf
	public static bool Chance(int chances, int outOf) {
		return Random.Range(0, outOf) < chances;
	}
}

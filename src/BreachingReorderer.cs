// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class BreachingReorderer : MonoBehaviour {
	public static bool resolving;

	public int[] reversePortraitLocations;

	public void Init() {
	}
}

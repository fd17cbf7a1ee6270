// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class LoadScreen : MonoBehaviour {
	public static string levelToLoad;
	public static string menuLevel;
	public static string levelComingFrom;
	public static string missionLocation;

	public void UpdateProgress() {
	}
}

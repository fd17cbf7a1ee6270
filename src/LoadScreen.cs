using UnityEngine;

// The loading screen of the LoadingLand scene: loads levelToLoad (the menus, the report and the missions set it first).
// LoadHelper ticks it each frame; the level's load is asked for on the first tick.
public class LoadScreen : MonoBehaviour {
	public static string levelToLoad;
	public static string levelComingFrom;	// the mission to replay from the after-action report (set by who leaves the mission)
	public static string missionLocation;	// shown while a mission loads

	public TextMesh locationText;

	private bool loading;

	// the desktop menu on the desktop players and editors (as GameCamera tells them apart), the Metro menu elsewhere
	public static string menuLevel {
		get {
			RuntimePlatform p = Application.platform;
			bool desktop = Application.isEditor || p == RuntimePlatform.WindowsPlayer || p == RuntimePlatform.OSXPlayer || p == RuntimePlatform.LinuxPlayer
				|| p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.OSXEditor;
			return desktop ? "PCMenu" : "MetroUI";
		}
	}

	void Awake() {
		if (locationText != null) {
			locationText.text = levelToLoad == menuLevel || missionLocation == null ? string.Empty : missionLocation;
		}
	}

	public void UpdateProgress() {
		if (!loading) {
			loading = true;
			Application.LoadLevel(levelToLoad);
		}
	}
}

using UnityEngine;

// The game's own clock: real time, unaffected by Time.timeScale, so that the cameras, the HUD and the
// path graphics keep moving while the game is slowed down (Time.timeScale 0.001 or less) for planning.
public class GarnotixTimer {

	public static float time {
		get { return Time.realtimeSinceStartup; }
	}

	public static float deltaTime {
		get {
			if (Time.timeScale <= 0f) {
				return 0f;
			}
			return Time.deltaTime / Time.timeScale;
		}
	}
}

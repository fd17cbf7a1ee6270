using UnityEngine;

// The game's logger: every message goes to Unity's console.
public class ScDebug {

	public static void Log(object message) {
		Debug.Log(message);
	}
}

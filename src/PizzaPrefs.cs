// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PizzaPrefs {

	public static bool HasKey(string key) {
		return false;
	}

	public static int GetInt(string key, int defaultValue) {
		return 0;
	}

	public static void SetInt(string key, int value) {
	}

	public static float GetFloat(string key, float defaultValue) {
		return 0f;
	}

	public static void SetFloat(string key, float value) {
	}

	public static string GetString(string key, string defaultValue) {
		return null;
	}

	public static void SetString(string key, string value) {
	}

	public static void SaveToDisk() {
	}

	public static string LoadCustomLevel(string levelName) {
		return null;
	}

	public static void SaveCustomLevel(string levelName, string levelJson) {
	}
}

/*
 * Every getter and setter goes through Values, so all reads and writes share one static dictionary
 * tied to the file it was loaded from. Custom levels are separate whole files beside that store.
 * Escape and Unescape keep tabs and line breaks inside keys and values from splitting an entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

// The game's own key-value store, kept in memory and written to <PlayerPrefs.folder>/pizzaprefs.txt by SaveToDisk, which each Set calls
// (the game's callers count on the store persisting by itself, as PlayerPrefs does).
// One line a key: kind (i, f, s), key and value, tab-separated, with \ escapes. Read again whenever the folder changes.
public class PizzaPrefs {
	const string fileName = "pizzaprefs.txt";

	static Dictionary<string, object> values = new Dictionary<string, object>();
	static string loadedFrom;

	static Dictionary<string, object> Values() {
		string path = Path.Combine(PlayerPrefs.folder, fileName);
		if (loadedFrom == path) {
			return values;
		}
		// The path is recorded before reading, so a missing file still counts as loaded and gives
		// an empty store.
		loadedFrom = path;
		values = new Dictionary<string, object>();
		if (File.Exists(path)) {
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				// Tabs inside keys and values are escaped, so a well-formed line always splits
				// into exactly three parts; any other line is dropped.
				if (parts.Length != 3) {
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i") {
					values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				} else if (parts[0] == "f") {
					values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				} else {
					values[key] = value;
				}
			}
		}
		return values;
	}

	public static bool HasKey(string key) {
		return Values().ContainsKey(key);
	}

	public static int GetInt(string key, int defaultValue) {
		object v;
		// The stored type must match: after SetFloat("x", 1), GetInt("x", 5) returns 5.
		if (Values().TryGetValue(key, out v) && v is int) {
			return (int)v;
		}
		return defaultValue;
	}

	public static void SetInt(string key, int value) {
		Values()[key] = value;
		SaveToDisk();
	}

	public static float GetFloat(string key, float defaultValue) {
		object v;
		if (Values().TryGetValue(key, out v) && v is float) {
			return (float)v;
		}
		return defaultValue;
	}

	public static void SetFloat(string key, float value) {
		Values()[key] = value;
		SaveToDisk();
	}

	public static string GetString(string key, string defaultValue) {
		object v;
		if (Values().TryGetValue(key, out v) && v is string) {
			return (string)v;
		}
		return defaultValue;
	}

	public static void SetString(string key, string value) {
		Values()[key] = value == null ? string.Empty : value;
		SaveToDisk();
	}

	public static void SaveToDisk() {
		// Calling Values first makes loadedFrom the current folder's file before it is written.
		Dictionary<string, object> all = Values();
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, object> kv in all) {
			string kind = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
			// The "R" format lets a float parse back to the same value when the file is read
			// again.
			string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
			sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
		}
		Directory.CreateDirectory(PlayerPrefs.folder);
		// The whole file is rewritten on every save, not only the changed key.
		File.WriteAllText(loadedFrom, sb.ToString(), Encoding.UTF8);
	}

	// a custom level saved in the prefs folder, else one shipped in Resources; null when neither exists
	public static string LoadCustomLevel(string levelName) {
		string path = Path.Combine(PlayerPrefs.folder, levelName);
		if (File.Exists(path)) {
			return File.ReadAllText(path, Encoding.UTF8);
		}
		// Only when no file of that name exists in the prefs folder.
		TextAsset shipped = Resources.Load(levelName, typeof(TextAsset)) as TextAsset;
		return shipped != null ? shipped.text : null;
	}

	public static void SaveCustomLevel(string levelName, string levelJson) {
		Directory.CreateDirectory(PlayerPrefs.folder);
		File.WriteAllText(Path.Combine(PlayerPrefs.folder, levelName), levelJson, Encoding.UTF8);
	}

	static string Escape(string s) {
		// Backslashes are doubled first, so the backslashes added for tab, \n and \r are not
		// doubled again.
		return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
	}

	static string Unescape(string s) {
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++) {
			if (s[i] == '\\' && i + 1 < s.Length) {
				char c = s[++i];
				// A backslash before any other character yields that character, so "\\\\" gives
				// one backslash. A lone trailing backslash is kept as it is.
				sb.Append(c == 't' ? '\t' : (c == 'n' ? '\n' : (c == 'r' ? '\r' : c)));
			} else {
				sb.Append(s[i]);
			}
		}
		return sb.ToString();
	}
}

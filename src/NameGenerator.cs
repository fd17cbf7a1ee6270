/*
 * Loads two name lists from text assets in Resources, then hands out random picks from them;
 * LoadNames must run first, as the getters index the lists it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// Random soldier names from the text assets firstNames and lastNames (one name a line).
public class NameGenerator {
	public static bool namesLoaded;

	private static List<string> firstNames = new List<string>();
	private static List<string> lastNames = new List<string>();

	public static void LoadNames() {
		firstNames = ReadNames("firstNames");
		lastNames = ReadNames("lastNames");
		namesLoaded = true;
	}

	private static List<string> ReadNames(string asset) {
		List<string> names = new List<string>();
		TextAsset a = Resources.Load(asset, typeof(TextAsset)) as TextAsset;
		StringReader str = new StringReader(a.text);
		string line = str.ReadLine();
		// each line is trimmed and blank ones dropped, so a trailing newline adds no empty name
		while (line != null) {
			line = line.Trim();
			if (line.Length > 0) {
				names.Add(line);
			}
			line = str.ReadLine();
		}
		str.Close();
		return names;
	}

	public static string GetFirstName() {
		// integer Random.Range leaves out its upper bound, so the index runs from 0 to Count - 1
		return firstNames[Random.Range(0, firstNames.Count)];
	}

	public static string GetLastName() {
		return lastNames[Random.Range(0, lastNames.Count)];
	}
}

/*
 * Builds one static table of key-to-text strings from several region-suffixed text resources, and
 * only on the first Init call. Each data line has the form key|text, and any later Init call
 * returns at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LocStrings  {

	public static Dictionary<string, string> strings;
	private static bool initialized = false;
	public static string region = "en";
			
	private static string[] files = {
		"stringsMenu",
		"itemStrings",
		"mapSelectStrings",
		"iap",
		"tutorialtext",
		"tutorialtextPc"
	};
				
	public static void Init () {
		if (initialized) {
			return;
		}
		// Set before loading, so a second Init call made during loading still returns early.
		initialized=true;
		strings = new Dictionary<string, string>();
		foreach (string f in files) {
			LoadFromTextFile(f);
		}
	}
		
	private static void LoadFromTextFile (string file) {
		TextAsset a = Resources.Load(file+"_"+region, typeof(TextAsset)) as TextAsset;
		StringReader str = new StringReader(a.text);
		string line = str.ReadLine();
		while (line != null) {
			if (line.StartsWith("//") || line.Length == 0) {
				line = str.ReadLine();
				continue;//skip comments
			}

			string[] split = line.Split('|');
			// Keys are shared across every file in the files order, and the first occurrence wins.
			// A key that appears in both stringsMenu and tutorialtext keeps the stringsMenu text.
			if (!strings.ContainsKey(split[0])) {
				strings.Add(split[0], split[1].Replace("(nl)", "\n"));
			} else {
				Debug.LogWarning("duplicate localization key found, ignoring: "+split[0]);
			}
			line = str.ReadLine();
			if (line == null) {
				break;
			}
		}
		
		str.Close();
	}
}

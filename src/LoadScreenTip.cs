/*
 * Puts one random loading-screen tip on this object's TextMesh when it wakes. Both tip lists are
 * static and are filled only while gameTips is still null, so later instances reuse them. Each
 * list is read from a region-suffixed text resource. The menu list is chosen when the level being
 * loaded is the menu level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LoadScreenTip : MonoBehaviour {
	private static List<string> gameTips;
	private static List<string> menuTips;

	void Awake () {
		if (gameTips == null) {
			LoadTips();
		}
		
		if (LoadScreen.levelToLoad == LoadScreen.menuLevel) {
			GetComponent<TextMesh>().text = menuTips[Random.Range(0, menuTips.Count)];
		} else {
			GetComponent<TextMesh>().text = gameTips[Random.Range(0, gameTips.Count)];
		}
	}
	
	
	private void LoadTips() {
		gameTips = new List<string>();
		menuTips = new List<string>();
		
		TextAsset a = Resources.Load("loadScreenGameTips_"+LocStrings.region, typeof(TextAsset)) as TextAsset;
		StringReader str = new StringReader(a.text);
		
		string line = str.ReadLine();
		if (line != null) {
			// Each line is one tip, and the literal marker (nl) becomes a real line break, so
			// "A(nl)B" shows as two rows.
			line = line.Replace("(nl)", "\n");
			gameTips.Add(line);
		}
		
		while (line != null) {
			line = str.ReadLine();
			if (line == null) {
				break;
			}
			line = line.Replace("(nl)", "\n");
			gameTips.Add(line);
		}
		
		str.Close();
		
		a = Resources.Load("loadScreenMenuTips_"+LocStrings.region, typeof(TextAsset)) as TextAsset;
		str = new StringReader(a.text);
		
		line = str.ReadLine();
		if (line != null) {
			line = line.Replace("(nl)", "\n");
			menuTips.Add(line);
		}
		
		while (line!=null) {
			line = str.ReadLine();
			if (line == null) {
				break;
			}
			line = line.Replace("(nl)", "\n");
			menuTips.Add(line);
		}
		
		str.Close();
	}
	

}

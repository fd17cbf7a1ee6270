using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleConsole : MonoBehaviour{

	public int maximumLines = 13;
	public float lineLifetime = 5.0f;
	private UILabel uiLabel;
	private List<float> lineCreationTimes;
	private List<string> lines;
	private string lastConsole = string.Empty;

	public static BattleConsole c; //-Instance variable.

	void Awake() {

		c = this;
		uiLabel = this.GetComponent<UILabel>();

		if(lines == null) { //-Means we have no memory.
			lineCreationTimes = new List<float>();
			lines = new List<string>();
			lastConsole = string.Empty;
		}
	}

	void Update () {

		for(int i = 0; i < lines.Count; i++) { //-Clear lines if their lifetimes are due.
			if((Time.realtimeSinceStartup - lineCreationTimes[i]) > lineLifetime) {
				lines.RemoveAt(i);
				lineCreationTimes.RemoveAt(i);
				i--;
			}
		}

		string fullString = string.Empty;

		foreach(string line in lines) {

			fullString += line + "\n";
		}

		//-Takes away last new line.
		fullString = fullString.TrimEnd('\n');
				
		if(fullString != lastConsole) {
			uiLabel.text = fullString;
			lastConsole = fullString;
		}
	}

	public void Log(System.Object o) {

		//-Code to ensure we foster the maximum amount of lines in the console.
		if(lines.Count == maximumLines) {

			lines.RemoveAt(0);
			lineCreationTimes.RemoveAt(0);
		}

		lines.Add(o.ToString());
		lineCreationTimes.Add(Time.realtimeSinceStartup);
	}
}

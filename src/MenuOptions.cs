/*
 * Builds, once per run, a static table of hex menu options from the hexMenuOptions text resource,
 * translating label and description keys through LocStrings. Child identifiers are stored as
 * strings first and turned into object links only after every line is read, so a child may be
 * defined after its parent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class MenuOptions
{
	static bool initialized;
	
	public MenuOptions ()
	{
	}
	
	public static Dictionary<string,HexMenuOption> options = null;
	public static void Init()
	{
		if(initialized)
		{
			return;
		}
		initialized = true;
		
		LocStrings.Init();
		
		// load options...
		options = new Dictionary<string,HexMenuOption>();
		TextAsset ta = Resources.Load("hexMenuOptions", typeof(TextAsset)) as TextAsset;
		StringReader re = new StringReader(ta.text);
		
		string tLine = re.ReadLine();
		while(tLine!=null)
		{
			if(tLine.StartsWith("//") || tLine.Length==0)
			{
				tLine = re.ReadLine();
			}
			else
			{
				// Fields are identifier|labelKey|descKey|icon|includeParent|child...; a line with
				// exactly five fields is a leaf option.
				string[] parts = tLine.Split(new char[]{'|'});
				HexMenuOption hmo = new HexMenuOption();
				hmo.accessBlocked = false;
				hmo.identifier = parts[0];
				hmo.label = LocStrings.strings[parts[1]];		
				hmo.description = LocStrings.strings[parts[2]];
				hmo.iconPath = parts[3];
				if(hmo.iconPath == string.Empty)
				{
					hmo.iconPath = "UI_Icon_tactics";
				}
				hmo.includeParentInCall = parts[4]=="true";
				for(int i=5;i<parts.Length;i++)
				{
					hmo.childrenIndexes.Add( parts[i] );
				}
				options.Add(hmo.identifier, hmo);
				tLine = re.ReadLine();
			}
			if(tLine==null){break;}
		}
		
		foreach(string myKey in options.Keys)
		{
			foreach(string childKey in options[myKey].childrenIndexes)
			{
				// Every child identifier must match some line's identifier, otherwise the lookup
				// throws.
				options[myKey].children.Add(options[childKey]);
			}
			options[myKey].childrenIndexes.Clear();
		}
		
		
		re.Close();
		ScDebug.Log("loaded "+options.Keys.Count+" menu options.");
	}
}

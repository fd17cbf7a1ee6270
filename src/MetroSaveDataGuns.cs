using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public class MetroSaveDataGuns : MetroSaveDataItem
{
	const char separator = '`';
	
	private static int highestGunIndex = 0;
	
	private static Dictionary<int, MetroGunSaveInfo> gunSave = new Dictionary<int, MetroGunSaveInfo>();
	public static Dictionary<int, MetroGunSaveInfo> GunSave
	{
		get { return gunSave; }
		set { gunSave = value;}
	}
	
	public static void Initialize()
	{
		// Only the first call with an empty table reads the prefs; later calls leave the table as
		// it is.
		if (gunSave.Count == 0)
		{
			highestGunIndex = 0;
			gunSave.Clear();
			
			string total = PizzaPrefs.GetString("save_GunDatabase", string.Empty);
			
			if (total != string.Empty)
			{
				// The stored string is split on '|' and only the third segment holds the gun
				// records; fewer than three segments throws.
				LoadFromItems(total.Split('|')[2]);
			}
		}
	}
	
	public string items;
	
	public static void LoadFromItems(string theItems)
	{
		string[] guns = theItems.Split(separator);
		
		foreach (string gunDatum in guns)
		{
			string[] attributes = gunDatum.Split(',');
			
			// The trailing separator leaves an empty last element, which is skipped here.
			if (attributes[0] == string.Empty)
			{
				continue;
			}
			
			MetroGunSaveInfo aGun = new MetroGunSaveInfo();
			
			aGun.gunIndex = int.Parse(attributes[0]);
			
			// Tracks the largest loaded index so that Add continues numbering above it.
			if (aGun.gunIndex > highestGunIndex)
			{
				highestGunIndex = aGun.gunIndex;
			}
			
			aGun.customName = attributes[1];
			
			string[] details = attributes[2].Split('+');
			aGun.accuracy = int.Parse(details[0]);
			aGun.weight = float.Parse(details[1],System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			aGun.noise = float.Parse(details[2],System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			aGun.damage = float.Parse(details[3],System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			aGun.fireDelay = float.Parse(details[4],System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			
			details = attributes[3].Split('+');
			aGun.baseGunId = details[0];
			aGun.baseGunColor = int.Parse(details[1]);
			
			details = attributes[4].Split('+');
			aGun.suppId = details[0];
			aGun.suppColor = int.Parse(details[1]);
			
			details = attributes[5].Split('+');
			aGun.triggerId = details[0];
			aGun.triggerColor = int.Parse(details[1]);
			
			details = attributes[6].Split('+');
			aGun.gripId = details[0];
			aGun.gripColor = int.Parse(details[1]);
			
			details = attributes[7].Split('+');
			aGun.sightsId = details[0];
			aGun.sightsColor = int.Parse(details[1]);
			
			details = attributes[8].Split('+');
			aGun.irId = details[0];
			aGun.irColor = int.Parse(details[1]);
			
			details = attributes[9].Split('+');
			aGun.lightId = details[0];
			aGun.lightColor = int.Parse(details[1]);

			details = attributes[10].Split('+');
			aGun.gasId = details[0];
			aGun.gasColor = int.Parse(details[1]);
			
            aGun.originalGunId = attributes[11];

			gunSave.Add(aGun.gunIndex, aGun);
		}
	}
	
	/// <summary>
	/// Unknown indexes are ignored, and highestGunIndex is not lowered, so removed indexes are not
	/// handed out again.
	/// </summary>
	public void Remove(MetroGunSaveInfo aGun)
	{
		if (gunSave.ContainsKey(aGun.gunIndex))
		{
			gunSave.Remove(aGun.gunIndex);
		}
	}
	
	public int Add(MetroGunSaveInfo newGun, string cName = "",  bool useHighestGunIndex = true, int indexToUse = 0)
	{	
		if ((cName != string.Empty) && (LocStrings.strings.ContainsKey(cName)))
		{
			cName = LocStrings.strings[cName];
		}
	
		MetroGunSaveInfo aGun = new MetroGunSaveInfo();
		
		aGun.accuracy = newGun.accuracy;
		aGun.weight = newGun.weight;
		aGun.baseGunColor = newGun.baseGunColor;
		aGun.baseGunId = newGun.baseGunId;
		aGun.customName = newGun.customName;
		aGun.damage = newGun.damage;
		aGun.fireDelay = newGun.fireDelay;
		aGun.gasColor = newGun.gasColor;
		aGun.gasId = newGun.gasId;
		aGun.gripColor = newGun.gripColor;
		aGun.gripId = newGun.gripId;
		aGun.gunIndex = newGun.gunIndex;
		aGun.irColor = newGun.irColor;
		aGun.irId = newGun.irId;
		aGun.lightColor = newGun.lightColor;
		aGun.lightId = newGun.lightId;
		aGun.noise = newGun.noise;
		aGun.sightsColor = newGun.sightsColor;
		aGun.sightsId = newGun.sightsId;
		aGun.suppColor = newGun.suppColor;
		aGun.suppId = newGun.suppId;
		aGun.triggerColor = newGun.triggerColor;
		aGun.triggerId = newGun.triggerId;
		aGun.originalGunId = newGun.originalGunId;
		
		// The counter advances even when indexToUse is given, and the returned value is always
		// this new highest index.
		highestGunIndex++;
		aGun.gunIndex = highestGunIndex;
		
		if (cName == string.Empty)
		{
			aGun.customName = LocStrings.strings[newGun.baseGunId];
		}
		else
		{
			aGun.customName = cName;
		}
		
		
		if (useHighestGunIndex)
		{
			// Dictionary.Add throws if the key is already present.
			gunSave.Add(highestGunIndex, aGun);
		}
		else
		{
			gunSave.Add(indexToUse, aGun);
		}
		return highestGunIndex;
	}
	
	public override void Save()
	{
		items = string.Empty;
		foreach (KeyValuePair<int, MetroGunSaveInfo> kvp in gunSave)
		{
			items += kvp.Key.ToString() + ",";
			
			items += kvp.Value.customName + ",";
			
			// Floats are joined using the current culture, so a decimal comma is turned into a dot
			// here, e.g. 2,5 becomes 2.5, which LoadFromItems parses with the invariant culture.
			// The field comma is appended after the Replace so it survives.
			items += (kvp.Value.accuracy + "+" + kvp.Value.weight + "+" + kvp.Value.noise + "+" + kvp.Value.damage + "+" + kvp.Value.fireDelay).Replace(",", ".") + ",";
			
			items += kvp.Value.baseGunId + "+" + kvp.Value.baseGunColor + ",";
			
			items += kvp.Value.suppId + "+" + kvp.Value.suppColor + ",";
			
			items += kvp.Value.triggerId + "+" + kvp.Value.triggerColor + ",";
			
			items += kvp.Value.gripId + "+" + kvp.Value.gripColor + ",";
			
			items += kvp.Value.sightsId + "+" + kvp.Value.sightsColor + ",";
			
			items += kvp.Value.irId + "+" + kvp.Value.irColor + ",";
			
			items += kvp.Value.lightId + "+" + kvp.Value.lightColor + ",";
			
			items += kvp.Value.gasId + "+" + kvp.Value.gasColor + ",";
			
			// Each record ends with the separator, so ids and names must not contain ',', '+' or
			// '`'.
			items += kvp.Value.originalGunId + separator;
		}
		
		base.Save();
	}
	
	public override void Load()
	{
		base.Load();
		
		// Clearing before parsing keeps Add from throwing on keys left from an earlier load.
		highestGunIndex = 0;
		gunSave.Clear();
		
		if (items == string.Empty)
		{
			return;
		}
		
		LoadFromItems(items);
	}
	
	/// <summary>
	/// True as soon as one saved gun is not in use by the owned weapon list.
	/// </summary>
	public bool HaveGuns()
	{
		List<MetroGunSaveInfo> gunsLeft = new List<MetroGunSaveInfo>();
		foreach (KeyValuePair<int, MetroGunSaveInfo> kvp in GunSave)
		{
			gunsLeft.Add(kvp.Value);
		}
		
		foreach (MetroGunSaveInfo g in gunsLeft)
		{
			int dummy = 0;
			int dummy1 = 0;
			bool anInUse = MetroOwnedWeaponList.GunIdInUse(g.gunIndex, out dummy, out dummy1);
			
			if (!anInUse)
			{
				return true;
			}
		}
		return false;
	}
	
}

/*
 * Describes one weapon entry in a list UI. It turns raw weapon numbers into five clamped 0-1 bar
 * values and into two sets of display strings (`GetStatDesc` and `GetStatDescPC`), which differ
 * only in how units are attached. Equipping writes this object's name and the gun index from
 * `includedParts` onto a squaddie save record for the chosen squad.
 */
using UnityEngine;
using System;

[AddComponentMenu("MetroUI/Data Weapon")]
public class MetroListDataWeapon : MetroListDataItem
{
	public int accuracy;
	public float noise;
	public float damage;
	public float fireDelay;
	public float range = 50;

	public bool usesBaseStats;
	public int baseAccuracy;
	public float baseWeight;
	public float baseNoise;
	public float baseDamage;
	public float baseFireDelay;

	public Gun.gunType myType;//type so we can have consumable slots

	//helps place only the right attachments on a weapon
	public MetroGunSaveInfo includedParts;
	public bool suppressorSlot;
	public bool triggerSlot;
	public bool gripSlot;
	public bool opticSlot;
	public bool irSlot;
	public bool lightSlot;
	public bool gasSystemSlot;
	
	/// <summary>
	/// Same five indices used by every stat method below.
	/// </summary>
	public override int GetStatCount()
	{
		return 5;
	}

	public override string GetStatName(int aIndex)
	{
		switch (aIndex)
		{
		case 0:	return LocStrings.strings["accuracy"];
		case 1:	return LocStrings.strings["noise"];
		case 2:	return LocStrings.strings["damage"];
		case 3:	return LocStrings.strings["rateOfFire"];
		case 4:	return LocStrings.strings["range"];
		}
		return "Error";
	}
	
	public override string GetAttribute(int aIndex)
	{
		switch (aIndex)
		{
		case 0:	return "accuracy";
		case 1:	return "noise";
		case 2:	return "damage";
		case 3:	return "rateOfFire";
		case 4: return "range";
		}
		return "Error";
	}

	/// <summary>
	/// Indices map as 0 accuracy, 1 noise, 2 damage, 3 fire delay, 4 range. Accuracy always gets an
	/// explicit sign, so 8 gives "+8" and -12 gives "-12". Noise is shown times 12, so 0.25 gives
	/// "3". Negative noise or damage gives "0".
	/// </summary>
	public override string GetStatDesc(int aIndex)
	{	
		float val = GetStatValue(aIndex);
		switch (aIndex)
		{
			case 0:	
			{
				if(accuracy >= 0)
				{
					if(usesBaseStats && (baseAccuracy != accuracy))
					{
						if (baseAccuracy < accuracy) {
							return "+"+Math.Round((double)accuracy,2);
						} else {
							return "+"+Math.Round((double)accuracy,2);
						}
					}
					else
					{
						return "+"+Math.Round((double)accuracy,2);
					}
				}
				else
				{
					if(usesBaseStats && (baseAccuracy != accuracy))
					{
						
						if (baseAccuracy < accuracy) {
							return "-"+Mathf.Abs((float)Math.Round((double)accuracy,2));
						} else {
							return "-"+Mathf.Abs((float)Math.Round((double)accuracy,2));
						}
					}
					else
					{
						return "-"+Mathf.Abs((float)Math.Round((double)accuracy,2));
					}
				}
			}
			case 1:
			{
				if(noise >= 0.0f)
				{
					if(usesBaseStats && (baseNoise != noise))
					{
						if (baseNoise < noise) {
							return ""+Math.Round(noise*12,2);
						} else {
							return ""+Math.Round(noise*12,2);
						}
					}
					else
					{
						return ""+Math.Round(noise*12,2)+"";
					}
				}
				else
				{
					if(usesBaseStats && (baseNoise != noise))
					{
						
						if (baseNoise < noise) {
						return "0";
						} else {
						return "0";
						}
					}
					else
					{
							return "0";
					}
				}
			}
			case 2:
			{
				if(damage >= 0.0f)
				{
					if(usesBaseStats && (baseDamage != damage))
					{
						if (baseDamage < damage) {
						return ""+Math.Round(damage,2);
						} else {
						return ""+Math.Round(damage,2);
						}
					}
					else
					{
						return ""+Math.Round(damage,2)+"";
					}
				}
				else
				{
						return "0";
				}
			}
			case 3:
			{
				// Fire delays below 0.01 are shown as ".01", and units are added only in the
				// non-base branch and in this floor case.
				if(fireDelay >= 0.01)
				{
					if(usesBaseStats && (baseFireDelay != fireDelay))
					{
						
						if (baseFireDelay < fireDelay) {
						return ""+Math.Round(fireDelay,2);
						} else {
						return ""+Math.Round(fireDelay,2);
						}
					}
					else
					{
						
						return ""+Math.Round(fireDelay,2)+" "+LocStrings.strings["rateOfFireUnits"];
					}
				}
				else
				{
					
						return ".01  "+LocStrings.strings["rateOfFireUnits"];
				}
			}
			case 4:
			{
				// Range is shown with a space before the localized units, e.g. "50 " plus units.
				return range + " "+LocStrings.strings["rangeUnits"];
			}
		}
		return "";
	}
	
	/// <summary>
	/// Same as `GetStatDesc`, except fire delay never gets units and range units follow the number
	/// with no space.
	/// </summary>
	public override string GetStatDescPC(int aIndex)
	{	
		float val = GetStatValue(aIndex);
		switch (aIndex)
		{
			case 0:	
			{
				if(accuracy >= 0)
				{
					if(usesBaseStats && (baseAccuracy != accuracy))
					{
						if (baseAccuracy < accuracy) {
							return "+"+Math.Round((double)accuracy,2);
						} else {
							return "+"+Math.Round((double)accuracy,2);
						}
					}
					else
					{
						return "+"+Math.Round((double)accuracy,2);
					}
				}
				else
				{
					if(usesBaseStats && (baseAccuracy != accuracy))
					{
						
						if (baseAccuracy < accuracy) {
							return "-"+Mathf.Abs((float)Math.Round((double)accuracy,2));
						} else {
							return "-"+Mathf.Abs((float)Math.Round((double)accuracy,2));
						}
					}
					else
					{
						return "-"+Mathf.Abs((float)Math.Round((double)accuracy,2));
					}
				}
			}
			case 1:
			{
				if(noise >= 0.0f)
				{
					if(usesBaseStats && (baseNoise != noise))
					{
						if (baseNoise < noise) {
							return ""+Math.Round(noise*12,2);
						} else {
							return ""+Math.Round(noise*12,2);
						}
					}
					else
					{
						return ""+Math.Round(noise*12,2)+"";
					}
				}
				else
				{
					if(usesBaseStats && (baseNoise != noise))
					{
						
						if (baseNoise < noise) {
						return "0";
						} else {
						return "0";
						}
					}
					else
					{
							return "0";
					}
				}
			}
			case 2:
			{
				if(damage >= 0.0f)
				{
					if(usesBaseStats && (baseDamage != damage))
					{
						if (baseDamage < damage) {
						return ""+Math.Round(damage,2);
						} else {
						return ""+Math.Round(damage,2);
						}
					}
					else
					{
						return ""+Math.Round(damage,2)+"";
					}
				}
				else
				{
						return "0";
				}
			}
			case 3:
			{
				if(fireDelay >= 0.01)
				{
					if(usesBaseStats && (baseFireDelay != fireDelay))
					{
						
						if (baseFireDelay < fireDelay) {
						return ""+Math.Round(fireDelay,2);
						} else {
						return ""+Math.Round(fireDelay,2);
						}
					}
					else
					{
						
						return ""+Math.Round(fireDelay,2)+"";
					}
				}
				else
				{
					
						return ".01 ";
				}
			}
			case 4:
			{
				return range + LocStrings.strings["rangeUnits"];
			}
		}
		return "";
	}
	
	/// <summary>
	/// Maps each raw stat into 0-1 for a bar. Accuracy uses (a+30)/120, so -30 gives 0, 30 gives
	/// 0.5 and 90 or more gives 1. Damage uses (d-25)/140, so 95 gives 0.5. Range uses r/60, so the
	/// default 50 gives about 0.83.
	/// </summary>
	public override float GetStatValue(int aIndex)
	{
		switch (aIndex)
		{
		case 0:	float val = (accuracy+30.0f)/120.0f; 
				if(val >= 1.0)
					val = 1.0f;
				if(val < 0.0)
					val = 0.0f;
				return val;
		case 1:	float val2 = noise/3.0f; 
				if(val2 >= 1.0)
					val2 = 1.0f;
				if(val2 < 0.0)
					val2 = 0.0f;
				return val2;
		case 2:	float val3 = (damage-25.0f)/140.0f; 
				if(val3 >= 1.0)
					val3 = 1.0f;
				if(val3 < 0.0)
					val3 = 0.0f;
				return val3;
		// Inverted so a shorter delay fills more of the bar, e.g. 0.19 gives 1 - 0.1 = 0.9, and
		// any delay of 1.9 or more gives 0.
		case 3:	float val4 = fireDelay/1.9f;
				if(val4 >= 1.0)
					val4 = 1.0f;
				if(val4 < 0.0)
					val4 = 0.0f;
				return 1.0f - val4;
		case 4:	
				float val5 = range/60.0f;
				if(val5 >= 1.0)
					val5 = 1.0f;
				if(val5 < 0.0)
					val5 = 0.0f;
				return val5;
		}
		return 0;
	}

    /// <summary>
    /// Soldier numbers are 1-based to match the "Squaddie{n}" save keys, and zero or negative
    /// numbers do nothing. The squad is the selected one unless the caller asks for the squad being
    /// viewed on the PC squad page.
    /// </summary>
    public override void OnEquip(int aSoldier, int aConsumableSlot = 0, bool useCurrentlyViewingSquad = false, string variant = null)
    {
        if(aSoldier > 0)
        {
            int squadIndex = PlayerValues.CurrentlySelectedSquadIndex;
            if (useCurrentlyViewingSquad)
            {
                squadIndex = PCSquadPage.squadViewingIndex;
            }
        	MetroSaveDataSquaddie mSquaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie" + (aSoldier));
			// The gun is stored by this GameObject's name and the index held in `includedParts`.
			mSquaddie.gun = gameObject.name;
			mSquaddie.gunId = includedParts.gunIndex;
			mSquaddie.RefreshLinks();
			// Only the soldier number is passed on; the slot, squad flag and variant are not
			// forwarded to the base.
			base.OnEquip(aSoldier);
		}
	}

	public string myAttachmentString()
	{
		// Weapons without included parts report no attachments.
		if (includedParts == null)
		{
			return string.Empty;
		}
		return includedParts.attachmentsListed();
	}
}

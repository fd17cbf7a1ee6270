/*
 * Describes wearable gear as a list item that reports two stats, speed at index 0 and health at
 * index 1, for the helmet and vest types, and no stats for the uniform and face-gear types. The
 * description methods format the raw fields as signed text, and GetStatValue scales them to
 * clamped 0 to 1 bar values. VariantData lists alternate looks for the gear, each with a prefab
 * name and swatch appearance.
 */
using System;
using UnityEngine;

[AddComponentMenu("MetroUI/Data Gear")]
public class MetroListDataGear : MetroListDataItem
{
	public enum GearType
	{
		Helmet,
		Uniform,
		Vest,
		Facegear
	}
	
	
	#region public members
	[System.Serializable]
	public class VariantData
	{
		public string 	prefab;
		public string	swatchSpriteName;
		public Color	swatchColor;
	}
	#endregion
	
	
	#region inspector members
	public float speedImpact;
	public float health;
	public GearType gearType;
	
	public bool hasAlternateVariants;
	public VariantData[] variantData;
	#endregion
	
	
	
	
	/// <summary>
	/// Because the count is 0 for these types, a caller that loops up to the count never asks them
	/// for speed or health.
	/// </summary>
	public override int GetStatCount()
	{
		// this function is used by the lobby UI - don't want to show stats here for non-combat gear
		if (gearType == GearType.Facegear || gearType == GearType.Uniform)
		{
			return 0;
		}
        return 2;
    }

    public override string GetStatName(int aIndex)
    {
		switch (aIndex)
		{
		case 0:		return LocStrings.strings["speed"];
		case 1:		return LocStrings.strings["health"];
		}
		return "Error";
	}
    public override string GetAttribute(int aIndex)
    {
        switch (aIndex)
        {
        case 0: return "speed";
        case 1: return "health";
        }
        return "Error";
    }
    public override string GetStatDesc(int aIndex)
    {
		float v = GetStatValue(aIndex);
		// Converts speedImpact to hundredths of m/s by multiplying by 20 and rounding. For
		// example, -1 becomes -20 and reads "-0.2 m/s", while 0.5 becomes 10 and reads "+0.1 m/s".
		int speedToShow = Mathf.RoundToInt(speedImpact*20);
		switch (aIndex)
		{
		case 0:		return speedImpact >= 0 ? "+" + Mathf.Abs((float)speedToShow/100.0f) + " m/s" : "-" + Mathf.Abs((float)speedToShow/100.0f) + " m/s";
		case 1:		return health >= 0 ? "+" + health : "-" + Mathf.Abs(health);
		}
		return string.Empty;
	}
	
	
	public override string GetStatDescPC(int aIndex)
	{
		float v = GetStatValue(aIndex);
		int speedToShow = Mathf.RoundToInt(speedImpact*20);
		switch (aIndex)
		{
		// Same as GetStatDesc but without the space before "m/s".
		case 0:		return speedImpact >= 0 ? "+" + Mathf.Abs((float)speedToShow/100.0f) + "m/s" : "-" + Mathf.Abs((float)speedToShow/100.0f) + "m/s";
		case 1:		return health >= 0 ? "+" + health : "-" + Mathf.Abs(health);
		}
		return string.Empty;
	}
	
    public override float GetStatValue(int aIndex)
    {
		switch (aIndex)
		{
		case 0:
			// Maps speedImpact from -3 to 1.25 onto 0 to 1; for example, -1 gives 2 / 4.25 ≈ 0.47.
			float speedValue = ((float)speedImpact - -3) / (1.25f - -3);
            speedValue = Mathf.Clamp(speedValue, 0.0f, 1.0f);
            return speedValue;
		case 1:
			// Health is scaled against 100, so a health of 50 gives 0.5 and anything above 100
			// clamps to 1.
			float healthValue = ((float)health) / (100);
            healthValue = Mathf.Clamp(healthValue, 0.0f, 1.0f);
            return healthValue;
		}
		return 0.0f;
	}
	
}

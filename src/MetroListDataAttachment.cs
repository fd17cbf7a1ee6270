/*
 * Describes a weapon attachment as a list item whose stats depend on its attachment type. Each
 * stat method branches on the type and answers per index in a fixed order: accuracy first, then
 * noise, damage and rate of fire where that type has them. GetStatCount gives how many indices the
 * other methods answer for, and GetAttribute gives the same order as untranslated keys.
 * GetStatName looks up localized labels, the two description methods format signed text, and
 * GetStatValue scales each raw field into a clamped 0 to 1 bar value.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Data Attachment")]
public class MetroListDataAttachment : MetroListDataItem
{
	/// <summary>
	/// Selects which stats the item reports: the Grip, Optic, IRDevice and Light types show
	/// accuracy only, while the Suppressor, Trigger and GasSystem types add further stats.
	/// </summary>
	public enum AttachmentType
	{
		Grip,
		Optic,
		Suppressor,
		IRDevice,
		Trigger,
		Light,
		GasSystem
	}
	
	/// <summary>
	/// Raw accuracy bonus; GetStatValue maps the range -13 to 10 onto 0 to 1.
	/// </summary>
	public int accuracy;
	public float speedImpact;
	/// <summary>
	/// Shown multiplied by 12 in the descriptions; the bar maps -0.8 to 0.8 onto 0 to 1.
	/// </summary>
	public float noise;
	public float damage;
	/// <summary>
	/// Shown as rate of fire, and the bar is inverted so that a smaller delay gives a fuller bar.
	/// </summary>
	public float fireDelay;
	public AttachmentType attachmentType;
	public string internalAttachmentId;


	/// <summary>
	/// Callers are expected to ask the other stat methods only for indices below this count; those
	/// methods return "Error", an empty string or 0 outside the indices they handle.
	/// </summary>
	public override int GetStatCount()
	{
		switch (attachmentType)
		{
		case AttachmentType.Grip:			return 1;					//accuracy
		case AttachmentType.Optic:			return 1;					//accuracy
		case AttachmentType.Suppressor:		return 3;					//accuracy, noise, damage
		case AttachmentType.IRDevice:		return 1;					//accuracy
		case AttachmentType.Trigger:		return 3;					//accuracy, noise, Rate of fire
		case AttachmentType.Light:			return 1;					//accuracy
		case AttachmentType.GasSystem:		return 4;					//accuracy, noise, damage, rate of fire
		// All seven enum members are matched above, so this case applies only to a value cast from
		// outside the enum.
		default:							return 5;					//anything goes...
		}
	}
	
	
	/// <summary>
	/// Returns localized labels in the order given by GetStatCount; for example, a Trigger answers
	/// index 2 with the rate-of-fire label, while a Suppressor answers index 2 with damage.
	/// </summary>
	public override string GetStatName(int aIndex)
	{
		if (attachmentType == AttachmentType.GasSystem)
		{
			switch (aIndex)
			{
			case 0:		return LocStrings.strings["accuracy"];
			case 1:		return LocStrings.strings["noise"];
			case 2:		return LocStrings.strings["damage"];
			case 3:		return LocStrings.strings["rateOfFire"];
			}
		}
		else
		{
			if (attachmentType == AttachmentType.Grip || attachmentType == AttachmentType.IRDevice || attachmentType == AttachmentType.Light || attachmentType == AttachmentType.Optic)
			{
				switch (aIndex)
				{
				case 0:		return LocStrings.strings["accuracy"];
				}
			}
			else
			{
				if (attachmentType == AttachmentType.Suppressor)
				{
					switch (aIndex)
					{
					case 0:		return LocStrings.strings["accuracy"];
					case 1:		return LocStrings.strings["noise"];
					case 2:		return LocStrings.strings["damage"];
					}
				}
				else
				{
					if (attachmentType == AttachmentType.Trigger)
					{
						switch (aIndex)
						{
						case 0:		return LocStrings.strings["accuracy"];
						case 1:		return LocStrings.strings["noise"];
						case 2:		return LocStrings.strings["rateOfFire"];
						}
					}
				}
			}
		}
		return "Error";
	}
	
	
	/// <summary>
	/// Returns the same stat keys as GetStatName, but untranslated, so that callers can tell stats
	/// apart by key instead of by localized label.
	/// </summary>
	public override string GetAttribute(int aIndex)
	{
		if (attachmentType == AttachmentType.GasSystem)
		{
			switch (aIndex)
			{
			case 0:		return "accuracy";
			case 1:		return "noise";
			case 2:		return "damage";
			case 3:		return "rateOfFire";
			}
		}
		else
		{
			if (attachmentType == AttachmentType.Grip || attachmentType == AttachmentType.IRDevice || attachmentType == AttachmentType.Light || attachmentType == AttachmentType.Optic)
			{
				switch (aIndex)
				{
				case 0:		return "accuracy";
				}
			}
			else
			{
				if (attachmentType == AttachmentType.Suppressor)
				{
					switch (aIndex)
					{
					case 0:		return "accuracy";
					case 1:		return "noise";
					case 2:		return "damage";
					}
				}
				else
				{
					if (attachmentType == AttachmentType.Trigger)
					{
						switch (aIndex)
						{
						case 0:		return "accuracy";
						case 1:		return "noise";
						case 2:		return "rateOfFire";
						}
					}
				}
			}
		}
		return "Error";
	}
	
	
	/// <summary>
	/// Builds signed text by writing "+" for zero or positive values and "-" plus the absolute
	/// value otherwise, so an accuracy of 0 reads "+0" and an accuracy of -3 reads "-3".
	/// </summary>
	public override string GetStatDesc(int aIndex)
	{
		float v = GetStatValue(aIndex);
		
		if (attachmentType == AttachmentType.GasSystem)
		{
			switch (aIndex)
			{
			case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
			// The noise value is scaled before it is shown: a noise of 0.5 reads "+6" and -0.25
			// reads "-3".
			case 1:		return noise >= 0 ? "+" + (noise * 12) : "-" + Mathf.Abs(noise * 12);
			case 2:		return damage >= 0 ? "+" + damage : "-" + Mathf.Abs(damage);
			// Appends a space and the localized rate-of-fire unit; the PC variant below leaves the
			// unit out.
			case 3:		return fireDelay >= 0 ? "+" + fireDelay + " " + LocStrings.strings["rateOfFireUnits"] : "-" + Mathf.Abs(fireDelay) + " " + LocStrings.strings["rateOfFireUnits"];
			}
		}
		else
		{
			if (attachmentType == AttachmentType.Grip || attachmentType == AttachmentType.IRDevice || attachmentType == AttachmentType.Light || attachmentType == AttachmentType.Optic)
			{
				switch (aIndex)
				{
				case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
				}
			}
			else
			{
				if (attachmentType == AttachmentType.Suppressor)
				{
					switch (aIndex)
					{
					case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
					case 1:		return noise >= 0 ? "+" + (noise * 12) : "-" + Mathf.Abs(noise * 12);
					case 2:		return damage >= 0 ? "+" + damage : "-" + Mathf.Abs(damage);
					}
				}
				else
				{
					if (attachmentType == AttachmentType.Trigger)
					{
						switch (aIndex)
						{
						case 0: return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
						case 1: return noise >= 0 ? "+" + (noise * 12) : "-" + Mathf.Abs(noise * 12);
						case 2: return fireDelay >= 0 ? "+" + fireDelay + " " + LocStrings.strings["rateOfFireUnits"] : "-" + Mathf.Abs(fireDelay) + " " + LocStrings.strings["rateOfFireUnits"];
						}
					}
				}
			}
		}
		return string.Empty;
	}

	
	/// <summary>
	/// Same text as GetStatDesc, except that rate of fire is shown as a bare signed number without
	/// the localized unit.
	/// </summary>
	public override string GetStatDescPC(int aIndex)
	{
		if (attachmentType == AttachmentType.GasSystem)
		{
			switch (aIndex)
			{
			case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
			case 1:		return noise >= 0 ? "+" + (noise * 12) : "-" + Mathf.Abs(noise * 12);
			case 2:		return damage >= 0 ? "+" + damage : "-" + Mathf.Abs(damage);
			case 3:		return fireDelay >= 0 ? "+" + fireDelay : "-" + Mathf.Abs(fireDelay);
			}
		}
		else
		{
			if (attachmentType == AttachmentType.Grip || attachmentType == AttachmentType.IRDevice || attachmentType == AttachmentType.Light || attachmentType == AttachmentType.Optic)
			{
				switch (aIndex)
				{
				case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
				}
			}
			else
			{
				if (attachmentType == AttachmentType.Suppressor)
				{
					switch (aIndex)
					{
					case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
					case 1:		return noise >= 0 ? "+" + (noise * 12) : "-" + Mathf.Abs(noise * 12);
					case 2:		return damage >= 0 ? "+" + damage : "-" + Mathf.Abs(damage);
					}
				}
				else
				{
					if (attachmentType == AttachmentType.Trigger)
					{
						switch (aIndex)
						{
						case 0:		return accuracy >= 0 ? "+" + accuracy : "-" + Mathf.Abs(accuracy);
						case 1:		return noise >= 0 ? "+" + (noise * 12) : "-" + Mathf.Abs(noise * 12);
						case 2:		return fireDelay >= 0 ? "+" + fireDelay : "-" + Mathf.Abs(fireDelay);
						}
					}
				}
			}
		}
		return string.Empty;	
	}
	
	
	/// <summary>
	/// Normalizes each raw stat to (value - min) / (max - min) and clamps the result to 0..1 for
	/// the display bar; values beyond the range give an empty or full bar.
	/// </summary>
	public override float GetStatValue(int aIndex)
	{
		if (attachmentType == AttachmentType.GasSystem)
		{
			switch (aIndex)
			{
			case 0:
				// Example: an accuracy of 5 gives (5 + 13) / 23 ≈ 0.78, and an accuracy of -20
				// clamps to 0.
				float accuValue = ((float)accuracy - -13.0f) / (10 - -13);
                accuValue = Mathf.Clamp(accuValue, 0.0f, 1.0f);
                return accuValue;
			case 1:
				// Example: a noise of 0.4 gives (0.4 + 0.8) / 1.6 = 0.75.
				float noiseValue = ((float)noise - -0.8f) / (0.8f - -0.8f);
                noiseValue = Mathf.Clamp(noiseValue, 0.0f, 1.0f);
                return noiseValue;
			case 2:
				// Example: a damage of 5 gives (5 + 10) / 25 = 0.6.
				float damageValue = ((float)damage - -10.0f) / (15 - -10);
                damageValue = Mathf.Clamp(damageValue, 0.0f, 1.0f);
                return damageValue;
			case 3:
				// Example: a fireDelay of 0.05 gives 0.2 / 0.3 ≈ 0.67, and the method returns 1 -
				// 0.67 ≈ 0.33, so a longer delay shows a shorter bar.
				float fireValue = (fireDelay - -0.15f) / (0.15f - -0.15f);
                fireValue = Mathf.Clamp(fireValue, 0.0f, 1.0f);
                return (1 - fireValue);
			}
		}
		else
		{
			if (attachmentType == AttachmentType.Grip || attachmentType == AttachmentType.IRDevice || attachmentType == AttachmentType.Light || attachmentType == AttachmentType.Optic)
			{
				switch (aIndex)
				{
				case 0:
					float accuValue = ((float)accuracy - -13.0f) / (10 - -13);
                    accuValue = Mathf.Clamp(accuValue, 0.0f, 1.0f);
                    return accuValue;
				}
			}
			else
			{
				if (attachmentType == AttachmentType.Suppressor)
				{
					switch (aIndex)
					{
					case 0:
						float accuValue = ((float)accuracy - -13.0f) / (10 - -13);
                        accuValue = Mathf.Clamp(accuValue, 0.0f, 1.0f);
                        return accuValue;
					case 1:
						float noiseValue = ((float)noise - -0.8f) / (0.8f - -0.8f);
                        noiseValue = Mathf.Clamp(noiseValue, 0.0f, 1.0f);
                        return noiseValue;
					case 2:
						float damageValue = ((float)damage - -10.0f) / (15 - -10);
                        damageValue = Mathf.Clamp(damageValue, 0.0f, 1.0f);
                        return damageValue;
					}
				}
				else
				{
					if (attachmentType == AttachmentType.Trigger)
					{
						switch (aIndex)
						{
						case 0:
							float accuValue = ((float)accuracy - -13.0f) / (10 - -13);
                            accuValue = Mathf.Clamp(accuValue, 0.0f, 1.0f);
                            return accuValue;
						case 1:
							float noiseValue = ((float)noise - -0.8f) / (0.8f - -0.8f);
                            noiseValue = Mathf.Clamp(noiseValue, 0.0f, 1.0f);
                            return noiseValue;
						case 2:
							float fireValue = (fireDelay - -0.15f) / (0.15f - -0.15f);
                            fireValue = Mathf.Clamp(fireValue, 0.0f, 1.0f);
                            return (1 - fireValue);
						}	
					}
				}
			}
		}

		// Reached for indices that the current type does not handle.
		return 0.0f;
	}
	
}

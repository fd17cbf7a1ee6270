/*
 * Stores a customised gun's saved state: its base stats, its gun type, a colour index and id
 * string per attachment slot, and ids of its base and original gun. attachmentsListed turns the
 * attachment ids into one display string by looking each up in the "Attachments" list from
 * MetroData and localising its name through LocStrings.
 */
using System;

[System.Serializable]
public class MetroGunSaveInfo
{
	
	public int gunIndex;
	
	public int accuracy;
	
	public float weight;
	
	public float noise;
	
	public float damage;
	
	public float fireDelay;
	
	public string customName = "Custom Gun";
	
	public int baseGunColor;
	
	public Gun.gunType myType;
	
	public float range = 50.0f;
	
	public string baseGunId = string.Empty;
	
	public int suppColor;
	
	public int triggerColor;
	
	public int gripColor;
	
	public int sightsColor;
	
	public int irColor;
	
	public int lightColor;
	
	public int gasColor;
	
	public string originalGunId = string.Empty;
	
	public string suppId = string.Empty;
	
	public string triggerId = string.Empty;
	
	public string gripId = string.Empty;
	
	public string sightsId = string.Empty;
	
	public string irId = string.Empty;
	
	public string lightId = string.Empty;
	
	public string gasId = string.Empty;
	
	/// <summary>
	/// Checks the slots in a fixed order (supp, trigger, grip, sights, ir, light, gas) and leaves
	/// out any slot whose id is the empty string. ", " is added only when a name already precedes
	/// it, so ids set only for grip and light give "GripName, LightName".
	/// </summary>
	public string attachmentsListed()
	{
		MetroListData MetroListAttachments = MetroData.Instance.GetMetroListData("Attachments");
		string attachmentNames = string.Empty;
		
		if (suppId == null || suppId != string.Empty)
		{
			// The looked-up name is used as a key into LocStrings, so each set id must exist in
			// the list and its name must exist in the string table.
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(suppId).name];
		}
		
		if (triggerId == null || triggerId != string.Empty)
		{
			if (attachmentNames != string.Empty)
			{
				attachmentNames += ", ";
			}
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(triggerId).name];
		}
		
		if (gripId == null || gripId != string.Empty)
		{
			if (attachmentNames != string.Empty)
			{
				attachmentNames += ", ";
			}
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(gripId).name];
		}
		
		if (sightsId == null || sightsId != string.Empty)
		{
			if (attachmentNames != string.Empty)
			{
				attachmentNames += ", ";
			}
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(sightsId).name];
		}
		
		if (irId == null || irId != string.Empty)
		{
			if (attachmentNames != string.Empty)
			{
				attachmentNames += ", ";
			}
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(irId).name];
		}
		
		if (lightId == null || lightId != string.Empty)
		{
			if (attachmentNames != string.Empty)
			{
				attachmentNames += ", ";
			}
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(lightId).name];
		}
		
		if (gasId == null || gasId != string.Empty)
		{
			if (attachmentNames != string.Empty)
			{
				attachmentNames += ", ";
			}
			attachmentNames += LocStrings.strings[MetroListAttachments.GetAttachmentByInternalId(gasId).name];
		}
		return attachmentNames;
	}
}

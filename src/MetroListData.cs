/*
 * Holds the ordered list of data items behind an item list tab, gathered from child objects or
 * from other lists. CheckData collects MetroListDataItem components from direct children when the
 * list is empty, can push the list into forceStartTab, and sorts unless dontSort is set. Awake
 * then appends the items of every list in compoundDataList. It checks a sub-list first if that
 * sub-list's data is still empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// the data for an item list.  If you change the children data the 
/// script may not catch it so this isn't the most robust thing in the 
/// world.  Probably don't do this at runtime.  
/// </summary>
[AddComponentMenu("MetroUI/Data List")]
public class MetroListData : MonoBehaviour 
{
	public string associatedInventory = string.Empty;
	public List<MetroListData> compoundDataList;
	public List<MetroListDataItem> data = new List<MetroListDataItem>();
	public MetroItemListTab forceStartTab;
	public bool dontSort;
	/// <summary>
	/// Guards CheckData so that collecting and sorting happen only once per instance.
	/// </summary>
	bool checkedData = false;

	void Awake()
	{
		CheckData();
		if (compoundDataList.Count > 0)
		{
			for (int i = 0; i < compoundDataList.Count; i++)
			{
				// A sub-list whose Awake has not run yet would still be empty, so it is checked
				// here before its items are copied.
				if (compoundDataList[i].data.Count == 0)
				{
					compoundDataList[i].CheckData();
				}
				data.AddRange(compoundDataList[i].data);
			}
		}
	}

	void Start () 
	{
		
	}

	/// <summary>
	/// Gets an attachment by internal ID.
	/// </summary>
	public MetroListDataAttachment GetAttachmentByInternalId(string internalId)
	{
		foreach (MetroListDataItem item in data)
		{
			if (item is MetroListDataAttachment)
			{
				MetroListDataAttachment attachment = item as MetroListDataAttachment;
				if (attachment.internalAttachmentId == internalId)
				{
					return attachment;
				}
			}
		}
		// Returns null when no attachment has that internal ID.
		return null;
	}
	
	/// <summary>
	/// Checks to make sure the data is correctly initialized.  
	/// </summary>
	public void CheckData()
	{
		if (checkedData)
		{
			return;
		}
		checkedData = true;
		// Data filled in the inspector is kept as it is, and is neither collected again nor
		// sorted.
		if (data.Count <= 0)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform childTransform = transform.GetChild(i);
				
				if (childTransform != null)
				{
					MetroListDataItem item = childTransform.gameObject.GetComponent<MetroListDataItem>();
					if (item != null)
					{
						data.Add(item);
					}
				}
			}
			//for body armor and stuff
			if (compoundDataList.Count == 0 && forceStartTab)
			{
				forceStartTab.SetData(this);
			}
			if (dontSort == false)
			{
				// Localized strings are loaded first because the comparer may look up names in
				// them.
				LocStrings.Init();
				data.Sort(delegate(MetroListDataItem item1, MetroListDataItem item2) 
				{
					// The list named Patches sorts only by localized name. It falls back to object
					// names when either key is missing.
					if (name == "Patches")
					{
						if (LocStrings.strings.ContainsKey(item1.name) && LocStrings.strings.ContainsKey(item2.name))
						{
							return LocStrings.strings[item1.name].CompareTo(LocStrings.strings[item2.name]);
						}
						else
						{
							return item1.name.CompareTo(item2.name);
						}
					}
					MetroListDataAttachment attachment1 = item1 as MetroListDataAttachment;
					MetroListDataAttachment attachment2 = item2 as MetroListDataAttachment;
					// Two attachments of different types sort by type. Attachments of the same
					// type fall through to the general order.
					if (attachment1 != null && attachment2 != null)
					{
						if (attachment1.attachmentType != attachment2.attachmentType)
						{
							return attachment1.attachmentType.CompareTo(attachment2.attachmentType);
						}
					}
					else
					{
						MetroListDataSquad squad1 = item1 as MetroListDataSquad;
						MetroListDataSquad squad2 = item2 as MetroListDataSquad;
						if (squad1 != null && squad2 != null)
						{
							return squad1.gameObject.name.CompareTo(squad2.gameObject.name);
						}
					}
					// The general order is stars required, then silver cost, then localized or
					// object name. For example, items needing 2 and 3 stars reach the final return
					// of -1, so fewer stars come first.
					if (item1.starsRequired > item2.starsRequired)
					{
						return 1;
					}
					else if (item1.starsRequired == item2.starsRequired)
					{
						if (item1.silverCost != item2.silverCost)
						{
							return item1.silverCost.CompareTo(item2.silverCost);
						}
						else
						{
							if (LocStrings.strings.ContainsKey(item1.gameObject.name) && LocStrings.strings.ContainsKey(item2.gameObject.name))
							{
								return LocStrings.strings[item1.gameObject.name].CompareTo(LocStrings.strings[item2.gameObject.name]);
							}
							else
							{
								return item1.gameObject.name.CompareTo(item2.gameObject.name);
							}
						}
					}
					return -1;
				});
			}
		}
	}
}

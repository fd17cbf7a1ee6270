/*
 * Lets the player pick a consumable for one of a soldier's two slots. A click points the item list
 * at this component's data builder and select handler, refreshes it and scrolls to it. Selecting
 * an entry then equips or clears the slot and steps back one tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroEventPickConsumable : MonoBehaviour {
	public MetroItemListCustom list;
	public UIAtlas atlas;
	public UIAtlas blankAtlas;
	public int consumableSlot;
	public int soldierID;
	
	void OnClick()
	{
		if(MetroUISlider.Instance.NotScrolling() && enabled)
		{
			// Callbacks are assigned before Refresh so the rebuilt entries come from this
			// component's builder.
			list.onRefreshData = GetConsumableData;
			list.onSelectItem = OnConsumableSelect;
			list.Refresh();
			
			MetroUISlider.Instance.ScrollTo(list.gameObject.name);
		}
	}
	
	public void GetConsumableData (out List<object> aData, out List<MetroCardDisplayData> aDisplay) 
	{
		// aData and aDisplay stay index-aligned: entry i in one describes entry i in the other.
		aData = new List<object>();
		aDisplay = new List<MetroCardDisplayData>();
		
		aData.Add(null); // This is the none item
		aDisplay.Add(new MetroCardDisplayData("None",blankAtlas,"Blank",string.Empty, false, string.Empty, 0, string.Empty));
		
		List<MetroListDataItem> cons = MetroData.Instance.GetCategory("Consumables");
		for (int i=0; i<cons.Count; ++i)
		{
			// Global consumables are left out.
			if(!cons[i].globalConsumable)
			{
				string name = cons[i].name;
				// The label prefers the _abbrev localized string, then the plain localized name,
				// then the raw item name.
				if (LocStrings.strings.ContainsKey(cons[i].name + "_abbrev"))
				{
					name = LocStrings.strings[cons[i].name + "_abbrev"];	
				}
				else if (LocStrings.strings.ContainsKey(cons[i].name))
				{
					name = LocStrings.strings[cons[i].name];
				}
				
				string desc = string.Empty;
				if (LocStrings.strings.ContainsKey(cons[i].name+"ShortDesc"))
				{
					desc = LocStrings.strings[cons[i].name+"ShortDesc"];	
				}
				
				aData.Add(cons[i]);
					// The silver cost is shown only when a short description exists; otherwise a
					// cost of 0 is passed.
					if(desc==string.Empty)
					{
						aDisplay.Add(new MetroCardDisplayData(name, cons[i].getIconAtlas(), cons[i].icon,string.Empty, false, string.Empty, 0, string.Empty));
					}
					else
					{
						aDisplay.Add(new MetroCardDisplayData(name, cons[i].getIconAtlas(), cons[i].icon,string.Empty, false, desc,cons[i].silverCost, string.Empty));
					}
			}
		}
	}
	
	public void OnConsumableSelect(object aData) 
	{
		MetroSaveDataSquaddie sq = MetroData.Instance.GetSquaddie(soldierID);
		// The None entry clears the slot and saves without putting any item back into inventory.
		if (aData == null)
		{
				if (consumableSlot == 1)
				{
					sq.invSlot0 = string.Empty;
				}
				else if (consumableSlot == 2)
				{
					sq.invSlot1 = string.Empty;
				}
				sq.Save();
		}
		else
		{
			((MetroListDataItem)aData).OnEquip(soldierID, consumableSlot, false, null);
		}
		
		MetroUISlider.Instance.TabBack();
	}
}

/*
 * Builds and handles the patch picker for one soldier's two patch slots, with isPatch2 choosing
 * which slot is edited. A click wires the shared list's data and select callbacks to this
 * component, refreshes it and slides to it. GetPatchData fills two parallel lists, one of items
 * and one of cards. OnConsumableSelect receives the chosen item, then either clears the slot,
 * equips the patch or opens a purchase box. A class patch (ids 2 to 7) is blocked when the other
 * slot already holds one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetroEventPickPatch : MonoBehaviour
{
	public MetroItemListCustom list;

	public UIAtlas atlas;

	public UIAtlas blankAtlas;

	public int soldierID;

	public bool isPatch2;

	private void OnClick()
	{
		// Clicks are ignored while the slider is moving or while this component is disabled.
		if (MetroUISlider.Instance.NotScrolling() && this.enabled)
		{
			// The callbacks must be set before Refresh so that the refresh pulls this component's
			// data and selection handling rather than whatever was last wired to the shared list.
			this.list.onRefreshData = new MetroItemListCustom.DataDelegate(this.GetPatchData);
			this.list.onSelectItem = new Action<object>(this.OnConsumableSelect);
			this.list.Refresh();
			MetroUISlider.Instance.ScrollTo(this.list.gameObject.name);
		}
	}

	/// <summary>
	/// aData and aDisplay stay index-aligned, since hidden items are skipped in both. Entry 0 is a
	/// null "None" item, and selecting it clears the slot.
	/// </summary>
	public void GetPatchData(out List<object> aData, out List<MetroCardDisplayData> aDisplay)
	{
		aData = new List<object>();
		aDisplay = new List<MetroCardDisplayData>();
		aData.Add(null);
		aDisplay.Add(new MetroCardDisplayData("None", this.blankAtlas, "Blank", string.Empty, false, string.Empty, 0, string.Empty));
		List<MetroListDataItem> category = MetroData.Instance.GetCategory("Patches");
		for (int i = 0; i < category.Count; i++)
		{
			if (!category[i].HiddenObject)
			{
				// The label prefers the "_abbrev" string, then the plain localised name, then the
				// raw item name.
				string aEntry = category[i].name;
				if (LocStrings.strings.ContainsKey(category[i].name + "_abbrev"))
				{
					aEntry = LocStrings.strings[category[i].name + "_abbrev"];
				}
				else if (LocStrings.strings.ContainsKey(category[i].name))
				{
					aEntry = LocStrings.strings[category[i].name];
				}
				string aEntry2 = string.Empty;
				if (LocStrings.strings.ContainsKey(category[i].name + "ShortDesc"))
				{
					aEntry2 = LocStrings.strings[category[i].name + "ShortDesc"];
				}
				MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSquaddie(this.soldierID);
				// For the six class patches the description depends on the soldier's natural
				// class: a matching class shows a +25% bonus, and any other class shows the
				// reclass text.
				if (category[i].name == "BreacherPatchIAP")
				{
					aEntry2 = ((squaddie.myNaturalClass() != CharacterInfo.EnumeratedSpec.Breacher) ? "Reclass to\nBreacher" : "+25% Explosives");
				}
				else if (category[i].name == "DirectActionPatchIAP")
				{
					aEntry2 = ((squaddie.myNaturalClass() != CharacterInfo.EnumeratedSpec.DirectAction) ? "Reclass to\nDirect Action" : "+25% Intimidation");
				}
				else if (category[i].name == "FTLPatchIAP")
				{
					aEntry2 = ((squaddie.myNaturalClass() != CharacterInfo.EnumeratedSpec.FireteamLeader) ? "Reclass to\nFireteam Leader" : "+25% Leadership");
				}
				else if (category[i].name == "IntelligencePatchIAP")
				{
					aEntry2 = ((squaddie.myNaturalClass() != CharacterInfo.EnumeratedSpec.Intelligence) ? "Reclass to\nIntelligence" : "+25% Intuition");
				}
				else if (category[i].name == "MedicPatchIAP")
				{
					aEntry2 = ((squaddie.myNaturalClass() != CharacterInfo.EnumeratedSpec.Medic) ? "Reclass to\nMedic" : "+25% First Aid");
				}
				else if (category[i].name == "WeaponsSergeantPatchIAP")
				{
					aEntry2 = ((squaddie.myNaturalClass() != CharacterInfo.EnumeratedSpec.WeaponsSergeant) ? "Reclass to\nWeapons Sergeant" : "+25% Proficiency");
				}
				aData.Add(category[i]);
				// The checks run in order and the first match wins. Example: with isPatch2 true,
				// squaddie.patchID 3 and an item with patchID 5 and no IAP card, the card reads
				// "ALREADY EQUIPPED\nA CLASS PATCH".
				if (category[i].associatedIAPCard == string.Empty && this.isClassPatch(category[i].patchID) && ((this.isPatch2 && this.isClassPatch(squaddie.patchID)) || (!this.isPatch2 && this.isClassPatch(squaddie.patchID2))))
				{
					aDisplay.Add(new MetroCardDisplayData(aEntry, category[i].getIconAtlas(), category[i].icon, string.Empty, false, aEntry2, category[i].silverCost, "ALREADY EQUIPPED\nA CLASS PATCH"));
				}
				else if (category[i].associatedIAPCard != string.Empty)
				{
					aDisplay.Add(new MetroCardDisplayData(aEntry, category[i].getIconAtlas(), category[i].icon, string.Empty, false, aEntry2, category[i].silverCost, "PURCHASE"));
				}
				else if (squaddie.hasPatch(category[i].patchID))
				{
					aDisplay.Add(new MetroCardDisplayData(aEntry, category[i].getIconAtlas(), category[i].icon, string.Empty, false, aEntry2, category[i].silverCost, "EQUIPPED"));
				}
				else if (aEntry2 == string.Empty)
				{
					// With no description, the card shows no cost and no label.
					aDisplay.Add(new MetroCardDisplayData(aEntry, category[i].getIconAtlas(), category[i].icon, string.Empty, false, string.Empty, 0, string.Empty));
				}
				else
				{
					aDisplay.Add(new MetroCardDisplayData(aEntry, category[i].getIconAtlas(), category[i].icon, string.Empty, false, aEntry2, category[i].silverCost, string.Empty));
				}
			}
		}
	}

	public void OnConsumableSelect(object aData)
	{
		// Each preview of the soldier starts checking out gear before the slot changes.
		MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSquaddie(this.soldierID);
		List<MetroSoldierPreview> list = squaddie.mySoldierPreviews();
		foreach (MetroSoldierPreview metroSoldierPreview in list)
		{
			metroSoldierPreview.startCheckingOutGear();
		}
		MetroSaveDataSquaddie squaddie2 = MetroData.Instance.GetSquaddie(this.soldierID);
		if (aData == null)
		{
			if (this.isPatch2)
			{
				squaddie2.patchID2 = -1;
			}
			else
			{
				squaddie2.patchID = -1;
			}
			AudioController.Play("EquipGear");
			squaddie2.RefreshLinks();
			squaddie2.Save();
		}
		else
		{
			MetroListDataItem metroListDataItem = (MetroListDataItem)aData;
			// Picking an equipped patch returns at once, so there is no save and no TabBack.
			if (squaddie2.hasPatch(metroListDataItem.patchID))
			{
				return;
			}
			if (metroListDataItem.associatedIAPCard == string.Empty)
			{
				// This is the same class-patch rule as the card labels, so a blocked card does
				// nothing when selected.
				if (this.isClassPatch(metroListDataItem.patchID) && ((this.isPatch2 && this.isClassPatch(squaddie2.patchID)) || (!this.isPatch2 && this.isClassPatch(squaddie2.patchID2))))
				{
					return;
				}
				if (this.isPatch2)
				{
					squaddie2.patchID2 = metroListDataItem.patchID;
				}
				else
				{
					squaddie2.patchID = metroListDataItem.patchID;
				}
				AudioController.Play("EquipGear");
				squaddie2.RefreshLinks();
				squaddie2.Save();
			}
			else
			{
				// For IAP items the card is attached, used for the message box and then cleared.
				// The method returns without TabBack, and refreshList runs as the box's OK action.
				metroListDataItem.setIapCard();
				if (metroListDataItem.myIAPCard != null)
				{
					MetroIapCard myIAPCard = metroListDataItem.myIAPCard;
					if (IapManager.iapProducts != null && IapManager.iapProducts.Count > 0)
					{
						string msg = LocStrings.strings[myIAPCard.iapId];
						string ok = LocStrings.strings["buyItem"];
						// The product key is iapId with its underscores removed and then
						// lowercased; for example, "A_B" becomes "ab".
						ok = ok.Replace("{itemName}", IapManager.iapProducts[myIAPCard.iapId.Replace("_", string.Empty).ToLower()].title);
						string aCancel = LocStrings.strings["buyPrice"];
						aCancel = aCancel.Replace("{price}", string.Empty + IapManager.iapProducts[myIAPCard.iapId.Replace("_", string.Empty).ToLower()].price);
						MetroMessageBox.Show(ok, msg, MetroMsg.OKCancel, new Action(this.refreshList), aCancel, null, "Cancel", null, 0, myIAPCard, true, true);
					}
					else if (Application.isEditor)
					{
						string msg2 = LocStrings.strings[myIAPCard.iapId];
						MetroMessageBox.Show("Buy " + myIAPCard.iapId + "?", msg2, MetroMsg.OKCancel, new Action(this.refreshList), "Buy\n$X.XX", null, "Cancel", null, 0, myIAPCard, false, true);
					}
					metroListDataItem.clearIAPCard();
				}
				return;
			}
		}
		MetroUISlider.Instance.TabBack();
	}

	public void refreshList()
	{
		// This rebuilds the list as if it had been re-enabled, so labels reflect a completed
		// purchase.
		this.list.simulateOnEnable();
	}

	public bool isClassPatch(int idNum)
	{
		// The range is inclusive, so 2 and 7 count and 1 and 8 do not.
		return idNum >= 2 && idNum <= 7;
	}
}

/*
 * Runs a sell-back screen that pays back 20% of silver value. Clicking the component fills gunList
 * with the player's inventory items plus every saved gun not reported in use, and picking an entry
 * opens confirmation dialogs. Guns with attachments go through two dialogs: one sells everything
 * at the combined value, the other sells the bare gun and returns its attachments to inventory.
 * selectedGun carries the chosen gun from the selection handler to whichever dialog callback fires
 * later, so it must be set first. Items instead go through a quantity dialog whose chosen count
 * OnSellOK reads back, and every completed sale credits silver, refreshes the list and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroShowSellback : MonoBehaviour
{
    /// <summary>
    /// Fraction of value paid back on any sale; e.g. a 1500-silver gun returns 1500 * 0.2 = 300,
    /// truncated to int when credited.
    /// </summary>
    public const float resellValue = 0.2f;
    /// <summary>
    /// List that OnClick binds to GetAllList and OnSellSomething; every sale path refreshes this
    /// list, item sales included.
    /// </summary>
    public MetroItemListCustom gunList;
    public MetroItemListCustom itemList;
    public string panelName;
    /// <summary>
    /// Atlas for the "None" placeholder card shown when a list would otherwise be empty.
    /// </summary>
    public UIAtlas blankAtlas;

    /// <summary>
    /// Gun picked in the latest gun selection; dialog callbacks read it later, so they act on
    /// whichever gun was picked most recently.
    /// </summary>
    private MetroGunSaveInfo selectedGun;

    /// <summary>
    /// Ignored while the slider is mid-scroll or the component is disabled; otherwise rebinds
    /// gunList before scrolling, so the panel opens showing items and guns together.
    /// </summary>
    void OnClick()
    {
        if (MetroUISlider.Instance.NotScrolling() && enabled)
        {
            gunList.onRefreshData = new MetroItemListCustom.DataDelegate(GetAllList);

            gunList.onSelectItem = new System.Action<object>(OnSellSomething);
            MetroUISlider.Instance.ScrollTo(panelName);
        }
    }

    /// <summary>
    /// Builds parallel lists for guns only, where aData[k] is the save record shown by aDisplay[k].
    /// Guns reported in use by a loadout are left out, so they never reach a sell dialog.
    /// </summary>
    public void GetGunList(out List<object> aData, out List<MetroCardDisplayData> aDisplay)
    {
        aData = new List<object>();
        aDisplay = new List<MetroCardDisplayData>();

        MetroSaveDataGuns gunSave = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");

        List<MetroGunSaveInfo> removeSaves = new List<MetroGunSaveInfo>();
        foreach (KeyValuePair<int, MetroGunSaveInfo> saveInfo in MetroSaveDataGuns.GunSave)
        {
            MetroListDataWeapon gunLibInfo = ((MetroListDataWeapon)MetroData.Instance.Get("Guns", saveInfo.Value.baseGunId));
            // The icon comes from the originalGunId entry, falling back to the baseGunId entry
            // when that lookup returns null.
            MetroListDataWeapon gunLibInfoMod = ((MetroListDataWeapon)MetroData.Instance.Get("Guns", saveInfo.Value.originalGunId));
            if (gunLibInfoMod == null) gunLibInfoMod = gunLibInfo;

            int doll;
            int loadout;
            if (MetroOwnedWeaponList.GunIdInUse(saveInfo.Value.gunIndex, out doll, out loadout) == false)
            {
                aData.Add(saveInfo.Value);

                bool modified = MetroItemCard.IsModifiedGun(saveInfo.Value);

                // The card price is the full value including attachments, not the resale amount.
                aDisplay.Add(new MetroCardDisplayData(saveInfo.Value.customName, gunLibInfoMod.getIconAtlas(), gunLibInfoMod.icon, string.Empty, modified, string.Empty, GetGunValue(saveInfo.Value), string.Empty));
            }
        }

        // When nothing qualifies, a single null entry with a "None" card keeps the list non-empty;
        // the sell handlers return early on that null.
        if (aData.Count <= 0)
        {
            aData.Add(null);
            aDisplay.Add(new MetroCardDisplayData("None", blankAtlas, "Blank", string.Empty, false, string.Empty, 0, string.Empty));
        }
    }

    /// <summary>
    /// Same gun flow as the gun branch of OnSellSomething. With any of the seven attachment slots
    /// filled, it first offers selling the gun and its attachments together, and "no" falls through
    /// to the bare-gun offer; without attachments it goes straight to that offer.
    /// </summary>
    public void OnSellGun(object aData)
    {
        if (aData == null)
        {
            return;
        }

        selectedGun = (MetroGunSaveInfo)aData;

        // A slot counts as filled when its id is not the empty string.
        bool hasAttachments = selectedGun.gasId != string.Empty ||
                              selectedGun.gripId != string.Empty ||
                              selectedGun.irId != string.Empty ||
                              selectedGun.lightId != string.Empty ||
                              selectedGun.sightsId != string.Empty ||
                              selectedGun.suppId != string.Empty ||
                              selectedGun.triggerId != string.Empty;

        if (hasAttachments)
        {
            MetroMessageBox.Show("Sell", LocStrings.strings["sellbackwithattachments"] + "\n$" + GetGunValue(selectedGun) * resellValue, MetroMsg.OKCancel, new System.Action(OnSellAttachements), LocStrings.strings["sell"], new System.Action(OnSellAttachmentsCancel), LocStrings.strings["no"], aData as MetroListDataItem, 0, null, false, false);
            // Caps the dialog quantity at one, since a gun record is a single unit.
            MetroMessageBox.maxQty = 1;
        }
        else
        {
            OnSellAttachmentsCancel();
        }
    }

    /// <summary>
    /// Confirm handler for selling with attachments: it credits 20% of the base plus attachment
    /// prices, then deletes the gun record, so the attachments go with it. Example: base 1000,
    /// sight 200 and grip 300 give (int)(1500 * 0.2) = 300 silver.
    /// </summary>
    public void OnSellAttachements()
    {
        MetroSaveDataGuns gunSave = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");

        MetroData.Instance.Silver += (int)(GetGunValue(selectedGun) * resellValue);
        // The header bar is given the new total so the displayed balance matches the stored one.
        MetroHeaderBar.Instance.Silver = MetroData.Instance.Silver;

        gunSave.Remove(selectedGun);
        gunList.Refresh();
        // Saving after the removal persists both the new silver and the deleted gun.
        MetroData.Instance.SaveAll();
    }

	/// <summary>
	/// Selection handler for the combined list: gun save records take the gun dialogs, and anything
	/// else is treated as an inventory item. The null placeholder returns without opening a dialog.
	/// </summary>
	public void OnSellSomething(object aData)
	{
		if (aData == null)
		{
			return;
		}
		
		if (aData is MetroGunSaveInfo)
		{
			selectedGun = (MetroGunSaveInfo)aData;
			bool hasAttachments = selectedGun.gasId != string.Empty ||
			                      selectedGun.gripId != string.Empty ||
			                      selectedGun.irId != string.Empty ||
			                      selectedGun.lightId != string.Empty ||
			                      selectedGun.sightsId != string.Empty ||
			                      selectedGun.suppId != string.Empty ||
			                      selectedGun.triggerId != string.Empty;
			
			if (hasAttachments)
			{
				MetroMessageBox.Show("Sell", LocStrings.strings["sellbackwithattachments"] + "\n$" + GetGunValue(selectedGun) * resellValue, MetroMsg.OKCancel, new System.Action(OnSellAttachements), LocStrings.strings["sell"], new System.Action(OnSellAttachmentsCancel), LocStrings.strings["no"], aData as MetroListDataItem, 0, null, false, false);
				MetroMessageBox.maxQty = 1;
			}
			else
			{
				OnSellAttachmentsCancel();
			}
		}
		else
		{
			OnSellItem(aData);
		}
	}
	
    /// <summary>
    /// Confirm handler for the bare-gun offer: it credits 20% of the base price only, then adds
    /// each filled attachment to the "Attachments" category with its stored color before deleting
    /// the gun. Example: base 1000 with a 200 sight yields 200 silver and puts the sight back in
    /// inventory.
    /// </summary>
    public void OnSellNoAttachments()
    {
        MetroSaveDataGuns gunSave = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");

        MetroData.Instance.Silver += (int)(GetGunValue(selectedGun, false) * resellValue);
        MetroHeaderBar.Instance.Silver = MetroData.Instance.Silver;

        MetroSaveDataInventory inv = MetroData.Instance.CreateInventoryObject();

        if (selectedGun.gasId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.gasId), "Attachments", selectedGun.gasColor);
        }
        if (selectedGun.gripId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.gripId), "Attachments", selectedGun.gripColor);
        }
        if (selectedGun.irId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.irId), "Attachments", selectedGun.irColor);
        }
        if (selectedGun.lightId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.lightId), "Attachments", selectedGun.lightColor);
        }
        if (selectedGun.sightsId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.sightsId), "Attachments", selectedGun.sightsColor);
        }
        if (selectedGun.suppId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.suppId), "Attachments", selectedGun.suppColor);
        }
        if (selectedGun.triggerId != string.Empty)
        {
            inv.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.triggerId), "Attachments", selectedGun.triggerColor);
        }
        
        // The record is removed only after every attachment id and color has been read from
        // selectedGun.
        gunSave.Remove(selectedGun);
        gunList.Refresh();
        MetroData.Instance.SaveAll();
    }

    /// <summary>
    /// Shows the bare-gun offer, priced without attachments. It serves both as the "no" answer of
    /// the first dialog and as the direct path for guns without attachments. Its cancel action is
    /// null, and it passes on the item the message box already holds.
    /// </summary>
    public void OnSellAttachmentsCancel()
    {
        MetroMessageBox.Show("Sell", LocStrings.strings["sellbackwithoutattachments"] + "\n$" + GetGunValue(selectedGun, false) * resellValue, MetroMsg.OKCancel, new System.Action(OnSellNoAttachments), LocStrings.strings["sell"], null, LocStrings.strings["cancel"], MetroMessageBox.instance.itemToBuy, 0, null, false, false);
        MetroMessageBox.maxQty = 1;
    }

    /// <summary>
    /// Builds parallel item lists from every inventory category except "Squads", one card per
    /// stored entry, with its count shown as text.
    /// </summary>
    public void GetItemList(out List<object> aData, out List<MetroCardDisplayData> aDisplay)
    {
        aData = new List<object>();
        aDisplay = new List<MetroCardDisplayData>();

        MetroSaveDataInventory inv = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");

        string[] categories = inv.GetCategories();
        for (int i = 0; i < categories.Length; i++)
        {
            if (categories[i] == "Squads")
            {
                continue;
            }

            InventoryItem[] invItems = inv.GetCategoryItems(categories[i]);

            for (int j = 0; j < invItems.Length; j++)
            {
                MetroListDataItem li = MetroData.Instance.Get(categories[i], invItems[j].name);
                string label = li.name;
                // The label prefers a localized "_abbrev" string, then the localized name, then
                // the raw name.
                if (LocStrings.strings.ContainsKey(li.name + "_abbrev"))
                {
                    label = LocStrings.strings[li.name + "_abbrev"];
                }
                else if (LocStrings.strings.ContainsKey(li.name))
                {
                    label = LocStrings.strings[li.name];
                }

                aData.Add(li);
                // The card shows the item's full silverCost; the 20% cut is applied by the
                // quantity dialog's money multiplier.
                aDisplay.Add(new MetroCardDisplayData(label, li.getIconAtlas(), li.icon, "" + invItems[j].count, false, string.Empty, li.silverCost, string.Empty));
            }
        }

        if (aData.Count <= 0)
        {
            aData.Add(null);
            aDisplay.Add(new MetroCardDisplayData("None", blankAtlas, "Blank", string.Empty, false, string.Empty, 0, string.Empty));
        }
    }

    /// <summary>
    /// Builds items exactly as GetItemList does, then appends unused guns as GetGunList does.
    /// Because the "None" placeholder check runs once at the end, it appears only when both parts
    /// are empty.
    /// </summary>
    public void GetAllList(out List<object> aData, out List<MetroCardDisplayData> aDisplay)
    {
        aData = new List<object>();
        aDisplay = new List<MetroCardDisplayData>();

        MetroSaveDataInventory inv = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");

        string[] categories = inv.GetCategories();
        for (int i = 0; i < categories.Length; i++)
        {
            if (categories[i] == "Squads")
            {
                continue;
            }

            InventoryItem[] invItems = inv.GetCategoryItems(categories[i]);

            for (int j = 0; j < invItems.Length; j++)
            {
                MetroListDataItem li = MetroData.Instance.Get(categories[i], invItems[j].name);
                string label = li.name;
                if (LocStrings.strings.ContainsKey(li.name + "_abbrev"))
                {
                    label = LocStrings.strings[li.name + "_abbrev"];
                }
                else if (LocStrings.strings.ContainsKey(li.name))
                {
                    label = LocStrings.strings[li.name];
                }

                aData.Add(li);
                aDisplay.Add(new MetroCardDisplayData(label, li.getIconAtlas(), li.icon, "" + invItems[j].count, false, string.Empty, li.silverCost, string.Empty));
            }
        }

        MetroSaveDataGuns gunSave = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");

        List<MetroGunSaveInfo> removeSaves = new List<MetroGunSaveInfo>();
        foreach (KeyValuePair<int, MetroGunSaveInfo> saveInfo in MetroSaveDataGuns.GunSave)
        {
            MetroListDataWeapon gunLibInfo = ((MetroListDataWeapon)MetroData.Instance.Get("Guns", saveInfo.Value.baseGunId));
            MetroListDataWeapon gunLibInfoMod = ((MetroListDataWeapon)MetroData.Instance.Get("Guns", saveInfo.Value.originalGunId));
            if (gunLibInfoMod == null) gunLibInfoMod = gunLibInfo;
            
            int doll;
            int loadout;
            if (MetroOwnedWeaponList.GunIdInUse(saveInfo.Value.gunIndex, out doll, out loadout) == false)
            {
                aData.Add(saveInfo.Value);

                bool modified = MetroItemCard.IsModifiedGun(saveInfo.Value);

                aDisplay.Add(new MetroCardDisplayData(saveInfo.Value.customName, gunLibInfoMod.getIconAtlas(), gunLibInfoMod.icon, string.Empty, modified, string.Empty, GetGunValue(saveInfo.Value), string.Empty));
            }
        }

        if (aData.Count <= 0)
        {
            aData.Add(null);
            aDisplay.Add(new MetroCardDisplayData("None", blankAtlas, "Blank", string.Empty, false, string.Empty, 0, string.Empty));
        }
    }

    /// <summary>
    /// Opens a quantity dialog for an inventory item; the item is handed to the box, and OnSellOK
    /// reads it back as itemToBuy on confirm.
    /// </summary>
    public void OnSellItem(object aData)
    {
        if (aData == null)
        {
            return;
        }

        MetroListDataItem data = aData as MetroListDataItem;

        MetroSaveDataInventory inv = MetroData.Instance.GetSave("Inventory") as MetroSaveDataInventory;
        InventoryItem item = inv.Get(data.name);

        MetroMessageBox.Show(LocStrings.strings["sell"], LocStrings.strings["sellbackHowMany"], MetroMsg.OKCancel, new System.Action(OnSellOK), LocStrings.strings["sell"], null, LocStrings.strings["cancel"], aData as MetroListDataItem, 1, null, false, true);

        MetroMessageBox.restrictIfPoor = false;
        // Quantity is capped at the owned count of the inventory entry with this name, and the
        // shown price is scaled by resellValue.
        MetroMessageBox.maxQty = item.count;
        MetroMessageBox.moneyMultiplier = resellValue;
        // Runs after the limits and multiplier are assigned, so the dialog uses the new values.
        MetroMessageBox.instance.ChangeQuantity(0);
    }

    /// <summary>
    /// Credits currQty * silverCost * 0.2, truncated once over the whole batch: 3 items at 50 give
    /// 30, and 3 at 7 give (int)4.2 = 4. It then removes one unit per loop pass by name.
    /// </summary>
    public void OnSellOK()
    {
        MetroSaveDataInventory inv = MetroData.Instance.GetSave("Inventory") as MetroSaveDataInventory;
        MetroListDataItem data = MetroMessageBox.instance.itemToBuy;

        MetroData.Instance.Silver += (int)(MetroMessageBox.currQty * data.silverCost * resellValue);
        MetroHeaderBar.Instance.Silver = MetroData.Instance.Silver;

        for (int i = 0; i < MetroMessageBox.currQty; i++)
        {
            inv.Remove(data.name);
        }

        // gunList is refreshed here too because it also lists inventory items.
        gunList.Refresh();
        MetroData.Instance.SaveAll();
    }

    /// <summary>
    /// Sums the base gun's silverCost and, when aIncludeAttachments is true, the silverCost of each
    /// filled slot's entry in the "Attachments" library.
    /// </summary>
    private int GetGunValue(MetroGunSaveInfo aGun, bool aIncludeAttachments = true)
    {
        int cost = MetroData.Instance.Get("Guns", aGun.baseGunId).silverCost;

        if (aIncludeAttachments)
        {
            MetroListDataItem r = null;
            if (aGun.gasId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.gasId));
            }

            if (r != null)
            {
                cost += r.silverCost;
                // r is reset after each add so that an empty next slot leaves it null and this
                // attachment is not counted twice; a lookup that returns null adds nothing.
                r = null;
            }

            if (aGun.gripId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.gripId));
            }

            if (r != null)
            {
                cost += r.silverCost;
                r = null;
            }

            if (aGun.irId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.irId));
            }

            if (r != null)
            {
                cost += r.silverCost;
                r = null;
            }

            if (aGun.lightId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.lightId));
            }

            if (r != null)
            {
                cost += r.silverCost;
                r = null;
            }

            if (aGun.sightsId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.sightsId));
            }

            if (r != null)
            {
                cost += r.silverCost;
                r = null;
            }

            if (aGun.suppId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.suppId));
            }

            if (r != null)
            {
                cost += r.silverCost;
                r = null;
            }

            if (aGun.triggerId != string.Empty)
            {
                r = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.triggerId));
            }

            if (r != null)
            {
                cost += r.silverCost;
            }
        }
        return cost;
    }
}

/*
 * Shows a paged grid of item cards, four columns wide, with a slide animation between pages. The
 * entries come either from the player's inventory in one category or from a named catalog list.
 * Refresh gathers the entries with their counts and hands them to SetItems. SetItems filters them
 * into activeItems with a matching ownedSquaddieIDs list and can also push them to the equip tab.
 * UpdateList fills one page's cards from activeItems starting at currIndex. Two page objects with
 * their own card arrays take turns: ScrollDown or ScrollUp fills the hidden page, and Update
 * slides both pages and swaps the references when the move is nearly done.
 */
using UnityEngine;
using System.Collections.Generic;



[AddComponentMenu("MetroUI/Item List")]
public class MetroItemList : MonoBehaviour, IRefreshable
{
    public GameObject cardPrefab;
    public GameObject nextPrefab;
    public GameObject prevPrefab;
    /// <summary>
    /// Catalog list used when useInventoryCategory is empty; if it is left null, Refresh loads it
    /// by dataString and keeps it.
    /// </summary>
    public MetroListData data;
    public string dataString;
    public GameObject detailTab;
    /// <summary>
    /// A non-empty value switches Refresh to inventory mode, and SetItems compares it with gear
    /// category names to pick which equipped slot to list.
    /// </summary>
    public string useInventoryCategory;
    /// <summary>
    /// When non-zero, SetItems also sends the list to the equip tab with this ID as the equip
    /// target; UpdateList passes it to every card.
    /// </summary>
    public int soldierID;
    /// <summary>
    /// When set, every entry that reaches the filter in SetItems must be a MetroListDataAttachment,
    /// because it is cast there to compare attachmentType.
    /// </summary>
    public bool filterByAttachmentType;
    public MetroListDataAttachment.AttachmentType filterType;
    public MetroWorkbenchDetailsPanel workbench;
    /// <summary>
    /// Adds a blank "None" attachment entry, with filterType, ahead of all other entries.
    /// </summary>
    public bool showBlank;

    /// <summary>
    /// Lists the items currently worn by the selected squad's four members ahead of the pool, each
    /// tagged with its owner's ID.
    /// </summary>
    public bool includeEquippedItems;
    public int consumableSlot;

    /// <summary>
    /// items holds only the blank and pool entries, while activeItems also holds equipped entries
    /// and is what the pages show; ownedSquaddieIDs stays index-aligned with activeItems, with 0
    /// for entries nobody wears.
    /// </summary>
    public List<MetroListDataItem> items = new List<MetroListDataItem>();
    public List<MetroListDataItem> activeItems = new List<MetroListDataItem>();
    public List<int> ownedSquaddieIDs = new List<int>();
    /// <summary>
    /// Slots 0-15 are item cards on a 4x4 grid; slot 16 holds the previous-page jump card and slot
    /// 17 the next-page jump card.
    /// </summary>
    public GameObject[] currCards = new GameObject[18];
    public GameObject[] nextCards = new GameObject[18];

    const int prevCard = 16;
    const int nextCard = 17;

    public GameObject currPage;
    public GameObject nextPage;
    /// <summary>
    /// Targets that Update slides the two pages toward; they only matter while slide is true.
    /// </summary>
    public Vector3 currDest;
    public Vector3 nextDest;
    public bool slide = false;
    public float slideSpeed = 3.0f;

    /// <summary>
    /// Index in activeItems of the first item shown on the visible page.
    /// </summary>
    public int currIndex;

    /// <summary>
    /// In a Consumables list, true keeps only globalConsumable entries and false drops every entry.
    /// </summary>
    public bool showGlobalConsumables = true;

    /// <summary>
    /// Reuses existing item cards and creates only the missing ones, but always destroys and
    /// recreates the two jump cards. Every card is reset to its grid slot and hidden, leaving
    /// UpdateList to show what the page needs. The jump cards overlap the first and last grid
    /// slots, slot 0 and slot 15.
    /// </summary>
    void InitCards(GameObject[] aCards, Transform aParent)
    {
        for (int i = 0; i < prevCard; i++)
        {
            if (aCards[i] == null)
            {
                aCards[i] = (GameObject)GameObject.Instantiate(cardPrefab);
                aCards[i].transform.parent = aParent;
            }
            aCards[i].transform.localPosition = GetPos(i, 0.0f);
            aCards[i].transform.localScale = new Vector3(1, 1, 1);
            aCards[i].SetActive(false);
        }

        if (aCards[prevCard]) GameObject.Destroy(aCards[prevCard]);
        aCards[prevCard] = (GameObject)GameObject.Instantiate(prevPrefab);
        aCards[prevCard].transform.parent = aParent;
        aCards[prevCard].transform.localPosition = GetPos(0, 0.0f);
        aCards[prevCard].transform.localScale = new Vector3(1, 1, 1);
        aCards[prevCard].SetActive(false);

        if (aCards[nextCard]) GameObject.Destroy(aCards[nextCard]);
        aCards[nextCard] = (GameObject)GameObject.Instantiate(nextPrefab);
        aCards[nextCard].transform.parent = aParent;
        aCards[nextCard].transform.localPosition = GetPos(15, 0.0f);
        aCards[nextCard].transform.localScale = new Vector3(1, 1, 1);
        aCards[nextCard].SetActive(false);

        // Set up the jump-to-left and jump-to-right points
        MetroListJump script = aCards[prevCard].GetComponent<MetroListJump>();
        // Both jump prefabs need a MetroListJump component, or GetComponent returns null and this
        // assignment throws.
        script.list = this;
        script = aCards[nextCard].GetComponent<MetroListJump>();
        script.list = this;
    }

    void OnDestroy()
    {

    }

    /// <summary>
    /// Reuses CurrPage and NextPage children found by name so that re-enabling doesn't duplicate
    /// the containers, then rebuilds both card sets and reloads data before drawing. An even
    /// currIndex draws on the current page and an odd one on the next page, and the other page is
    /// hidden.
    /// </summary>
    void OnEnable()
    {
        // Set up the current page container
        currPage = MetroHelper.GetChild(transform, "CurrPage") ? MetroHelper.GetChild(transform, "CurrPage").gameObject : null;
        currPage = currPage ? currPage : new GameObject("CurrPage");
        currPage.transform.parent = transform;
        currPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        currPage.transform.localScale = new Vector3(1, 1, 1);
        InitCards(currCards, currPage.transform);

        // Set up the next page container
        nextPage = MetroHelper.GetChild(transform, "NextPage") ? MetroHelper.GetChild(transform, "NextPage").gameObject : null;
        nextPage = nextPage ? nextPage : new GameObject("NextPage");
        nextPage.transform.parent = transform;
        nextPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        nextPage.transform.localScale = new Vector3(1, 1, 1);
        InitCards(nextCards, nextPage.transform);

        // Refresh must run before UpdateList, because UpdateList reads the activeItems and
        // ownedSquaddieIDs that SetItems fills.
        Refresh();

        if (currIndex % 2 == 0)
        {
            nextPage.SetActive(false);
            currPage.SetActive(true);
            UpdateList(currCards, currIndex, 0.0f);
        }
        else
        {
            nextPage.SetActive(true);
            currPage.SetActive(false);
            UpdateList(nextCards, currIndex, 0.0f);
        }
    }

    /// <summary>
    /// Destroys every card in both arrays and clears the slots, so InitCards recreates them all on
    /// the next enable; any slide in progress is dropped.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < currCards.Length; i++)
        {
            GameObject.Destroy(currCards[i].gameObject);
            currCards[i] = null;
        }
        for (int i = 0; i < nextCards.Length; i++)
        {
            GameObject.Destroy(nextCards[i].gameObject);
            nextCards[i] = null;
        }

        currDest = Vector3.zero;
        nextDest = Vector3.zero;
        slide = false;
    }

    public void Refresh()
    {
        // Inventory mode lists only the items owned in this category, each with its owned count.
        if (useInventoryCategory != string.Empty)
        {
            MetroSaveDataInventory inv = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
            string[] items = inv.GetCategory(useInventoryCategory);
            List<MetroListDataItem> data = new List<MetroListDataItem>();

            // For facegear, vests and helmets, the catalog's "None" entry goes first so the player
            // can choose nothing; only the first match is taken.
            if (useInventoryCategory == "GearFacegear")
            {
                List<MetroListDataItem> cat = MetroData.Instance.GetCategory(useInventoryCategory);
                foreach (MetroListDataItem i in cat)
                {
                    if (i.name == "None")
                    {
                        data.Add(i);
                        break;
                    }
                }
            }
            else if (useInventoryCategory == "GearVests")
            {
                List<MetroListDataItem> cat = MetroData.Instance.GetCategory(useInventoryCategory);
                foreach (MetroListDataItem i in cat)
                {
                    if (i.name == "None")
                    {
                        data.Add(i);
                        break;
                    }
                }
            }
            else if (useInventoryCategory == "GearHelmets")
            {
                List<MetroListDataItem> cat = MetroData.Instance.GetCategory(useInventoryCategory);
                foreach (MetroListDataItem i in cat)
                {
                    if (i.name == "None")
                    {
                        data.Add(i);
                        break;
                    }
                }
            }

            // Names with no catalog entry are skipped, and the count from HasItem is stored on the
            // returned entry.
            for (int i = 0; i < items.Length; i++)
            {
                int count = inv.HasItem(items[i]);

                MetroListDataItem iData = MetroData.Instance.Get(useInventoryCategory, items[i]);
                if (iData != null)
                {
                    iData.count = count;
                    data.Add(iData);
                }
            }
            SetItems(data);
        }
        else
        {
            if (data == null)
            {
                data = MetroData.Instance.GetMetroListData(dataString);
            }

            // Each entry's count is set to 0 first so entries the player doesn't own show 0, then
            // it is set from the first matching name in the associatedInventory category.
            for (int i = 0; i < data.data.Count; i++)
            {
                data.data[i].count = 0;
                MetroSaveDataInventory inv = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
                string[] items = inv.GetCategory(data.associatedInventory);
                for (int j = 0; j < items.Length; j++)
                {
                    if (items[j] == data.data[i].name)
                    {
                        int count = inv.HasItem(items[j]);
                        data.data[i].count = count;
                        break;
                    }
                }
            }

            SetItems(data.data);
        }
    }

    /// <summary>
    /// While sliding, each frame moves both pages by deltaTime*slideSpeed of the remaining
    /// distance, so the motion eases out; at slideSpeed 3 and 60 fps each frame covers 5% of the
    /// gap. When the current page is within 2 units of its target on y, the page references and
    /// card arrays swap so that "curr" names the visible page, and the old page is hidden.
    /// </summary>
    void Update()
    {
        if (slide)
        {
            currPage.transform.localPosition = Vector3.Lerp(currPage.transform.localPosition, currDest, Time.deltaTime * slideSpeed);
            nextPage.transform.localPosition = Vector3.Lerp(nextPage.transform.localPosition, nextDest, Time.deltaTime * slideSpeed);

            if (Mathf.Abs(currPage.transform.localPosition.y - currDest.y) < 2.0f)
            {
                GameObject temp = currPage;
                currPage = nextPage;
                nextPage = temp;
                slide = false;

                GameObject[] temp2 = currCards;
                currCards = nextCards;
                nextCards = temp2;

                nextPage.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Steps 15 from the first page, which has no previous card and shows 15 items, and 14 from
    /// later pages, which show 14. Starting at 0 the index goes 15, 29, 43, clamped to the last
    /// activeItems index. The hidden page is filled, placed one page height (726) below and slid up
    /// while the current page leaves at the top.
    /// </summary>
    public void ScrollDown()
    {
        currIndex = Mathf.Clamp(currIndex + (currIndex == 0 ? 15 : 14), 0, activeItems.Count - 1);
        nextPage.SetActive(true);
        UpdateList(nextCards, currIndex, 0.0f);

        nextPage.transform.localPosition = new Vector3(0.0f, -726.0f, 0.0f);
        nextDest = new Vector3(0.0f, 0.0f, 0.0f);

        currPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        currDest = new Vector3(0.0f, 726.0f, 0.0f);
        slide = true;
    }

    public void ScrollUp()
    {
        // Mirrors ScrollDown: stepping 15 back from 15 lands on the first page at 0, otherwise the
        // step is 14, so 29 goes back to 15 and then 0. The new page enters from above while the
        // current one leaves downward.
        currIndex = Mathf.Clamp(currIndex - (currIndex == 15 ? 15 : 14), 0, activeItems.Count - 1);
        nextPage.SetActive(true);
        UpdateList(nextCards, currIndex, 0.0f);

        nextPage.transform.localPosition = new Vector3(0.0f, 726.0f, 0.0f);
        nextDest = new Vector3(0.0f, 0.0f, 0.0f);

        currPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        currDest = new Vector3(0.0f, -726.0f, 0.0f);
        slide = true;
    }

    /// <summary>
    /// Draws one page. When aStartIndex is 0, up to 15 items fill slots 0-14; otherwise the
    /// previous card takes slot 0 and up to 14 items fill slots 1-14. Slot 15 is kept for the next
    /// card, which appears only when the page is full and more items follow. For example, 40 items
    /// from index 29 show the previous card, items 29-39 in slots 1-11, and no next card.
    /// </summary>
    void UpdateList(GameObject[] aCards, int aStartIndex, float aOffset)
    {
        int max = 14;
        int offset = 0;
        HideCards(aCards);
        if (aStartIndex > 0)
        {
            aCards[prevCard].SetActive(true);
            offset = 1;
        }
        else
        {
            aCards[prevCard].SetActive(false);
            max = 15;
        }

        int cardIndex = 0;
        for (int i = aStartIndex; i < activeItems.Count & cardIndex < max; cardIndex++, i++)
        {
            MetroItemCard script = aCards[cardIndex].GetComponent<MetroItemCard>();
            // The panel key uses the item's index in activeItems rather than the card slot, so
            // item 17 gets the tab name followed by "Panel17".
            script.SetData((detailTab == null ? string.Empty : detailTab.name) + "Panel" + i, activeItems[i], soldierID);
            script.workbench = workbench;
            // equippedBy is reset because cards are reused across pages and would otherwise keep
            // the previous owner.
            script.equippedBy = 0;
            script.consumableSlot = consumableSlot;

            aCards[cardIndex].SetActive(true);

            // Equipped entries show the wearer's name in the Count label; other entries clear it
            // so text left on a reused card doesn't stay.
            if (ownedSquaddieIDs[i] != 0)
            {
                script.equippedBy = ownedSquaddieIDs[i];
                MetroHelper.GetComponent<UILabel>(aCards[cardIndex].transform, "Count").text = MetroData.Instance.GetSquaddieName(ownedSquaddieIDs[i]);
            }
            else
            {
                MetroHelper.GetComponent<UILabel>(aCards[cardIndex].transform, "Count").text = string.Empty;
            }

            // offset shifts items one slot right when the previous card holds slot 0.
            aCards[cardIndex].transform.localPosition = GetPos(cardIndex + offset, 0.0f);
        }

        if (cardIndex == max && activeItems.Count > aStartIndex + cardIndex)
        {
            aCards[nextCard].SetActive(true);
        }
        else
        {
            aCards[nextCard].SetActive(false);
        }
    }

    void HideCards(GameObject[] aCards)
    {
        for (int i = 0; i < aCards.Length; i++)
        {
            aCards[i].SetActive(false);
        }
        aCards[nextCard].SetActive(false);
        aCards[prevCard].SetActive(false);
    }

    /// <summary>
    /// Returns 2 for each full 16 in aIndex+1: index 14 gives 0, 15 gives 2 and 31 gives 4.
    /// </summary>
    private int GetIndexOffset(int aIndex)
    {
        int total = 0;
        total += Mathf.Max(0, ((aIndex + 1) / prevCard) * 2);
        return total;
    }

    /// <summary>
    /// Maps a slot to its local position on a 4-wide grid: columns are 236 apart starting at x 15,
    /// and rows are 175 apart going down from y 313. Slot 6 is column 2, row 1, which gives (487,
    /// 138).
    /// </summary>
    Vector3 GetPos(int aIndex, float aOffset)
    {
        int x = aIndex % 4;
        int y = aIndex / 4;
        return new Vector3(15 + 221 * x + 15 * x, 313 - 160 * y - 15 * y + aOffset, 0.0f);
    }

    /// <summary>
    /// Rebuilds the display lists from scratch in a fixed order: the optional blank, then items
    /// worn by squad members, then the filtered pool. A null aItems leaves all three lists empty.
    /// </summary>
    public void SetItems(List<MetroListDataItem> aItems)
    {
        items.Clear();
        activeItems.Clear();
        ownedSquaddieIDs.Clear();

        if (aItems != null)
        {
            if (showBlank)
            {
                MetroListDataAttachment g = new MetroListDataAttachment();
                g.icon = "Blank";
                g.name = "None";
                g.attachmentType = filterType;
                items.Add(g);
                activeItems.Add(g);
                ownedSquaddieIDs.Add(0);
            }

            if (includeEquippedItems)
            {
                // The selected squad index goes to GetSquaddie with member numbers 1 to 4, and
                // those numbers also become the owner IDs.
                int soldierCount = PlayerValues.CurrentlySelectedSquadIndex;
                MetroSaveDataSquaddie[] soldiers = new MetroSaveDataSquaddie[4];
                for (int i = 0; i < soldiers.Length; i++)
                {
                    soldiers[i] = MetroData.Instance.GetSquaddie(soldierCount, i + 1);

                    // Helmets, facegear and vests skip empty and "None" values, while uniforms
                    // skip only empty ones. Consumables check both inventory slots, so one member
                    // can add two entries.
                    if (useInventoryCategory == "GearHelmets" && soldiers[i].helmet != string.Empty && soldiers[i].helmet != "None")
                    {
                        activeItems.Add(MetroData.Instance.Get("GearHelmets", soldiers[i].helmet));
                        ownedSquaddieIDs.Add(i+1);
                    }

                    if (useInventoryCategory == "GearFacegear")
                    {
                        if (soldiers[i].facegear != string.Empty && soldiers[i].facegear != "None")
                        {
                            activeItems.Add(MetroData.Instance.Get("GearFacegear", soldiers[i].facegear));
                            ownedSquaddieIDs.Add(i + 1);
                        }
                    }
                    else if (useInventoryCategory == "GearUniforms")
                    {
                        if (soldiers[i].uniform != string.Empty)
                        {
                            activeItems.Add(MetroData.Instance.Get("GearUniforms", soldiers[i].uniform));
                            ownedSquaddieIDs.Add(i + 1);
                        }
                    }
                    else if (useInventoryCategory == "GearVests")
                    {
                        if (soldiers[i].vest != string.Empty && soldiers[i].vest != "None")
                        {
                          activeItems.Add(MetroData.Instance.Get("GearVests", soldiers[i].vest));
                          ownedSquaddieIDs.Add(i + 1);
                        }
                    }
                    else if (useInventoryCategory == "Consumables")
                    {
                        if (soldiers[i].invSlot0 != string.Empty)
                        {
                          activeItems.Add(MetroData.Instance.Get("Consumables", soldiers[i].invSlot0));
                          ownedSquaddieIDs.Add(i + 1);
                        }

                        if (soldiers[i].invSlot1 != string.Empty)
                        {
                          activeItems.Add(MetroData.Instance.Get("Consumables", soldiers[i].invSlot1));
                          ownedSquaddieIDs.Add(i + 1);
                        }
                    }
                }
            }

            for (int i = 0; i < aItems.Count; i++)
            {
                // Pool entries are dropped when they are null, tied to a personal player pref or
                // hidden.
                if (aItems[i] != null && aItems[i].personalPlayerPref == string.Empty && !aItems[i].HiddenObject)
                {
                    // Catalog mode also drops entries hidden from the marketplace and the
                    // catalog's own "None" entry; inventory mode keeps "None", so the choice
                    // Refresh put first is kept.
                    if (useInventoryCategory == string.Empty && aItems[i].hiddenFromMarketplace == true)
                        continue;

					if (dataString == "Consumables")
					{
						if ((showGlobalConsumables && !aItems[i].globalConsumable) || !showGlobalConsumables)
							continue;
					}

                    if (aItems[i].name == "None" && useInventoryCategory == string.Empty)
                        continue;
                        
                    if (filterByAttachmentType == false ||
                        ((MetroListDataAttachment)aItems[i]).attachmentType == filterType)
                    {
                        items.Add(aItems[i]);
                        activeItems.Add(aItems[i]);
                        ownedSquaddieIDs.Add(0);
                    }
                }
            }

            // With a soldier target, the equip tab gets the full activeItems list, equipped
            // entries included; items points at activeItems for the call and is restored
            // afterwards.
            if (soldierID != 0)
            {
                List<MetroListDataItem> previousItems = items;
                items = activeItems;

                MetroItemListTab i = MetroUISlider.Instance.GetTab("EquipTab").tab.GetComponent<MetroItemListTab>();
                i.showHidden = true;
                i.SetData(items);
                // ownedSquaddieIDs[j] is read by the tab's rawData index, so owners line up only
                // while the tab keeps the order it was given. The panel EquipTabPanel<j> of each
                // non-"None" entry gets an event on its PurchasableButton, added when missing and
                // set up with the soldier, the slot and the owner.
                for (int j = 0; j < i.rawData.Count; j++)
                {
                    if (i.rawData[j].name != "None")
                    {
                        MetroDetailPanel tempPanel = MetroHelper.GetComponent<MetroDetailPanel>(i.gameObject.transform, "EquipTabPanel" + j);

                        MetroEquipTabEvent script = MetroHelper.GetComponent<MetroEquipTabEvent>(tempPanel.transform, "PurchasableButton");
                        if (script == null)
                        {
                            script = MetroHelper.GetChild(tempPanel.transform, "PurchasableButton").gameObject.AddComponent<MetroEquipTabEvent>();
                        }

                        script.consumableSlot = consumableSlot;
                        script.data = i.rawData[j];
                        script.equippedBy = ownedSquaddieIDs[j];
                        script.soldierID = soldierID;
                        tempPanel.equipToID = soldierID;
                        script.workbench = workbench;
                        tempPanel.equipTab = MetroEquipTab.Instance;
                        tempPanel.customGun = script.gunData;
                        tempPanel.equippedBy = script.equippedBy;
                        tempPanel.SetData(i.rawData[j]);
                    }
                }
                // The tab is redrawn only after every panel has its data.
                MetroUISlider.Instance.RefreshTab("EquipTab");
                items = previousItems;
            }
        }
    }
}

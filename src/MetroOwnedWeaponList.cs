/*
 * Shows the player's gun save entries as a paged grid of cards that slides vertically between two
 * page objects. Refresh gathers every gun save, SetItems filters them by equip state and squad
 * into the parallel lists activeItems and itemOwner, and UpdateList fills a page's card slots from
 * a start index. Each page holds 18 slots: 16 item cards on a 4x4 grid, plus a previous card and a
 * next card. ScrollDown and ScrollUp fill the hidden page, and then Update animates both pages and
 * swaps the current and next references once the slide lands. Both pages and their cards are built
 * in OnEnable and destroyed in OnDisable, so scrolling relies on the component being enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MetroUI/Owned Weapon List")]
public class MetroOwnedWeaponList : MonoBehaviour, IRefreshable {
    /// <summary>
    /// Slot index of the previous-page card, and also the number of item card slots (0 to 15) on
    /// each page.
    /// </summary>
    private const int prevCard = 16;
    /// <summary>
    /// Slot index of the next-page card, the last of the 18 slots in each card array.
    /// </summary>
    private const int nextCard = 17;
    public GameObject cardPrefab;
    public GameObject nextPrefab;
    public GameObject prevPrefab;
    public MetroListData data;
    public GameObject detailTab;
    /// <summary>
    /// Only "Guns" makes Refresh load anything; any non-empty value also registers this list with
    /// the GunDatabase save in OnEnable.
    /// </summary>
    public string useInventoryCategory;
    public int soldierID;
    public MetroWorkbenchDetailsPanel workbench;

    /// <summary>
    /// When false, SetItems drops guns that any squaddie has equipped.
    /// </summary>
    public bool includeEquippedGuns;
    private GameObject currPage;
    private GameObject nextPage;
    /// <summary>
    /// Targets that Update lerps the current page and the incoming page toward while slide is true.
    /// </summary>
    public Vector3 currDest;
    public Vector3 nextDest;
    public bool slide;
    /// <summary>
    /// Index in activeItems of the first item on the page being shown or slid in.
    /// </summary>
    public int currIndex;
    public float slideSpeed = 3f;
    public bool showGlobalConsumables = true;
    /// <summary>
    /// Parallel to activeItems: the 1-based squaddie number that has the gun equipped, or 0 when
    /// nobody does.
    /// </summary>
    public List<int> itemOwner = new List<int>();
    public List<MetroGunSaveInfo> activeItems = new List<MetroGunSaveInfo>();

    /// <summary>
    /// 18 slots per page: 0 to 15 are item cards, 16 is the previous card and 17 is the next card.
    /// </summary>
    private GameObject[] currCards = new GameObject[18];
    private GameObject[] nextCards = new GameObject[18];

    #region Monobehavior methods

    /// <summary>
    /// Item slots are reused while they exist, but the jump cards at 16 and 17 are destroyed and
    /// rebuilt on every call; all cards start inactive, and the jump cards get a back-reference to
    /// this list.
    /// </summary>
    private void InitCards(GameObject[] aCards, Transform aParent)
    {
        for (var cardIndex = 0; cardIndex < prevCard; cardIndex++) {
            if (aCards[cardIndex] == null) {
                aCards[cardIndex] = (GameObject)Instantiate(cardPrefab);
                aCards[cardIndex].transform.parent = aParent;
            }
            aCards[cardIndex].transform.localPosition = GetPos(cardIndex, 0f);
            aCards[cardIndex].transform.localScale = new Vector3(1f, 1f, 1f);
            aCards[cardIndex].SetActive(false);
        }

        if (aCards[prevCard]) {
            Destroy(aCards[prevCard]);
        }
        aCards[prevCard] = (GameObject)Instantiate(prevPrefab);
        aCards[prevCard].transform.parent = aParent;
        // The previous card sits in grid cell 0, top left, which is why pages after the first
        // shift their items by one cell.
        aCards[prevCard].transform.localPosition = GetPos(0, 0f);
        aCards[prevCard].transform.localScale = new Vector3(1f, 1f, 1f);
        aCards[prevCard].SetActive(false);

        if (aCards[nextCard]) {
            Destroy(aCards[nextCard]);
        }
        aCards[nextCard] = (GameObject)Instantiate(nextPrefab);
        aCards[nextCard].transform.parent = aParent;
        // The next card takes grid cell 15, bottom right, the cell left over after at most 15
        // items.
        aCards[nextCard].transform.localPosition = GetPos(15, 0f);
        aCards[nextCard].transform.localScale = new Vector3(1f, 1f, 1f);
        aCards[nextCard].SetActive(false);

        var listJump = aCards[prevCard].GetComponent<MetroListJump>();
        listJump.ownedWeapList = this;
        listJump = aCards[nextCard].GetComponent<MetroListJump>();
        listJump.ownedWeapList = this;
    }

    /// <summary>
    /// Unregisters from the GunDatabase refresh links that OnEnable adds.
    /// </summary>
    private void OnDestroy() {
        var saveData = MetroData.Instance.GetSave("GunDatabase");
        saveData.RemoveRefreshLink(this);
    }

    private void OnEnable()
    {
        // The link is removed and added again on each enable, and OnDestroy removes it for good.
        if (useInventoryCategory != string.Empty) {
            MetroData.Instance.GetSave("GunDatabase").RemoveRefreshLink(this);
            MetroData.Instance.GetSave("GunDatabase").AddRefreshLink(this);
        }

        // Reuses an existing CurrPage child if there is one, otherwise creates it, and then resets
        // it to the list's origin.
        currPage = MetroHelper.GetChild(transform, "CurrPage") ? MetroHelper.GetChild(transform, "CurrPage").gameObject : null;
        currPage = currPage ? currPage : new GameObject("CurrPage");
        currPage.transform.parent = transform;
        currPage.transform.localPosition = new Vector3(0f, 0f, 0f);
        currPage.transform.localScale = new Vector3(1f, 1f, 1f);
        InitCards(currCards, currPage.transform);

        nextPage = MetroHelper.GetChild(transform, "NextPage") ? MetroHelper.GetChild(transform, "NextPage").gameObject : null;
        nextPage = nextPage ? nextPage : new GameObject("NextPage");
        nextPage.transform.parent = transform;
        nextPage.transform.localPosition = new Vector3(0f, 0f, 0f);
        nextPage.transform.localScale = new Vector3(1f, 1f, 1f);
        InitCards(nextCards, nextPage.transform);

        // Refresh fills activeItems before the first page is drawn from index 0; NextPage stays
        // hidden until a scroll.
        Refresh();
        nextPage.SetActive(false);
        currPage.SetActive(true);

        UpdateList(currCards, 0, 0f);
    }

    private void OnDisable()
    {
        // Destroys all 18 cards on both pages and clears the slots so the next OnEnable builds
        // them fresh, then resets the scroll state to the first page.
        for (var cardIndex = 0; cardIndex < currCards.Length; cardIndex++) {
            Destroy(currCards[cardIndex].gameObject);
            currCards[cardIndex] = null;
        }
        for (var cardIndex = 0; cardIndex < nextCards.Length; cardIndex++) {
            Destroy(nextCards[cardIndex].gameObject);
            nextCards[cardIndex] = null;
        }
        currDest = Vector3.zero;
        nextDest = Vector3.zero;
        slide = false;
        currIndex = 0;
    }

    public void Refresh()
    {
        // Copies the values of the static GunSave dictionary into a list and hands them to
        // SetItems; any other category leaves the lists unchanged.
        if (useInventoryCategory == "Guns") {
            var gunDatabase = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");
            var gunSave = new List<MetroGunSaveInfo>();
            foreach (var saveInfo in MetroSaveDataGuns.GunSave) {
                gunSave.Add(saveInfo.Value);
            }

            SetItems(gunSave);
        }
    }

    private void Update()
    {
        if (slide) {
            // Each frame moves both pages a fraction deltaTime*slideSpeed of the remaining
            // distance, so the slide eases out and never lands exactly.
            currPage.transform.localPosition = Vector3.Lerp(currPage.transform.localPosition, currDest, Time.deltaTime * slideSpeed);
            nextPage.transform.localPosition = Vector3.Lerp(nextPage.transform.localPosition, nextDest, Time.deltaTime * slideSpeed);
            // Within 2 units vertically the slide counts as finished. The page objects and card
            // arrays are swapped together so currPage and currCards keep matching, and the old
            // page is hidden where it stopped.
            if (Mathf.Abs(currPage.transform.localPosition.y - currDest.y) < 2f) {
                var tempPage = currPage;
                currPage = nextPage;
                nextPage = tempPage;
                slide = false;
                var tempCards = currCards;
                currCards = nextCards;
                nextCards = tempCards;
                nextPage.SetActive(false);
            }
        }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Searches squads 1 to numTotalTeams, skipping missing or uncreated ones, and the four
    /// squaddies in each for one holding gunId. It returns true with 1-based squaddie and squad
    /// numbers for the first match, or false with both set to 0.
    /// </summary>
    public static bool GunIdInUse(int gunId, out int gunOwner, out int squadOwner)
    {
        gunOwner = 0;
        squadOwner = 0;
        for (var squadIndex = 0; squadIndex < PlayerValues.numTotalTeams; squadIndex++) {
            var squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + (squadIndex + 1));
            if (squad == null || !squad.isCreated) {
                continue;
            }
            for (var squaddieIndex = 0; squaddieIndex < 4; squaddieIndex++) {
                var squaddie = MetroData.Instance.GetSquaddie(squadIndex + 1, squaddieIndex + 1);
                if (squaddie == null) {
                    Debug.Log("THIS CANT HAPPEN");
                }
                else if (squaddie.gunId == gunId) {
                    gunOwner = squaddieIndex + 1;
                    squadOwner = squadIndex + 1;
                    return true;
                }
            }
        }
        return false;
    }

    public void ScrollDown()
    {
        // The first page shows 15 items and later pages show 14, because the previous card takes a
        // cell. From 0 the start moves to 15, then 29, 43 and so on, clamped to the last item.
        currIndex = Mathf.Clamp(currIndex + (currIndex == 0 ? 15 : 14), 0, activeItems.Count - 1);
        nextPage.SetActive(true);
        UpdateList(nextCards, currIndex, 0f);
        // The incoming page starts one page height (726 units) below, and both pages slide up by
        // that amount.
        nextPage.transform.localPosition = new Vector3(0f, -726f, 0f);
        nextDest = new Vector3(0f, 0f, 0f);
        currPage.transform.localPosition = new Vector3(0f, 0f, 0f);
        currDest = new Vector3(0f, 726f, 0f);
        slide = true;
    }

    public void ScrollUp()
    {
        // Reverses ScrollDown's steps: from 15 it goes back 15 to 0, and from any other start it
        // goes back 14, for example from 29 to 15.
        currIndex = Mathf.Clamp(currIndex - (currIndex == 15 ? 15 : 14), 0, activeItems.Count - 1);
        nextPage.SetActive(true);
        UpdateList(nextCards, currIndex, 0f);
        // Mirrors ScrollDown: the incoming page starts above and both pages slide down.
        nextPage.transform.localPosition = new Vector3(0f, 726f, 0f);
        nextDest = new Vector3(0f, 0f, 0f);
        currPage.transform.localPosition = new Vector3(0f, 0f, 0f);
        currDest = new Vector3(0f, -726f, 0f);
        slide = true;
    }

    /// <summary>
    /// After the first page the previous card takes cell 0 and the items shift one cell, which
    /// leaves 14 item cells instead of 15.
    /// </summary>
    private void UpdateList(GameObject[] aCards, int aStartIndex, float aOffset)
    {
        var maxCount = 14;
        var indexOffset = 0;

        HideCards(aCards);
        if (aStartIndex > 0) {
            aCards[prevCard].SetActive(true);
            indexOffset = 1;
        }
        else {
            aCards[prevCard].SetActive(false);
            maxCount = 15;
        }

        var cardIndex = 0;
        // Each card gets a panel name built from the detail tab name and the item index, plus the
        // gun data and the equipping squaddie, whose name replaces the Count label text.
        for (var itemIndex = aStartIndex; itemIndex < activeItems.Count && cardIndex < maxCount; cardIndex++, itemIndex++) {
            var currCard = aCards[cardIndex].GetComponent<MetroItemCard>();
            currCard.SetData((detailTab == null ? string.Empty : detailTab.name) + "Panel" + itemIndex, activeItems[itemIndex], soldierID);
            currCard.workbench = workbench;
            currCard.equippedBy = itemOwner[itemIndex];
            aCards[cardIndex].SetActive(true);
            MetroHelper.GetComponent<UILabel>(aCards[cardIndex].transform, "Count").text = itemOwner[itemIndex] == 0
                ? string.Empty
                : MetroData.Instance.GetSquaddieName(itemOwner[itemIndex]);
            aCards[cardIndex].transform.localPosition = GetPos(cardIndex + indexOffset, 0f);
        }

        // The next card shows only when every item cell is filled and items remain. With 20 items,
        // the first page places 15 and shows it; the page starting at 15 places 5 and hides it.
        if (cardIndex == maxCount && activeItems.Count > aStartIndex + cardIndex) {
            aCards[nextCard].SetActive(true);
        }
        else {
            aCards[nextCard].SetActive(false);
        }
    }

    /// <summary>
    /// Deactivates all 18 slots, jump cards included.
    /// </summary>
    private void HideCards(GameObject[] aCards)
    {
        foreach (var aCard in aCards) {
            aCard.SetActive(false);
        }
        aCards[nextCard].SetActive(false);
        aCards[prevCard].SetActive(false);
    }

    /// <summary>
    /// Integer division gives 0 for indices 0 to 14, 2 for 15 to 30, and 4 for 31 to 46.
    /// </summary>
    private int GetIndexOffset(int aIndex)
    {
        var indexOffset = 0;
        indexOffset += Mathf.Max(0, (aIndex + 1) / prevCard * 2);
        return indexOffset;
    }

    /// <summary>
    /// Cells are 221 wide and 160 tall with 15-unit gaps, laid out left to right and then downward
    /// from (15, 313); index 5 is column 1, row 1, giving (251, 138).
    /// </summary>
    private Vector3 GetPos(int aIndex, float aOffset)
    {
        var column = aIndex % 4;
        var row = aIndex / 4;
        return new Vector3(15 + 221 * column + 15 * column, 313 - 160 * row - 15 * row + aOffset, 0f);
    }

    public void SetItems(List<MetroGunSaveInfo> aItems)
    {
        // Rebuilds activeItems and itemOwner in step, so index i of each refers to the same gun.
        itemOwner.Clear();
        activeItems.Clear();
        var currSquadIndex = PlayerValues.CurrentlySelectedSquadIndex;
        var listItems = new List<MetroListDataItem>();

        foreach (var saveInfo in aItems) {
            //check if this save data is already equipped
            var gunOwner = 0;
            var squadOwner = 0;
            bool GunOwnerBool = GunIdInUse(saveInfo.gunIndex, out gunOwner, out squadOwner);
            // A gun is kept if it is unequipped or includeEquippedGuns is set, and then only if it
            // is free or equipped within the currently selected squad.
            if (!GunOwnerBool || includeEquippedGuns) {
                if (squadOwner == 0 || squadOwner == currSquadIndex) {
                    itemOwner.Add(gunOwner);
                    activeItems.Add(saveInfo);
                    listItems.Add(MetroData.Instance.Get("Guns", saveInfo.baseGunId));
                }
            }
        }

        // When a soldier is set, also pushes the filtered gun list to the equip tab and wires each
        // of its detail panels, pairing rawData entry i with activeItems[i] and itemOwner[i].
        if (soldierID != 0) {
            var equipTab = MetroUISlider.Instance.GetTab("EquipTab").tab.GetComponent<MetroItemListTab>();
            equipTab.showHidden = true;
            equipTab.SetData(listItems);
            for (var equipTabIndex = 0; equipTabIndex < equipTab.rawData.Count; ++equipTabIndex) {
                var detailPanel = MetroHelper.GetComponent<MetroDetailPanel>(equipTab.gameObject.transform, "EquipTabPanel" + equipTabIndex);
                var evnt = MetroHelper.GetComponent<MetroEquipTabEvent>(detailPanel.transform, "PurchasableButton");
                // Adds the event component to the PurchasableButton child the first time a panel
                // is wired.
                if (evnt == null) {
                    evnt = MetroHelper.GetChild(detailPanel.transform, "PurchasableButton").gameObject.AddComponent<MetroEquipTabEvent>();
                }
                evnt.consumableSlot = 0;
                evnt.data = null;
                evnt.equippedBy = itemOwner[equipTabIndex];
                evnt.gunData = activeItems[equipTabIndex];
                evnt.soldierID = soldierID;
                detailPanel.equipToID = soldierID;
                evnt.workbench = workbench;
                detailPanel.equipTab = MetroEquipTab.Instance;
                detailPanel.customGun = evnt.gunData;
                detailPanel.equippedBy = evnt.equippedBy;
                detailPanel.SetData(equipTab.rawData[equipTabIndex]);
                MetroUISlider.Instance.RefreshTab("EquipTab");
            }
        }
    }

    #endregion
}

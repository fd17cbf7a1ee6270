/*
 * Shows any list of objects as a paged grid of cards sized by numColumns and numRows, using the
 * same sliding page swap as the item list. Data comes from the onRefreshData callback as two lists
 * of the same length: the objects and their MetroCardDisplayData. SetItems stores both lists,
 * rebuilds the cards through CreateCards and draws the page at currIndex with UpdateList.
 * ScrollDown and ScrollUp fill the hidden page, and Update slides the two pages and swaps them.
 */
using UnityEngine;

using System.Collections.Generic;


public class MetroItemListCustom : MonoBehaviour, IRefreshable
{
	public GameObject cardPrefab;
	public GameObject nextPrefab;
    public GameObject prevPrefab;
    public System.Action<object> onSelectItem;
    /// <summary>
    /// Supplies the items and display data on every Refresh; when it is null the list shows
    /// nothing.
    /// </summary>
    public DataDelegate onRefreshData;
	
	public List<object> items = new List<object>();
	/// <summary>
	/// Kept parallel to items: itemDisplays[i] describes items[i].
	/// </summary>
	public List<MetroCardDisplayData> itemDisplays = new List<MetroCardDisplayData>();
	
	public float cardHeight = 160.0f;
	public int numColumns = 4;
	public int numRows = 3;
	
	/// <summary>
	/// The defaults match a 4x3 grid; CreateCards recomputes both as the two slots after the grid,
	/// so 4x3 gives 12 and 13.
	/// </summary>
	int prevCard = 10;
	int nextCard = 11;
	/// <summary>
	/// The length is the grid size plus 2; CreateCards reallocates both arrays when the grid size
	/// changes.
	/// </summary>
	public GameObject[] currCards = new GameObject[14];
	public GameObject[] nextCards = new GameObject[14];

    public GameObject currPage;
    public GameObject nextPage;
    Vector3 currDest;
    Vector3 nextDest;
    public bool slide = false;
    public int currIndex;
    public bool isSellBack;

    public float slideSpeed = 3.0f;
	
	void OnEnable()
	{
		slide = false;
		CreateCards();
		Refresh();
	}
	
	void CreateCards ()
	{
		prevCard = numColumns * numRows;
		nextCard = numColumns * numRows + 1;
		
		if(currCards.Length != numColumns * numRows + 2)
		{
			currCards = new GameObject[numColumns * numRows + 2];
			nextCards = new GameObject[numColumns * numRows + 2];
		}
		
        // Set up the current page container
        currPage = MetroHelper.GetChild(transform, "CurrPage") ? MetroHelper.GetChild(transform, "CurrPage").gameObject : null;
        currPage = currPage ? currPage : new GameObject("CurrPage");
        currPage.transform.parent = transform;
        currPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        currPage.transform.localScale = new Vector3(1, 1, 1);
		
        // Set up the next page container
        nextPage = MetroHelper.GetChild(transform, "NextPage") ? MetroHelper.GetChild(transform, "NextPage").gameObject : null;
        nextPage = nextPage ? nextPage : new GameObject("NextPage");
        nextPage.transform.parent = transform;
        nextPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        nextPage.transform.localScale = new Vector3(1, 1, 1);

        // Update swaps the card arrays along with the page references, so currCards may sit under
        // the object named NextPage; swapping the page references back keeps each array with its
        // own parent before InitCards places the cards.
        if (currCards[0] != null && currCards[0].transform.parent == nextPage.transform)
        {
            GameObject temp = currPage;
            currPage = nextPage;
            nextPage = temp;
            slide = false;
            nextPage.SetActive(false);
        }
        currPage.SetActive(true);
		
		InitCards(currCards, currPage.transform);
		InitCards(nextCards, nextPage.transform);
	}
	void OnDisable()
	{
		for(int i = 0; i < currCards.Length; i++)
		{
			GameObject.Destroy(currCards[i].gameObject);
			currCards[i] = null;
		}
		for(int i = 0; i < nextCards.Length; i++)
		{
			GameObject.Destroy(nextCards[i].gameObject);
			nextCards[i] = null;
		}
		
		currDest = Vector3.zero;
		nextDest = Vector3.zero;
		slide = false;
	}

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
	
	void InitCards(GameObject[] aCards, Transform aParent)
	{
		for (int i = 0; i < numColumns * numRows; i++)
		{
			if(aCards[i] == null)
			{
				aCards[i] = (GameObject)GameObject.Instantiate(cardPrefab);
				aCards[i].transform.parent = aParent;
			}
			aCards[i].transform.localPosition = GetPos(i, 0.0f);
			aCards[i].transform.localScale = new Vector3(1, 1, 1);
			aCards[i].SetActive(false);
		}
		
		if(aCards[prevCard])
            GameObject.Destroy(aCards[prevCard]);

        aCards[prevCard] = (GameObject)GameObject.Instantiate(prevPrefab);
		aCards[prevCard].transform.parent = aParent;
		aCards[prevCard].transform.localPosition = GetPos(0, 0.0f);
		aCards[prevCard].transform.localScale = new Vector3(1, 1, 1);
		aCards[prevCard].SetActive(false);
		
		if(aCards[nextCard])
            GameObject.Destroy(aCards[nextCard]);

		aCards[nextCard] = (GameObject)GameObject.Instantiate(nextPrefab);
		aCards[nextCard].transform.parent = aParent;
		aCards[nextCard].transform.localPosition = GetPos(numRows * numColumns - 1, 0.0f);
		aCards[nextCard].transform.localScale = new Vector3(1, 1, 1);
		aCards[nextCard].SetActive(false);

        // Set up the jump-to-left and jump-to-right points
        MetroItemListCustomJump script = aCards[prevCard].GetComponent<MetroItemListCustomJump>();
		script.list = this;
        script = aCards[nextCard].GetComponent<MetroItemListCustomJump>();
		script.list = this;
	}

    /// <summary>
    /// A count mismatch is logged and the previous data is kept. Afterwards, if the page shows the
    /// previous card but not a second item card, at most one item is left on it, so the list
    /// scrolls back a page.
    /// </summary>
    public void Refresh()
	{
		if(onRefreshData != null)
		{
			List<object> outItems = new List<object>();
			List<MetroCardDisplayData> outDisplay = new List<MetroCardDisplayData>();
			
			// The callee's out values replace the lists created above.
			onRefreshData(out outItems, out outDisplay);
			if(outItems.Count != outDisplay.Count)
			{
				Debug.Log("Data and display counts don't match up! " + outItems.Count + " vs. " + outDisplay.Count);
			}
			else
			{
				SetItems(outItems, outDisplay);
			}
		}
		else
		{
			SetItems(new List<object>(), new List<MetroCardDisplayData>());
		}

        if (!currCards[1].gameObject.activeSelf && currCards[prevCard].activeSelf)
        {
            ScrollUp();
        }
    }

    public void ScrollDown()
    {
        // Steps grid size minus 1 from the first page and grid size minus 2 after that; on a 4x3
        // grid the index goes 0, 11, 21, clamped to the last item.
        currIndex = Mathf.Clamp(currIndex + (currIndex == 0 ? numColumns * numRows - 1 : numColumns * numRows - 2), 0, items.Count - 1);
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
        // Mirrors ScrollDown: 11 back from 11 returns to 0 on a 4x3 grid, otherwise the step is
        // 10.
        currIndex = Mathf.Clamp(currIndex - (currIndex == numColumns * numRows - 1 ? numColumns * numRows - 1: numColumns * numRows - 2), 0, items.Count - 1);
        nextPage.SetActive(true);
        UpdateList(nextCards, currIndex, 0.0f);

        nextPage.transform.localPosition = new Vector3(0.0f, 726.0f, 0.0f);
        nextDest = new Vector3(0.0f, 0.0f, 0.0f);

        currPage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        currDest = new Vector3(0.0f, -726.0f, 0.0f);
        slide = true;
    }
	
	/// <summary>
	/// The first page shows grid size minus 1 items starting at slot 0. Later pages put the
	/// previous card in slot 0 and show grid size minus 2 items starting at slot 1. The last slot
	/// is kept for the next card, shown only when the page is full and items remain. Each card gets
	/// the display data and the object from the same index.
	/// </summary>
	void UpdateList(GameObject[] aCards, int aStartIndex, float aOffset)
	{        
		int max = numColumns * numRows - 2;
		int offset = 0;
		HideCards(aCards);
		if(aStartIndex > 0)
		{
			aCards[prevCard].SetActive(true);
			offset = 1;
		}
		else
		{
			aCards[prevCard].SetActive(false);
			max = numColumns * numRows - 1;
		}
		
		int cardIndex = 0;
		for (int i = aStartIndex; i < items.Count & cardIndex < max; cardIndex++, i++)
		{
			MetroItemListCustomCard script = aCards[cardIndex].GetComponent<MetroItemListCustomCard>();
			script.display = itemDisplays[i];
			script.item = items[i];
			script.parentList = this;
			script.Refresh();
			aCards[cardIndex].SetActive(true);
			aCards[cardIndex].transform.localPosition = GetPos(cardIndex + offset, 0.0f);
		}
		
		if(cardIndex == max && items.Count > aStartIndex + cardIndex)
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
		for(int i = 0; i < aCards.Length; i++)
		{
			aCards[i].SetActive(false);
		}
		aCards[nextCard].SetActive(false);
		aCards[prevCard].SetActive(false);
	}
	
	private int GetIndexOffset(int aIndex)
	{
		int total = 0;
		// The division happens before the multiplication by numRows: aIndex 7 on a 4x3 grid gives
		// (8/4)*3*2 = 12.
		total += Mathf.Max(0,((aIndex + 1) / numColumns * numRows)*2);
		return total;
	}
	
	Vector3 GetPos(int aIndex, float aOffset)
	{
		int x = aIndex % numColumns;
		int y = aIndex / numColumns;
		// Rows are cardHeight+6 apart; with a height of 160 and 4 columns, slot 5 is at (251,
		// 147).
		return new Vector3(15 + 221 * x + 15 * x, 313 - cardHeight * y - 6 * y + aOffset, 0.0f);
	}
	
    /// <summary>
    /// Copies both lists, so later changes to the caller's lists don't reach the display.
    /// CreateCards then recreates the jump cards and hides every card before the page at currIndex
    /// is drawn.
    /// </summary>
    public void SetItems(List<object> aItems, List<MetroCardDisplayData> aDisplay)
    {
        items.Clear();
        items.AddRange(aItems);
        itemDisplays.Clear();
        itemDisplays.AddRange(aDisplay);

		CreateCards();
        UpdateList(currCards, currIndex, 0.0f);
    }
	
	/// <summary>
	/// The callee must assign both outputs, matched index by index.
	/// </summary>
	public delegate void DataDelegate(out List<object> aItems, out List<MetroCardDisplayData> aDisplayData);

	public void simulateOnEnable()
	{
		// Runs the enable steps on demand: cards first, then data.
		OnEnable();
	}
}

/// <summary>
/// Text and cost fields shown on a card; the constructor defaults leave the text empty, hide the
/// wrench and set the silver cost to 0.
/// </summary>
public class MetroCardDisplayData
{
	public string iconName;
	public UIAtlas atlas;
	public string name;
	public string subText;
	public string shortDescription;
	public string unavailableString;
	public int silverCost;
	public bool showWrench;
	
	public MetroCardDisplayData(string aName, UIAtlas aAtlas, string aIconName, string aSubtext = "", bool aShowWrench = false, string aShortDescription = "", int aSilverCost = 0, string aUnavailableString = "")
	{
		name = aName;
		atlas = aAtlas;
		iconName = aIconName;
		subText = aSubtext;
		showWrench = aShowWrench;
		shortDescription = aShortDescription;
		silverCost = aSilverCost;
		unavailableString = aUnavailableString;
	}

}

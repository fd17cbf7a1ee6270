using UnityEngine;

public class PCMarketplaceTab : MonoBehaviour 
{
	public UIButtonKeys firstObject;
	public PCMarketplacePage marketplacePage;
	public GameObject buttonHolder;
	public GameObject topOptionsHolder;
	//for each tab create one of these:
	public PCMarketplaceButton[] subTabs;
	public GameObject lastSelected;
	public bool inSubTabs;		//are we inside one of the submarket tabs?
	public bool InSubTabs
	{
		get { return inSubTabs; }
		set { inSubTabs = value; }
	}
	public bool inPopupBox;	//are we inside one of the popupboxes
	public bool InPopupBox
	{
		get { return inPopupBox; }
		set { inPopupBox = value; }
	}
	public bool inPreview;		//are we in the char preview
	public bool InPreview
	{
		get { return inPreview; }
		set { inPreview = value; }
	}
	// Use this for initialization
	public void Initialize ()
	{
		for ( int i = 0; i < subTabs.Length; i++ )
		{
			subTabs[i].parentTab = this;
			subTabs[i].enabled = false;
		}
		inSubTabs = false;
		inPopupBox = false;
	}

	// Tab currently selected
	public int selectedTab;
	public int SelectedTab
	{
		get { return selectedTab; }
		set { selectedTab = value; }
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
	}
	// Activate the sub tab
	public void ActivateSubTab( int tab )
	{
		subTabs[ tab ].OnClick();
	}
	// Activate the tab
	public virtual void Activate()
	{
		gameObject.SetActive(true);
		if (buttonHolder != null)
        {
            buttonHolder.SetActive(true);
        }
		if (topOptionsHolder != null)
        {
            topOptionsHolder.SetActive(false);
        }
	}
	// Deactivate the tab
	public virtual void Deactivate()
	{
		gameObject.SetActive(false);
		if (buttonHolder != null)
        {
            buttonHolder.SetActive(false);
        }
		if (topOptionsHolder != null)
        {
            topOptionsHolder.SetActive(false);
        }
	}
}

/*
 * Drives a main menu built from horizontally sliding tabs, each a set of named child panels, and
 * tracks which tab is current. Start wraps each tab object in a MetroTab and chooses the first
 * panel from saved squad, replacement and inventory state. Update turns mouse drags and horizontal
 * key presses into velocity and passes it to the current tab only. ScrollTo, StartOn and
 * ScrollToTab share tabCurr and the tabStack history, which TabBack, TabBackTwice and CanTabBack
 * use to go back. The static Instance is set in Awake, so other scripts can reach it from then on.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Metro UI Slider")]
public class MetroUISlider : MonoBehaviour
{
    /// <summary>
    /// Minimum horizontal drag from the press point, in units scaled to a 768-pixel-high screen,
    /// before a drag moves the tab and counts as a scroll.
    /// </summary>
    private const float sliderMoveThreshold = 100f;
	    
	public UIAtlas gunAtlas;
	public UIAtlas consumablesAtlas;
	public UIAtlas gearAtlas;
	public UIAtlas gearAtlas2;
	public UIAtlas patchesAtlas;
	public GameObject[] tabObjects;
	public AudioClip swooshNoise;
	public float snapSpeed = 10f;
	public float snapDistance = 10f;
	public float friction = 1f;
	public bool enableSnap = true;
	public Vector2 scrollSnapSpeed = new Vector2( 2f, 2f );
	public bool enableSliding = true;
	public MetroIapCard[] iapCards;
	public MetroSquadCreationManager[] squadCreationManagers;
	public MetroSquadConfirmationManager squadConfirmationManager;	
	
	private Vector2 pressPoint;
	private Vector2 prevPoint;
	private float duration;
	private bool hasScrolled;
	private bool fingerDown;
	/// <summary>
	/// Gates PlayWhoosh so a sound plays once per gesture; it is set again on slow movement, on
	/// release and on key presses.
	/// </summary>
	private bool audioReset = true;
	private int tabCurr;
	private MetroTab[] tabs;
	/// <summary>
	/// Indices of tabs left earlier, used as back history; ScrollToTab pushes to it and the back
	/// methods pop from it.
	/// </summary>
	private System.Collections.Generic.List<int> tabStack = new System.Collections.Generic.List<int>();
    private int SquadCreationIndex = 14;
    public static MetroUISlider Instance = null;

    void Awake()
    {
        Instance = this;
        LocStrings.Init();
    }

	void Start()
	{
		tabs = new MetroTab[tabObjects.Length];
		tabCurr = 0;
		for ( int i=0 ; i<tabObjects.Length ; i++ )
		{
			tabs[i] = new MetroTab( this, tabObjects[i] );
			tabs[i].Hide();
			// Tabs are found by GameObject name: MainTab is the default start tab, and the
			// workbench attachments tab never takes slide input.
			if ( tabs[i].tab.gameObject.name == "MainTab" ) tabCurr = i;
            if (tabs[i].tab.gameObject.name == "SquadCreationTab") SquadCreationIndex = i;
			if ( tabs[i].tab.gameObject.name == "WorkbenchAttachmentsTab" ) tabs[i].allowsSliding = false;
		}
        bool squadAlreadyCreated = false;
        NameGenerator.LoadNames();
        MetroSquadCreationData.replacementMode = false;
        MetroSquadCreationData.replacementIndex = -1;

        // Replacement mode opens the squad creation manager of the soldier to replace and returns
        // early, so none of the tab choices below run.
        if (MetroSquadCreationData.checkForNeededReplacement())
        {
            MetroSquadCreationData.replacementMode = true;
            MetroSoldierMeshes.Instance.ChangeSquad(PlayerValues.CurrentlySelectedSquadIndex, false);
            MetroSquadCreationData.squadIndex = PlayerValues.CurrentlySelectedSquadIndex;
            Instance.StartOn("PortraitPanel" + (MetroSquadCreationData.replacementIndex + 1));
            MetroSquadCreationManager manager = Instance.squadCreationManagers[MetroSquadCreationData.replacementIndex];
            manager.showClassMain();
            manager.classDisplayText.text = "<color=black>" + LocStrings.strings["noClassSelected"].ToUpper() + "</color>";
            manager.refreshPortraits();
            manager.refreshMeshes();

            return;
        }

        //if we have anything saved and should start on that tab, start on that tab
        if (MetroTab.lastPanel != string.Empty)
        {
            ScrollTo(MetroTab.lastPanel);


        }

        //see if we have any squads created
        for (int squadIndex = 1; squadIndex <= PlayerValues.numTotalTeams; squadIndex++)
        {
            MetroSaveDataSquad saveSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadIndex);
            if (saveSquad.isCreated)
            {
                squadAlreadyCreated = true;
                break;
            }
        }

        // With no squad created, navigation buttons are turned off and the start tab becomes
        // SquadSelectTab.
        if (!squadAlreadyCreated)
        {
            MetroHeaderBar.Instance.SetNavButtonsEnabled(false);

            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i].tab.name == "SquadSelectTab")
                {
                    tabCurr = i;
                    break;
                }
            }
        }

        //start on the correct tab
        ScrollTo(tabs[tabCurr].tab.transform.GetChild(0).name);

        if (!squadAlreadyCreated)
        {
            //if there's items in our inventory and we have an unfinished squad, directly start that squad
            MetroSaveDataInventory inventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");

            // The first squad, in index order, that has an item in the inventory starts its
            // creation, and Start returns.
            for (int squadIndex = 1; squadIndex <= PlayerValues.numTotalTeams; squadIndex++)
            {
                if (inventory.HasItem("Squad" + squadIndex) > 0)
                {
                    MetroListDataSquad curSquad = (MetroListDataSquad)MetroData.Instance.Get("Squads", "Squad" + squadIndex);
                    if (curSquad != null)
                    {
                        curSquad.startSquadCreation();

                        return;
                    }
                }
            }
        }
	}
	
	void Update()
	{
		// The pointer is still tracked while sliding is off, so the first drag after sliding is
		// turned back on measures from a fresh point.
		if ( !enableSliding )
		{
			prevPoint = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
			return;
		}
		
		Vector2 vel = Vector2.zero;
		Vector2 start = Vector2.zero;
		
		if ( Input.GetButtonDown( "Fire1" ) )
		{
			pressPoint = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
			prevPoint = pressPoint;
			duration = 0f;
		    start = Vector2.zero;
			hasScrolled = false;
			fingerDown = true;
		}
		if ( Input.GetButton( "Fire1" ) )
		{
			// Per-frame movement is divided by Screen.height/768 so drags feel the same on every
			// resolution; on a 1536-high screen a 200-pixel move counts as 100.
			vel = new Vector2( Input.mousePosition.x, Input.mousePosition.y ) - prevPoint;
			vel /= ( Screen.height / 768f );
		    if (Mathf.Abs((Input.mousePosition.x - pressPoint.x) / (Screen.height / 768f)) > sliderMoveThreshold)
			{
				hasScrolled = true;
			}
			else
			{
				// Below the threshold the horizontal velocity is zeroed, so small drags, such as
				// taps on buttons, don't move the tab.
				vel.x = 0;
			}

			if (Mathf.Abs(vel.x) < 2)
			{
				audioReset = true;
			}
			
			if ( Mathf.Abs( vel.x ) > ( enableSnap ? snapSpeed : 0f ) * Time.deltaTime )
			{
				PlayWhoosh();
			}
		}
		if ( Input.GetButtonUp( "Fire1" ) )
		{
			vel = new Vector2( Input.mousePosition.x, Input.mousePosition.y ) - prevPoint;
			vel /= ( Screen.height / 768f );
			// Release speed in raw pixels per second; unlike vel it is not scaled by screen
			// height.
			start = new Vector2( Input.mousePosition.x - prevPoint.x, 0f ) / Time.deltaTime;
			fingerDown = false;
			audioReset = true;
		}
		// A left key press acts like a fast drag to the right (vel +200, start +20), and a right
		// key press like a drag to the left.
		if ( Input.GetAxisRaw( "Horizontal" ) == -1 )
		{
			vel = new Vector2( 200f, 0f );
			start = new Vector2( 20f, 0f );
			fingerDown = false;
			audioReset = true;
			PlayWhoosh();
		}
		else if ( Input.GetAxisRaw( "Horizontal" ) == 1 )
		{
			vel = new Vector2( -200f, 0f );
			start = new Vector2( -20f, 0f );
			fingerDown = false;
			audioReset = true;
			PlayWhoosh();
		}
		prevPoint = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
		
		// Every tab is updated each frame; only the current tab gets input, and only if it allows
		// sliding.
		for ( int i=0 ; i<tabs.Length ; i++ )
		{
			if ( i == tabCurr && tabs[i].allowsSliding )
			{
				tabs[i].Update( vel, start );
			}
			else
			{
				tabs[i].Update( Vector2.zero, Vector2.zero );
			}
		}
	}

	/// <summary>
	/// Decides whether a history entry is passed over when going back. For example, current
	/// "MainTab" with previous "SquadCreationTab3" is skipped, while current "SquadCreationTab2"
	/// with previous "SquadCreationTab1" is kept.
	/// </summary>
	public static bool shouldSkipPreviousTab( string currTab, string prevTab )
	{
		if ( prevTab == currTab ) return true;

		//special previous tab skip rules from squad confirmation
		if (prevTab == "SquadConfirmationTab") return true;
		
		//we check if the current tab is related to squad creation or not
		if ( currTab == "SquadCreationTab1" )
		{
			if ( isTabCreation( prevTab ) ) return true;
		}
		else
		{
			if ( isTabCreation( prevTab ) && !isTabCreation( currTab) )
			{
				return true;
			}
		}

		return false;
	}

	public static bool isTabCreation( string tabName )
	{
		return tabName == "SquadConfirmationTab" || tabName == "SquadCreationTab1" || tabName == "SquadCreationTab2" ||
			tabName == "SquadCreationTab3" || tabName == "SquadCreationTab4";
	}
	
	public string GetCurrTab()
	{
		return tabs[tabCurr].tab.name;
	}
	
	public string GetCurrPanel()
	{
		// Chooses the panel whose slider position is nearest the tab's current scroll position.
		// For example, with positions 0, 1024, 2048 and currPos 900, the distances are 900, 124,
		// 1148, so panel 1 is chosen. It returns an empty string if the tab has no positions.
		float best = int.MaxValue;
		int bestIndex = -1;
		float currPos = -( tabs[tabCurr].offset.x + tabs[tabCurr].farLeft );
		for ( int i=0 ; i<tabs[tabCurr].sliderPos.Length ; i++ )
		{
			float distance = Mathf.Abs( currPos - tabs[tabCurr].sliderPos[i] );
			if ( distance < best )
			{
				best = distance;
				bestIndex = i;
			}
		}
		
		if ( bestIndex != -1 )
		{
			return tabs[tabCurr].tab.transform.GetChild(bestIndex).name;
		}
		
		return string.Empty;
	}
	
	public MetroTab GetTab( string aName )
	{
		for ( int i=0 ; i<tabs.Length ; i++ )
		{
			if ( tabs[i].tab.name == aName )
			{
				return tabs[i];
			}
		}
		
		return null;
	}
	
	public void ScrollTo( float aX )
	{
		tabs[tabCurr].ScrollTo( aX );
	}
	
	public void ScrollTo( string aPanelName )
	{
        // Send "impression" events with screen
        System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("screen", aPanelName);
        Apsalar.SendEvent(data, "impression");
        // Send "impression_screenname" events
        Apsalar.SendEvent("impression_" + aPanelName);
		
		// Every child of every tab is searched, and the first panel with a matching name wins.
		for ( int i=0 ; i<tabs.Length ; i++ )
		{
			for ( int j=0 ; j<tabs[i].tab.transform.childCount ; j++ )
			{
				Transform child = tabs[i].tab.transform.GetChild(j);
				if ( child.name == aPanelName )
				{
					// In a non-sliding tab, every descendant is deactivated and then only the tab
					// and the target panel are turned back on, so just that panel is visible.
					if ( !tabs[i].allowsSliding )
					{
						tabs[i].tab.SetActiveRecursively( false );
						tabs[i].tab.SetActive( true );
                        child.gameObject.SetActive(true);
					}

					if ( !isTabCreation( tabs[i].tab.name ) ) MetroSquadCreationData.squadIndex = -1;
					
					PlayWhoosh();
					ScrollTo( i, j );
					
					return;
				}
			}
		}
		Debug.Log( "Unable to find panel by name of " + aPanelName );

        

    }
	
	public void StartOn( string aPanelName )
	{
        // Send "impression" events with screen
        System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("screen", aPanelName);
        Apsalar.SendEvent(data, "impression");
        // Send "impression_screenname" events
        Apsalar.SendEvent("impression_" + aPanelName);

        for ( int i=0 ; i<tabs.Length ; i++ )
		{
			for ( int j=0 ; j<tabs[i].tab.transform.childCount ; j++ )
			{
				Transform child = tabs[i].tab.transform.GetChild(j);
				if ( child.name == aPanelName )
				{
					// Setting tabCurr before ScrollTo(i, j) means ScrollToTab sees no tab change,
					// so nothing is pushed on tabStack, no scroll-out/in runs and no sound plays;
					// the tab's own ScrollTo moves to the panel.
					tabCurr = i;
					if ( !tabs[i].allowsSliding )
					{
						tabs[i].tab.SetActiveRecursively( false );
						tabs[i].tab.SetActive( true );
						child.gameObject.SetActive( true );
					}
					ScrollTo( i, j );
					return;
				}
			}
		}

        Debug.Log("Unable to find panel by name of " + aPanelName); 

	}

	private void ScrollTo( int aTab, int aPanel )
	{
		// On a tab change the panel is set directly; within the same tab it is scrolled to.
		if ( ScrollToTab( aTab ) )
		{
			tabs[aTab].SetTo( tabs[aTab].tab.transform.GetChild( aPanel ).name );
		}
		else
		{
			tabs[aTab].ScrollTo( tabs[aTab].tab.transform.GetChild( aPanel ).name );
		}
	}
	
	public bool ScrollToTab( int aTab )
	{
		if ( tabCurr != aTab )
		{
			//check if we've been elswhere
			for ( int i=tabStack.Count-1 ; i>=0 ; i-- )
			{
				if ( aTab > tabStack[i] )
				{
					tabStack.RemoveRange( i+1, tabStack.Count - (i+1) );
					break;
				}
			}
			tabStack.Add( tabCurr );
			
			//keep tracking squad creation setup based on tab we're on
			if ( !isTabCreation( tabs[aTab].tab.name ) ) MetroSquadCreationData.squadIndex = -1;
			
			// Slide direction follows index order: moving to a higher index scrolls the old tab
			// out one way and the new one in from the other side.
			tabs[tabCurr].ScrollOut( aTab > tabCurr );
			tabs[aTab].ScrollIn( aTab <= tabCurr );
			
			tabCurr = aTab;
			return true;
		}
		return false;
	}
	
	public void RefreshTab( string aName )
	{
		for ( int j=0 ; j<tabs.Length ; j++ )
		{
			if ( tabs[j].tab.name == aName )
			{
				tabs[j].Refresh();
			}
		}
	}
	
	public void RefreshAllTabs()
	{
		for ( int j=0 ; j<tabs.Length ; j++ )
		{
			tabs[j].Refresh();
		}
	}
	
	public bool NotScrolling()
	{
		// True while the current press has not passed the drag threshold and sliding is on.
		return !hasScrolled && enableSliding;
	}
	
	public bool FingerDown()
	{
		return fingerDown;
	}
	
	public void TabHome()
	{
		tabStack.Clear();
		ScrollTo( "MainPanel" );
		PlayWhoosh();
	}
	
	public void TabBack()
	{	
		if ( tabStack.Count > 0 )
		{
			PlayWhoosh();

            string currTab = MetroUISlider.Instance.GetCurrTab();

			// Entries that shouldSkipPreviousTab rejects are discarded before the target is
			// chosen.
			while ( tabStack.Count > 0 && 
				MetroUISlider.shouldSkipPreviousTab( currTab , tabs[tabStack[tabStack.Count-1]].tab.name ) )
			{
				tabStack.RemoveAt( tabStack.Count-1 );
			}
			if ( tabStack.Count > 0 )
			{
				// ScrollToTab pushes the tab being left, and the RemoveAt then drops that pushed
				// entry. For example, stack [0,3], current 6: going back to 3 trims to [0], pushes
				// 6, then pops it, leaving [0].
				ScrollToTab( tabStack[tabStack.Count-1] );
				tabStack.RemoveAt( tabStack.Count-1 );
			}
			else
			{
                bool squadAlreadyCreated = false;
                for (int squadIndex = 1; squadIndex <= 5; squadIndex++)
                {
                    MetroSaveDataSquad saveSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadIndex);
                    if (saveSquad.isCreated)
                    {
                        squadAlreadyCreated = true;
                        break;
                    }
                }

                // With no history left, MainPanel is the fallback, but only once a squad exists.
                if (squadAlreadyCreated)
				{
					ScrollTo( "MainPanel" );
				}
			}
		}
		else
		{
            bool squadAlreadyCreated = false;
            for (int squadIndex = 1; squadIndex <= 5; squadIndex++)
            {
                MetroSaveDataSquad saveSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadIndex);
                if (saveSquad.isCreated)
                {
                    squadAlreadyCreated = true;
                    break;
                }
            }
            if (squadAlreadyCreated)
			{
				ScrollTo( "MainPanel" );
			}
		}
	}

    public bool CanTabBack()
    {
        bool squadAlreadyCreated = false;
        for (int squadIndex = 1; squadIndex <= 5; squadIndex++)
        {
            MetroSaveDataSquad saveSquad = (MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadIndex);
            if (saveSquad.isCreated)
            {
                squadAlreadyCreated = true;
                break;
            }
        }
        // Going back is possible with more than one history entry, or when away from MainPanel and
        // some squad exists.
        if (tabStack.Count > 1 || (GetCurrPanel() != "MainPanel" && squadAlreadyCreated))
        {
            return true;
        }

        return false;
    }

    public void TabBackTwice()
    {
        PlayWhoosh();
        if (tabStack.Count > 1)
        {
            // Drops the latest entry so the next one down becomes the target. For example, stack
            // [0,3,5], current 7: going to 3 leaves [0].
            tabStack.RemoveAt(tabStack.Count - 1);
            ScrollToTab(tabStack[tabStack.Count - 1]);
            tabStack.RemoveAt(tabStack.Count - 1);
        }
        else
        {
            ScrollTo("MainPanel");
        }
    }
	
	public void PlayWhoosh()
	{
		// Plays only if no clip is playing and audioReset allows it, then blocks further plays
		// until audioReset is set again.
		if ( !audio.isPlaying && audioReset )
		{
			audio.clip = swooshNoise;
			audio.Play();
			audioReset = false;
		}
	}
	
	public MetroIapCard getIAPCard( string iapCardName )
	{
		// Matched by GameObject name; returns null if no card matches.
		foreach( MetroIapCard iapCard in iapCards )
		{
			if ( iapCard.name == iapCardName )
			{
				return iapCard;
			}
		}
		
		return null;
	}
}

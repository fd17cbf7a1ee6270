/*
 * Builds and drives the PC main menu's side list, a tree of MenuNode entries whose root is
 * menuElements[0] and is shown through HeaderLabel. Awake fills the tree recursively with cloned
 * labels, where the squads branch is generated from saved squads plus a New Squad slot. Start then
 * picks one of three launch paths from the static firstLaunch and superFirstLaunch flags. Opening
 * a node shifts the labels below it down and closing shifts them up, so isOpen must stay in step
 * with those moves. Selection colours and the menu opened through PCMenuManager.activateMenu
 * follow selectedLabelNode, while Update slides the list in or out and handles keys unless
 * sideMenuBlocked is set.
 */
using UnityEngine;
using System.Collections;
using System;

public class PCMenuListManager : MonoBehaviour
{

	/// <summary>
	/// Static, so it survives the menu scene being loaded again; FirstLaunch clears it, and while
	/// it is true Awake leaves the music alone.
	/// </summary>
	public static bool firstLaunch = true;
	
	/// <summary>
	/// Static and true only until SuperFirstLaunch runs on the first Start; later loads take the
	/// FirstLaunch or PressedToStart path.
	/// </summary>
	private static bool superFirstLaunch = true;
	
	/// <summary>
	/// PressedToStart matches these against displayedText to reopen a game mode and location
	/// branch; both must be non-empty for that to happen.
	/// </summary>
	public static string lastLocation = string.Empty;
	public static string lastGameMode = string.Empty;

	[Serializable]
	 public class MenuNode
	{
		/// <summary>
		/// Marks the node whose children are rebuilt from saved squads instead of being taken from
		/// the inspector.
		/// </summary>
		public bool isSquads;
		/// <summary>
		/// Children with this flag are dropped from their parent's list when
		/// MetroData.hasFrozenSynapseContent is false.
		/// </summary>
		public bool frozenSynapseLocked;
		
		public int starsRequired;
		
		public string displayedText;
		/// <summary>
		/// Name passed to PCMenuManager.activateMenu by showMenu; an empty string means selecting
		/// the node opens no menu.
		/// </summary>
		public string associatedMenu;
		public string missionDataString;
		public MenuNode[] children;
		
		/// <summary>
		/// Spacing in childHolder's local space: child i sits at y = -i * distanceBetweenChildren.
		/// </summary>
		public float distanceBetweenChildren;
		
		public PCBackgroundyLabel myLabel;
		
		
		public GameObject childHolder;
		
		/// <summary>
		/// The childHolder is placed childXOffset to the right of and distanceToFirstChild below
		/// this node's label, and scaled by childLocalScale.
		/// </summary>
		public float childXOffset = 0.5f;
		public float distanceToFirstChild = 1f;
		public float childLocalScale = 0.8f;
		/// <summary>
		/// Opening this node shifts later labels down by displaceDistBase + displaceForEachChild *
		/// children.Length, and closing shifts them up by the same amount; e.g. 3 children with the
		/// defaults give 0.1 + 0.05 * 3 = 0.25.
		/// </summary>
		public float displaceDistBase = 0.1f;
		public float displaceForEachChild = 0.05f;
		/// <summary>
		/// Copied into the cloned label's backgroundScale; squad entries then overwrite it with 12.
		/// </summary>
		public float backgroundBarOverride = 7f;
		
		public MenuNode parent;
		
		/// <summary>
		/// Records whether the sibling shift for this node has been applied, so showChildren and
		/// hideChildren move siblings only once per open or close.
		/// </summary>
		public bool isOpen;
		/// <summary>
		/// Set on the New Squad entry and cleared when that entry becomes a real squad.
		/// </summary>
		public bool blockSideMenu = false;
		public bool isHeader;
		public bool isSubtitle;
		
		/// <summary>
		/// Passed to activateMenu; squad entries use their 1-based save slot, matching the "Squad"
		/// + n save key.
		/// </summary>
		public int elementID = -1;
		
		public UIButtonKeys buttonKey;
	}

	/// <summary>
	/// Below this cap an extra New Squad slot is appended; at the cap the list holds only squads.
	/// </summary>
	const int maxNumSquads = 10;

	public GameObject gunBroObject;
	
	/// <summary>
	/// Node currently highlighted; Return and the up/down keys act on it.
	/// </summary>
	public MenuNode selectedLabelNode;

	/// <summary>
	/// Set by fillInChildren when it meets the isSquads node; addSquad, refreshSquadList and
	/// updateActiveSquadText do nothing while it is null.
	/// </summary>
	public MenuNode squadsNode;

	public MenuNode[] menuElements;

	public PCBackgroundyLabel HeaderLabel;
	
	public PCMarketplacePage loadoutScreen;
	public PCSoldierStatsPage statsScreen;
	
	public UIFont helvetica128;
	public UIFont helvetica64;
	public UIFont helvetica32;
	
	/// <summary>
	/// Set in Awake, so the most recently woken instance replaces any earlier one.
	/// </summary>
	public static PCMenuListManager instance;
	
	void Awake ()
	{
		PCMenuListManager.instance = this;

		//create this once at beginning to cache work
		PlayerValues.totalStars = MetroData.Instance.CreateMissionObject().GetTotalStars();
		
		// The root uses the existing HeaderLabel instead of a clone, and fillInChildren needs it
		// set because each child label is cloned from its parent's label.
		menuElements[0].myLabel = HeaderLabel;
		menuElements[0].myLabel.text = menuElements[0].displayedText;
		menuElements[0].myLabel.setStarStuff(menuElements[0].starsRequired);
		
		// Runs before fillInChildren, which reads MetroData.hasFrozenSynapseContent when pruning
		// entries.
		MetroData.checkFrozenSynapseDLC();
		
		// Build the whole tree, strip copied click handlers, then close every branch (clearing any
		// isOpen set in the inspector and deactivating each childHolder) before opening only the
		// root level.
		fillInChildren(menuElements[0]);
		clearJunkHandlers(menuElements[0]);
		hideChildren(menuElements[0]);
        showChildren(menuElements[0]);
		
		// The header itself is not clickable.
		HeaderLabel.backgroundButton.enabled = false;
		
		// Start with the first top-level entry highlighted so keyboard navigation has a starting
		// point.
		if(menuElements[0].children.Length > 0)
		{
			selectLabel(menuElements[0].children[0]);
		}

		updateActiveSquadText();

		// if we don't have an audio controller running, start one
		if (SingletonMonoBehaviour<AudioController>.Instance == null)
		{
			GameObject go =	(GameObject) Instantiate(Resources.Load("AudioManager", typeof(GameObject)) as GameObject, Vector3.zero, Quaternion.identity);
			AudioController.SetCategoryPitch("SFX", 1);
			AudioController.SetCategoryPitch("Music", 1);
		}
		
		// On later loads, restart the menu playlist only when the first playlist entry is not
		// already the menu music, so it is not restarted needlessly.
		if(!firstLaunch)
		{
			if (AudioController.GetMusicPlaylist()[0] != "MainMenu")
			{
				AudioController.StopMusic();
				AudioController.SetMusicPlaylist(new string[] {"MainMenu", "MainMenu2"});
				AudioController.PlayMusicPlaylist();
			}
		}
	}

    /// <summary>
    /// The very first load of the process shows the intro path; the first normal entry runs
    /// FirstLaunch unless a squad member must be replaced; every other case goes straight to
    /// PressedToStart.
    /// </summary>
    void Start()
    {
		if(superFirstLaunch)
		{
			SuperFirstLaunch();
		}
		else if(firstLaunch && !PCMenuManager.instance.needToReplaceGuy())
		{
			FirstLaunch();
		}
		else
		{
			PressedToStart();
		}
	}

	/// <summary>
	/// sideMenuLerpy 0 puts the list at the off-screen x of -150, and it stays hidden; menu 13 is
	/// shown and the logo hidden. Clearing superFirstLaunch makes this run once per process.
	/// </summary>
	void SuperFirstLaunch()
	{
		superFirstLaunch = false;
		sideMenuHidden = true;
		sideMenuLerpy = 0f;

		PCMenuManager.instance.garnotixLogo.SetActive(false);
		PCMenuManager.instance.pcMenus[13].gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Lets the list slide in from the left, hides menu 10 and makes the funLines fully opaque.
	/// </summary>
	void FirstLaunch()
	{
		firstLaunch = false;
		sideMenuHidden = false;
		sideMenuLerpy = 0f;
		PCMenuManager.instance.pcMenus[10].gameObject.SetActive(false);

		for(int i = 0; i < PCMenuManager.instance.funLines.Length; i++)
		{
			PCMenuManager.instance.funLines[i].color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	//called from main menu on return to menu
	public void FakeFirstLaunch(bool superFake = false, bool fromButton = false)
	{
		// superFake forces the reset; otherwise it runs only while the side list is visible and
		// not blocked, so calls while hidden do nothing. The funLines are made opaque in either
		// case.
		if(superFake || !sideMenuHidden && !sideMenuBlocked)
		{
			PCMenuManager.instance.garnotixLogo.SetActive(true);

			// Close whatever menu is up before deciding what to show.
			if(PCMenuManager.activeMenu)
			{
				PCMenuManager.activeMenu.gameObject.SetActive(false);
				PCMenuManager.activeMenu.deactivateMenu();
			}

			// A pending squad replacement takes priority over the return animation.
			if(PCMenuManager.instance.needToReplaceGuy())
			{
				PCMenuManager.activateMenu("SquadReplacementMenu", 0, string.Empty);
			}
			else
			{
				// fromButton skips showing menu 10 again.
				if(!fromButton)
				{
					PCMenuManager.instance.pcMenus[10].gameObject.SetActive(true);
				}
				
				PCMenuManager.instance.thisMenuIsBlackRight.enabled = true;
				StopCoroutine("FadeToMenu");
				StartCoroutine(FadeToMenu(null, true));
			}
			
			// Slide the list off-screen; FadeToMenu sets sideMenuHidden back to false once its
			// fade completes.
			sideMenuHidden = true;
			sideMenuLerpy = 0f;
			
			AudioController.Play("UI_Swoosh");
	
			//should all be the same because we're coming back from combat, not fucking around in settings
			if (AudioController.GetMusicPlaylist()[0] != "MainMenu")
			{
				AudioController.StopMusic();
				AudioController.SetMusicPlaylist(new string[] {"MainMenu", "MainMenu2"});
				AudioController.PlayMusicPlaylist();
			}
		
			// Reapply saved volumes; the SFX slider drives both the SFX and Explosion categories.
			AudioController.SetCategoryVolume("Music", PizzaPrefs.GetFloat("Slider_MusicSlider", 1f));
			AudioController.SetCategoryVolume("SFX", PizzaPrefs.GetFloat("Slider_SFXSlider", 1f));
			AudioController.SetCategoryVolume("Explosion", PizzaPrefs.GetFloat("Slider_SFXSlider", 1f));
		}

		for(int i = 0; i < PCMenuManager.instance.funLines.Length; i++)
		{
			PCMenuManager.instance.funLines[i].color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	/// <summary>
	/// Coroutine that fades overlays for the root, its direct children or a null node; deeper nodes
	/// skip all fading and just open. With gunBro it fades both overlays out, waits a second, fades
	/// the funLines in and shows the list, and with no squad owned covers the list to open squad
	/// creation. Otherwise a header first gets the right overlay faded in and menu 10 hidden, then
	/// m is opened to its final depth and the overlay fades out.
	/// </summary>
	public IEnumerator FadeToMenu(MenuNode m, bool gunBro)
	{
		bool check = true;
		
		check = m == null || m.parent == null || m.parent.parent == null;
		
		if(check)
		{
			// fadeActive stays true until the fading path finishes; the immediate path never sets
			// it.
			fadeActive = true;
			
			if(gunBro)
			{
				// Each frame subtracts FadeDeltaTime, so fading from alpha 1 takes about one
				// second.
				while(PCMenuManager.instance.thisMenuIsBlackRight.color.a > 0f)
				{
					 PCMenuManager.instance.thisMenuIsBlackRight.color = new Color(0.2274f, 0.2274f, 0.2274f, 
						PCMenuManager.instance.thisMenuIsBlackRight.color.a - FadeDeltaTime);
					PCMenuManager.instance.thisMenuIsBlackLeft.color = new Color(0f, 0f, 0f, 
						PCMenuManager.instance.thisMenuIsBlackLeft.color.a - FadeDeltaTime);
					yield return 0;
				}

				yield return new WaitForSeconds(1f);
				
				float fuckass = 0f;
				// The accumulator rises by twice FadeDeltaTime per frame, about half a second from
				// 0 to 1; the loop checks only funLines[0].
				while(PCMenuManager.instance.funLines[0].color.a < 1f)
				{
					fuckass += FadeDeltaTime * 2f;

					for(int i = 0; i < PCMenuManager.instance.funLines.Length; i++)
					{
						PCMenuManager.instance.funLines[i].color = new Color(1f, 1f, 1f, 
							fuckass);
					}
					
					yield return 0;
				}

				sideMenuBlocked = false;
				sideMenuHidden = false;
				PCMenuManager.instance.thisMenuIsBlackLeft.enabled = false;

				// With no squads, cover the list at four times the fade speed, open the New Squad
				// entry out of sight, then uncover at five times.
				if(MetroData.numSquadsOwned == 0)
				{
					while(PCMenuManager.instance.thisMenuIsBlackRight.color.a < 1f)
					{
						PCMenuManager.instance.thisMenuIsBlackRight.color = new Color(0.2274f, 0.2274f, 0.2274f, 
							PCMenuManager.instance.thisMenuIsBlackRight.color.a + FadeDeltaTime * 4f);
						yield return 0;
					}
					
					PCMenuManager.instance.pcMenus[10].gameObject.SetActive(false);

					// activateNewSquad blocks and hides the side list again, undoing the two flags
					// set just above.
					activateNewSquad();

					while(PCMenuManager.instance.thisMenuIsBlackRight.color.a > 0f)
					{
						PCMenuManager.instance.thisMenuIsBlackRight.color = new Color(0.2274f, 0.2274f, 0.2274f, 
							PCMenuManager.instance.thisMenuIsBlackRight.color.a - FadeDeltaTime * 5f);
						yield return 0;
					}
				}
			}
			else
			{
				// Headers get a full cover first so the switch to another top-level section
				// happens out of sight.
				if(m.isHeader)
				{
					while(PCMenuManager.instance.thisMenuIsBlackRight.color.a < 1f)
					{
						PCMenuManager.instance.thisMenuIsBlackRight.color = new Color(0.2274f, 0.2274f, 0.2274f, 
							PCMenuManager.instance.thisMenuIsBlackRight.color.a + FadeDeltaTime * 4f);
						yield return 0;
					}
					
					if(PCMenuManager.instance.pcMenus[10].gameObject.activeSelf)
					{
						PCMenuManager.instance.pcMenus[10].GetComponent<UITexture>().enabled = false;
						PCMenuManager.instance.pcMenus[10].gameObject.SetActive(false);
					}
				}

				showToFinalDepth(m);
				
				while(PCMenuManager.instance.thisMenuIsBlackRight.color.a > 0f)
				{
					PCMenuManager.instance.thisMenuIsBlackRight.color = new Color(0.2274f, 0.2274f, 0.2274f, 
						PCMenuManager.instance.thisMenuIsBlackRight.color.a - FadeDeltaTime * 5f);
					yield return 0;
				}
			}

			fadeActive = false;
		}
		else
		{
			// Deeper nodes open at once with no fade and leave fadeActive untouched.
			showToFinalDepth(m);
		}
		
		yield return 0;
	}

	/// <summary>
	/// Frame time capped for fades: frames of 0.2 s or longer count as 0.1 s, so a long frame such
	/// as a scene load does not jump a fade most of the way; e.g. deltaTime 0.5 gives 0.1.
	/// </summary>
	public float FadeDeltaTime
	{
		get
		{
			if(Time.deltaTime < 0.2f)
			{
				return Time.deltaTime;
			}
			else
			{
				return 0.1f;
			}
		}
	}

	/// <summary>
	/// Shows the list and opens a starting section: the New Squad entry when no squad is owned,
	/// else the remembered game mode and location when both are set, else the first entry three
	/// levels down, or the replacement menu when a squad member must be replaced.
	/// </summary>
	public void PressedToStart()
	{
		PCMenuManager.instance.MakeFunLinesFadedUp();

		PCMenuManager.instance.pcMenus[10].gameObject.SetActive(false);

		sideMenuHidden = false;
		
		AudioController.Play("UI_Swoosh");
		
		Debug.Log("i hate unity " + MetroData.numSquadsOwned);
		if(MetroData.numSquadsOwned == 0)
		{
			
			activateNewSquad();
		}
		else
		{
			Debug.Log("i hate unity lots " + PCMenuManager.instance.needToReplaceGuy() + " " + lastGameMode + " " + lastLocation);
			if(!PCMenuManager.instance.needToReplaceGuy()
				&& lastGameMode != string.Empty && lastLocation != string.Empty)
			{
				// The root's first child holds the game modes; its children are matched by
				// displayedText against lastGameMode.
				MenuNode defSection = menuElements[0].children[0];
				
				// Invokes the ListClickHandler that fillInChildren attached to the label.
				ListClickHandler gar = defSection.myLabel.GetComponent<ListClickHandler>();
				gar.clickedStuff();
				
				bool contains = false;

				for(int i = 0; i < defSection.children.Length; i++)
				{
					if(defSection.children[i].displayedText == lastGameMode)
					{
						contains = true;
						defSection = defSection.children[i];

						showChildren(defSection);
						showMenu(defSection);
						break;
					}
				}

				

				// lastLocation is searched only under a matched game mode; when a name is not
				// found the path stops at the deepest match.
				if(contains)
				{
					for(int i = 0; i < defSection.children.Length; i++)
					{
						if(defSection.children[i].displayedText == lastLocation)
						{
							defSection = defSection.children[i];
							
							showChildren(defSection);
							showMenu(defSection);
							break;
						}
					}
				}

				if(gunBroObject != null)
				{
					gunBroObject.SetActive(false);
				}
			}
			else if(!PCMenuManager.instance.needToReplaceGuy())
			{
				Debug.Log("AAAAAAAAAAAA");
				// Without a remembered path, open the first child at each of three levels; every
				// level on that path needs at least one child.
				MenuNode defSection = menuElements[0].children[0];
				
				ListClickHandler gar = defSection.myLabel.GetComponent<ListClickHandler>();
				gar.clickedStuff();
				
				showChildren(defSection);
				showMenu(defSection);
				
				defSection = defSection.children[0];
				
				gar = defSection.myLabel.GetComponent<ListClickHandler>();
				gar.clickedStuff();
				
				showChildren(defSection);
				showMenu(defSection);
				
				defSection = defSection.children[0];
				
				gar = defSection.myLabel.GetComponent<ListClickHandler>();
				gar.clickedStuff();
				
				showChildren(defSection);
				showMenu(defSection);
			}
			else
			{
				Debug.Log("hello morgan");
				PCMenuManager.activateMenu("SquadReplacementMenu", 0, string.Empty);
			}
		}
	}
	
	/// <summary>
	/// sideMenuLerpy moves toward 0 when hidden and toward 1 when shown at 3 per second, so a full
	/// slide takes about a third of a second; x is lerped from -150 to 348, e.g. 0.5 gives x = 99.
	/// </summary>
	void Update ()
	{
		
		if(sideMenuHidden)
		{
			sideMenuLerpy = Mathf.Clamp01(sideMenuLerpy + Time.deltaTime * -3f);
		}
		else
		{
			sideMenuLerpy = Mathf.Clamp01(sideMenuLerpy + Time.deltaTime * 3f);
		}
		
		
		transform.localPosition = new Vector3(Mathf.Lerp(-150, 348f, sideMenuLerpy), 0f, -1600);

		// A blocked list still slides but ignores every key, including Escape.
		if(sideMenuBlocked)
		{
			return;
		}
		
		// showMenu clears keyboardControlsAvailable when it shows a leaf.
		if(keyboardControlsAvailable)
		{
			keyboardControls();
		}
	}
	
	//keyboard controls
	[NonSerialized]
	public bool sideMenuBlocked = false;
	/// <summary>
	/// Update slides the list from this flag; setAllOptionsActive sets it together with
	/// sideMenuBlocked, which also stops keyboard handling and FakeFirstLaunch.
	/// </summary>
	[NonSerialized]
	public bool sideMenuHidden = false;
	
	bool keyboardControlsAvailable = true;
	/// <summary>
	/// Axis value times seconds, accumulated while up or down is held; a move fires when it passes
	/// timeToTriggerMenuMove.
	/// </summary>
	float timeUpPressed = 0f;
	float timeDownPressed = 0f;
	float timeToTriggerMenuMove = 0.2f;
	
	GameObject lastSelected = null;
	
	/// <summary>
	/// True once a hold has already moved the selection, so releasing the key does not move it a
	/// second time.
	/// </summary>
	bool movedWithKeys = false;

    public bool fadeActive = false;
	
	private float sideMenuLerpy = 1f;

	/// <summary>
	/// Static guard against opening a second quit popup; either popup answer clears it.
	/// </summary>
	public static bool quitPopupUp = false;
	
	void keyboardControls()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(!quitPopupUp)
			{
				quitPopupUp = true;
				PCPopupWindow.Show("QUIT", "Do you want to quit and exit to desktop?", PCPopupStyle.OKCancel, Quit, "YES", CancelQuit, "NO", false, false);
				return;
			}
		}
		
		// Return opens the selected node's menu and branch and moves the highlight to its first
		// child.
		if(Input.GetKeyUp(KeyCode.Return))
		{
			if(selectedLabelNode != null)
			{
				showMenu(selectedLabelNode);
				if(!selectedLabelNode.isOpen)
				{
					showChildren(selectedLabelNode);
				}
				if(selectedLabelNode.children.Length > 0)
				{
					selectLabel(selectedLabelNode.children[0]);
				}
			}
		}
		
		// A short tap moves once on release; a hold moves each time the counter passes 0.2, which
		// at full tilt (1) is about every 0.2 s. The down counter subtracts the negative axis so
		// both counters grow positive.
		float vert = Input.GetAxis("Vertical");
		if(vert == 0f)
		{
			if(!movedWithKeys)
			{
				if(timeDownPressed > 0f)
				{
					moveDownMenu();
				}
				else if(timeUpPressed > 0f)
				{
					moveUpMenu();
				}
			}
			
			timeDownPressed = 0f;
			timeUpPressed = 0f;
			movedWithKeys = false;
		}
		else if(vert < 0f)
		{
			timeUpPressed = 0f;
			timeDownPressed -= vert * Time.deltaTime;
			
			if(timeDownPressed > timeToTriggerMenuMove)
			{
				moveDownMenu();
				timeDownPressed = 0f;
				movedWithKeys = true;
			}
		}
		else if(vert > 0f)
		{
			timeDownPressed = 0f;
			timeUpPressed += vert * Time.deltaTime;
			
			if(timeUpPressed > timeToTriggerMenuMove)
			{
				moveUpMenu();
				timeUpPressed = 0f;
				movedWithKeys = true;
			}
		}
	}
	
	/// <summary>
	/// Selects the previous sibling; j starts at 1, so the first child stays put, as does any node
	/// without a parent.
	/// </summary>
	void moveUpMenu()
	{
		if(selectedLabelNode != null)
		{
			if(selectedLabelNode.parent != null)
			{
				for(int j = 1; j < selectedLabelNode.parent.children.Length; j++)
				{
					if(selectedLabelNode.parent.children[j] == selectedLabelNode)
					{
						selectLabel(selectedLabelNode.parent.children[j - 1]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Selects the next sibling; the last child has no successor and stays selected.
	/// </summary>
	void moveDownMenu()
	{
		if(selectedLabelNode != null)
		{
			if(selectedLabelNode.parent != null)
			{
				for(int j = 0; j < selectedLabelNode.parent.children.Length - 1; j++)
				{
					if(selectedLabelNode.parent.children[j] == selectedLabelNode)
					{
						selectLabel(selectedLabelNode.parent.children[j + 1]);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Recursively builds the display for m's subtree: regenerates squad entries for the isSquads
	/// node, creates a childHolder under the parent of m's label, prunes locked entries, then
	/// clones m's label for each child, attaches a ListClickHandler and recurses. m.myLabel must
	/// already be set.
	/// </summary>
	public void fillInChildren(MenuNode m)
	{
		if(m.isSquads)
		{
			squadsNode = m;
			
			int numSquads = MetroData.numSquadsOwned;
			
			// E.g. 3 owned squads give 4 entries, the fourth being New Squad; 10 owned give
			// exactly 10.
			if(numSquads < maxNumSquads)
			{
				numSquads++;
			}
			
			m.children = new MenuNode[numSquads];
			
			for(int i = 0; i < MetroData.numSquadsOwned; i++)
			{
				// Squad saves are keyed "Squad1", "Squad2" and so on, so entry i reads slot i + 1.
				MetroSaveDataSquad curSq = MetroData.Instance.GetSave("Squad" + (i + 1)) as MetroSaveDataSquad;
				
				m.children[i] = new MenuNode();
				m.children[i].displayedText = curSq.teamName;
				
				m.children[i].children = new MenuNode[0];
				
				m.children[i].associatedMenu = "SquadMenu";
				m.children[i].elementID = i + 1;
				m.children[i].parent = m;
			}

			if(MetroData.numSquadsOwned < maxNumSquads)
			{
				m.children[MetroData.numSquadsOwned] = new MenuNode();
				m.children[MetroData.numSquadsOwned].displayedText = "New Squad";
				
				m.children[MetroData.numSquadsOwned].children = new MenuNode[0];
				
				m.children[MetroData.numSquadsOwned].associatedMenu = "SquadCreationMenu";
				m.children[MetroData.numSquadsOwned].parent = m;
				m.children[MetroData.numSquadsOwned].blockSideMenu = true;
			}
		}
		
		//set up a container for the children if we have them
		if(m.children.Length > 0)
		{
			//set up container with no pivot, nothing but its position in respect to menu and that's what serves as the main point of movement
			GameObject container = new GameObject();
			container.transform.parent = m.myLabel.gameObject.transform.parent;
			container.transform.localScale = Vector3.one * m.childLocalScale;
			container.transform.position = m.myLabel.gameObject.transform.position + new Vector3(m.childXOffset, -m.distanceToFirstChild, 0f);
			container.name = m.displayedText + " children";
			
			m.childHolder = container;
		}
		
		// Without the content, locked children are copied out into a smaller array that keeps the
		// order of the rest; e.g. 5 children with 2 locked leave 3.
		if(!MetroData.hasFrozenSynapseContent)
		{
			int childrenRemovedFromList = 0;
			for(int i = 0; i < m.children.Length; i++)
			{
				if( m.children[i].frozenSynapseLocked ) childrenRemovedFromList++;
			}
			
			if( childrenRemovedFromList > 0 )
			{
				MenuNode[] newChildren = new MenuNode[m.children.Length - childrenRemovedFromList];
				int nextAvailableIndex = 0;
				for(int i = 0; i < m.children.Length; i++)
				{
					if( !m.children[i].frozenSynapseLocked )
					{
						newChildren[nextAvailableIndex] = m.children[i];
						nextAvailableIndex++;
					}
				}
				m.children = newChildren;
			}
		}
		
		//add children to the m-level container
		for(int i = 0; i < m.children.Length; i++)
		{
			m.children[i].parent = m;
			
			// The clone takes the parent label's look and also copies of any ListClickHandler on
			// it, which clearJunkHandlers strips afterwards.
			GameObject newLabel = (GameObject) Instantiate(m.myLabel.gameObject) as GameObject;
			m.children[i].myLabel = newLabel.GetComponent<PCBackgroundyLabel>();
			m.children[i].myLabel.backgroundScale = m.children[i].backgroundBarOverride;
			
			if(m.children[i].parent.isSquads)
			{
				m.children[i].myLabel.myLabel.maxLineCount = 1;
				m.children[i].myLabel.myLabel.lineWidth = 11;
				m.children[i].myLabel.backgroundScale = 12;
			}
			
			m.children[i].buttonKey = newLabel.GetComponent<UIButtonKeys>();
			
			ListClickHandler lickie = newLabel.AddComponent<ListClickHandler>();
			lickie.myNode = m.children[i];
			lickie.listMan = this;
			m.children[i].myLabel.text = m.children[i].displayedText;
			m.children[i].myLabel.setStarStuff(m.children[i].starsRequired);
			newLabel.name = m.children[i].displayedText;


			newLabel.transform.parent = m.childHolder.transform;
			// E.g. with distanceBetweenChildren 0.3 the third child (i = 2) sits 0.6 below the
			// container origin.
			newLabel.transform.localPosition = new Vector3(0f, -i * m.distanceBetweenChildren, 0f);
			newLabel.transform.localScale = Vector3.one;
			
			// Recurse after positioning, because the grandchild container is placed from this
			// label's world position.
			fillInChildren(m.children[i]);


			// Labels two or more levels below the root use helvetica32.
			if(m.children[i].parent != null)
			{
				if(m.children[i].parent.parent != null)
				{
					m.children[i].myLabel.font = helvetica32;
				}
			}
		}
	}

	/// <summary>
	/// Walks the tree and, on any label carrying more than one ListClickHandler, destroys those
	/// whose node's displayedText differs from the label's object name, keeping the handler added
	/// for that label. Labels with a single handler are left as they are.
	/// </summary>
	public void clearJunkHandlers(MenuNode m)
	{
		ListClickHandler[] newArray = m.myLabel.gameObject.GetComponents<ListClickHandler>();
		if(newArray != null)
		{
			if(newArray.Length > 1)
			{
				for(int i = 0; i < newArray.Length; i++)
				{
					if(newArray[i].myNode.displayedText != newArray[i].gameObject.name)
					{
						Destroy(newArray[i]);
					}
				}
			}
		}

		for(int i = 0; i < m.children.Length; i++)
		{
			clearJunkHandlers(m.children[i]);
		}
	}
	
	/// <summary>
	/// Counts m and each ancestor into depth; starting from 0, a direct child of the root returns
	/// 2.
	/// </summary>
	int getNodeDepth(MenuNode m, ref int depth)
	{
		depth++;
		
		if(m.parent != null)
		{
			getNodeDepth(m.parent, ref depth);
		}
		
		return depth;
	}
	
	/// <summary>
	/// Deactivates m's container and, if m was open, pulls later labels up by the amount
	/// showChildren pushed them; the recursion closes the whole subtree so no nested isOpen stays
	/// set.
	/// </summary>
	public void hideChildren(MenuNode m)
	{
		if(m.childHolder != null)
		{
			m.childHolder.SetActive(false);
		}
		
		if(m.isOpen)
		{
			m.isOpen = false;
			
			
			moveSiblingsUp(m, m.displaceDistBase + m.displaceForEachChild * m.children.Length);
		}
		
		for(int i = 0; i < m.children.Length; i++)
		{
			hideChildren(m.children[i]);
		}
	}

	/// <summary>
	/// Shifts every sibling after m, then repeats at each ancestor level, so everything below m in
	/// the visible list moves; siblings before m are untouched.
	/// </summary>
	public void moveSiblingsUp(MenuNode m, float amountToMove)
	{
		if(m.parent != null)
		{
			bool foundMe = false;
			for(int i = 0; i < m.parent.children.Length; i++)
			{
				if(foundMe)
				{
					Transform sibling = m.parent.children[i].myLabel.transform;
					sibling.transform.position += new Vector3(0f, amountToMove);
				}
				else if(m.parent.children[i] == m)
				{
					foundMe = true;
				}
			}
			
			moveSiblingsUp(m.parent, amountToMove);
		}
	}

	/// <summary>
	/// The same walk downward, which also closes any other open sibling at each level, so opening
	/// one branch collapses the others along its path.
	/// </summary>
	public void moveSiblingsDown(MenuNode m, float amountToMove)
	{
		if(m.parent != null)
		{
			bool foundMe = false;
			for(int i = 0; i < m.parent.children.Length; i++)
			{
				if(foundMe)
				{
					Transform sibling = m.parent.children[i].myLabel.transform;
					sibling.transform.position -= new Vector3(0f, amountToMove);
				}
				
				if(m.parent.children[i] == m)
				{
					foundMe = true;
				}
				else if(m.parent.children[i].isOpen)
				{
					hideChildren(m.parent.children[i]);
				}
			}
			
			moveSiblingsDown(m.parent, amountToMove);
		}
	}
	
	/// <summary>
	/// Opens m and, for subtitle nodes or the MISSIONS entry, keeps descending into the first child
	/// so a section lands on a concrete entry; such nodes need at least one child.
	/// </summary>
	public void showToFinalDepth(MenuNode m)
	{
		showChildren(m);
		showMenu(m);
		
		if(m.isSubtitle || m.displayedText == "MISSIONS")
		{
			showToFinalDepth(m.children[0]);
		}
	}
	
	public void showChildren(MenuNode m)
	{
		// Leaves two or more levels deep have nothing to show, and returning here also keeps them
		// from shifting siblings.
		if(m.children.Length == 0 && m.parent != null && m.parent.parent != null)
		{
			return;
		}
		
		
		if(!m.isOpen)
		{
			m.isOpen = true;
			
			moveSiblingsDown(m, m.displaceDistBase + m.displaceForEachChild * m.children.Length);
		}
		
		if(m.childHolder != null)
		{
			m.childHolder.SetActive(true);
		}
	}
	
	/// <summary>
	/// Resolves which node to show: null falls back to the first top-level entry, the squads node
	/// jumps to the selected squad, and the second and fifth top-level entries jump to their first
	/// child. It then highlights the result and opens its associatedMenu. The root must have at
	/// least five children, with children[2] as the squads list.
	/// </summary>
	public void showMenu(MenuNode m)
	{
		if(m == null)
		{
			m = menuElements[0].children[0];
		}
		else if(m.isSquads)
		{
			// Highlight the squads header, then switch to the selected squad; the index is
			// 1-based, so index 3 picks children[2] and 0 or below picks the first.
			selectLabel(m);
			
			//select the current squad
			m = menuElements[0].children[2].children[Mathf.Max(PlayerValues.CurrentlySelectedSquadIndex - 1, 0)];
		}
		else if(m == menuElements[0].children[0])
		{
			selectLabel(m);
			
			m = menuElements[0].children[0];
			selectLabel(m);
		}
		else if(m == menuElements[0].children[1])
		{
			selectLabel(m);
			
			//just to start with something good-looking
			m = menuElements[0].children[1].children[0];
		}
		else if(m == menuElements[0].children[4])
		{
			selectLabel(m);
			
			//just to start with something good-looking
			m = menuElements[0].children[4].children[0];
		}
		
		// Showing a leaf turns keyboard navigation off so keys go to the opened menu.
		if(m.children.Length == 0)
		{
			keyboardControlsAvailable = false;
		}
		else
		{
			keyboardControlsAvailable = true;
		}
		
		selectLabel(m);

		if(m.associatedMenu != string.Empty)
		{
			// A negative selected-squad index means no squad is chosen, so a squad entry opens
			// creation instead.
			if(m.associatedMenu == "SquadMenu" && PlayerValues.CurrentlySelectedSquadIndex < 0)
			{
				PCMenuManager.activateMenu("SquadCreationMenu", m.elementID, string.Empty);
				return;
			}

			PCMenuManager.activateMenu(m.associatedMenu, m.elementID, m.missionDataString);
		}
	}

	/// <summary>
	/// Greys the previous selection and colours the new one with its ancestors: a header is
	/// highlighted and every other root child greyed; a subtitle highlights its parent and stays
	/// grey; other nodes turn white, with their grandparent highlighted, and also their parent when
	/// it sits directly under the root. Selecting the current node again does nothing.
	/// </summary>
	public void selectLabel(MenuNode labelNode)
	{
		if(labelNode != selectedLabelNode)
		{
			if(selectedLabelNode != null && selectedLabelNode.myLabel != null)
			{
				selectedLabelNode.myLabel.color = new Color32(127, 127, 127, 255);
			}
			
			selectedLabelNode = labelNode;
			
			if(labelNode.isHeader)
			{
				selectedLabelNode.myLabel.color = new Color(0.9490196f, 0.43529412f, 0.12941177f);
				
				foreach(MenuNode label in menuElements[0].children)
				{
					if(label != selectedLabelNode)
					{
						label.myLabel.color = new Color32(127, 127, 127, 255);
					}
				}
			}
			else if(labelNode.isSubtitle)
			{
				if(selectedLabelNode.parent != null)
				{
					selectedLabelNode.parent.myLabel.color = new Color(0.9490196f, 0.43529412f, 0.12941177f);
					selectedLabelNode.myLabel.color = new Color32(127, 127, 127, 255);
				}
			}
			else
			{
				if(selectedLabelNode.parent != null && selectedLabelNode.parent.parent != null)
				{
					selectedLabelNode.parent.parent.myLabel.color = new Color(0.9490196f, 0.43529412f, 0.12941177f);
					selectedLabelNode.myLabel.color = Color.white;																						//to set the fucking image white
				}
				if(selectedLabelNode.parent != null && selectedLabelNode.parent.parent == menuElements[0])
				{
					selectedLabelNode.parent.myLabel.color = new Color(0.9490196f, 0.43529412f, 0.12941177f);
					selectedLabelNode.myLabel.color = Color.white;																						//to set the fucking image white
				}
			}
		}
	}

	/// <summary>
	/// Turns the last entry (the New Squad slot while below maxNumSquads) into the squad read from
	/// save slot numSquads and shows it, then appends a fresh New Squad slot if the cap allows.
	/// E.g. 2 squads plus New Squad: entry 2 reads Squad3 and gets elementID 3, and the array grows
	/// to 4 with New Squad at y = -3 * distanceBetweenChildren.
	/// </summary>
	public void addSquad(string squadName)
	{
		if(squadsNode == null)
		{
			return;
		}
		int numSquads = squadsNode.children.Length;

		int newNumSquads = numSquads;
		if(newNumSquads < maxNumSquads)
		{
			newNumSquads++;
		}

		MenuNode[] children = new MenuNode[newNumSquads];
		for(int i = 0; i < numSquads; i++)
		{
			children[i] = squadsNode.children[i];

			if(i == numSquads - 1)
			{
				MetroSaveDataSquad curSq = MetroData.Instance.GetSave("Squad" + (i + 1)) as MetroSaveDataSquad;
				children[i].displayedText = curSq.teamName;
				children[i].myLabel.text = children[i].displayedText;
				children[i].myLabel.setStarStuff(children[i].starsRequired);
				
				children[i].associatedMenu = "SquadMenu";
				
				children[i].myLabel.text = children[i].displayedText;
				children[i].myLabel.gameObject.name = children[i].displayedText;
				children[i].elementID = i + 1;
				children[i].blockSideMenu = false;

				showMenu(children[i]);
			}
		}

		if(newNumSquads > numSquads)
		{
			children[numSquads] = new MenuNode();
			children[numSquads].displayedText = "New Squad";
			
			children[numSquads].children = new MenuNode[0];
			
			children[numSquads].associatedMenu = "SquadCreationMenu";
			children[numSquads].parent = squadsNode;
			children[numSquads].blockSideMenu = true;

			squadsNode.children = children;

			GameObject newLabel = (GameObject) Instantiate(squadsNode.myLabel.gameObject) as GameObject;
			squadsNode.children[numSquads].myLabel = newLabel.GetComponent<PCBackgroundyLabel>();
			
			ListClickHandler lickie = newLabel.AddComponent<ListClickHandler>();
			lickie.myNode = squadsNode.children[numSquads];
			lickie.listMan = this;
			squadsNode.children[numSquads].myLabel.text = squadsNode.children[numSquads].displayedText;
			squadsNode.children[numSquads].myLabel.setStarStuff(0);
			newLabel.name = squadsNode.children[numSquads].displayedText;
			
			
			newLabel.transform.parent = squadsNode.childHolder.transform;
			newLabel.transform.localPosition = new Vector3(0f, -numSquads * squadsNode.distanceBetweenChildren, 0f);
			newLabel.transform.localScale = Vector3.one;

			// Only one entry was added, so later labels move down by a single
			// displaceForEachChild.
			if(squadsNode.isOpen)
			{
				moveSiblingsDown(squadsNode, squadsNode.displaceForEachChild);
			}
		}

		updateActiveSquadText();
	}
	
	/// <summary>
	/// Destroys every squad label and rebuilds the entries from the save count, as fillInChildren
	/// does for the squads node. If the entry count changed while the list is open, later labels
	/// shift by one displaceForEachChild; e.g. 4 entries becoming 3 gives diffInSquads 1 and a move
	/// up.
	/// </summary>
	public void refreshSquadList()
	{
		if(squadsNode == null)
		{
			return;
		}
		int numSquads = squadsNode.children.Length;
		
		MenuNode m = squadsNode;
		for(int i = 0; i < numSquads; i++)
		{
			Destroy(squadsNode.children[i].myLabel.gameObject);
		}
		
		int newNumSquads = MetroData.numSquadsOwned;
		
		if(newNumSquads < maxNumSquads)
		{
			newNumSquads++;
		}
		m.children = new MenuNode[newNumSquads];
		
		for(int i = 0; i < MetroData.numSquadsOwned; i++)
		{
			MetroSaveDataSquad curSq = MetroData.Instance.GetSave("Squad" + (i + 1)) as MetroSaveDataSquad;
			
			m.children[i] = new MenuNode();
			m.children[i].displayedText = curSq.teamName;
			
			m.children[i].children = new MenuNode[0];
			
			m.children[i].associatedMenu = "SquadMenu";
			m.children[i].elementID = i + 1;
			m.children[i].parent = m;
		}
		
		if(MetroData.numSquadsOwned < maxNumSquads)
		{
			m.children[MetroData.numSquadsOwned] = new MenuNode();
			m.children[MetroData.numSquadsOwned].displayedText = "New Squad";
			
			m.children[MetroData.numSquadsOwned].children = new MenuNode[0];
			
			m.children[MetroData.numSquadsOwned].associatedMenu = "SquadCreationMenu";
			m.children[MetroData.numSquadsOwned].parent = m;
			m.children[MetroData.numSquadsOwned].blockSideMenu = true;
		}
		for(int i = 0; i < m.children.Length; i++)
		{
			m.children[i].parent = m;
			
			GameObject newLabel = (GameObject) Instantiate(m.myLabel.gameObject) as GameObject;
			m.children[i].myLabel = newLabel.GetComponent<PCBackgroundyLabel>();
			m.children[i].myLabel.backgroundScale = m.children[i].backgroundBarOverride;
			
			m.children[i].myLabel.myLabel.maxLineCount = 1;
			m.children[i].myLabel.myLabel.lineWidth = 11;
			m.children[i].myLabel.backgroundScale = 12;
			
			ListClickHandler lickie = newLabel.AddComponent<ListClickHandler>();
			lickie.myNode = m.children[i];
			lickie.listMan = this;
			m.children[i].myLabel.text = m.children[i].displayedText;
			m.children[i].myLabel.setStarStuff(0);
			newLabel.name = m.children[i].displayedText;
			
			
			newLabel.transform.parent = m.childHolder.transform;
			newLabel.transform.localPosition = new Vector3(0f, -i * m.distanceBetweenChildren, 0f);
			newLabel.transform.localScale = Vector3.one;
			
			if(m.children[i].parent != null && m.children[i].parent.parent != null)
			{
				m.children[i].myLabel.font = helvetica32;
			}
		}
		
		updateActiveSquadText();

		int diffInSquads = numSquads - newNumSquads;
		if(squadsNode.isOpen)
		{
			if(diffInSquads > 0)
			{
				moveSiblingsUp(squadsNode, squadsNode.displaceForEachChild);
			}
			else if(diffInSquads < 0)
			{
				moveSiblingsDown(squadsNode, squadsNode.displaceForEachChild);
			}
		}
	}

	/// <summary>
	/// Refreshes each squad label, prefixing the selected squad with "* "; e.g. with
	/// CurrentlySelectedSquadIndex 2, entry 1 shows "* " plus Squad2's name. The loop stops before
	/// the last entry, the New Squad slot below the cap.
	/// </summary>
	public void updateActiveSquadText()
	{
		if(squadsNode != null)
		{
			for(int i = 0; i < squadsNode.children.Length - 1; i++)
			{
				MetroSaveDataSquad curSq = MetroData.Instance.GetSave("Squad" + (i + 1)) as MetroSaveDataSquad;

				if(i + 1 == PlayerValues.CurrentlySelectedSquadIndex)
				{
					squadsNode.children[i].displayedText = "* " + curSq.teamName;
				}
				else
				{
					squadsNode.children[i].displayedText = curSq.teamName;
				}

				squadsNode.children[i].myLabel.text = squadsNode.children[i].displayedText;
				squadsNode.children[i].myLabel.setStarStuff(0);
			}
		}
	}

	/// <summary>
	/// Blocking hides the list and stops keyboard input; unblocking shows it again.
	/// </summary>
	public void setAllOptionsActive(bool active, MenuNode root)
	{
		sideMenuBlocked = !active;
		sideMenuHidden = sideMenuBlocked;
	}
	
	/// <summary>
	/// Opens the squads branch, shows its last entry (the New Squad slot while below the cap), then
	/// blocks and hides the side list while that menu is up.
	/// </summary>
	public void activateNewSquad()
	{
		if(squadsNode != null)
		{
			if( squadsNode.children.Length > 0 )
			{
				showChildren(squadsNode);
				showMenu(squadsNode.children[squadsNode.children.Length-1]);
				setAllOptionsActive(false, null);
			}
		}
	}

	/// <summary>
	/// Saves preferences to disk before exiting; quitPopupUp is reset in case the application keeps
	/// running, as it does in the editor.
	/// </summary>
	void Quit()
	{
		quitPopupUp = false;
		
		PizzaPrefs.SaveToDisk();
		Application.Quit();
	}

	void CancelQuit()
	{
		quitPopupUp = false;
	}
}

/*
 * Shows one menu at a time from pcMenus and tracks it in the static activeMenu, with the static
 * instance set in Awake so the static methods can reach the menu array. A menu can be opened by
 * GameObject name, which looks it up and forwards to the PCMenu overload. That overload hides the
 * previous menu, shows the new one, optionally hands a mission data string to its PCMissionPage,
 * then calls its activateMenu. While any squaddie of the selected squad is dead, every request for
 * another menu is sent to SquadReplacementMenu instead.
 */
using UnityEngine;

public class PCMenuManager : MonoBehaviour
{
	public UIAtlas gunAtlas;
	public UIAtlas attachmentsAtlas;
	public UIAtlas consumablesAtlas;
	public UIAtlas gearAtlas;
	public UIAtlas faceHeadGearAtlas;
	public UIAtlas patchesAtlas;
	
	public PCMenu[] pcMenus;
	public static PCMenu activeMenu;
	
	public GameObject garnotixLogo;
	public UISprite thisMenuIsBlackLeft;
	public UITexture thisMenuIsBlackRight;
	
	public UISprite[] funLines;
	
	public Renderer movieRenderer;
	public Camera videoPlayerCamera;
	public Camera blackCamera;
	
	public static PCMenuManager instance;
	
	void Awake()
	{
		instance = this;
		
		Time.timeScale = 1;
		
		SaveGame.Init();

		// Fun lines start fully transparent; MakeFunLinesFadedUp raises their alpha to 1.
		for(int i=0; i<instance.funLines.Length;i++)
		{
			instance.funLines[i].color = new Color(1,1,1,0);
		}
	}
	
	public void MakeFunLinesFadedUp()
	{
		for(int i=0; i<instance.funLines.Length;i++)
		{
			instance.funLines[i].color = new Color(1,1,1,1);
		}
	}

	void Start()
	{
		// On launches after the first, a dead squaddie forces the replacement menu open
		// immediately.
		if(PCMenuListManager.firstLaunch == false)
		{
			if(needToReplaceGuy() == true)
			{
				activateMenu("SquadReplacementMenu", 0, string.Empty);
			}
		}
	}
	
	public static PCMenu GetPCMenuByName(string name)
	{
		// The first menu whose GameObject name matches wins; no match returns null.
		for(int i=0; i<instance.pcMenus.Length; i++)
		{
			if(instance.pcMenus[i].gameObject.name.Equals(name))
			{				
				return instance.pcMenus[i];
			}
		}
		
		return null;
	}
	
	public bool needToReplaceGuy()
	{
		// A negative index means no squad is selected, giving false; otherwise keys Sq{n}Squaddie1
		// to Sq{n}Squaddie4 are read, e.g. squad 2 reads Sq2Squaddie1 through Sq2Squaddie4.
		if(PlayerValues.CurrentlySelectedSquadIndex >= 0)
		{
			int squadID = PlayerValues.CurrentlySelectedSquadIndex;
			
			//get squad guys
			for(int i=0; i<4; i++)
			{
				MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSave("Sq"+squadID+"Squaddie"+(i+1)) as MetroSaveDataSquaddie;
				
				if(squaddie.isDead == true)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public static void activateMenu(string s, int num, string missionDataString = "")
	{
		//don't let the player back out of the replacement menu
		if(s != "SquadReplacementMenu" && instance.needToReplaceGuy() == true)
		{
			activateMenu("SquadReplacementMenu", 0, string.Empty);
			return;
		}
		
		// If no menu name matches, nothing changes and the current menu stays shown.
		for(int i=0; i<instance.pcMenus.Length; i++)
		{
			if(instance.pcMenus[i].gameObject.name.Equals(s))
			{
				Debug.Log("activating "+s);
				activateMenu(instance.pcMenus[i], num, missionDataString);
				
				return;
			}
		}
	}
	
	
	public static void activateMenu(PCMenu m, int num, string missionDataString = "")
	{	
		// Reopening the menu already active skips the hide step but still calls its activateMenu
		// again with the new number.
		if(activeMenu != null && activeMenu != m)
		{
			activeMenu.deactivateMenu();
			activeMenu.gameObject.SetActive(false);
		}
		
		activeMenu = m;
		m.gameObject.SetActive(true);		
		
		// A non-empty mission string expects the target menu to carry a PCMissionPage component.
		if(missionDataString != null && missionDataString != string.Empty)
			m.GetComponent<PCMissionPage>().dataString = missionDataString;
		
		m.activateMenu(num);
	}
	
	public static void deactivateCurrentMenu()
	{
		if(activeMenu != null)
		{
			Debug.Log("deactivate "+activeMenu.name);
			activeMenu.deactivateMenu();
			// activeMenu keeps pointing at the hidden menu after this.
			activeMenu.gameObject.SetActive(false);
			
		}
	}

	/*
	 * if you don't nullify these this way, there will be weird static variable bugs
	 * especially involving the saving/loading of secure player values
	 */
	public static void clearStaticVariables()
	{
		activeMenu = null;
		instance = null;
	}
	
	public void toggleFunLines(bool enable)
	{
		// Only toggles visibility; the alpha set by Awake or MakeFunLinesFadedUp is left as is.
		for(int i=0; i<funLines.Length; i++)
		{
			funLines[i].enabled = enable;
		}
	}
}

/*
 * Runs the main menu by keeping one MenuState as the current screen and switching screens by menu
 * code, where the same code indexes subMenus, subScripts and the MenuState mapping. Awake picks
 * the start screen according to whether the ComingFromSplash flag was set. TransitionMenu
 * activates the new screen, opens or closes the panel clamps it needs and deactivates the old one,
 * and the button handlers and squad selection call into it. Static fields hold selections that
 * other scripts read, such as the chosen soldier.
 */
using UnityEngine;

public class MainMenu_Controller : MonoBehaviour {


	public static Transform sidebar;
	public Transform topPanel;
	public Transform bottomPanel;
	public GameObject sceneSidebar;
	public GameObject quickMenu;
	
	public GameObject[] subMenus;
	public MainMenu_Submenu[] subScripts;
	
	public enum MenuState { mission, squad, memberStats, tapToStart, barracks, settings, faction, teamCreate, load, itemEquip, weaponEquip, weaponUpgradeEquip, gearEquip, gearPartEquip}
	public MenuState curMenuState = MenuState.tapToStart;
    
	public int curMenu = 0;
	/// <summary>
	/// The debug stats button cycles this through 50, 75 and 100.
	/// </summary>
	public static int currDebugStats = 50;
	
	public static int currentlySelectedSoldier = 0;
	public static int invMenu;
	public static EquipmentPiece.EquipmentType upgradeType;
	public static TeamInfo teamInProgress;

	public Camera squadCam;
	
	public bool clampsOpen = false;

	public UILabel goldVal;
	public UILabel silVal;
	
	public UILabel debugStatsVal;
	public UILabel debugMansVal;

	public static bool currDebugMans = false;

	public ChangeSoldierName nameChanger;

	void Awake() {
		SaveGame.Init();

		// Stored in a static so scripts without a reference to this controller can still reach the
		// sidebar.
		sidebar = sceneSidebar.transform;
		
		silVal.text = "" + PlayerValues.getSilver();

		if (PizzaPrefs.GetInt("ComingFromSplash", 0) == 1) {
			curMenuState = MenuState.tapToStart;
			subMenus[0].SetActive(true);
			subScripts[0].activate();
			quickMenu.SetActive(false);
			// Cleared so that, unless the flag is set again, the next load of this menu opens on
			// the mission screen.
			PizzaPrefs.SetInt("ComingFromSplash", 0);
		}
		else {
			curMenuState = MenuState.mission;
			quickMenu.SetActive(true);
			quickMenu.GetComponent<MainMenu_Submenu>().activate();
			
			subMenus[1].SetActive(true);
			subScripts[1].activate();
		}
	
		if (AudioController.Instance == null) { // because they will only be missing if they are starting at the main menu instead of the splash screen (for debugging)
			Instantiate(Resources.Load("AudioManager",typeof(GameObject)),Vector3.zero,Quaternion.identity);
			AudioController.SetCategoryPitch("SFX",1);
		}

		AudioController.StopMusic();
		AudioController.PlayMusic("MainMenu");
	}

	public void TransitionMenu(int menuCode) {
		subMenus[menuCode].SetActive(true);
		
		if (clampsOpen && !subScripts[menuCode].requiresPanelClamps) { closeClamps(); }
		else if (!clampsOpen && subScripts[menuCode].requiresPanelClamps) { openClamps(); }
		
		subScripts[menuCode].activate();
		// getCurMenu still reports the old screen here because the state changes only on the next
		// line, and that order is what deactivates the previous screen.
		subScripts[getCurMenu()].deactivate();
		
		changeCurMenuState(menuCode);
	}

	public void openClamps() {
		clampsOpen = true;
		
		// Opening sends both panels to the same position over 0.15 s; closing moves them apart
		// vertically.
		TweenPosition.Begin(topPanel.gameObject, 0.15f, new Vector3(-103, 195, -384.0252f));
		TweenPosition.Begin(bottomPanel.gameObject, 0.15f, new Vector3(-103, 195, -384.0252f));
	}
	
	public void closeClamps() {
		clampsOpen = false;
		
		TweenPosition.Begin(topPanel.gameObject, 0.15f, new Vector3(-103,290,-384.0252f));
		TweenPosition.Begin(bottomPanel.gameObject, 0.15f, new Vector3(-103, 79, -384.0252f));
	}
	
	public void changeCurMenuState(int menuCode) {
		// Codes outside 0–9 leave curMenuState unchanged.
		switch(menuCode) {
			case 0: curMenuState = MenuState.tapToStart; break;
			case 1: curMenuState = MenuState.mission; break;
			case 2: curMenuState = MenuState.squad; break;
			case 3: curMenuState = MenuState.memberStats; break;
			case 4: curMenuState = MenuState.faction; break;
			case 5: curMenuState = MenuState.teamCreate; break;
			case 6: curMenuState = MenuState.load; break;
			case 7: curMenuState = MenuState.itemEquip; break;
			case 8: curMenuState = MenuState.weaponEquip; break;
			case 9: curMenuState = MenuState.weaponUpgradeEquip; break;
		}
	}
	
	public void SquadMemberChosen(int index) {
		if (curMenuState != MenuState.memberStats) {
			currentlySelectedSoldier = index;
			nameChanger.Init(PlayerValues.currSquadInfo.teamMembers[index]);
			MainMenu_3DCamera.camera3d.FocusOnMan(index);
			// Moving the upper-right anchor changes the target rectangle that ChangeCameraRect
			// computes, so the man camera's viewport animates to its new size over 0.2 s.
			MainMenu_3DCamera.camera3d.manCameraUpperRight.localPosition = new Vector3(-451.4061f, 250.3256f, -384.2968f);
			MainMenu_3DCamera.camera3d.ChangeCameraRect(0.2f);
			
			TransitionMenu(3);
		}
	}

	public void ButtonPressed(string buttonName) {
		// Every button is ignored while on the faction or team creation screens.
		if (curMenuState != MenuState.faction && curMenuState != MenuState.teamCreate) {
			if (buttonName == "Squad_Button" && curMenuState != MenuState.squad) {
				TransitionMenu(PlayerValues.currSquadInfo == null ? 5 : 2);	// no squad yet: make one first
			}
			
			if (buttonName == "Mission_Button" && curMenuState != MenuState.mission) {
				TransitionMenu(1);
			}
			
			if (buttonName == "TeamCreate_Button") TransitionMenu(5);
			if (buttonName == "Weapon_Button" && curMenuState == MenuState.memberStats) TransitionMenu(8);
			
			if (buttonName == "DebugStatsButton") {
				// Any value other than 50, 75 or 100 stays as it is.
				if (currDebugStats == 50) currDebugStats = 75;
				else if (currDebugStats == 75) currDebugStats = 100;
				else if (currDebugStats == 100) currDebugStats = 50;
				
				debugStatsVal.text = currDebugStats+"\nSTATS";
			}

			if (buttonName == "DebugMansButton") {
				currDebugMans = !currDebugMans;
				debugMansVal.text = currDebugMans ? "SEALs\nFACT." : "JTF2\nFACT.";
			}
		}
	}
	
	public void StartLoad() {
		TransitionMenu(6);
		squadCam.enabled = false;
		
		quickMenu.GetComponent<MainMenu_Submenu>().deactivate();
	}

	/// <summary>
	/// States with no menu code, such as barracks or settings, map to 0.
	/// </summary>
	public int getCurMenu() {
		int curMenu = 0;
		
		switch(curMenuState) {
			case MenuState.tapToStart: curMenu = 0; break;
			case MenuState.mission: curMenu = 1; break;
			case MenuState.squad: curMenu = 2; break;
			case MenuState.memberStats: curMenu= 3; break;
			case MenuState.faction: curMenu = 4; break;
			case MenuState.teamCreate: curMenu = 5; break;
			case MenuState.load: curMenu = 6; break;
			case MenuState.itemEquip: curMenu = 7; break;
			case MenuState.weaponEquip: curMenu = 8; break;
			case MenuState.weaponUpgradeEquip: curMenu = 9; break;
		}
		
		return curMenu;
	}
	

	void Update() {
	}
}

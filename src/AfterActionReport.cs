/*
 * Runs the screen shown after a mission: a team summary that animates earned stars, XP, silver and
 * each soldier's XP bar, then a skill point screen for each soldier with unspent points, and a
 * perk screen when a soldier has just reached a perk level. Mission results arrive through the
 * public static e-prefixed fields, which the coroutine, the stat screens and the Continue handler
 * all read. The state enum and currentSoldierId move the player through these screens.
 * ButtonPressed advances with NextSoldierUpgrade, commits pending points with SaveUpgradedStats,
 * and at the end loads either the next mission or the menu. A separate Facebook share flow posts a
 * message and grants silver or a rifle through messageDone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class AfterActionReport : MonoBehaviour {
  /// <summary>
  /// Chooses in Awake between the full team report and going straight to the perk screen. It starts
  /// as true.
  /// </summary>
  public static bool cameFromMission = true;
  /// <summary>
  /// Mission results read by this screen. Together with the next mission's star unlock,
  /// eMissionSuccess and eSoldiersDead decide whether Continue leads to the next mission or back to
  /// the menu.
  /// </summary>
  public static bool eMissionSuccess;
  public static int consecutiveWins = 0;
  public static int eStarsBefore;
  public static int eStarsRecieved;
  public static int eGpGained;
  public static int eSilverGained;
  /// <summary>
  /// Per-soldier arrays are indexed by squad slot 0 to 3, matching
  /// PlayerValues.currSquadInfo.teamMembers. Every loop over them here runs exactly four times.
  /// </summary>
  public static int[] eXpGained = new int[4];
  /// <summary>
  /// Working copy of eXpGained that the bar-fill animation counts down to zero. It is rebuilt at
  /// the start of the coroutine, so eXpGained itself keeps the full gain for the bar's starting
  /// point and the stat screens.
  /// </summary>
  public static int[] workingExpGained = new int[4];
  /// <summary>
  /// Per-slot flag for a level gained this mission. It decides whether the LEVEL UP label appears
  /// and whether CurrentSoldierNewPerk can offer the perk screen.
  /// </summary>
  public static bool[] eLeveledUp = new bool[4];
  public static float eTimeTaken;
  public static int eSoldiersWounded;
  public static int eSoldiersCritical;
  public static int eSoldiersDead;
  public static int[] eEnemiesKilled = new int[4];
  public static int[] eEnemiesAssisted = new int[4];
  public static int[] eDamageTaken = new int[4];
  public static float eTotalDamageTaken = 0;
  public static int[] eSpecialActions = new int[4];
  public static int eFactionType;
  public static int eConsumablesUsed;
  /// <summary>
  /// Consumable ids used by each soldier in his first and second slots. An empty string marks an
  /// unused slot, and each non-empty id is looked up in the Consumables list for its silver cost
  /// and icon.
  /// </summary>
  public static string[] eConsumablesUsedSlot1 = {string.Empty, string.Empty, string.Empty, string.Empty};
  public static string[] eConsumablesUsedSlot2 = {string.Empty, string.Empty, string.Empty, string.Empty};
  public static bool eUsedSilverDoubler = false;
  public static bool eUsedXPDoubler = false;
  
  /// <summary>
  /// Failure callback passed with the Facebook post. It only raises eventFailed, and Update later
  /// turns that flag into a messageDone call with an error, so the failure text reaches the screen
  /// through the same path as a normal result.
  /// </summary>
  private void failedEvent(string error){
    eventFailed = true;
  }
  
  public GameObject shakey;
  /// <summary>
  /// Squad members shown on the team report, taken from the current squad when the coroutine
  /// starts.
  /// </summary>
  private List<CharacterInfo> mans;
	
	public  GameObject teamReportScreen; 
	public  GameObject statUpgradeScreen;
  public  GameObject perksViewScreen;
  
  public  GameObject facebookDivider;
  public  GameObject replayButton;
  public  GameObject continueButton;
  
  public  TextMesh topLeftText;
  public  TextMesh factionText;
  public  UISprite usaFlag;
  public  TextMesh gameModeText;

  /// <summary>
  /// Per-slot panel alpha. Slots 1 to 3 start at half alpha and rise to full as their XP bar begins
  /// to fill.
  /// </summary>
  public  UIPanelAlpha[] funAlphas;
	public  UITexture[] tMugFlats;
	public  AARFunBar[]  tFunBars;
	public  TextMesh[]  tManNames;
	public  TextMesh[]  tClassAndLevels;
	public  TextMesh[]  tCurrLevels;
	public  TextMesh[]  tNextLevels;
	public  TextMesh[]  tLevelUps;
  public  TextMesh[]  tDeadTexts;
  public  MeshRenderer[] tLevelUpGfx;
  public  TextMesh[]  tConsumableCost;
  public  UISprite[]  tXpBars;
	public  UISprite[]  tSexyLines;
	public  UISprite[]  tTickMarks;
	public  UISprite[]  tGreenBlocks;
  public  UISprite[]  tConsumableCostIcon;
  public  UISprite[]  tConsumableUsed1;
  public  UISprite[]  tConsumableUsed2;
  
  
  public  TextMesh  tSuccessFail;
  public int perkLvl = 5;
  public  UISprite[]  tStars;
  public  TextMesh  tXpGained;
  public  TextMesh  tSilvEarned;
  public  Transform roundTeamStatsParent;
  public  TextMesh  tEnemiesKilled;
  public  TextMesh  tTimeTaken;
  public  TextMesh  tSoldiersWounded;
  public  TextMesh  tSoldiersCritical;
  public  TextMesh  tContinueText;
  public  TextMesh  tSoldiersDead;
  public  TextMesh  tSoldiersDeadLabel;
  public  TextMesh  tNoGunsUnlocked;
  
  public  UITexture sMugFlat;
  public  TextMesh  sManName;
  public  TextMesh  sClassAndLevel;
  public  TextMesh  sCurrLevel;
  public  TextMesh  sNextLevel;
  public  TextMesh  sLevelUp;
  public  UISprite  sXpBar;
  public  UISprite  sManSexyLine;
  public  UISprite  sManTickMark;
  public  UISprite  sManGreenBlock;
  public  UISprite  sXPIcon;
  public  UISprite  sSilverIcon;
  private int[] statsOnScreenLoad;
  /// <summary>
  /// Points the player has added to each of the six stats on the current skill screen and not yet
  /// written to the soldier. Index order is reaction, accuracy, speed, health, special, evasion.
  /// The array is null until the first skill screen opens.
  /// </summary>
  private int[] statsAddition;
  public   TextMesh roundLifetimeStats;
  public  TextMesh  sSkillPointsRemaining;
  public  TextMesh  sKills;
  public  TextMesh  sAssists;
  public  TextMesh  sDamageTaken;
  public  TextMesh  sSpecialActions;
  public  TextMesh[]  sSkillNames;
  public  TextMesh[]  sSkillAmounts;
  public  UISprite[]  sSkillBars;
  public  UISprite[]  sSexyLines;
  public  UISprite[]  sTickMarks;
  public  UISprite[]  sGreenBlocks;
  public  PCTooltipObject[] sTooltips;
  /// <summary>
  /// Unspent points on the current skill screen. Plus moves one point from here into statsAddition
  /// and Minus moves it back, so the two together always equal the soldier's stored skillPoints.
  /// </summary>
  private int skillPointsLocal;

  public  UITexture pMugFlat;
  public  TextMesh  pManName;
  public  TextMesh  pClassAndLevel;
  public  TextMesh  pCurrLevel;
  public  TextMesh  pNextLevel;
  public  TextMesh  pLevelUp;
  public  UISprite  pXpBar;
  public  UISprite  pManSexyLine;
  public  UISprite  pManTickMark;
  public  UISprite  pManGreenBlock;
  public  UISprite[]  pSexyDots;
  public  UISprite  perkIcon;
  public  TextMesh  perkName;
  public  TextMesh  perkDesc;
  public  TextMesh  perkLevel;
  public  UISprite  pSexyLine;
  
  /// <summary>
  /// The screen currently shown. The Continue branch of ButtonPressed switches on it to pick the
  /// next step.
  /// </summary>
  private AarState state = AarState.ViewingTeamReport;
  public enum AarState {
    ViewingTeamReport,
    ViewingStatUpgrades,
    ViewingPerks,
  };

  /// <summary>
  /// Squad slot of the soldier on the skill or perk screen. It runs from -1 before the first search
  /// up to 4 once NextSoldierUpgrade finds nobody left.
  /// </summary>
  public int currentSoldierId;
  public CharacterInfo.EnumeratedSpec manSpec;
  /// <summary>
  /// Set only when arriving from a mission. While it stays null, the next-mission path in Continue
  /// and in ableToStartNextMission is never taken.
  /// </summary>
  public MetroListDataMission thisMission;
  public int currDifficulty;
  public int totalStars = 0;
  public GameObject funPopup;
  
  private  bool launchedNagBox;

  /// <summary>
  /// Raised by failedEvent and consumed by Update while a post is in progress.
  /// </summary>
  private  bool eventFailed = false;

  private List<MetroListDataItem> thingsUnlocked;
  /// <summary>
  /// Deactivated on the first Continue from the team report if set. The coroutine clears it when it
  /// ends.
  /// </summary>
  private GameObject lastObject;
  
  private int fuckfail = 0;
  
  private AudioObject hummer;
  
  /// <summary>
  /// True while a left click should end the current animation. Update clears it on a click, and the
  /// coroutine only yields per frame while it is true, so after a click the running animation
  /// finishes within one frame.
  /// </summary>
  private bool waitingToPressMouse = true;
	
	/// <summary>
	/// Set by Escape and never cleared here. Once it is set, the coroutine jumps each animated
	/// value to its end and skips its pauses and level-up effects.
	/// </summary>
	private bool mashedEsc = false;
	
	private float teamStatsGroupDbnoPosY = 60;
  /// <summary>
  /// True for the whole team report animation. ButtonPressed ignores every button while it is set.
  /// </summary>
  private bool animatingTeamReport;
	
	public Collider[] buttonColliders;
	public GameObject  messageBox;
	public TextMesh  facebookMessage;
	public GameObject[] fbButtons;
	
	/// <summary>
	/// posted means the OK button has already sent this share, and successfullyPosted means a share
	/// succeeded since the scene loaded. posting means a result is still awaited, which lets Update
	/// route a failure.
	/// </summary>
	public bool posted = false;
	public bool successfullyPosted = false;
	
	public bool posting = false;

  /// <summary>
  /// Resets time scale and SFX pitch, labels the game mode and faction, then either starts the team
  /// report animation or opens the perk screen. It finally decides whether Continue should read
  /// Next Mission.
  /// </summary>
  void Awake(){
    PlayerValues.totalStars = MetroData.Instance.CreateMissionObject().GetTotalStars();    
    totalStars = PlayerValues.totalStars;   
    Debug.Log("totalStars " + totalStars);
    Debug.Log("starsBefore " + eStarsBefore);
    // Restores normal time speed and SFX pitch so the report's Time.deltaTime driven animations
    // and its sounds run at normal rate.
    Time.timeScale = 1;
    AudioController.SetCategoryPitch("SFX", 1f); 
    SaveGame.Init();
    tContinueText.text = LocStrings.strings["continue"].ToUpper();
    
    // The Bomb Defusal and Terrorist Hunt labels are fixed English text. Only Extraction is read
    // from LocStrings.
    if (GameManager.currGameMode == GameManager.GameMode.BombDefusal) {
      gameModeText.text = "BOMB DEFUSAL";
    }
    else if (GameManager.currGameMode == GameManager.GameMode.Extraction) {
      gameModeText.text = LocStrings.strings["extraction"];
    }
    else {
      gameModeText.text = "TERRORIST HUNT";
    }
    
    usaFlag.enabled = true;
    // Squad index 1 to 8 picks the faction name and flag. Any other value leaves the flag sprite,
    // its scale and the faction text as the scene set them. The flags of indices 5 to 7 are drawn
    // at a height of 31.6 instead of 42.219.
    int soldierSetGrabber = PlayerValues.CurrentlySelectedSquadIndex;
    if (soldierSetGrabber == 1){
      usaFlag.spriteName = "BC_Sprites_flag_usa";
      usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
      factionText.text = LocStrings.strings["factNavySeals"].ToUpper();
    } else if (soldierSetGrabber == 2){
      usaFlag.spriteName = "BC_Sprites_flag_usa";
      usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
      factionText.text = LocStrings.strings["factArmySf"].ToUpper();
    } else if (soldierSetGrabber == 3){
      factionText.text = LocStrings.strings["factArmyRangers"].ToUpper();
      usaFlag.spriteName = "BC_Sprites_flag_usa";
      usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
    } else if (soldierSetGrabber == 4){
      factionText.text = LocStrings.strings["factJtf2"].ToUpper();
      usaFlag.spriteName = "BC_Sprites_flag_canada";
      usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
    } else if (soldierSetGrabber == 5){
      factionText.text = LocStrings.strings["factSAS"].ToUpper();
      usaFlag.spriteName = "BC_Sprites_flag_uk";
      usaFlag.transform.localScale = new Vector3(63.205f, 31.600f, 1f);
    } else if (soldierSetGrabber == 6){
      factionText.text = LocStrings.strings["factKSK"].ToUpper();
      usaFlag.spriteName = "BC_Sprites_flag_germany";
      usaFlag.transform.localScale = new Vector3(63.205f, 31.600f, 1f);
    } else if (soldierSetGrabber == 7){
      factionText.text = LocStrings.strings["factRussia"].ToUpper();
      usaFlag.spriteName = "BC_Sprites_flag_russia";
      usaFlag.transform.localScale = new Vector3(63.205f, 31.600f, 1f);
    } else if (soldierSetGrabber == 8){
      factionText.text = LocStrings.strings["factFrozenSynapse"].ToUpper();
      usaFlag.spriteName = "BC_Sprites_flag_frozenSynapse";
      usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
    }
    // totalStars is read again from a fresh mission save object. Continue compares it with the
    // next mission's unlock requirement.
    MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
    totalStars = save.GetTotalStars();
    PlayerValues.totalStars = totalStars;
    // After a mission, only the team report screen is active and the animation coroutine starts.
    // The mission and difficulty are captured for the next-mission check.
    if (cameFromMission) {
      thisMission = save.currentMission();
      currDifficulty = save.activeMissionDifficulty;
      perksViewScreen.SetActive(false);
      statUpgradeScreen.SetActive(false);
      teamReportScreen.SetActive(true);
      state = AarState.ViewingTeamReport;
      StartCoroutine(InitTeamReportCo());
    } else {
      // Without a mission, the perk screen is built for whatever currentSoldierId holds at this
      // point, before it is set to -1 below.
      state = AarState.ViewingPerks;
      InitializePerkViewScreen();
    }
    // NextSoldierUpgrade increments first, so starting at -1 makes it check slot 0. If no soldier
    // has skill points, it leaves currentSoldierId at 4, which passes the >= 3 test in
    // ableToStartNextMission, so the label can read Next Mission from the start.
    currentSoldierId = -1;
    if (NextSoldierUpgrade() == false) {
      if (ableToStartNextMission()) {
        tContinueText.text = LocStrings.strings["nextMission"].ToUpper();
      }
    }
    // The search above moved currentSoldierId. Outside the mission flow it is put back to -1.
    if (!cameFromMission) {
      currentSoldierId = -1;
    }
  }

  /// <summary>
  /// Animates the team report in stages. It first fills texts and bars at their pre-mission values,
  /// then drops in the earned stars, counts up XP and then silver, and finally fills each soldier's
  /// XP bar through any level-ups. animatingTeamReport stays true throughout, so ButtonPressed
  /// ignores input until the last stage ends.
  /// </summary>
  IEnumerator InitTeamReportCo() {
    Debug.Log("start coroutine");
    animatingTeamReport = true;
    // The doubled icons are chosen here but stay hidden until their counter starts.
    if (eUsedSilverDoubler) {
      sSilverIcon.spriteName = "BC_Icons_moenySilver_x2";
    }
    if (eUsedXPDoubler) {
      sXPIcon.spriteName = "BC_Icons_XP_orange_x2";
    }
    sSilverIcon.gameObject.SetActive(false);
    sXPIcon.gameObject.SetActive(false);
    
    topLeftText.text = LocStrings.strings["teamReport"].ToUpper();
    tSuccessFail.text = eMissionSuccess ? LocStrings.strings["success"].ToUpper() : LocStrings.strings["failure"].ToUpper();
    
    int totalXpGained = 0;
    foreach(int xp in eXpGained) {
      totalXpGained += xp; 
    }
    int totalEnemiesKilled = 0;
    foreach(int kills in eEnemiesKilled) {
      totalEnemiesKilled += kills;
    }
    
    tEnemiesKilled.text = totalEnemiesKilled.ToString();
    // The invariant culture keeps the decimal point fixed. For example, 65.4 shows as "65.4 sec"
    // and 5 as "05.0 sec".
    tTimeTaken.text = eTimeTaken.ToString("00.0",CultureInfo.InvariantCulture) + " sec";
    tSoldiersWounded.text = eSoldiersWounded.ToString();
    tSoldiersCritical.text = eSoldiersCritical.ToString();
    
    tNoGunsUnlocked.text = string.Empty;
    
    tSoldiersDead.text = string.Empty;
    tSoldiersDeadLabel.text = string.Empty;
    
    mans = PlayerValues.currSquadInfo.teamMembers;
    
    // Slot 0 keeps full alpha. The others are dimmed until their bar fill starts.
    for (int i = 1; i < 4; i++) {
		  funAlphas[i].alpha = 0.5f;
    }
		// A fresh copy, so the countdown below never changes eXpGained.
		workingExpGained = new int[4];
		for (int i = 0; i < 4; i++) {
			workingExpGained[i] = eXpGained[i];
		}
    
    Debug.Log("init some stuff");
    
    for (int i = 0; i < 4; i++){   
			int funLvl;
			float junk;
			
			// Level before the mission: the soldier's total experience minus this mission's gain
			// is converted back to a level. The bars therefore start where the soldier was and can
			// count up through level-ups. The fractional output is discarded.
			Statistics.barPoints(Statistics.totalExperience(mans[i].level,mans[i].experience) - workingExpGained[i], out funLvl, out junk);
			
			mans[i].funLevel = funLvl;

      tMugFlats[i].material	= Resources.Load("Portraits/Mug" + mans[i].portrait, typeof (Material)) as Material;

      tManNames[i].text 			= mans[i].FullName.ToUpper();
      tClassAndLevels[i].text = mans[i].mySpecializationString().ToUpper() + " " + GarnotixExtensions.colOrange + "/</color> LVL " + mans[i].funLevel;
      tCurrLevels[i].text			= "LVL " + mans[i].funLevel;
      
      // At level 30 the next level label is blanked. The test uses the stored level, not the
      // pre-mission funLevel.
      if (mans[i].level == 30) {
        tNextLevels[i].text	= string.Empty;
      } else {
        tNextLevels[i].text	= "LVL " + (mans[i].funLevel + 1);
      }
      
      tLevelUps[i].text    		=  string.Empty;
      tDeadTexts[i].text    	= string.Empty;
      if (mans[i].isDead) {
        tDeadTexts[i].text = "KIA";
      }
      
      // show consumable use!
      int totalCost = 0;
      if (eConsumablesUsedSlot1[i] != string.Empty) {
				MetroListDataItem con = MetroData.Instance.Get("Consumables",eConsumablesUsedSlot1[i]);
        totalCost += con.silverCost;
        tConsumableUsed1[i].spriteName = con.icon;
        tConsumableUsed1[i].gameObject.SetActive(true);
      } else {
        tConsumableUsed1[i].gameObject.SetActive(false);  
      }
      if (eConsumablesUsedSlot2[i] != string.Empty) {
        MetroListDataItem con = MetroData.Instance.Get("Consumables",eConsumablesUsedSlot2[i]);
        totalCost += con.silverCost;
        tConsumableUsed2[i].spriteName = con.icon;
        tConsumableUsed2[i].gameObject.SetActive(true);
      } else {
        tConsumableUsed2[i].gameObject.SetActive(false);  
      }
      
      if (totalCost > 0) {
        tConsumableCost[i].text = "-" + totalCost;
        tConsumableCost[i].gameObject.SetActive(true);
        tConsumableCostIcon[i].gameObject.SetActive(true);
        
        // When consumables were used, a negative net silver gain is shown as +0 and stored as 0.
        if (eSilverGained < 0) {
          eSilverGained = 0;
        }
        tSilvEarned.text = "+" + eSilverGained;
      } else {
        tConsumableCost[i].gameObject.SetActive(false);
        tConsumableCostIcon[i].gameObject.SetActive(false);
      }

    }
    
    for (int i = 0; i < 4; i++){   
      // Both arguments are the pre-mission total, so each bar starts with nothing gained yet.
      tFunBars[i].SetXpBar(Statistics.totalExperience(mans[i].level,mans[i].experience) - workingExpGained[i], Statistics.totalExperience(mans[i].level,mans[i].experience) - workingExpGained[i]);
        
      // gainedXpPercentage stays 0, so each green block is scaled to 0.1 and its sprite disabled.
      // Progress toward the next level maps to tick x from -284 to -124 and bar width from 0.1 to
      // 164; a progress of 0.5 gives x -204 and width 82.05.
      float xpPercentage = mans[i].percentageTowardsNextLevel();
      float gainedXpPercentage = 0;
      gainedXpPercentage = Mathf.Clamp(gainedXpPercentage,0f,xpPercentage);
      tTickMarks[i].transform.localPosition   = new Vector3(Mathf.Lerp(-284, -124, xpPercentage), 132, -61);
      tXpBars[i].transform.localScale         = new Vector3(Mathf.Lerp(0.1f, 164f, xpPercentage), 16, 1);
      tGreenBlocks[i].transform.localPosition = new Vector3(tTickMarks[i].transform.localPosition.x - 1, tTickMarks[i].transform.localPosition.y, -58);
      tGreenBlocks[i].transform.localScale    = new Vector3(Mathf.Lerp(0.1f, 164f, gainedXpPercentage), 16, 1);
      tGreenBlocks[i].GetComponent<UISprite>().enabled = gainedXpPercentage > 0.1f;
    }
    // Both amounts stay blank until their counters run.
    tXpGained.text = tSilvEarned.text = string.Empty;
    for (int i = 0; i < 4; i++){
      // Earned stars are white and the rest gray. All start hidden so they can be revealed in
      // order.
      tStars[i].color = eStarsRecieved > i ? Color.white : Color.gray;
      tStars[i].gameObject.SetActive(false);
    }
    
    // Earned stars drop in from three times their normal scale.
    Vector3 ogScale = tStars[0].transform.localScale;
    Vector3 hellaScale = ogScale * 3f;
    float tim = 0;
    Debug.Log("animate stars");
    waitingToPressMouse = true;
    // Each earned star scales to normal as tim goes from 0 to 1. At 6.66 per second that takes
    // about 0.15 s, followed by a 0.4 s pause. After a click the inner loop stops yielding and
    // finishes at once, and Escape pushes tim past 1 in one step.
    for (int i = 0; i < eStarsRecieved;i++) {
      tStars[i].gameObject.SetActive(true);
      tim = 0;
      AudioController.Play("Clang");
      while (tim < 1) {
        tim += mashedEsc ? 5555f : Time.deltaTime * 6.66f;
        tStars[i].transform.localScale = Vector3.Lerp(hellaScale, ogScale, tim);
        if (waitingToPressMouse) {
          yield return 0;
        }
      }
    		 		
    	 Debug.Log("star " + i + " moved in");
    		if (waitingToPressMouse && mashedEsc == false) {
    			yield return new WaitForSeconds(0.4f);
    		}
    }
    

    waitingToPressMouse = false; // prepare for MOUSE CLICK TO SHUTUP XP COUNTER
    // Unearned stars appear gray without animation.
    for (int i = eStarsRecieved;i < 4;i++) {
      tStars[i].gameObject.SetActive(true);
    }
    
    tXpGained.text = "+" + totalXpGained;
    tSilvEarned.text = string.Empty;
    sXPIcon.gameObject.SetActive(true);
    float fXp = 0;
    float fSilver = 0;
    Debug.Log("fill in XP " + totalXpGained);
    // Counts the XP label up at 1000 per second, or 2500 once the total exceeds 5000, so 3000 XP
    // takes about 3 s. A left click ends the loop early and Escape jumps past the total. The label
    // is set to the exact total afterwards either way.
    while (!Input.GetMouseButtonDown(0)) {
      if (!mashedEsc) {
        if (totalXpGained > 5000) {
          fXp += Time.deltaTime * 2500f;
        } else {
          fXp += Time.deltaTime * 1000f;
        }
      } else {
        fXp += 999999f;  
      }
      tXpGained.text = "+" + Mathf.Clamp(Mathf.RoundToInt(fXp),0,totalXpGained);
      if (fXp > totalXpGained) {
        break;  
      }
      yield return 0;
    }
    AudioController.Play("ChaChing");
    tXpGained.text = "+" + totalXpGained;
    if (!mashedEsc) {
      yield return new WaitForSeconds(0.25f);
    }
    
    sSilverIcon.gameObject.SetActive(true);
    Debug.Log("fill in silver " + eSilverGained);
    // The silver counter follows the same speed, click and Escape rules as the XP counter. Both
    // final amounts are written once it ends.
    while (!Input.GetMouseButtonDown(0)) {
      if (!mashedEsc) {
        if (eSilverGained > 5000) {
          fSilver += Time.deltaTime * 2500f;
        } else {
          fSilver += Time.deltaTime * 1000f;
        }
      } else {
        fSilver += 66666f;  
      }
      tSilvEarned.text = "+" + Mathf.Clamp(Mathf.RoundToInt(fSilver),0,eSilverGained);
      if (fSilver > eSilverGained) {
        break;  
      }
      yield return 0;
    }
    AudioController.Play("ChaChing");
    if (!mashedEsc) {
      yield return new WaitForSeconds(0.7f);
    }
    tXpGained.text = "+" + totalXpGained;
    tSilvEarned.text = "+" + eSilverGained;
    
    bool[] filled = new bool[4];
    float[] fillAmount = new float[4];
    
    // From here a click again stops the bar fill from yielding each frame. Only the level-up
    // pauses still wait.
    waitingToPressMouse = true;
    
    Debug.Log("about to fill player bars");
    for (int i = 0;i < 4;i++) {
      Debug.Log("filling bar for player " + i);
      // Counts each living soldier's remaining gain toward zero at 400 per second, about 7 per
      // frame at 60 frames per second. Dead soldiers and soldiers with no gain are skipped.
      while (workingExpGained[i] != 0 && mans[i].isDead == false) {
        funAlphas[i].alpha = Mathf.MoveTowards(funAlphas[i].alpha,1f, mashedEsc ? 6666f : Time.deltaTime * 4f);
        
        int previousWorkingExpGained = workingExpGained[i];

        workingExpGained[i] = Mathf.RoundToInt(Mathf.MoveTowards(workingExpGained[i], 0, mashedEsc ? 7777f : 400f * Time.deltaTime));
        // When rounding leaves the value unchanged, as with a very short frame, it is lowered by
        // one so the loop always makes progress.
        if (workingExpGained[i] == previousWorkingExpGained) {
        	workingExpGained[i]--;
        }
			
 		 		// SetXpBar gets the pre-mission total and the total minus what is still left to
 		 		// count. A true result means the bar crossed a level, so funLevel and the labels
 		 		// rise by one. Unless Escape was pressed, a sound, a shake of shakey and a 0.9 s
 		 		// pause follow.
 		 		bool levelled = tFunBars[i].SetXpBar(Statistics.totalExperience(mans[i].level,mans[i].experience) - eXpGained[i], Statistics.totalExperience(mans[i].level,mans[i].experience) - workingExpGained[i]);
 		 		if (levelled) {
          
 		 			mans[i].funLevel++;
					// The label appears only for slots flagged in eLeveledUp. It starts at scale
					// 8, and Update shrinks it back to 1.
					tLevelUps[i].text    	= eLeveledUp[i] ? LocStrings.strings["levelUp"].ToUpper() : string.Empty;
          tLevelUps[i].transform.localScale = Vector3.one * 8f;
 		 			tClassAndLevels[i].text = mans[i].mySpecializationString().ToUpper() + " " + GarnotixExtensions.colOrange + "/</color> LVL " + mans[i].funLevel;
 		 			tCurrLevels[i].text			= "LVL " + mans[i].funLevel;
 		 			
 		 			if (mans[i].level == 30) {
 		 				tNextLevels[i].text	= string.Empty;
 		 			} else {
 		 				tNextLevels[i].text	= "LVL " + (mans[i].funLevel + 1);
 		 			}
 		 			
 		 			if (!mashedEsc) {
	 		 			AudioController.Play("LevelUp"); 
	 		 			iTween.ShakePosition(shakey, new Vector3(0.06f, 0.06f, 0.00f), 0.3f);
	 		 			yield return new WaitForSeconds(0.9f);
						}
 		 		}
        
        
        // Ends this soldier's fill once the count reaches zero or below.
        if (workingExpGained[i] <= 0) {
          break;
        }
        if (waitingToPressMouse) {
          yield return 0;
        }
      }
      
      funAlphas[i].alpha = 1f;
      
      if (!mashedEsc) {
      	yield return new WaitForSeconds(0.35f);
      }
    }
    lastObject = null;
    Debug.Log("dingle");
    animatingTeamReport = false;
    yield return 0;
  }
  
  /// <summary>
  /// Total silver cost of every consumable the squad used, summing both slots of each soldier. It
  /// uses the same Consumables lookup as the team report, so every non-empty id must exist in that
  /// list.
  /// </summary>
  public static int silverExpenses() {
    int cost = 0;
    for (int i = 0; i < eConsumablesUsedSlot1.Length; i++) {
      if (eConsumablesUsedSlot1[i] != string.Empty) {
				MetroListDataItem con = MetroData.Instance.Get("Consumables",eConsumablesUsedSlot1[i]);
        cost += con.silverCost;
      }
      if (eConsumablesUsedSlot2[i] != string.Empty) {
        MetroListDataItem con = MetroData.Instance.Get("Consumables",eConsumablesUsedSlot2[i]);
        cost += con.silverCost;
      }
    }
    return cost;
  }
  
  void Update () { 
    // A left click ends whichever coroutine stage is waiting on waitingToPressMouse.
    if (waitingToPressMouse && Input.GetMouseButtonDown(0)) {
      Debug.Log("stop waiting to press mouse");
      waitingToPressMouse = false;
    }
    // Escape toggles the pause popup. It also sets mashedEsc for the rest of the scene, so the
    // report animations jump to their end.
    if (Input.GetKeyDown(KeyCode.Escape) == true) {
			mashedEsc = true;
      funPopup.SetActive(!funPopup.activeSelf);
    }
    // Shrinks each level-up label from scale 8 back to 1. The distance of about 12.1 at 24 per
    // second takes roughly half a second.
    for (int i = 0;i < 4;i++) {
      tLevelUps[i].transform.localScale = Vector3.MoveTowards(tLevelUps[i].transform.localScale, Vector3.one, Time.deltaTime * 24);
    }
    // In the editor only, G reloads this scene through the loading scene.
    if (Input.GetKeyDown(KeyCode.G) && Application.isEditor) {
      LoadScreen.levelToLoad = "AfterActionReportUI";
      Application.LoadLevel("LoadingLand");	
    }
    
    // A failure raised by failedEvent is shown here by calling messageDone with a non-null error.
    // Both flags are then cleared so this runs once per failure.
    if (posting && eventFailed) {
      messageDone("Failed Event", null);
      eventFailed = false;
      posting = false;
    }
  }
  
  /// <summary>
  /// Builds the skill point screen for currentSoldierId, which must be a valid slot 0 to 3. It
  /// snapshots the six ratings, starts statsAddition empty and skillPointsLocal at the soldier's
  /// points, then draws the rows through UpdateStatBars.
  /// </summary>
  void InitializeSkillPointScreen() {
    int manId = currentSoldierId;
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[manId];
    
    statsOnScreenLoad = new int[6];
    statsOnScreenLoad[0] = soldierInfo.reaction.rating;
    statsOnScreenLoad[1] = soldierInfo.accuracy.rating;
    statsOnScreenLoad[2] = soldierInfo.speed.rating;
    statsOnScreenLoad[3] = soldierInfo.health.rating;
    statsOnScreenLoad[4] = soldierInfo.special.rating;
    statsOnScreenLoad[5] = soldierInfo.evasion.rating;
    statsAddition = new int[6];
    
    // Tooltip 4 belongs to the special stat. Its header and body come from fixed English text in
    // getSpecialName and getSpecialDesc, while the row label below is read from LocStrings.
    sTooltips[4].headerText = getSpecialName().ToUpper();
    sTooltips[4].bodyText = getSpecialDesc();
    
    sMugFlat.material = Resources.Load("Portraits/Mug" + soldierInfo.portrait, typeof (Material)) as Material;
    topLeftText.text = LocStrings.strings["upgradeSkillPoints"].ToUpper();
    sManName.text = soldierInfo.FullName.ToUpper();
    sLevelUp.text = string.Empty;
    sClassAndLevel.text = soldierInfo.mySpecializationString().ToUpper() + " " + GarnotixExtensions.colOrange + "/</color> LVL " + soldierInfo.level;
    sCurrLevel.text = "LVL " + soldierInfo.level;
    if (soldierInfo.level == 30) {
      sNextLevel.text = string.Empty;
    } else {
      sNextLevel.text = "LVL " + (soldierInfo.level + 1);
    }
    
    skillPointsLocal = soldierInfo.skillPoints;
    float initPercentage = soldierInfo.percentageTowardsNextLevel();
    // The green block for this mission's gain is clamped between 0 and the current progress
    // fraction.
    float potentialPercentage = soldierInfo.percentageGainedFromExp(eXpGained[currentSoldierId]);
    potentialPercentage = Mathf.Clamp(potentialPercentage,0f,initPercentage);
    // Progress maps to tick x from -40 to 120 and bar width from 0.1 to 164. A progress of 0.25
    // puts the tick at x 0 with a width of 41.075.
    sManTickMark.transform.localPosition   = new Vector3(Mathf.Lerp(-40, 120, initPercentage), 0.32f, -7.91f);
    sManSexyLine.transform.localScale = new Vector3(2f, Mathf.Lerp(0.1f, 164, initPercentage), 1);
    sXpBar.transform.localScale         = new Vector3(Mathf.Lerp(0.1f, 164, initPercentage), 16, 1);
    sManGreenBlock.transform.localPosition = new Vector3(sManTickMark.transform.localPosition.x - 1f, sManTickMark.transform.localPosition.y, -4.4f);
    sManGreenBlock.transform.localScale    = new Vector3(Mathf.Lerp(0.1f, 164, potentialPercentage), 16, 1);
    
    
    sManGreenBlock.GetComponent<UISprite>().enabled = potentialPercentage > 0.1f;
      
    
    UpdateStatBars();
    
    sSkillNames[0].text = LocStrings.strings["reaction"].ToUpper();
    sSkillNames[1].text = LocStrings.strings["accuracy"].ToUpper();
    sSkillNames[2].text = LocStrings.strings["speed"].ToUpper();
    sSkillNames[3].text = LocStrings.strings["health"].ToUpper();
    
    // Labels the special stat by overridden class. Any class not listed falls through to
    // Proficiency.
    CharacterInfo.EnumeratedSpec spec = soldierInfo.myOverridenClass();
    if (spec == CharacterInfo.EnumeratedSpec.Breacher)            sSkillNames[4].text = LocStrings.strings["explosives"].ToUpper();
    else if (spec == CharacterInfo.EnumeratedSpec.DirectAction)   sSkillNames[4].text = LocStrings.strings["intimidation"].ToUpper();
    else if (spec == CharacterInfo.EnumeratedSpec.Generic)        sSkillNames[4].text = LocStrings.strings["leadership"].ToUpper();
    else if (spec == CharacterInfo.EnumeratedSpec.Intelligence)   sSkillNames[4].text = LocStrings.strings["intuition"].ToUpper();
    else if (spec == CharacterInfo.EnumeratedSpec.Medic)          sSkillNames[4].text = LocStrings.strings["firstAid"].ToUpper();
    else                                                          sSkillNames[4].text = LocStrings.strings["proficiencyShort"].ToUpper();
    
    sSkillNames[5].text = LocStrings.strings["evasion"].ToUpper();
    
    // Per-mission kills, assists, damage taken and special actions exist only after a mission.
    // Otherwise these texts are left as they were.
    if (cameFromMission) {
      sKills.text = eEnemiesKilled[currentSoldierId].ToString();
      sAssists.text = eEnemiesAssisted[currentSoldierId].ToString();
      sDamageTaken.text = eDamageTaken[currentSoldierId].ToString();
      sSpecialActions.text = eSpecialActions[currentSoldierId].ToString();
    } else {
      
    }
  }

  /// <summary>
  /// English name of the special stat for the soldier's overridden class. It matches the localized
  /// row label and feeds the tooltip header.
  /// </summary>
  string getSpecialName() {
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[currentSoldierId];
    CharacterInfo.EnumeratedSpec spec = soldierInfo.myOverridenClass();
    if (spec == CharacterInfo.EnumeratedSpec.Breacher)            return "Explosives";
    else if (spec == CharacterInfo.EnumeratedSpec.DirectAction)   return "Intimidation";
    else if (spec == CharacterInfo.EnumeratedSpec.Generic)        return "Leadership";
    else if (spec == CharacterInfo.EnumeratedSpec.Intelligence)   return "Intuition";
    else if (spec == CharacterInfo.EnumeratedSpec.Medic)          return "First Aid";
    else                                                          return "Proficiency";
  }
  
  /// <summary>
  /// English tooltip text for the special stat, chosen by the same class test as getSpecialName.
  /// </summary>
  string getSpecialDesc() {
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[currentSoldierId];
    CharacterInfo.EnumeratedSpec spec = soldierInfo.myOverridenClass();
    if (spec == CharacterInfo.EnumeratedSpec.Breacher)            return "Increases distance to throw grenades and radius of effect.";
    else if (spec == CharacterInfo.EnumeratedSpec.DirectAction)   return "Increases the time for enemies to acquire this soldier.";
    else if (spec == CharacterInfo.EnumeratedSpec.Generic)        return "Cohesive stat boost to teammates in proximity to this soldier.";
    else if (spec == CharacterInfo.EnumeratedSpec.Intelligence)   return "Gives 360 degree view of enemies within limited radius of this soldier.";
    else if (spec == CharacterInfo.EnumeratedSpec.Medic)          return "Improves effectiveness of medpacks used.";
    else                                                          return "Improves damage of shots fired.";
  }

  /// <summary>
  /// Redraws the six stat rows and the remaining points label from stored ratings plus
  /// statsAddition. Values from 0 to 100 map to tick x from -40 to 145 and width from 0.1 to 188.
  /// For a rating of 40 with 5 added, the text reads 45/100 and the tick sits at x 43.25.
  /// </summary>
  void UpdateStatBars () {
    int manId = currentSoldierId;
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[manId];
    
    // Loop through 6 Stats
    for (int i = 0; i < 6; i++) {
      // Get stats
      int ratingIntToDisplay = GetRatingByStatIndex(i, currentSoldierId);
		
    	sSkillAmounts[i].text  = GarnotixExtensions.colLime + (ratingIntToDisplay + statsAddition[i]) + "/</color><color=gray>100</color>";
      // Get percentages
			float percentage = (ratingIntToDisplay + statsAddition[i]) / 100.00f;
			float potentialPercentage = statsAddition[i] / 100.00f;
			
			// Sync bar sprites
      sTickMarks[i].transform.localPosition = new Vector3(Mathf.Lerp(-40, 145, percentage), 0.32f, -7.91f);
      sSexyLines[i].transform.localScale = new Vector3(2f, Mathf.Lerp(0.1f, 188f, percentage), 1);
      sSkillBars[i].transform.localScale = new Vector3(Mathf.Lerp(0.1f, 188f, percentage), 16, 1);
      sGreenBlocks[i].transform.localPosition = new Vector3(sTickMarks[i].transform.localPosition.x - 1, sTickMarks[i].transform.localPosition.y, -4.6f);
      sGreenBlocks[i].transform.localScale = new Vector3(Mathf.Lerp(0.1f, 188f, potentialPercentage), 16, 1);
      
      // The green block shows whenever at least one point was added to that stat.
      sGreenBlocks[i].GetComponent<UISprite>().enabled = (potentialPercentage > 0.1f || statsAddition[i] > 0);
    }
    
    sSkillPointsRemaining.text = "+" + skillPointsLocal;
  }
  
  /// <summary>
  /// Indexes 0 to 4 map to reaction, accuracy, speed, health and special. Every other index, 5
  /// included, returns evasion.
  /// </summary>
  int GetRatingByStatIndex (int statIndex, int soldierId) {
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[soldierId];
    
    if (statIndex == 0) return soldierInfo.reaction.rating;
    if (statIndex == 1) return soldierInfo.accuracy.rating;
    if (statIndex == 2) return soldierInfo.speed.rating;
    if (statIndex == 3) return soldierInfo.health.rating;
    if (statIndex == 4) return soldierInfo.special.rating;
    return soldierInfo.evasion.rating;

  }
  
  /// <summary>
  /// Writes the pending points into the soldier. It returns without change when currentSoldierId is
  /// outside the team list, as with -1 before any search or 4 after the search ran out.
  /// </summary>
  void SaveUpgradedStats () {
    if(currentSoldierId >= PlayerValues.currSquadInfo.teamMembers.Count) {
      return;
    }
    if (currentSoldierId < 0) {
      return;
    }
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[currentSoldierId];
    
    // statsAddition is null until a skill screen has opened, and then nothing is written.
    if (statsAddition != null) {
      soldierInfo.reaction.rating += statsAddition[0];
      soldierInfo.accuracy.rating += statsAddition[1];
      soldierInfo.speed.rating    += statsAddition[2];
      soldierInfo.health.rating   += statsAddition[3];
      soldierInfo.special.rating  += statsAddition[4];
      soldierInfo.evasion.rating  += statsAddition[5];

      // Sets skillPoints to skillPointsLocal. With 5 stored and 2 left, 5 - (5 - 2) leaves 2.
      soldierInfo.skillPoints     -= soldierInfo.skillPoints - skillPointsLocal;
      // Clearing the additions makes a later call add nothing, for example Continue followed by
      // Save and Quit.
      statsAddition = new int[6];
    }
  }
  
  /// <summary>
  /// Shows the perk screen for currentSoldierId and sets state to ViewingPerks, so the next
  /// Continue goes through the perk branch.
  /// </summary>
  private void InitializePerkViewScreen () {
    int manId = currentSoldierId;
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[manId];
    state = AarState.ViewingPerks;

    pMugFlat.material = Resources.Load("Portraits/Mug" + soldierInfo.portrait, typeof (Material)) as Material;
    
    topLeftText.text = LocStrings.strings["perks"].ToUpper();
    pManName.text = soldierInfo.FullName.ToUpper();
    pLevelUp.text = string.Empty;
    pClassAndLevel.text = soldierInfo.mySpecializationString().ToUpper() + " " + GarnotixExtensions.colOrange + "/</color> LVL " + soldierInfo.level;
    pCurrLevel.text = "LVL " + soldierInfo.level;
    if (soldierInfo.level == 30) {
      pNextLevel.text = string.Empty;
    } else {
      pNextLevel.text = "LVL " + (soldierInfo.level + 1);
    }
    
    float initPercentage = soldierInfo.percentageTowardsNextLevel();
    float potentialPercentage = soldierInfo.percentageGainedFromExp(eXpGained[currentSoldierId]);
    potentialPercentage = Mathf.Clamp(potentialPercentage,0f,initPercentage);
    // Same mapping as the skill screen's header bar, except the tick runs to x 122.
    pManTickMark.transform.localPosition   = new Vector3(Mathf.Lerp(-40, 122, initPercentage), 0.32f, -7.91f);
    pManSexyLine.transform.localScale = new Vector3(2f, Mathf.Lerp(0.1f, 164, initPercentage), 1);
    pXpBar.transform.localScale         = new Vector3(Mathf.Lerp(0.1f, 164, initPercentage), 16, 1);
    pManGreenBlock.transform.localPosition = new Vector3(pManTickMark.transform.localPosition.x - 1f, pManTickMark.transform.localPosition.y, -4.4f);
    pManGreenBlock.transform.localScale    = new Vector3(Mathf.Lerp(0.1f, 164, potentialPercentage), 16, 1);
    
    
    pManGreenBlock.GetComponent<UISprite>().enabled = potentialPercentage > 0.1f;
    // Set up Perk Icon
    SetPerkIcon(soldierInfo.level, soldierInfo);

    // Turn off sexy dots
    foreach (UISprite dot in pSexyDots) {
      dot.gameObject.SetActive(false);
    }
    // One dot is lit per perk level reached, at 5, 10, 15, 25 and 30.
    if (soldierInfo.level >= 5)  {pSexyDots[0].gameObject.SetActive(true);}
    if (soldierInfo.level >= 10) {pSexyDots[1].gameObject.SetActive(true);}
    if (soldierInfo.level >= 15) {pSexyDots[2].gameObject.SetActive(true);}
    if (soldierInfo.level >= 25) {pSexyDots[3].gameObject.SetActive(true);}
    if (soldierInfo.level == 30) {pSexyDots[4].gameObject.SetActive(true);}

  }
  
  /// <summary>
  /// Picks the perk icon, name and description by overridden class and exact level. Only levels 5,
  /// 10, 15, 25 and 30 assign anything, so at other levels the earlier icon and texts remain. The
  /// side line grows with level as Lerp(0.1, 911, level / 30); level 15 gives about 455.6.
  /// </summary>
  void SetPerkIcon (int level, CharacterInfo manInfo) {
    
    // Set Perk Level
    perkLevel.text = level.ToString();
    
    pSexyLine.transform.localScale = new Vector3(4f, Mathf.Lerp(0.1f, 725 + 186, level / 30.0f), 1);
    
    if (manInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Breacher) {
      if (level == 5) {
        perkIcon.spriteName = "BC_Icons_grenade";
        perkName.text = LocStrings.strings["fragPro"].ToUpper();
        perkDesc.text = LocStrings.strings["fragProDesc"];
      }
      if (level == 10) {
        perkIcon.spriteName = "BC_Icons_flashbang";
        perkName.text = LocStrings.strings["flasher"].ToUpper();
        perkDesc.text = LocStrings.strings["flasherDesc"];
      }
      if (level == 15) {
        perkIcon.spriteName = "BC_Icons_hold";
        perkName.text = LocStrings.strings["hardShelled"].ToUpper();
        perkDesc.text = LocStrings.strings["hardShelledDesc"];
      }
      if (level == 25) {
        perkIcon.spriteName = "UI_ICON_cover_full";
        perkName.text = LocStrings.strings["coverPro"].ToUpper();
        perkDesc.text = LocStrings.strings["coverProDesc"];
      }
      if (level == 30) {
        perkIcon.spriteName = "BC_Icons_catch";
        perkName.text = LocStrings.strings["catch"].ToUpper();
        perkDesc.text = LocStrings.strings["catchDesc"];
      }
    }
    
    if (manInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.DirectAction) {
      if (level == 5) {
        perkIcon.spriteName = "UI_Icon_suppressingFire";
        perkName.text = LocStrings.strings["underPressure"].ToUpper();
        perkDesc.text = LocStrings.strings["underPressureDesc"];
      }
      if (level == 10) {
        perkIcon.spriteName = "BC_Icons_arrowNext";
        perkName.text = LocStrings.strings["killstreak"].ToUpper();
        perkDesc.text = LocStrings.strings["killstreakDesc"];
      }
      if (level == 15) {
        perkIcon.spriteName = "UI_ICON_marksman";
        perkName.text = LocStrings.strings["dodgeThis"].ToUpper();
        perkDesc.text = LocStrings.strings["dodgeThisDesc"];
      }
      if (level == 25) {
        perkIcon.spriteName = "BC_Icon_firstShot";
        perkName.text = LocStrings.strings["loneGunman"].ToUpper();
        perkDesc.text = LocStrings.strings["loneGunmanDesc"];
      }
      if (level == 30) {
        perkIcon.spriteName = "BC_Icon_firstShot";
        perkName.text = LocStrings.strings["firstShot"].ToUpper();
        perkDesc.text = LocStrings.strings["firstShotDesc"];
      }
    }
    
    if (manInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Generic) {
      if (level == 5) {
        perkIcon.spriteName = "BC_Icons_moralBoost";
        perkName.text = LocStrings.strings["closeKnit"].ToUpper();
        perkDesc.text = LocStrings.strings["closeKnitDesc"];
      }
      if (level == 10) {
        perkIcon.spriteName = "UI_Icon_suppressingFire";
        perkName.text = LocStrings.strings["assistingFire"].ToUpper();
        perkDesc.text = LocStrings.strings["assistingFireDesc"];
      }
      if (level == 15) {
        perkIcon.spriteName = "BC_Icons_hold";
        perkName.text = LocStrings.strings["intimidation"].ToUpper();
        perkDesc.text = LocStrings.strings["intimidationDesc"];
      }
      if (level == 25) {
        perkIcon.spriteName = "BC_Icons_drawFire";
        perkName.text = LocStrings.strings["drawFirePro"].ToUpper();
        perkDesc.text = LocStrings.strings["drawFireProDesc"];
      }
      if (level == 30) {
        perkIcon.spriteName = "BC_Icons_moralBoost";
        perkName.text = LocStrings.strings["moraleBoost"].ToUpper();
        perkDesc.text = LocStrings.strings["moraleBoostDesc"];
      }
    }

    if (manInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Intelligence) {
      if (level == 5) {
        perkIcon.spriteName = "UI_ICON_marksman";
        perkName.text = LocStrings.strings["lookout"].ToUpper();
        perkDesc.text = LocStrings.strings["lookoutDesc"];
      }
      if (level == 10) {
        perkIcon.spriteName = "BC_Icons_moralBoost";
        perkName.text = LocStrings.strings["xpBoost"].ToUpper();
        perkDesc.text = LocStrings.strings["xpBoostDesc"];
      }
      if (level == 15) {
        perkIcon.spriteName = "UI_ICON_marksman";
        perkName.text = LocStrings.strings["peripheralVision"].ToUpper();
        perkDesc.text = LocStrings.strings["peripheralVisionDesc"];
      }
      if (level == 25) {
        perkIcon.spriteName = "BC_Icons_sniper";
        perkName.text = LocStrings.strings["sneaky"].ToUpper();
        perkDesc.text = LocStrings.strings["sneakyDesc"];
      }
      if (level == 30) {
        perkIcon.spriteName = "BC_Icons_ghost";
        perkName.text = LocStrings.strings["ghost"].ToUpper();
        perkDesc.text = LocStrings.strings["ghostDesc"];
      }
    }

    if (manInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.Medic) {
      if (level == 5) {
        perkIcon.spriteName = "BC_Icons_large_med";
        perkName.text = LocStrings.strings["medpackPlus"].ToUpper();
        perkDesc.text = LocStrings.strings["medpackPlusDesc"];
      }
      if (level == 10) {
        perkIcon.spriteName = "BC_Icons_sniper";
        perkName.text = LocStrings.strings["innocuous"].ToUpper();
        perkDesc.text = LocStrings.strings["innocuousDesc"];
      }
      if (level == 15) {
        perkIcon.spriteName = "BC_Icons_moralBoost";
        perkName.text = LocStrings.strings["survivor"].ToUpper();
        perkDesc.text = LocStrings.strings["survivorDesc"];
      }
      if (level == 25) {
        perkIcon.spriteName = "BC_Icons_stabilize";
        perkName.text = LocStrings.strings["stabilizePro"].ToUpper();
        perkDesc.text = LocStrings.strings["stabilizeProDesc"];
      }
      if (level == 30) {
        perkIcon.spriteName = "BC_Icons_regeneration";
        perkName.text = LocStrings.strings["regeneration"].ToUpper();
        perkDesc.text = LocStrings.strings["regenerationDesc"];
      }
    }

    if (manInfo.myOverridenClass() == CharacterInfo.EnumeratedSpec.WeaponsSergeant) {
      if (level == 5) {
        perkIcon.spriteName = "UI_ICON_suppressingFire";
        perkName.text = LocStrings.strings["suppressingDamage"].ToUpper();
        perkDesc.text = LocStrings.strings["suppressingDamageDesc"];
      }
      if (level == 10) {
        perkIcon.spriteName = "UI_ICON_cover_full";
        perkName.text = LocStrings.strings["stronghold"].ToUpper();
        perkDesc.text = LocStrings.strings["strongholdDesc"];
      }
      if (level == 15) {
        perkIcon.spriteName = "UI_ICON_suppressingFire";
        perkName.text = LocStrings.strings["suppressionExpert"].ToUpper();
        perkDesc.text = LocStrings.strings["suppressionExpertDesc"];
      }
      if (level == 25) {
        perkIcon.spriteName = "UI_ICON_cover_half";
        perkName.text = LocStrings.strings["coverBuster"].ToUpper();
        perkDesc.text = LocStrings.strings["coverBusterDesc"];
      }
      if (level == 30) {
        perkIcon.spriteName = "BC_Icons_surprise";
        perkName.text = LocStrings.strings["surprise"].ToUpper();
        perkDesc.text = LocStrings.strings["surpriseDesc"];
      }
    }
    // Resizing runs after the sprite name is set, so it measures the newly chosen sprite.
    ResizePerkIcon(perkIcon);

  }
  
  /// <summary>
  /// Scales the perk icon to its sprite's inner size. If either side exceeds 90, the icon is fitted
  /// into 90 by 90 with its aspect ratio kept. A 120 by 60 inner rect gives ratio 2 and scale 90 by
  /// 45, and a 60 by 40 rect stays 60 by 40.
  /// </summary>
  void ResizePerkIcon (UISprite icon) {
    
    if (perkIcon.sprite.inner.width <= 90 && perkIcon.sprite.inner.height <= 90) {
      perkIcon.transform.localScale = new Vector3(perkIcon.sprite.inner.width, perkIcon.sprite.inner.height, 1);
    } else {
      if (perkIcon.sprite.inner.width > perkIcon.sprite.inner.height) {
        float ratio = perkIcon.sprite.inner.width / perkIcon.sprite.inner.height;
        perkIcon.transform.localScale = new Vector3(90, 90 / ratio, 1);
      } else {
        float ratio = perkIcon.sprite.inner.height / perkIcon.sprite.inner.width;
        perkIcon.transform.localScale = new Vector3(90 / ratio, 90, 1);
      }
    }
  }
	
  // This handles the Touch events
  private void ButtonPressed (string buttonId) {
    
    // Every button, including Save and Quit and the Facebook box, is ignored while the team report
    // animates.
    if (animatingTeamReport) {
      return;
    }
    
    if (buttonId == "SaveQuitButton") {
        // Commits pending points and persists the save before loading the menu through the loading
        // scene.
        SaveUpgradedStats();
        SaveGame.SaveToPlayerPrefs();
      
			LoadScreen.levelToLoad = LoadScreen.menuLevel;
			Application.LoadLevel("LoadingLand");
    }  else if (buttonId == "FacebookButton") {
      // Opens the share box and disables the main button colliders so that only the box responds.
      // After a successful share, fbButtons[0] is hidden and a different message is shown.
      posted = false;
		  for (int n = 0; n < buttonColliders.Length; n++) {
        buttonColliders[n].enabled = false;
      }
      messageBox.SetActive(true);
      for (int n = 0; n < fbButtons.Length; n++) {
        fbButtons[n].SetActive(true);
      }
      if (successfullyPosted) {
        string datum = LocStrings.strings["facebookMessage5"];
        if (datum != null) {
          facebookMessage.text = datum;
        }
        fbButtons[0].SetActive(false);
      } else {
        string datum = LocStrings.strings["facebookMessage"];
        if (datum != null) {
          facebookMessage.text = datum;
        }
      }
	}
	  else if (buttonId == "FacebookCancelButton") {
       // Closing the box re-enables the main buttons.
       for (int n = 0; n < buttonColliders.Length; n++) {
        buttonColliders[n].enabled = true;
      }
      messageBox.SetActive(false);
	}
	  else if (buttonId == "FacebookOKButton") {
      // The OK button works in two steps. The first press sends the post, hides the box buttons
      // and shows a waiting message. Once messageDone re-enables fbButtons[0], pressing it with
      // posted already true closes the box.
      if (posted) {
       for (int n = 0; n < buttonColliders.Length; n++) {
        buttonColliders[n].enabled = true;
        }
        messageBox.SetActive(false);      
      } else {
         for (int n = 0; n < fbButtons.Length; n++) {
        fbButtons[n].SetActive(false);
        }
        string datum = LocStrings.strings["facebookMessage2"];
        if (datum != null) {
          facebookMessage.text = datum;
        }
        posted = true;
        posting = true;
        // The post text joins the faction, game mode and result labels. messageDone receives the
        // result and failedEvent any failure.
        GarnotixFacebook.postMessage(factionText.text + ": " + gameModeText.text + " " + tSuccessFail.text, messageDone, failedEvent);
      }
	}
	else if (buttonId == "ReplayButton") {
	  // Replay commits and saves, then reloads the level the player came from.
	  SaveUpgradedStats();
	  SaveGame.SaveToPlayerPrefs();
    LoadScreen.levelToLoad = LoadScreen.levelComingFrom;
		Application.LoadLevel("LoadingLand");
  }
  else if (buttonId == "ContinueButton") {
    
		if (state == AarState.ViewingTeamReport) {
      // From the team report, the search starts again from slot 0. If no soldier has points,
      // pending stats are saved and the player moves on.
      if (lastObject != null) {
        lastObject.gameObject.SetActive(false);
      }
			currentSoldierId = -1;
			if (NextSoldierUpgrade()) {
				teamReportScreen.SetActive(false);
				statUpgradeScreen.SetActive(true);
				state = AarState.ViewingStatUpgrades;
				InitializeSkillPointScreen();
			} else {
				SaveUpgradedStats();
				SaveGame.SaveToPlayerPrefs();
        // The next mission needs success, no deaths, a known next mission, and a star requirement
        // for the current difficulty no greater than totalStars. For example, a requirement of 12
        // with 14 stars passes. The save records the next mission as active before its level
        // loads.
        if (eMissionSuccess && eSoldiersDead <= 0 && thisMission != null && thisMission.nextMission != null && thisMission.nextMission.difficultyUnlocks[currDifficulty] <= totalStars) {
          MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
          save.activeMissionName = thisMission.nextMission.gameObject.name;
          PlayerValues.currentMissionName = save.activeMissionName;
          save.Save();
					LoadScreen.levelToLoad = thisMission.nextMission.levelID;
					Application.LoadLevel("LoadingLand");
          return;
				} 
        else {
          LoadScreen.levelToLoad = LoadScreen.menuLevel;
					Application.LoadLevel("LoadingLand");
				}
			}
		} else if (state == AarState.ViewingStatUpgrades) {
			// On the stat screen, points are committed first. A perk reached by this level-up
			// shows the perk screen for the same soldier. Otherwise the search continues from the
			// current slot without restarting.
			SaveUpgradedStats();
	    SaveGame.SaveToPlayerPrefs();

	    if (CurrentSoldierNewPerk()) {
				statUpgradeScreen.SetActive(false);
				perksViewScreen.SetActive(true);
				InitializePerkViewScreen();
			} else if (NextSoldierUpgrade()) {
				teamReportScreen.SetActive(false);
				statUpgradeScreen.SetActive(true);
				InitializeSkillPointScreen();
				state = AarState.ViewingStatUpgrades;
			} else {
        if (eMissionSuccess && eSoldiersDead <= 0 && thisMission != null && thisMission.nextMission != null && thisMission.nextMission.difficultyUnlocks[currDifficulty] <= totalStars) {
          MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
          save.activeMissionName = thisMission.nextMission.gameObject.name;
          save.Save();
          PlayerValues.currentMissionName = save.activeMissionName;
					LoadScreen.levelToLoad = thisMission.nextMission.levelID;
					Application.LoadLevel("LoadingLand");
          return;
				}
        else {
          LoadScreen.levelToLoad = LoadScreen.menuLevel;
					Application.LoadLevel("LoadingLand");
				}
			}
		} else if (state == AarState.ViewingPerks) {
    
			// From the perk screen, the search continues to the next soldier with points, or the
			// flow finishes the same way as from the team report.
			if (NextSoldierUpgrade()) {
				perksViewScreen.SetActive(false);
				statUpgradeScreen.SetActive(true);
				InitializeSkillPointScreen();
				state = AarState.ViewingStatUpgrades;
			} else {
        
        if (eMissionSuccess && eSoldiersDead <= 0 && thisMission != null && thisMission.nextMission != null && thisMission.nextMission.difficultyUnlocks[currDifficulty] <= totalStars) {
          MetroSaveDataMissions save = MetroData.Instance.CreateMissionObject();
          save.activeMissionName = thisMission.nextMission.gameObject.name;
          PlayerValues.currentMissionName = save.activeMissionName;
          save.Save();
					LoadScreen.levelToLoad = thisMission.nextMission.levelID;
					Application.LoadLevel("LoadingLand");
          return;
				} else {
          LoadScreen.levelToLoad = LoadScreen.menuLevel;
					Application.LoadLevel("LoadingLand");
				}
			}
		}

		// Relabels Continue once the soldier search has reached the last slot and the next mission
		// is unlocked.
		if (ableToStartNextMission()) {
      tContinueText.text = LocStrings.strings["nextMission"].ToUpper();
    }
	}
  else if (buttonId.StartsWith("Plus,")) {
    // The stat index follows the comma, so "Plus,3" adds to health. A point is added only while
    // one remains and the rating plus additions stays below 100, so a rating of 98 accepts two
    // more.
    int index = Int32.Parse(buttonId.Split(',')[1]);
    if (skillPointsLocal > 0 && statsAddition[index] < 100) {
      
      int ratingIntToDisplay = GetRatingByStatIndex(index, currentSoldierId);
      if (ratingIntToDisplay + statsAddition[index] < 100) {
        skillPointsLocal--;
        statsAddition[index]++;
        UpdateStatBars();
      }
    }
  }
  else if (buttonId.StartsWith("Minus,")) {
    int index = Int32.Parse(buttonId.Split(',')[1]);
    // Only points added on this screen can be taken back, and each one returns to
    // skillPointsLocal.
    if (statsAddition[index] != 0) {
      skillPointsLocal++;
      statsAddition[index]--;
      UpdateStatBars();
    }
    
  }
  else if (buttonId == "ExitToDesktopButton") {
    // Commits pending points and saves before quitting the application.
    SaveUpgradedStats();
    SaveGame.SaveToPlayerPrefs();
    Application.Quit();
  }
  else if (buttonId == "ResumeGameButton") {
  	// Closes the pause popup. mashedEsc stays set.
  	funPopup.SetActive(false);
  }
 }
 
  /// <summary>
  /// True only when the soldier levelled this mission and now stands exactly at a perk level. A
  /// soldier ending at level 7 gets no perk screen even if he passed 5.
  /// </summary>
  private bool CurrentSoldierNewPerk() {
    CharacterInfo soldierInfo = PlayerValues.currSquadInfo.teamMembers[currentSoldierId];
    
    if (!eLeveledUp[currentSoldierId]) {
      return false;
    }
    if (soldierInfo.level == 5 || soldierInfo.level == 10 || soldierInfo.level == 15 || soldierInfo.level == 25 || soldierInfo.level == 30) {
      return true;
    }
    return false;
 }

  /// <summary>
  /// Moves currentSoldierId to the next slot with unspent skill points and reports whether one was
  /// found. When none is found, the id ends at 4. Slots up to 3 of teamMembers are read, so the
  /// squad must hold at least four members.
  /// </summary>
  private bool NextSoldierUpgrade() {
    currentSoldierId++;
    
		while (currentSoldierId < 4) {
      int spendable = PlayerValues.currSquadInfo.teamMembers[currentSoldierId].skillPoints;
      if (spendable > 0) {
        return true;
			}
			currentSoldierId++;
		}
    return false;
  }

  /// <summary>
  /// Mirror of NextSoldierUpgrade that searches backward. When no earlier soldier has points, the
  /// id ends at -1.
  /// </summary>
  private bool LastSoldierUpgrade() {
    currentSoldierId--;
    
    while (currentSoldierId >= 0) {
      int spendable = PlayerValues.currSquadInfo.teamMembers[currentSoldierId].skillPoints;
      if (spendable > 0) {
        return true;
      }
			currentSoldierId--;
		}
    return false;
  }
  
  /// <summary>
  /// Result callback for the Facebook post, also called from Update with an error after a failure.
  /// A null error counts as success and grants a reward, and any other value shows the failure
  /// message. fbButtons[0] is re-enabled either way so the box can be closed.
  /// </summary>
  public void messageDone(string error, object result)
  {
  	Debug.Log(error);
    fbButtons[0].SetActive(true);
    if (error == null)
    {
      // Count of successful shares, kept in PlayerPrefs across sessions.
      int timesShared = PlayerPrefs.GetInt("TimesShared", 0);
      successfullyPosted = true;
      string datum = LocStrings.strings["facebookMessage4"];
      if (datum != null) {
        facebookMessage.text = datum;
      }
      int addedMoney = 100; 
      // Integer Random.Range excludes its upper bound, so the roll is 0 to 9. A roll of 0 to 5
      // gives 100 silver, 6 to 8 gives 175, and 9 tries a rifle unlock and otherwise gives 250.
      int random = UnityEngine.Random.Range(0, 10);
      bool unlockOne = false;
      bool unlockTwo = false;
      // On the fifth share, when TimesShared is 4, the roll is forced to 9. That case sets the
      // count to 5, so after the increment below it is 6 and the forced roll does not come again.
      if (timesShared == 4) {
        random = 9;
      }
      switch (random) {
        case 6:
            addedMoney = 175;
            break;
        case 7:
            addedMoney = 175;
            break;
        case 8:
            addedMoney = 175;
            break;
        case 9:
          timesShared = 5;

          // The first rifle is granted if its PlayerPrefs flag is unset, otherwise the second.
          // Each grant adds the gun and saves the item data at once.
          if (PlayerPrefs.GetInt("socialgun1", 0) != 1) {
              unlockOne = true;
              PlayerPrefs.SetInt("socialgun1", 1);
              MetroListDataItem newGun = MetroData.Instance.Get("Guns", "Prefab_Mk16_Desert_Raider");
              newGun.addGun();
              MetroData.Instance.SaveAll();
          } else if(PlayerPrefs.GetInt("socialgun2", 0) != 1) {
              unlockTwo = true;
              PlayerPrefs.SetInt("socialgun2", 1);
              MetroListDataItem newGun = MetroData.Instance.Get("Guns", "Prefab_Mk18_Jungle_Warfare");
              newGun.addGun();
              MetroData.Instance.SaveAll();
          }
            addedMoney = 250;
            break;
        case 10:
            addedMoney = 250;
            break;
        default:
            addedMoney = 100;
            break;
      }
      // Silver is added only when no rifle was unlocked, so a rifle unlock grants no silver.
      if (unlockOne == false && unlockTwo == false) {
        string stringMoney = addedMoney + " Silver";
        facebookMessage.text = facebookMessage.text + "\n\n" + stringMoney;
        PlayerValues.addSilver(addedMoney);
      } else {
        string unlockString = string.Empty;
        if (unlockOne) {
            string given;
            // The rifle name comes from LocStrings when the key exists, with a fixed English name
            // as fallback.
            if (!LocStrings.strings.TryGetValue("Prefab_Mk16_Desert_Raider", out given)) {
                given = "Mk16 Desert Raider Rifle";
            }
            unlockString = given;
        } else {
            string given;
            if (!LocStrings.strings.TryGetValue("Prefab_Mk18_Jungle_Warfare", out given)) {
                given = "Mk18 Jungle Warfare Rifle";
            }
            unlockString = given;
        }
        facebookMessage.text = facebookMessage.text + "\n\n" + unlockString;
      }
      
      // Records a successful share as an analytics event. The failure branch records its own
      // event.
      Apsalar.SendEvent("facebook_share_success");

      // Saved after every success, including the forced-roll case that moved the count to 5.
      timesShared++;
      PlayerPrefs.SetInt("TimesShared", timesShared);
    }
    else
   {
     Apsalar.SendEvent("facebook_share_failed");
     string datum = LocStrings.strings["facebookMessage3"];
      if (datum != null) {
        facebookMessage.text = datum;
      }
   }
  }
  
  /// <summary>
  /// Uses the same next-mission test as Continue, plus currentSoldierId at 3 or more, meaning the
  /// soldier search has reached the last slot. Awake and ButtonPressed use it only to relabel
  /// Continue as Next Mission.
  /// </summary>
  private bool ableToStartNextMission() {
  	if (eMissionSuccess && eSoldiersDead <= 0 && thisMission != null && thisMission.nextMission != null && thisMission.nextMission.difficultyUnlocks[currDifficulty] <= totalStars
      && currentSoldierId >= 3) {
  		return true;
  	}
  	return false;
  }
  
  /// <summary>
  /// Follows the same rules as the Plus button: an unspent point must remain and the rating plus
  /// additions must stay below 100. The bars redraw after each accepted point.
  /// </summary>
  public void plusStat (int index) {
    if (skillPointsLocal > 0 && statsAddition[index] < 100) {
      
      int ratingIntToDisplay = GetRatingByStatIndex(index, currentSoldierId);
      if (ratingIntToDisplay + statsAddition[index] < 100) {
        skillPointsLocal--;
        statsAddition[index]++;
        UpdateStatBars();
      }
    }
  }
    /// <summary>
    /// Follows the same rule as the Minus button: only points added on this screen are returned to
    /// skillPointsLocal.
    /// </summary>
    public void minusStat (int index) {
    if (statsAddition[index] != 0) {
      skillPointsLocal++;
      statsAddition[index]--;
      UpdateStatBars();
    }
  }
}

/*
 * Shows one squad member's faction, portrait, level and XP, six stat ratings and lifetime totals,
 * and lets the player spend skill points on those stats before committing them. Edits are held in
 * statsAddition and skillPointsLocal rather than in the save, and UpdateStatBars redraws each stat
 * from the saved value plus its pending amount. SaveUpgradedStats adds the pending amounts to the
 * soldier's save record and writes it, both on the confirm button and when the panel is disabled.
 * Refresh reloads everything from the save and zeroes the pending amounts. The soldier's record is
 * found from the selected squad's index and soldierIndex, and the panel registers itself as a
 * refresh link on both records in Start and unregisters in OnDestroy.
 */
using UnityEngine;
using System;

// The squad stats panel, which allows the player to upgrade squad men.

[AddComponentMenu( "MetroUI/Squad Stats Panel" )]
public class MetroSquadStatsPanel : MonoBehaviour, IRefreshable
{
	// Which soldier (out of four) is being edited?
	public int soldierIndex;
	/// <summary>
	/// Kept so that OnDestroy can unregister this panel from the soldier's record; the other
	/// methods look the record up again by key each time.
	/// </summary>
	private MetroSaveData linkedMan;
	
	// Faction stuff (top)
	public TextMesh factionText;
	public UISprite usaFlag;
	
	// Soldier name and image (left)
	
	public UITexture sMugFlat;
	public TextMesh  sManName, sClassAndLevel;
	
	// Level info
	public TextMesh sCurrLevel;
	public TextMesh sNextLevel;
	public TextMesh sLevelUp;

	// XP bar
	public UISprite sXpBar;
	public UISprite sManSexyLine;
	public UISprite sManTickMark;
	public UISprite sManGreenBlock;
	
	// Icons above and below the XP bar
	public UISprite sXPIcon;
	public UISprite sSilverIcon;

	// Lifetime stats
	public TextMesh sSkillPointsRemaining;
	public TextMesh roundLifetimeStats;
	public TextMesh sKills, sAssists, sDamageTaken, sSpecialActions;
	
	
	// Sexy stats
	public TextMesh [] sSkillNames = null;
	public TextMesh [] sSkillAmounts = null;
	public UISprite [] sSkillBars = null;

	public UISprite [] sSexyLines = null;
	public UISprite [] sTickMarks = null;
	public UISprite [] sGreenBlocks = null;
	
	// Upgraded stat confirmation button
	public GameObject confirmButton = null;
	
	// Stats loaded upon entry
	private int[] statsOnScreenLoad = null;
	/// <summary>
	/// Points spent on each stat but not yet saved, in the order reaction, accuracy, speed, health,
	/// special, evasion; entries never go below zero, and saved value plus entry never exceeds 100.
	/// </summary>
	private int[] statsAddition = null;
	
	// Extra skill points:
	private int skillPointsLocal;
	
	/// <summary>
	/// Set at the end of Start, because Unity calls OnEnable before the first Start, when the save
	/// links and arrays do not exist yet.
	/// </summary>
	private bool started = false;
	
	public void Awake()
	{
		
	}
	
	// Update the panel when it is enabled.
	public void Start()
	{
		// Get the soldier.
		MetroSaveDataSquad currSq = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		currSq.AddRefreshLink(this);
		// The record key joins the squad index and the soldier slot, so squad 2, soldier 3 gives
		// "Sq2Squaddie3".
		linkedMan = MetroData.Instance.GetSave("Sq" + currSq.SquadIndex.ToString() + "Squaddie" + soldierIndex.ToString());
		linkedMan.AddRefreshLink(this);
		Refresh();
		started = true;
	}
	
	private void OnDestroy()
	{
		MetroSaveDataSquad currSq = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		currSq.RemoveRefreshLink(this);
		if (linkedMan != null) linkedMan.RemoveRefreshLink(this);
	}
	
	// Update the panel when it is enabled.
	private void OnEnable()
	{
		if (started) 
			Refresh();
	}
	
	private void Update()
	{
		int differentialPoints = 0;
		for (int i = 0; i < statsAddition.Length; i++) {
			differentialPoints += statsAddition[i];
		}
		// Minus presses cannot take an entry below zero, so the sum is positive exactly when at
		// least one point is pending.
		confirmButton.SetActive(differentialPoints > 0);
	}
	
	// Update the squad when it is disabled.
	private void OnDisable()
	{
		// Leaving the panel commits pending points as well; after a confirm, Refresh has already
		// zeroed statsAddition, so nothing is added twice.
		SaveUpgradedStats();
	}
	
	/// <summary>
	/// Adds every pending amount to the matching saved stat and writes the record; it does not
	/// clear statsAddition, which is left to Refresh.
	/// </summary>
	private void SaveUpgradedStats()
	{
		MetroSaveDataSquad currSq = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		MetroSaveDataSquaddie squadman = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + currSq.SquadIndex.ToString() + "Squaddie" + soldierIndex.ToString());
		
		// Confirm :(
		squadman.reaction += 		statsAddition[0];
		squadman.accuracy += 		statsAddition[1];
		squadman.speed += 			statsAddition[2];
		squadman.health += 			statsAddition[3];
		squadman.special += 		statsAddition[4];
		squadman.evasion += 		statsAddition[5];
		// Net effect sets skillPoints to skillPointsLocal: with 5 saved and 3 left locally, 5 -=
		// (5 - 3) leaves 3.
		squadman.skillPoints -=		squadman.skillPoints - skillPointsLocal;
		squadman.Save();
	}
	
	// Update the squad stats panel.
	public void Refresh()
	{
		
		// Get squadman to look at stats from
		MetroSaveDataSquad currSq = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		MetroSaveDataSquaddie squadman = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + currSq.SquadIndex.ToString() + "Squaddie" + soldierIndex.ToString());

		// Faction string and flag.
		factionText.text = (MetroData.Instance.GetSave("Squad" + currSq.SquadIndex) as MetroSaveDataSquad).teamName;
		usaFlag.enabled = true;
		// Indices 1 to 3 show the US flag, 4 Canada, and 5 the UK at a shorter height; any other
		// index keeps whichever sprite the flag already had.
		if (currSq.SquadIndex == 1 || currSq.SquadIndex == 2 || currSq.SquadIndex == 3)
		{
			usaFlag.spriteName = "BC_Sprites_flag_usa";
			usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1.0f);
		}
		else if (currSq.SquadIndex == 4)
		{
			usaFlag.spriteName = "BC_Sprites_flag_canada";
			usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1.0f);
		}
		else if (currSq.SquadIndex == 5)
		{
			usaFlag.spriteName = "BC_Sprites_flag_uk";
			usaFlag.transform.localScale = new Vector3(63.205f, 31.6f, 1.0f);
		}
		
		// Store stats initially:
		statsOnScreenLoad = new int[6];
		statsOnScreenLoad[0] = squadman.reaction;
		statsOnScreenLoad[1] = squadman.accuracy;
		statsOnScreenLoad[2] = squadman.speed;
		statsOnScreenLoad[3] = squadman.health;
		statsOnScreenLoad[4] = squadman.special;
		statsOnScreenLoad[5] = squadman.evasion;
		
		// Fresh zeros discard any unconfirmed points, so every call to Refresh, including the one
		// after a confirm, drops the player's current edits.
		statsAddition = new int[6];
		
		// Load face.
		sMugFlat.material = (Resources.Load("Portraits/Mug" + squadman.portrait, typeof(Material)) as Material);
		
		// Other parameters
		sManName.text = squadman.firstName.ToUpper() + " " + squadman.lastName.ToUpper();
		
		sLevelUp.text =  string.Empty;
		
		// Uppercase class level.
		sClassAndLevel.text = squadman.mySpecializationString().ToUpper() + " " + GarnotixExtensions.colOrange + "/</color> LVL " + squadman.level;

		// Logic for levelling up the stat bar.
		sCurrLevel.text = "LVL " + squadman.level.ToString();
		
		// Level 30 is treated as the cap, so no next-level label is shown.
		if (squadman.level == 30)
			sNextLevel.text = string.Empty;
		else 
			sNextLevel.text = "LVL " + (squadman.level + 1).ToString();

		skillPointsLocal = squadman.skillPoints;
		// Mathf.Lerp clamps this to 0..1; at 0.5 the tick mark sits at x = 40 and the XP bar's
		// scale is 82.05.
		float displayExp = CharacterInfo.staticPercentage(squadman.level, squadman.experience);
		
		float pts = 0.000f;
		// pts stays zero, so the XP bar's green block is drawn at the minimum width of 0.1.
		pts = Mathf.Clamp(pts, 0.0f, displayExp);
		
		// Set sliders
		sManTickMark.transform.localPosition = new Vector3(Mathf.Lerp(-40.0f, 120.0f, displayExp), .32f, -7.91f);
		sManSexyLine.transform.localScale = new Vector3(2.0f, Mathf.Lerp(0.1f, 164.0f, displayExp), 1.0f);
		sXpBar.transform.localScale = new Vector3(Mathf.Lerp(0.1f, 164.0f, displayExp), 16.0f, 1.0f);
		
		// The block starts one unit left of the tick mark, so it extends from the end of the
		// filled bar.
		sManGreenBlock.transform.localPosition = new Vector3(sManTickMark.transform.localPosition.x - 1, sManTickMark.transform.localPosition.y, -4.4f);
		sManGreenBlock.transform.localScale = new Vector3(Mathf.Lerp(0.1f, 164.0f, pts), 16.0f, 1.0f);
		
		// Set squad skills:
		
		UpdateStatBars();
		
		// HARDCODE - we know the order they need to be in.
		
		sSkillNames[0].text = LocStrings.strings["reaction"].ToUpper();
		sSkillNames[1].text = LocStrings.strings["accuracy"].ToUpper();
		sSkillNames[2].text = LocStrings.strings["speed"].ToUpper();
		sSkillNames[3].text = LocStrings.strings["health"].ToUpper();
		// The fifth stat's label depends on the soldier's class; any class not listed gets the
		// short proficiency label.
		if (squadman.myOverridenClass() == CharacterInfo.EnumeratedSpec.Breacher)
			sSkillNames[4].text = LocStrings.strings["explosives"].ToUpper();
		else if (squadman.myOverridenClass() == CharacterInfo.EnumeratedSpec.DirectAction)
			sSkillNames[4].text = LocStrings.strings["intimidation"].ToUpper();
		else if (squadman.myOverridenClass() == CharacterInfo.EnumeratedSpec.Leadership)
			sSkillNames[4].text = LocStrings.strings["leadership"].ToUpper();
		else if (squadman.myOverridenClass() == CharacterInfo.EnumeratedSpec.Intelligence)
			sSkillNames[4].text = LocStrings.strings["intuition"].ToUpper();
		else if (squadman.myOverridenClass() == CharacterInfo.EnumeratedSpec.Medic)
			sSkillNames[4].text = LocStrings.strings["firstAid"].ToUpper();
		else
			sSkillNames[4].text = LocStrings.strings["proficiencyShort"].ToUpper();
		sSkillNames[5].text = LocStrings.strings["evasion"].ToUpper();
		
		sKills.text = string.Empty + squadman.lifetimeKills;
		sAssists.text = string.Empty + squadman.lifetimeAssists;
		sDamageTaken.text = string.Empty + squadman.lifetimeDamageTaken;
		sSpecialActions.text = string.Empty + squadman.lifetimeSpecialActions;
		
		// Skill Point ++ REFRESH!
		sSkillPointsRemaining.text = "+" + skillPointsLocal;
	}
	
	/// <summary>
	/// Redraws the six stat rows and the remaining-points label from the saved values plus
	/// statsAddition, without writing to the save; each plus or minus press calls it.
	/// </summary>
	private void UpdateStatBars()
	{
		MetroSaveDataSquad currSq = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		MetroSaveDataSquaddie squadman = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + currSq.SquadIndex.ToString() + "Squaddie" + soldierIndex.ToString());
		
		for (int i = 0; i < 6; i++) {
			int inStat = GetRatingByStatIndex(squadman, i);
			
			// The shown number is the saved value plus the pending points, out of 100.
			sSkillAmounts[i].text = GarnotixExtensions.colLime + (inStat + statsAddition[i]) + "/</color><color=gray>100</color>";
			
			// With 40 saved and 10 pending, xpPerStat is 0.5, which puts the tick at x = 52.5 and
			// sets the bar scale to 94.05; newXpPerStat of 0.1 gives the green block a width of
			// 18.89.
			float xpPerStat = (float)(inStat + statsAddition[i]) / 100.0f;
			float newXpPerStat = (float)(statsAddition[i]) / 100.0f;
			sTickMarks[i].transform.localPosition = new Vector3(Mathf.Lerp(-40.0f, 145.0f, xpPerStat), .32f, -7.91f);
			sSexyLines[i].transform.localScale = new Vector3(2, Mathf.Lerp(0.1f, 188.0f, xpPerStat), 1);
			sSkillBars[i].transform.localScale = new Vector3(Mathf.Lerp(0.1f, 188.0f, xpPerStat), 16, 1);
		
			sGreenBlocks[i].transform.localPosition = new Vector3(sTickMarks[i].transform.localPosition.x - 1, sTickMarks[i].transform.localPosition.y, -4.6f);
			sGreenBlocks[i].transform.localScale = new Vector3(Mathf.Lerp(0.1f, 188.0f, newXpPerStat), 16, 1);
		}
		
		// Skill Point update
		sSkillPointsRemaining.text = "+" + skillPointsLocal;
	}
	
	/// <summary>
	/// Maps a stat index to its saved field in the same order as statsAddition and the name labels;
	/// any index other than 0 to 4 returns evasion.
	/// </summary>
	private int GetRatingByStatIndex(MetroSaveDataSquaddie squadMan, int statIndex)
	{
		// HARDCODE - index order!
		if (statIndex == 0)
			return squadMan.reaction;
		else if (statIndex == 1)
			return squadMan.accuracy;
		else if (statIndex == 2)
			return squadMan.speed;
		else if (statIndex == 3)
			return squadMan.health;
		else if (statIndex == 4)
			return squadMan.special;
		else
			return squadMan.evasion;
	}
	
	// Upgrade the squad when an upgrade button is pressed.
	private void ButtonPressed(string buttonId)
	{
		if (buttonId == "ConfirmButton") {
			SaveUpgradedStats();
			Refresh();
		}
		
		else if (buttonId.StartsWith("Plus,")) {
			 
			// Ids have the form "Plus,<index>", with index 0 to 5 as in GetRatingByStatIndex.
			int statIndex = int.Parse(buttonId.Split (',')[1]);
			
			// A point is needed, and the inner check stops when the total reaches 100, so a stat
			// saved at 98 accepts at most two presses.
			if (skillPointsLocal > 0 && statsAddition[statIndex] < 100) {
				// Add 1 to stat #statIndex
								
				MetroSaveDataSquad currSq = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
				MetroSaveDataSquaddie squadMan = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + currSq.SquadIndex.ToString() + "Squaddie" + soldierIndex.ToString());
				
				int inStat = GetRatingByStatIndex(squadMan, statIndex);
				if ((inStat + statsAddition[statIndex]) < 100) {
					skillPointsLocal --;
					statsAddition[statIndex] ++;
					UpdateStatBars();
				}
				
			}
		}
		
		else if (buttonId.StartsWith("Minus,")) {
			int statIndex = int.Parse(buttonId.Split (',')[1]);
			
			// Minus only returns points spent since the last Refresh; it never lowers a saved
			// value.
			if (statsAddition[statIndex] != 0) {
				skillPointsLocal ++;
				statsAddition[statIndex] --;
				UpdateStatBars();
			}
			
		}
	}
}

/*
 * Shows one soldier's stats page and lets the player spend skill points on six attributes before
 * saving them. The soldier is picked by the shared PCSquadPage.squadViewingIndex and the 1-based
 * currentSoldier. initializeStats reloads the soldier and copies the saved values into the pending
 * fields. plusMinusButtons then edits only those pending fields, and applyButton writes them back
 * to the save and reloads. Each attribute has two bars: the first shows the saved value and the
 * second the pending one. Update enables the apply button whenever the pending skill points differ
 * from the saved count.
 */
using System;
using UnityEngine;

public class PCSoldierStatsPage : PCMenu
{
	/// <summary>
	/// Parent for the soldier mesh that ReloadMan borrows from PCMenuSoldierMeshes.
	/// </summary>
	public Transform theManZone;

	public UILabel manLabel;

	public UILabel manLabel2;

	public UILabel skillPointsRemaining;

	public UILabel lifetimeKills;

	public UILabel lifetimeAssists;

	public UILabel lifetimeDmgTaken;

	public UILabel lifetimeSpecialActions;

	public UILabel reactionTimeText;

	public UILabel accuracyText;

	public UILabel speedText;

	public UILabel healthText;

	public UILabel specialText;

	public UILabel evasionText;

	/// <summary>
	/// This first set of bars is scaled only in initializeStats, so it always shows the values last
	/// loaded from the save.
	/// </summary>
	public UISprite reactionTimeBar;

	public UISprite accuracyBar;

	public UISprite speedBar;

	public UISprite healthBar;

	public UISprite specialBar;

	public UISprite evasionBar;

	/// <summary>
	/// This second set of bars is rescaled by plusMinusButtons on every press, so it shows the
	/// pending values that are not yet applied.
	/// </summary>
	public UISprite reactionTimeBar2;

	public UISprite accuracyBar2;

	public UISprite speedBar2;

	public UISprite healthBar2;

	public UISprite specialBar2;

	public UISprite evasionBar2;

	public PCTooltipObject specTooltipObj;

	/// <summary>
	/// Pending skill points: plus presses lower this and minus presses raise it, and it reaches the
	/// save only through applyButton.
	/// </summary>
	private int skillPointsVal;

	/// <summary>
	/// This and the next five fields hold pending attribute values, each kept between the saved
	/// value and 100 by plusMinusButtons.
	/// </summary>
	private int reactionTimeVal;

	private int accuracyVal;

	private int speedVal;

	private int healthVal;

	private int specialVal;

	private int evasionVal;

	/// <summary>
	/// The soldier's save record, fetched again by several methods with the same squad and soldier
	/// indices. Its attributes are the floor for minus presses.
	/// </summary>
	private MetroSaveDataSquaddie squaddie;

	/// <summary>
	/// setPerkAndTacticInfo fills indices 0 to 3 of the perk arrays and 0 to 1 of the tactic
	/// arrays. perkLvls is indexed in step with perkIcons.
	/// </summary>
	public UISprite[] perkIcons;

	public UISprite[] tacticIcons;

	public PCTooltipObject[] perkTooltips;

	public PCTooltipObject[] tacticTooltips;

	public UILabel[] perkLvls;

	public UILabel[] tacticLvls;

	public UISprite applyButtonBackground;

	public PCCycleSquadMember nextMan;

	public PCCycleSquadMember prevMan;

	/// <summary>
	/// 1-based slot within the squad, from 1 to 4. It must be set before activateMenu, because
	/// ReloadMan indexes the mesh list with currentSoldier - 1.
	/// </summary>
	public int currentSoldier = -1;

	/// <summary>
	/// Polled each frame so the apply button's collider, press-scale effect and tint follow the
	/// pending edits. With no net change it cannot be clicked and turns grey.
	/// </summary>
	private void Update()
	{
		if (applyButtonMatters())
		{
			applyButtonBackground.collider.enabled = true;
			applyButtonBackground.GetComponent<UIButtonScale>().enabled = true;
			applyButtonBackground.color = Color.white;
		}
		else
		{
			applyButtonBackground.collider.enabled = false;
			applyButtonBackground.GetComponent<UIButtonScale>().enabled = false;
			applyButtonBackground.color = new Color(0.196078435f, 0.196078435f, 0.196078435f);
		}
	}

	/// <summary>
	/// Hides the side menu while this page is open; backButton shows it again.
	/// </summary>
	public override void activateMenu(int num)
	{
		base.activateMenu(num);
		initializeStats();
		PCMenuListManager.instance.sideMenuHidden = true;
		AudioController.Play("UI_Swoosh");
	}

	/// <summary>
	/// ReloadMan must run first because it refreshes the squaddie field that every line below
	/// reads. Both bar sets are scaled to the saved values, so pending edits are discarded.
	/// Example: accuracy 40 gives a height of 2.5 × 40 = 100.
	/// </summary>
	private void initializeStats()
	{
		ReloadMan();
		Transform accuracyBar = accuracyBar2.transform;
		Vector3 localScale = new Vector3(12f, 2.5f * squaddie.accuracy, 1f);
		this.accuracyBar.transform.localScale = localScale;
		accuracyBar.localScale = localScale;
		Transform evasionBar = evasionBar2.transform;
		localScale = new Vector3(12f, 2.5f * squaddie.evasion, 1f);
		this.evasionBar.transform.localScale = localScale;
		evasionBar.localScale = localScale;
		Transform healthBar = healthBar2.transform;
		localScale = new Vector3(12f, 2.5f * squaddie.health, 1f);
		this.healthBar.transform.localScale = localScale;
		healthBar.localScale = localScale;
		Transform reactionTimeBar = reactionTimeBar2.transform;
		localScale = new Vector3(12f, 2.5f * squaddie.reaction, 1f);
		this.reactionTimeBar.transform.localScale = localScale;
		reactionTimeBar.localScale = localScale;
		Transform specialBar = this.specialBar2.transform;
		localScale = new Vector3(12f, 2.5f * squaddie.special, 1f);
		this.specialBar.transform.localScale = localScale;
		specialBar.localScale = localScale;
		Transform speedBar = speedBar2.transform;
		localScale = new Vector3(12f, 2.5f * squaddie.speed, 1f);
		this.speedBar.transform.localScale = localScale;
		speedBar.localScale = localScale;
		lifetimeKills.text = squaddie.lifetimeKills.ToString();
		lifetimeAssists.text = squaddie.lifetimeAssists.ToString();
		lifetimeDmgTaken.text = squaddie.lifetimeDamageTaken.ToString();
		lifetimeSpecialActions.text = squaddie.lifetimeSpecialActions.ToString();
		// Resetting the pending values to the saved ones makes applyButtonMatters false until the
		// player presses plus or minus again.
		skillPointsVal = squaddie.skillPoints;
		skillPointsRemaining.text = "SKILL POINTS REMAINING: " + skillPointsVal;
		accuracyVal = squaddie.accuracy;
		evasionVal = squaddie.evasion;
		healthVal = squaddie.health;
		reactionTimeVal = squaddie.reaction;
		specialVal = squaddie.special;
		speedVal = squaddie.speed;
		// speedVal has just been set equal to squaddie.speed, so this minus press changes nothing
		// and spends no point. It only refreshes the value labels, the special tooltip and the
		// pending bars.
		plusMinusButtons(AttributeEnum.speed, false, true);
		setPerkAndTacticInfo();
	}

	/// <summary>
	/// Reloads the squad meshes for the viewed squad and moves the chosen soldier's mesh under
	/// theManZone. Its local pose is reset and it is scaled up 90 times so it fits the zone.
	/// </summary>
	public void ReloadMan()
	{
		PCMenuSoldierMeshes.Instance.ChangeSquad(PCSquadPage.squadViewingIndex, false);
		// The characters list is 0-based while soldier slots are 1-based, so slot 1 maps to index
		// 0.
		int soldierIndex = currentSoldier - 1;
		Transform transform = PCMenuSoldierMeshes.Instance.characters[soldierIndex].transform;
		transform.parent = theManZone;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one * 90f;
		// Reads the save record after moving the mesh, and the name and level labels use this
		// fresh record.
		squaddie = MetroData.Instance.GetSquaddie(PCSquadPage.squadViewingIndex, currentSoldier);
		manLabel.text = squaddie.firstInitialLastName().ToUpper();
		manLabel2.text = squaddie.mySpecializationString().ToUpper() + "\nLEVEL " + squaddie.level;
	}

	/// <summary>
	/// Steps through slots 1 to 4 with wraparound. Example: going forward from 4 gives 5, which
	/// wraps to 1; going back from 1 gives 0, which wraps to 4. Any unapplied edits are dropped
	/// because initializeStats reloads from the save.
	/// </summary>
	public void cycleSquadMembers(bool forward)
	{
		currentSoldier += ((!forward) ? (-1) : 1);
		if (currentSoldier == 5)
		{
			currentSoldier = 1;
		}
		else if (currentSoldier == 0)
		{
			currentSoldier = 4;
		}
		initializeStats();
	}

	public void backButton()
	{
		// Squads are numbered from 1, so squad n's menu is child n - 1 of the squads node, and the
		// same index is passed along to reopen that squad.
		PCMenuManager.activateMenu(PCMenuListManager.instance.squadsNode.children[PCSquadPage.squadViewingIndex - 1].associatedMenu, PCSquadPage.squadViewingIndex, string.Empty);
		PCMenuListManager.instance.sideMenuHidden = false;
		AudioController.Play("UI_Swoosh");
	}

	/// <summary>
	/// Only one attribute block below can match, and a matching block sets changed to false when
	/// its step is refused. A plus press needs a spare point and a value of at most 99, so the
	/// ceiling is 100. A minus press may only undo pending raises, because the value cannot drop
	/// below the saved one. Example: saved 60 with 2 points allows 60, 61, 62.
	/// </summary>
	public void plusMinusButtons(AttributeEnum attributeEnum, bool isPlus, bool dummy = false)
	{
		bool changed = true;
		if (attributeEnum == AttributeEnum.accuracy)
		{
			if (isPlus && skillPointsVal > 0 && accuracyVal <= 99)
			{
				accuracyVal++;
			}
			else if (!isPlus && accuracyVal > squaddie.accuracy)
			{
				accuracyVal--;
			}
			else
			{
				changed = false;
			}
		}
		if (attributeEnum == AttributeEnum.evasion)
		{
			if (isPlus && skillPointsVal > 0 && evasionVal <= 99)
			{
				evasionVal++;
			}
			else if (!isPlus && evasionVal > squaddie.evasion)
			{
				evasionVal--;
			}
			else
			{
				changed = false;
			}
		}
		if (attributeEnum == AttributeEnum.health)
		{
			if (isPlus && skillPointsVal > 0 && healthVal <= 99)
			{
				healthVal++;
			}
			else if (!isPlus && healthVal > squaddie.health)
			{
				healthVal--;
			}
			else
			{
				changed = false;
			}
		}
		if (attributeEnum == AttributeEnum.reaction)
		{
			if (isPlus && skillPointsVal > 0 && reactionTimeVal <= 99)
			{
				reactionTimeVal++;
			}
			else if (!isPlus && reactionTimeVal > squaddie.reaction)
			{
				reactionTimeVal--;
			}
			else
			{
				changed = false;
			}
		}
		if (attributeEnum == AttributeEnum.special)
		{
			if (isPlus && skillPointsVal > 0 && specialVal <= 99)
			{
				specialVal++;
			}
			else if (!isPlus && specialVal > squaddie.special)
			{
				specialVal--;
			}
			else
			{
				changed = false;
			}
		}
		if (attributeEnum == AttributeEnum.speed)
		{
			if (isPlus && skillPointsVal > 0 && speedVal <= 99)
			{
				speedVal++;
			}
			else if (!isPlus && speedVal > squaddie.speed)
			{
				speedVal--;
			}
			else
			{
				changed = false;
			}
		}
		// A plus press spends one point and a minus press refunds one. Example: 3 points, plus,
		// plus, minus leaves 2, and the net change of one point keeps apply enabled.
		if (changed)
		{
			AudioController.Play("UI_Click");
			skillPointsVal -= ((!isPlus) ? (-1) : 1);
			skillPointsRemaining.text = "SKILL POINTS REMAINING: " + skillPointsVal;
		}
		// The labels and pending bars are redrawn even when nothing changed, which lets
		// initializeStats use this method as a plain refresh.
		accuracyText.text = "ACCURACY " + accuracyVal + "/100";
		evasionText.text = "EVASION " + evasionVal + "/100";
		healthText.text = "HEALTH " + healthVal + "/100";
		reactionTimeText.text = "REACTION TIME " + reactionTimeVal + "/100";
		// The special attribute's label and tooltip depend on the soldier's natural class.
		specialText.text = getSpecialName().ToUpper() + " " + specialVal + "/100";
		speedText.text = "SPEED " + speedVal + "/100";
		specTooltipObj.headerText = getSpecialName();
		specTooltipObj.bodyText = getSpecialDesc();
		// Only the second set of bars moves here, so the gap between the two sets shows the
		// pending, unapplied increase.
		accuracyBar2.transform.localScale = new Vector3(12f, (float)(2.5 * (double)accuracyVal), 1f);
		evasionBar2.transform.localScale = new Vector3(12f, (float)(2.5 * (double)evasionVal), 1f);
		healthBar2.transform.localScale = new Vector3(12f, (float)(2.5 * (double)healthVal), 1f);
		reactionTimeBar2.transform.localScale = new Vector3(12f, (float)(2.5 * (double)reactionTimeVal), 1f);
		specialBar2.transform.localScale = new Vector3(12f, (float)(2.5 * (double)specialVal), 1f);
		speedBar2.transform.localScale = new Vector3(12f, (float)(2.5 * (double)speedVal), 1f);
	}

	/// <summary>
	/// Re-fetches the squaddie with the same indices as ReloadMan, so the field keeps pointing at
	/// the same soldier. The checks run in order, and the first class that matches gives the name.
	/// </summary>
	private string getSpecialName()
	{
		squaddie = MetroData.Instance.GetSquaddie(PCSquadPage.squadViewingIndex, currentSoldier);
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Breacher)
		{
			return "Explosives";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.DirectAction)
		{
			return "Intimidation";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Leader)
		{
			return "Leadership";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Intelligence)
		{
			return "Intuition";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Medic)
		{
			return "First Aid";
		}
		// Any natural class not listed above falls through to this name.
		return "Proficiency";
	}

	/// <summary>
	/// Uses the same class order and fallback as getSpecialName, so the tooltip header and body
	/// always describe the same class.
	/// </summary>
	private string getSpecialDesc()
	{
		squaddie = MetroData.Instance.GetSquaddie(PCSquadPage.squadViewingIndex, currentSoldier);
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Breacher)
		{
			return "Increases distance to throw grenades and radius of effect.";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.DirectAction)
		{
			return "Increases the time for enemies to acquire this soldier.";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Leader)
		{
			return "Cohesive stat boost to teammates in proximity to this soldier.";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Intelligence)
		{
			return "Gives 360 degree view of enemies within limited radius of this soldier.";
		}
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Medic)
		{
			return "Improves effectiveness of medpacks used.";
		}
		return "Improves damage of shots fired.";
	}

	/// <summary>
	/// Commits all six pending attributes and the remaining points, saves the squaddie record, then
	/// writes the preferences to disk.
	/// </summary>
	public void applyButton()
	{
		squaddie.accuracy = accuracyVal;
		squaddie.evasion = evasionVal;
		squaddie.health = healthVal;
		squaddie.reaction = reactionTimeVal;
		squaddie.special = specialVal;
		squaddie.speed = speedVal;
		squaddie.skillPoints = skillPointsVal;
		AudioController.Play("Clang");
		squaddie.Save();
		PizzaPrefs.SaveToDisk();
		// Reloading copies the new saved values into the pending fields and both bar sets. Saved
		// and pending points are then equal, so the apply button turns off.
		initializeStats();
	}

	/// <summary>
	/// Only the point count is compared. Raising one stat and lowering it again restores the count,
	/// so no apply is offered for that.
	/// </summary>
	public bool applyButtonMatters()
	{
		return squaddie.skillPoints != skillPointsVal;
	}

	/// <summary>
	/// The natural class picks four perk icons and two tactic icons, plus the localized tooltip
	/// text for each. Newlines in the descriptions are turned into spaces for the single-line
	/// tooltips. Everything is then dimmed and resized, and the icons are lit by level.
	/// </summary>
	private void setPerkAndTacticInfo()
	{
		squaddie = MetroData.Instance.GetSquaddie(PCSquadPage.squadViewingIndex, currentSoldier);
		if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Breacher)
		{
			perkIcons[0].spriteName = "BC_Icons_grenade";
			perkTooltips[0].headerText = LocStrings.strings["fragPro"].ToUpper();
			perkTooltips[0].bodyText = LocStrings.strings["fragProDesc"].Replace('\n', ' ');
			perkIcons[1].spriteName = "BC_Icons_flashbang";
			perkTooltips[1].headerText = LocStrings.strings["flasher"].ToUpper();
			perkTooltips[1].bodyText = LocStrings.strings["flasherDesc"].Replace('\n', ' ');
			perkIcons[2].spriteName = "BC_Icons_hold";
			perkTooltips[2].headerText = LocStrings.strings["hardShelled"].ToUpper();
			perkTooltips[2].bodyText = LocStrings.strings["hardShelledDesc"].Replace('\n', ' ');
			perkIcons[3].spriteName = "UI_ICON_cover_full";
			perkTooltips[3].headerText = LocStrings.strings["coverPro"].ToUpper();
			perkTooltips[3].bodyText = LocStrings.strings["coverProDesc"].Replace('\n', ' ');
			tacticIcons[0].spriteName = "BC_Icons_throw";
			tacticTooltips[0].headerText = LocStrings.strings["throwAndGo"].ToUpper();
			tacticTooltips[0].bodyText = LocStrings.strings["throwAndGoDesc"].Replace('\n', ' ');
			tacticIcons[1].spriteName = "BC_Icons_catch";
			tacticTooltips[1].headerText = LocStrings.strings["catch"].ToUpper();
			tacticTooltips[1].bodyText = LocStrings.strings["catchDesc"].Replace('\n', ' ');
		}
		else if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.DirectAction)
		{
			perkIcons[0].spriteName = "UI_Icon_suppressingFire";
			perkTooltips[0].headerText = LocStrings.strings["underPressure"].ToUpper();
			perkTooltips[0].bodyText = LocStrings.strings["underPressureDesc"].Replace('\n', ' ');
			perkIcons[1].spriteName = "BC_Icons_arrowNext";
			perkTooltips[1].headerText = LocStrings.strings["killstreak"].ToUpper();
			perkTooltips[1].bodyText = LocStrings.strings["killstreakDesc"].Replace('\n', ' ');
			perkIcons[2].spriteName = "UI_ICON_marksman";
			perkTooltips[2].headerText = LocStrings.strings["dodgeThis"].ToUpper();
			perkTooltips[2].bodyText = LocStrings.strings["dodgeThisDesc"].Replace('\n', ' ');
			perkIcons[3].spriteName = "BC_Icon_firstShot";
			perkTooltips[3].headerText = LocStrings.strings["loneGunman"].ToUpper();
			perkTooltips[3].bodyText = LocStrings.strings["loneGunmanDesc"].Replace('\n', ' ');
			tacticIcons[0].spriteName = "BC_Icons_sprint";
			tacticTooltips[0].headerText = LocStrings.strings["sprint"].ToUpper();
			tacticTooltips[0].bodyText = LocStrings.strings["sprintDesc"].Replace('\n', ' ');
			tacticIcons[1].spriteName = "BC_Icon_firstShot";
			tacticTooltips[1].headerText = LocStrings.strings["firstShot"].ToUpper();
			tacticTooltips[1].bodyText = LocStrings.strings["firstShotDesc"].Replace('\n', ' ');
		}
		else if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Leader)
		{
			perkIcons[0].spriteName = "BC_Icons_moralBoost";
			perkTooltips[0].headerText = LocStrings.strings["closeKnit"].ToUpper();
			perkTooltips[0].bodyText = LocStrings.strings["closeKnitDesc"].Replace('\n', ' ');
			perkIcons[1].spriteName = "UI_Icon_suppressingFire";
			perkTooltips[1].headerText = LocStrings.strings["assistingFire"].ToUpper();
			perkTooltips[1].bodyText = LocStrings.strings["assistingFireDesc"].Replace('\n', ' ');
			perkIcons[2].spriteName = "BC_Icons_hold";
			perkTooltips[2].headerText = LocStrings.strings["intimidation"].ToUpper();
			perkTooltips[2].bodyText = LocStrings.strings["intimidationDesc"].Replace('\n', ' ');
			perkIcons[3].spriteName = "BC_Icons_drawFire";
			perkTooltips[3].headerText = LocStrings.strings["drawFirePro"].ToUpper();
			perkTooltips[3].bodyText = LocStrings.strings["drawFireProDesc"].Replace('\n', ' ');
			tacticIcons[0].spriteName = "BC_Icons_drawFire";
			tacticTooltips[0].headerText = LocStrings.strings["drawFire"].ToUpper();
			tacticTooltips[0].bodyText = LocStrings.strings["drawFireDesc"].Replace('\n', ' ');
			tacticIcons[1].spriteName = "BC_Icons_moralBoost";
			tacticTooltips[1].headerText = LocStrings.strings["moraleBoost"].ToUpper();
			tacticTooltips[1].bodyText = LocStrings.strings["moraleBoostDesc"].Replace('\n', ' ');
		}
		else if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Intelligence)
		{
			perkIcons[0].spriteName = "UI_ICON_marksman";
			perkTooltips[0].headerText = LocStrings.strings["lookout"].ToUpper();
			perkTooltips[0].bodyText = LocStrings.strings["lookoutDesc"].Replace('\n', ' ');
			perkIcons[1].spriteName = "BC_Icons_moralBoost";
			perkTooltips[1].headerText = LocStrings.strings["xpBoost"].ToUpper();
			perkTooltips[1].bodyText = LocStrings.strings["xpBoostDesc"].Replace('\n', ' ');
			perkIcons[2].spriteName = "UI_ICON_marksman";
			perkTooltips[2].headerText = LocStrings.strings["peripheralVision"].ToUpper();
			perkTooltips[2].bodyText = LocStrings.strings["peripheralVisionDesc"].Replace('\n', ' ');
			perkIcons[3].spriteName = "BC_Icons_sniper";
			perkTooltips[3].headerText = LocStrings.strings["sneaky"].ToUpper();
			perkTooltips[3].bodyText = LocStrings.strings["sneakyDesc"].Replace('\n', ' ');
			tacticIcons[0].spriteName = "BC_Icons_doorWedge";
			tacticTooltips[0].headerText = LocStrings.strings["doorWedge"].ToUpper();
			tacticTooltips[0].bodyText = LocStrings.strings["doorWedgeDesc"].Replace('\n', ' ');
			tacticIcons[1].spriteName = "BC_Icons_ghost";
			tacticTooltips[1].headerText = LocStrings.strings["ghost"].ToUpper();
			tacticTooltips[1].bodyText = LocStrings.strings["ghostDesc"].Replace('\n', ' ');
		}
		else if (squaddie.myNaturalClass() == CharacterInfo.EnumeratedSpec.Medic)
		{
			perkIcons[0].spriteName = "BC_Icons_large_med";
			perkTooltips[0].headerText = LocStrings.strings["medpackPlus"].ToUpper();
			perkTooltips[0].bodyText = LocStrings.strings["medpackPlusDesc"].Replace('\n', ' ');
			perkIcons[1].spriteName = "BC_Icons_sniper";
			perkTooltips[1].headerText = LocStrings.strings["innocuous"].ToUpper();
			perkTooltips[1].bodyText = LocStrings.strings["innocuousDesc"].Replace('\n', ' ');
			perkIcons[2].spriteName = "BC_Icons_moralBoost";
			perkTooltips[2].headerText = LocStrings.strings["survivor"].ToUpper();
			perkTooltips[2].bodyText = LocStrings.strings["survivorDesc"].Replace('\n', ' ');
			perkIcons[3].spriteName = "BC_Icons_stabilize";
			perkTooltips[3].headerText = LocStrings.strings["stabilizePro"].ToUpper();
			perkTooltips[3].bodyText = LocStrings.strings["stabilizeProDesc"].Replace('\n', ' ');
			tacticIcons[0].spriteName = "BC_Icons_stabilize";
			tacticTooltips[0].headerText = LocStrings.strings["stabilize"].ToUpper();
			tacticTooltips[0].bodyText = LocStrings.strings["stabilizeDesc"].Replace('\n', ' ');
			tacticIcons[1].spriteName = "BC_Icons_regeneration";
			tacticTooltips[1].headerText = LocStrings.strings["regeneration"].ToUpper();
			tacticTooltips[1].bodyText = LocStrings.strings["regenerationDesc"].Replace('\n', ' ');
		}
		else
		{
			perkIcons[0].spriteName = "UI_ICON_suppressingFire";
			perkTooltips[0].headerText = LocStrings.strings["suppressingDamage"].ToUpper();
			perkTooltips[0].bodyText = LocStrings.strings["suppressingDamageDesc"].Replace('\n', ' ');
			perkIcons[1].spriteName = "UI_ICON_cover_full";
			perkTooltips[1].headerText = LocStrings.strings["stronghold"].ToUpper();
			perkTooltips[1].bodyText = LocStrings.strings["strongholdDesc"].Replace('\n', ' ');
			perkIcons[2].spriteName = "UI_ICON_suppressingFire";
			perkTooltips[2].headerText = LocStrings.strings["suppressionExpert"].ToUpper();
			perkTooltips[2].bodyText = LocStrings.strings["suppressionExpertDesc"].Replace('\n', ' ');
			perkIcons[3].spriteName = "UI_ICON_cover_half";
			perkTooltips[3].headerText = LocStrings.strings["coverBuster"].ToUpper();
			perkTooltips[3].bodyText = LocStrings.strings["coverBusterDesc"].Replace('\n', ' ');
			tacticIcons[0].spriteName = "UI_ICON_suppressingFire";
			tacticTooltips[0].headerText = LocStrings.strings["suppressingFire"].ToUpper();
			tacticTooltips[0].bodyText = LocStrings.strings["suppressingFireDesc"].Replace('\n', ' ');
			tacticIcons[1].spriteName = "BC_Icons_surprise";
			tacticTooltips[1].headerText = LocStrings.strings["surprise"].ToUpper();
			tacticTooltips[1].bodyText = LocStrings.strings["surpriseDesc"].Replace('\n', ' ');
		}
		// Every perk starts dimmed and gets its level label shown, and the level checks below
		// light the unlocked ones.
		for (int i = 0; i < perkIcons.Length; i++)
		{
			perkIcons[i].color = new Color(0.2f, 0.2f, 0.2f);
			perkLvls[i].enabled = true;
			// Sprites that fit inside 50 by 50 keep their native size. Larger ones are shrunk so
			// their longer side is 50 and the aspect ratio is kept.
			if (perkIcons[i].sprite.inner.width <= 50f && perkIcons[i].sprite.inner.height <= 50f)
			{
				perkIcons[i].transform.localScale = new Vector3(perkIcons[i].sprite.inner.width, perkIcons[i].sprite.inner.height, 1f);
			}
			else if (perkIcons[i].sprite.inner.width > perkIcons[i].sprite.inner.height)
			{
				// Example: a 100 by 40 sprite gives an aspect of 2.5, so it is scaled to 50 by 20.
				float aspect = perkIcons[i].sprite.inner.width / perkIcons[i].sprite.inner.height;
				perkIcons[i].transform.localScale = new Vector3(50f, 50f / aspect, 1f);
			}
			else
			{
				float aspect = perkIcons[i].sprite.inner.height / perkIcons[i].sprite.inner.width;
				perkIcons[i].transform.localScale = new Vector3(50f / aspect, 50f, 1f);
			}
		}
		// Tactic icons use the same 50-unit fit, but this loop leaves their color alone.
		for (int j = 0; j < tacticIcons.Length; j++)
		{
			if (tacticIcons[j].sprite.inner.width <= 50f && tacticIcons[j].sprite.inner.height <= 50f)
			{
				tacticIcons[j].transform.localScale = new Vector3(tacticIcons[j].sprite.inner.width, tacticIcons[j].sprite.inner.height, 1f);
			}
			else if (tacticIcons[j].sprite.inner.width > tacticIcons[j].sprite.inner.height)
			{
				float aspect = tacticIcons[j].sprite.inner.width / tacticIcons[j].sprite.inner.height;
				tacticIcons[j].transform.localScale = new Vector3(50f, 50f / aspect, 1f);
			}
			else
			{
				float aspect = tacticIcons[j].sprite.inner.height / tacticIcons[j].sprite.inner.width;
				tacticIcons[j].transform.localScale = new Vector3(50f / aspect, 50f, 1f);
			}
		}
		// Tactic 0's color is not changed here, while tactic 1 is dimmed and lit only at level 30
		// or higher.
		tacticIcons[1].color = new Color(0.2f, 0.2f, 0.2f);
		tacticLvls[0].enabled = true;
		// Perk unlocks by level: below 5 none; 5 to 9 perk 0; 10 to 14 perks 0 and 1; 15 to 24
		// perks 0 to 2; 25 to 29 all four perks. Example: level 12 lights perks 0 and 1.
		if (squaddie.level < 5)
		{
			return;
		}
		if (squaddie.level < 10)
		{
			perkIcons[0].color = Color.white;
			return;
		}
		if (squaddie.level < 15)
		{
			perkIcons[0].color = Color.white;
			perkIcons[1].color = Color.white;
			return;
		}
		if (squaddie.level < 25)
		{
			perkIcons[0].color = Color.white;
			perkIcons[1].color = Color.white;
			perkIcons[2].color = Color.white;
			return;
		}
		if (squaddie.level < 30)
		{
			perkIcons[0].color = Color.white;
			perkIcons[1].color = Color.white;
			perkIcons[2].color = Color.white;
			perkIcons[3].color = Color.white;
			return;
		}
		// Level 30 and above also lights the second tactic.
		perkIcons[0].color = Color.white;
		perkIcons[1].color = Color.white;
		perkIcons[2].color = Color.white;
		perkIcons[3].color = Color.white;
		tacticIcons[1].color = Color.white;
	}
}

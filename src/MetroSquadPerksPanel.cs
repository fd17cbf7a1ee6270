/*
 * Shows a soldier's profile card: faction name and flag, portrait, name, specialization and level,
 * an experience bar, milestone dots, and the perk for one level. Start links the panel to the
 * selected squad save and to the squaddie save, and OnDestroy removes both links. Refresh reads
 * both saves, redraws every element, and ends with SetPerkIcon for the current level. SetPerkIcon
 * snaps a level to a perk milestone, picks the icon and localized text by the soldier's overridden
 * class, and fits the icon through ResizePerkIcon. ButtonPressed lets a "PerkButton,<level>" id
 * show the perk of another milestone.
 */
using UnityEngine;
using System;

[AddComponentMenu("MetroUI/Squad Stats Panel")]
public class MetroSquadPerksPanel : MonoBehaviour, IRefreshable
{
	/// <summary>
	/// Position of this soldier in the selected squad; together with the squad index it forms the
	/// squaddie save key, e.g. squad 2, soldier 1 gives "Sq2Squaddie1".
	/// </summary>
	public int soldierIndex;
	private MetroSaveData linkedMan;

	public TextMesh factionText;
	public UISprite usaFlag;
	public UITexture pMugFlat;
	public TextMesh pManName;
	public TextMesh pClassAndLevel;
	public TextMesh pCurrLevel;
	public TextMesh pNextLevel;
	public TextMesh pLevelUp;
	public UISprite pXpBar;
	public UISprite pManSexyLine;
	public UISprite pManTickMark;
	public UISprite pManGreenBlock;
	public UISprite[] pSexyDots;
	public UISprite perkIcon;
	public TextMesh perkName;
	public TextMesh perkDesc;
	public TextMesh perkLevel;
	public UISprite pSexyLine;
	/// <summary>
	/// Set after the first Refresh in Start. Unity calls OnEnable before Start on first activation,
	/// so OnEnable only redraws on later activations.
	/// </summary>
	bool started;
	
	public void Start() 
	{
		
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		squad.AddRefreshLink(this);
		linkedMan = MetroData.Instance.GetSave("Sq" + squad.SquadIndex + "Squaddie" + soldierIndex);
		linkedMan.AddRefreshLink(this);
		Refresh();
		started = true;
	}
	
	private void OnEnable()
	{
		if(started) Refresh();
	}
	
	private void OnDestroy()
	{
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		squad.RemoveRefreshLink(this);
		// linkedMan is still null if Start never ran.
		if (linkedMan != null) linkedMan.RemoveRefreshLink(this);
	}
	
	public void Refresh()
	{
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		MetroSaveDataSquaddie squaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squad.SquadIndex + "Squaddie" + soldierIndex);
		
		// The team name comes from the "Squad<index>" save, not from the SelectedSquad save.
		factionText.text = (MetroData.Instance.GetSave("Squad" + squad.SquadIndex) as MetroSaveDataSquad).teamName;
		usaFlag.enabled = true;
		 
		// Indices 1 to 3 share one flag, while 4 and 5 each get their own, with a shorter height
		// for 5. Any other index keeps whatever sprite is already set, and the flag stays enabled.
		if(squad.SquadIndex == 1 || squad.SquadIndex == 2 || squad.SquadIndex == 3)
		{
		usaFlag.spriteName = "BC_Sprites_flag_usa";
		usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
		}
		if(squad.SquadIndex == 4)
		{
		usaFlag.spriteName = "BC_Sprites_flag_canada";
		usaFlag.transform.localScale = new Vector3(63.205f, 42.219f, 1f);
		}
		if(squad.SquadIndex == 5)
		{
		usaFlag.spriteName = "BC_Sprites_flag_uk";
		usaFlag.transform.localScale = new Vector3(63.205f, 31.6f, 1f);
		}
		pMugFlat.material = Resources.Load("Portraits/Mug" + squaddie.portrait, typeof(Material)) as Material;
		pManName.text = squaddie.firstName.ToUpper() + " " + squaddie.lastName.ToUpper();
		pClassAndLevel.text = squaddie.mySpecializationString().ToUpper() + " " + GarnotixExtensions.colOrange + "/</color> LVL " + squaddie.level;
		pCurrLevel.text = "LVL " + squaddie.level;
		// Level 30 has no next level, so its label is left blank.
		if(squaddie.level==30){
		pNextLevel.text = String.Empty;
		}
		else{
		pNextLevel.text = "LVL " + (squaddie.level+1);
		}
		// exp is the progress through the current level, and Mathf.Lerp clamps it to 0..1. At 0.5
		// the tick sits at x 40 and the bar is 82.05 wide.
		float exp = CharacterInfo.staticPercentage(squaddie.level, squaddie.experience);
		float temp = 0.0f;
		temp = Mathf.Clamp(temp, 0.0f, exp);
		pManTickMark.transform.localPosition = new Vector3(Mathf.Lerp(-40f, 120f, exp), .32f, -7.91f); 
		pManSexyLine.transform.localScale = new Vector3(2f, Mathf.Lerp(.1f, 164f, exp), 1f);
		pXpBar.transform.localScale = new Vector3(Mathf.Lerp(.1f, 164f, exp), 16f, 1f);
		// The green block follows the tick, placed one unit to its left.
		pManGreenBlock.transform.localPosition = new Vector3(pManTickMark.transform.localPosition.x-1f, pManTickMark.transform.localPosition.y, -4.4f);
		pManGreenBlock.transform.localScale = new Vector3(Mathf.Lerp(.1f, 164f, temp), 16f, 1f);
		SetPerkIcon(squaddie.level, squaddie);
		
		// All dots are hidden first, then one is shown for each milestone reached at 5, 10, 15, 25
		// and 30. A level 30 soldier therefore needs at least five entries in pSexyDots.
		foreach(UISprite uis in pSexyDots) {
		uis.gameObject.SetActive(false);
		}
		
		if(squaddie.level >= 5){
		pSexyDots[0].gameObject.SetActive(true);
		} 
		
		if(squaddie.level >= 10){
		pSexyDots[1].gameObject.SetActive(true);
		}
		
		if(squaddie.level >= 15){
		pSexyDots[2].gameObject.SetActive(true);
		}

		if(squaddie.level >= 25){
		pSexyDots[3].gameObject.SetActive(true);
		}

		
		if(squaddie.level == 30){
		pSexyDots[4].gameObject.SetActive(true);
		}
		
		// Length grows with level out of 30: level 15 gives t = 0.5 and a length of 455.55.
		pSexyLine.transform.localScale = new Vector3(4f, Mathf.Lerp(.1f, 911f, (float)squaddie.level/(float)30), 1f);
	}
	
	/// <summary>
	/// Rounds the level down to the last perk milestone, and anything under 5 shows the level 5
	/// perk: 20 becomes 15 and 27 becomes 25, while 5, 10, 15, 25 and 30 stay as they are. A level
	/// above 30 matches no perk branch, so the icon and texts keep their previous values while
	/// perkLevel still shows that level.
	/// </summary>
	private void SetPerkIcon(int level, MetroSaveDataSquaddie squadMan) {
	if(level > 25 && level < 30) level = 25;
		else
		if(level > 15 && level < 25) level = 15;
		else
		if(level > 10 && level < 15) level = 10;
		else
		if(level > 5 && level < 10) level = 5;
		else if(level < 5) level = 5;
		perkLevel.text = level.ToString();
		// Perks are chosen by myOverridenClass(). Each listed class has five milestone perks, each
		// with a sprite plus name and description keys in LocStrings; the name is uppercased. A
		// class that is not listed leaves the previous perk on screen.
		var myPerk = squadMan.myOverridenClass();
		
		if(myPerk == CharacterInfo.EnumeratedSpec.Breacher) {
		if(level == 5) {
			perkIcon.spriteName = "BC_Icons_grenade";
			perkName.text = LocStrings.strings["fragPro"].ToUpper();
			perkDesc.text = LocStrings.strings["fragProDesc"];
		} else
		if(level == 10) {
			perkIcon.spriteName = "BC_Icons_flashbang";
			perkName.text = LocStrings.strings["flasher"].ToUpper();
			perkDesc.text = LocStrings.strings["flasherDesc"];
		} else
		if(level == 15) {
			perkIcon.spriteName = "BC_Icons_hold";
			perkName.text = LocStrings.strings["hardShelled"].ToUpper();
			perkDesc.text = LocStrings.strings["hardShelledDesc"];
		} else
		if(level == 25) {
			perkIcon.spriteName = "UI_ICON_cover_full";
			perkName.text = LocStrings.strings["coverPro"].ToUpper();
			perkDesc.text = LocStrings.strings["coverProDesc"];
		} else
		if(level == 30) {
			perkIcon.spriteName = "BC_Icons_catch";
			perkName.text = LocStrings.strings["catch"].ToUpper();
			perkDesc.text = LocStrings.strings["catchDesc"];
		}
		} else
		if(myPerk == CharacterInfo.EnumeratedSpec.DirectAction) {
		if(level == 5) {
			perkIcon.spriteName = "UI_Icon_suppressingFire";
			perkName.text = LocStrings.strings["underPressure"].ToUpper();
			perkDesc.text = LocStrings.strings["underPressureDesc"];
		} else
		if(level == 10) {
			perkIcon.spriteName = "BC_Icons_arrowNext";
			perkName.text = LocStrings.strings["killstreak"].ToUpper();
			perkDesc.text = LocStrings.strings["killstreakDesc"];
		} else
		if(level == 15) {
			perkIcon.spriteName = "UI_ICON_marksman";
			perkName.text = LocStrings.strings["dodgeThis"].ToUpper();
			perkDesc.text = LocStrings.strings["dodgeThisDesc"];
		} else
		if(level == 25) {
			perkIcon.spriteName = "BC_Icon_firstShot";
			perkName.text = LocStrings.strings["loneGunman"].ToUpper();
			perkDesc.text = LocStrings.strings["loneGunmanDesc"];
		} else
		if(level == 30) {
			perkIcon.spriteName = "BC_Icon_firstShot";
			perkName.text = LocStrings.strings["firstShot"].ToUpper();
			perkDesc.text = LocStrings.strings["firstShotDesc"];
		}
		} else
		if(myPerk == CharacterInfo.EnumeratedSpec.Field) {
		if(level == 5) {
			perkIcon.spriteName = "BC_Icons_moralBoost";
			perkName.text = LocStrings.strings["closeKnit"].ToUpper();
			perkDesc.text = LocStrings.strings["closeKnitDesc"];
		} else
		if(level == 10) {
			perkIcon.spriteName = "UI_Icon_suppressingFire";
			perkName.text = LocStrings.strings["assistingFire"].ToUpper();
			perkDesc.text = LocStrings.strings["assistingFireDesc"];
		} else
		if(level == 15) {
			perkIcon.spriteName = "BC_Icons_hold";
			perkName.text = LocStrings.strings["intimidation"].ToUpper();
			perkDesc.text = LocStrings.strings["intimidationDesc"];
		} else
		if(level == 25) {
			perkIcon.spriteName = "BC_Icons_drawFire";
			perkName.text = LocStrings.strings["drawFirePro"].ToUpper();
			perkDesc.text = LocStrings.strings["drawFireProDesc"];	
		} else
		if(level == 30) {
			perkIcon.spriteName = "BC_Icons_moralBoost";
			perkName.text = LocStrings.strings["moraleBoost"].ToUpper();
			perkDesc.text = LocStrings.strings["moraleBoostDesc"];
		}
		} else
		if(myPerk == CharacterInfo.EnumeratedSpec.Intelligence) {
		if(level == 5) {
			perkIcon.spriteName = "UI_ICON_marksman";
			perkName.text = LocStrings.strings["lookout"].ToUpper();
			perkDesc.text = LocStrings.strings["lookoutDesc"];
		} else
		if(level == 10) {
			perkIcon.spriteName = "BC_Icons_moralBoost";
			perkName.text = LocStrings.strings["xpBoost"].ToUpper();
			perkDesc.text = LocStrings.strings["xpBoostDesc"];
		} else
		if(level == 15) {
			perkIcon.spriteName = "UI_ICON_marksman";
			perkName.text = LocStrings.strings["peripheralVision"].ToUpper();
			perkDesc.text = LocStrings.strings["peripheralVisionDesc"];
		} else
		if(level == 25) {
			perkIcon.spriteName = "BC_Icons_sniper";
			perkName.text = LocStrings.strings["sneaky"].ToUpper();
			perkDesc.text = LocStrings.strings["sneakyDesc"];
		} else
		if(level == 30) {
			perkIcon.spriteName = "BC_Icons_ghost";
			perkName.text = LocStrings.strings["ghost"].ToUpper();
			perkDesc.text = LocStrings.strings["ghostDesc"];
		}
		} else
		if(myPerk == CharacterInfo.EnumeratedSpec.Medic) {
		if(level == 5) {
			perkIcon.spriteName = "BC_Icons_large_med";
			perkName.text = LocStrings.strings["medpackPlus"].ToUpper();
			perkDesc.text = LocStrings.strings["medpackPlusDesc"];
		} else
		if(level == 10) {
			perkIcon.spriteName = "BC_Icons_sniper";
			perkName.text = LocStrings.strings["innocuous"].ToUpper();
			perkDesc.text = LocStrings.strings["innocuousDesc"];
		} else
		if(level == 15) {
			perkIcon.spriteName = "BC_Icons_moralBoost";
			perkName.text = LocStrings.strings["survivor"].ToUpper();
			perkDesc.text = LocStrings.strings["survivorDesc"];
		} else
		if(level == 25) {
			perkIcon.spriteName = "BC_Icons_stabilize";
			perkName.text = LocStrings.strings["stabilizePro"].ToUpper();
			perkDesc.text = LocStrings.strings["stabilizeProDesc"];
		} else
		if(level == 30) {
			perkIcon.spriteName = "BC_Icons_regeneration";
			perkName.text = LocStrings.strings["regeneration"].ToUpper();
			perkDesc.text = LocStrings.strings["regenerationDesc"];
		}
		} else
		if(myPerk == CharacterInfo.EnumeratedSpec.WeaponsSergeant) {
		if(level == 5) {
			perkIcon.spriteName = "UI_ICON_suppressingFire";
			perkName.text = LocStrings.strings["suppressingDamage"].ToUpper();
			perkDesc.text = LocStrings.strings["suppressingDamageDesc"];
		} else
		if(level == 10) {
			perkIcon.spriteName = "UI_ICON_cover_full";
			perkName.text = LocStrings.strings["stronghold"].ToUpper();
			perkDesc.text = LocStrings.strings["strongholdDesc"];
		} else
		if(level == 15) {
			perkIcon.spriteName = "UI_ICON_suppressingFire";
			perkName.text = LocStrings.strings["suppressionExpert"].ToUpper();
			perkDesc.text = LocStrings.strings["suppressionExpertDesc"];
		} else
		if(level == 25) {
			perkIcon.spriteName = "UI_ICON_cover_half";
			perkName.text = LocStrings.strings["coverBuster"].ToUpper();
			perkDesc.text = LocStrings.strings["coverBusterDesc"];
		} else
		if(level == 30) {
			perkIcon.spriteName = "BC_Icons_surprise";
			perkName.text = LocStrings.strings["surprise"].ToUpper();
			perkDesc.text = LocStrings.strings["surpriseDesc"];
		}
		}
		// Runs after the sprite name is set, so the size of the new sprite is used.
		ResizePerkIcon(perkIcon);
	}
	
	/// <summary>
	/// Fits the perk sprite into a 90 by 90 box. A sprite that already fits keeps its own size,
	/// e.g. 60 by 40. A larger one is scaled so its longer side is 90: 180 by 90 gives ratio 2 and
	/// a scale of 90 by 45, and 60 by 120 gives 45 by 90.
	/// </summary>
	private void ResizePerkIcon(UISprite icon) {
	if(perkIcon.sprite.inner.width <= 90f && perkIcon.sprite.inner.height <= 90f) {
		perkIcon.transform.localScale = new Vector3(perkIcon.sprite.inner.width,perkIcon.sprite.inner.height, 1f);
	} else 
	if(perkIcon.sprite.inner.width > perkIcon.sprite.inner.height) {
	float ratio = perkIcon.sprite.inner.width / perkIcon.sprite.inner.height;
		perkIcon.transform.localScale = new Vector3(90f,90f/ratio, 1f);
	} else
	{
	float ratio = perkIcon.sprite.inner.height / perkIcon.sprite.inner.width;
		perkIcon.transform.localScale = new Vector3(90f/ratio, 90f, 1f);
	}
	}
	
	/// <summary>
	/// Handles button ids such as "PerkButton,15": the part after the comma is parsed as a level,
	/// and the perk for that level's milestone is shown for this panel's soldier. Ids without that
	/// prefix are ignored.
	/// </summary>
	private void ButtonPressed(string buttonId)
	{
		if(buttonId.StartsWith("PerkButton,"))
		{
			string[] extra = buttonId.Split(',');
			// int.Parse throws if the text after the comma is not a whole number.
			int perkLevel = int.Parse(extra[1]);
			
			MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
			MetroSaveDataSquaddie squaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squad.SquadIndex + "Squaddie" + soldierIndex);
			
			SetPerkIcon(perkLevel, squaddie);
		}
	}
}

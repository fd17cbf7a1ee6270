/*
 * Fills one squad-member card from the selected squad's save data: the soldier's primary weapon,
 * two consumable slots, and a grid of weapon stat rows. Start links the panel to the squad save
 * and to the squaddie save keyed "Sq<squad>Squaddie<index>", and OnDestroy removes both links.
 * Refresh works out the gun and draws its icons and labels. It then calls RecalcStats, which
 * builds a temporary gun object, reads its stats and hands each one to AddStat to place a row
 * under the PrimaryWeapon child. Refresh ends by refreshing the child Soldier preview.
 */
using UnityEngine;
using System;

[AddComponentMenu("MetroUI/Squad Member Panel")]
public class MetroSquadMemberPanel : MonoBehaviour, IRefreshable 
{
	/// <summary>
	/// Prefab cloned by AddStat when no Stat&lt;i&gt; row exists yet; it must contain StatBlocks,
	/// Name and Description children.
	/// </summary>
	public GameObject statPrefab;
	public int soldierIndex;
	/// <summary>
	/// Set only in Start, so it stays null if the object is destroyed before Start ran, which is
	/// why OnDestroy checks it.
	/// </summary>
	private MetroSaveData linkedMan;
	
	public void Awake()
	{
		// Gives the index to the child Soldier preview early; Refresh sets it again before
		// refreshing that preview.
		MetroSoldierPreview pre = MetroHelper.GetComponent<MetroSoldierPreview>(this.transform, "Soldier");
		pre.squaddieIndex = soldierIndex;
	}
	
	public void Start()
	{
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		squad.AddRefreshLink(this);
		linkedMan = MetroData.Instance.GetSave("Sq" + squad.SquadIndex + "Squaddie" + soldierIndex);
		linkedMan.AddRefreshLink(this);
		Refresh();
	}

	/// <summary>
	/// On first activation Unity calls OnEnable before Start, so this Refresh runs before the links
	/// are added; after that it redraws each time the panel is shown again.
	/// </summary>
	private void OnEnable()
	{
		Refresh();
	}
	
	private void OnDestroy()
	{
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		squad.RemoveRefreshLink(this);
		if (linkedMan != null) linkedMan.RemoveRefreshLink(this);
	}
	
	public void Refresh()
	{
		UISprite weapIcon = MetroHelper.GetComponent<UISprite>(this.transform, "WeaponIcon");
		TextMesh textName = MetroHelper.GetComponent<TextMesh>(this.transform, "WeaponNameLabel");
		UISprite weapIcon1 = MetroHelper.GetComponent<UISprite>(this.transform, "Slot1Icon");
		UISprite weapIcon2 = MetroHelper.GetComponent<UISprite>(this.transform, "Slot2Icon");
		TextMesh textName0 = MetroHelper.GetComponent<TextMesh>(this.transform, "Slot1Label");
		TextMesh textName1 = MetroHelper.GetComponent<TextMesh>(this.transform, "Slot2Label");
		MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		int squadSize = squad.SquadIndex;
		MetroSaveDataSquaddie squaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadSize + "Squaddie" + soldierIndex);
		
		// Looks for the base gun in the Guns list first, then in the Premium list if that returns
		// null. An unknown gunId leaves iItem null and only writes a log line.
		MetroListDataItem iItem = null;
		if (MetroSaveDataGuns.GunSave.ContainsKey(squaddie.gunId))
			iItem = MetroData.Instance.Get("Guns", MetroSaveDataGuns.GunSave[squaddie.gunId].baseGunId);
		else
			Debug.Log("Gun save dictionary does not contain key for " + squaddie.gunId);
		if (iItem == null && MetroSaveDataGuns.GunSave.ContainsKey(squaddie.gunId))
			iItem = MetroData.Instance.Get("Premium", MetroSaveDataGuns.GunSave[squaddie.gunId].baseGunId);

		// Both consumable slots are drawn only when the Slot1Icon child exists. An empty slot code
		// hides its icon and shows the SLOT placeholder label instead.
		if(weapIcon1 != null)
		{
			string weap0Code = squaddie.invSlot0;
			string weap1Code = squaddie.invSlot1;
		if(weap0Code != String.Empty) {
			MetroListDataItem weap0 = MetroData.Instance.Get("Consumables", weap0Code);
			textName0.text = String.Empty;
			weapIcon1.enabled = true;

			string name1 = weap0.icon;
			// Strips the _black and _flashy variants so the plain sprite is used, e.g. "X_black"
			// becomes "X".
			name1 = name1.Replace("_black", String.Empty);
			name1 = name1.Replace("_flashy", String.Empty);
			weapIcon1.spriteName = name1;
			// Keeps the sprite's aspect ratio at the current height: a 120 by 60 sprite gives
			// ratio 2, so x becomes twice y.
			float ratio = weapIcon1.sprite.inner.width /weapIcon1.sprite.inner.height;
            weapIcon1.transform.localScale = new Vector3(weapIcon1.transform.localScale.y * ratio,weapIcon1.transform.localScale.y, weapIcon1.transform.localScale.z);
		}
		else
		{
			textName0.text = "SLOT 1";
			weapIcon1.enabled = false;
		}
		
		if(weap1Code != String.Empty) {
			MetroListDataItem weap1 = MetroData.Instance.Get("Consumables", weap1Code);
			textName1.text = String.Empty;
			weapIcon2.enabled = true;

			string name2 = weap1.icon;
			name2 = name2.Replace("_black", String.Empty);
			name2 = name2.Replace("_flashy", String.Empty);
			 
			weapIcon2.spriteName = name2;
			float ratio = weapIcon2.sprite.inner.width /weapIcon2.sprite.inner.height;
			weapIcon2.transform.localScale = new Vector3(weapIcon2.transform.localScale.y * ratio,weapIcon2.transform.localScale.y, weapIcon2.transform.localScale.z);
		}
		else
		{
			textName1.text = "SLOT 2";
			weapIcon2.enabled = false;
		}
		}
	bool statsAreSet = false;
		// Falls back to the 1M4A1 entry of the Guns list when no item was found, so the icon and
		// stat code below has a weapon to read.
		if(!iItem) iItem = (MetroListDataWeapon)MetroData.Instance.Get("Guns", "1M4A1");
		if(weapIcon != null)
		{
			string unique = iItem.icon;
			
			// A saved custom gun whose originalGunId is in the Guns list supplies both the icon
			// and the stats with its parts fitted. Otherwise the icon stays iItem's, and the stats
			// are computed below without parts.
			if(MetroSaveDataGuns.GunSave.ContainsKey(squaddie.gunId))
			{
				MetroGunSaveInfo customGun = MetroSaveDataGuns.GunSave[squaddie.gunId];
				MetroListDataWeapon baseGun = (MetroListDataWeapon)MetroData.Instance.Get("Guns", customGun.originalGunId);
				
				if(baseGun != null)
				{
					unique = baseGun.icon;
				    RecalcStats(baseGun, customGun);
					statsAreSet = true;
				}
			}

			// The atlas always comes from iItem, even when the sprite name is taken from the base
			// gun.
			weapIcon.atlas = iItem.getIconAtlas();
			weapIcon.spriteName = unique;
			weapIcon.transform.localScale = new Vector3(180f, 100f, 0);
			
			if(textName != null)
			{
				if(MetroSaveDataGuns.GunSave.ContainsKey(squaddie.gunId))
					textName.text = MetroSaveDataGuns.GunSave[squaddie.gunId].customName + string.Empty;
				else
					textName.text = string.Empty;
			}
		}
		
		// Covers a missing WeaponIcon, a gun absent from the save, or an unknown originalGunId. In
		// these cases the stats come from iItem with no custom parts, which requires iItem to cast
		// to MetroListDataWeapon.
		if(!statsAreSet) {

		  RecalcStats((MetroListDataWeapon)iItem, null);
			statsAreSet = true;
		}
			
		MetroSoldierPreview soldierPreview = MetroHelper.GetComponent<MetroSoldierPreview>(this.transform, "Soldier");
		soldierPreview.squaddieIndex = soldierIndex;
		soldierPreview.Refresh();
	}
	
	
	/// <summary>
	/// Spawns a copy of the weapon's preview prefab and applies the saved color and parts when
	/// customGun is given. It then reads the base and modified stats into a temporary weapon whose
	/// stat rows are drawn through AddStat.
	/// </summary>
	public void RecalcStats(MetroListDataWeapon aWeapon, MetroGunSaveInfo customGun)
	{
		GameObject gun = GameObject.Instantiate(Resources.Load(aWeapon.previewResourceString) as GameObject) as GameObject;
		Gun gunScript = gun.GetComponent<Gun>();

		if(customGun != null)
		{

		// Parts that have an id are attached: grip, suppressor, sights, IR and light with an "MK_"
		// prefix and their saved color, trigger and gas with the raw id and -1. An empty id
		// detaches that slot's part.
		gunScript.SetColor(EquipmentPiece.EquipmentType.Gun, customGun.baseGunColor);
			if(customGun.gripId != string.Empty)
				gunScript.AttachPart("MK_" + customGun.gripId, customGun.gripColor);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.Grip);
			if(customGun.suppId != string.Empty)
				gunScript.AttachPart("MK_" + customGun.suppId, customGun.suppColor);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.Muzzle);
			if(customGun.sightsId != string.Empty)
				gunScript.AttachPart("MK_" + customGun.sightsId, customGun.sightsColor);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.SightsOptics);
			if(customGun.irId != string.Empty)
				gunScript.AttachPart("MK_" + customGun.irId, customGun.irColor);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.UpperRail);
			if(customGun.lightId != string.Empty)
				gunScript.AttachPart("MK_" + customGun.lightId, customGun.lightColor);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.SideRail);
			if(customGun.triggerId != string.Empty)
				gunScript.AttachPart(customGun.triggerId, -1);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.Trigger);
			if(customGun.gasId != string.Empty)
				gunScript.AttachPart(customGun.gasId, -1);
			else
				gunScript.DetachPart(EquipmentPiece.EquipmentType.GasSystem);
		}
		MetroListDataWeapon tmpWeap = new MetroListDataWeapon();  //The original should not be changed in case the player unequips something, so we make a TMP weap
		tmpWeap.usesBaseStats = true;
		
			tmpWeap.baseAccuracy = gunScript.accuracy; 
			 tmpWeap.baseDamage = gunScript.power; 
			 tmpWeap.baseFireDelay = gunScript.timeBetweenShots; 
			 tmpWeap.baseNoise = gunScript.noise; 
			 tmpWeap.baseWeight = gunScript.speedImpact;
		
			 tmpWeap.accuracy = gunScript.ModifiedAccuracy;
			 tmpWeap.damage =  gunScript.ModifiedPower;
			 tmpWeap.fireDelay = gunScript.ModifiedTimeBetweenShots;
			 tmpWeap.noise = gunScript.ModifiedNoiseUnmultiplied;
			 tmpWeap.range = gunScript.range;
		
		for(int index = 0; index < tmpWeap.GetStatCount(); ++index)
        {
            AddStat(index, tmpWeap.GetStatName(index).ToUpper(), tmpWeap.GetStatValue(index), tmpWeap.GetStatDesc(index),  tmpWeap.GetAttribute(index));
        }       
        // The spawned gun is only used for reading stats; Unity's Destroy removes it at the end of
        // the frame.
        GameObject.Destroy(gun);
	}
	
	
	/// <summary>
	/// Reuses the Stat&lt;aIndex&gt; child under PrimaryWeapon when it exists, so repeated
	/// refreshes update rows instead of adding new ones. Without PrimaryWeapon nothing is drawn.
	/// </summary>
	private void AddStat(int aIndex, string aName, float aValue, string desc, string attribute)
    {

			GameObject obj;
		Transform gunStat = MetroHelper.GetChild(this.transform, "PrimaryWeapon");

		if(gunStat == null)
		{
			return;
		}

        //If it already exists!
        Transform child = MetroHelper.GetChild(gunStat, "Stat" + aIndex);
        if (child == null)
        {
            obj = (GameObject)GameObject.Instantiate(statPrefab);
        }
        else
        {
            obj = child.gameObject;
        }
        obj.name = "Stat" + aIndex;
        obj.transform.parent = gunStat;
        // Places three rows per column, 236 apart horizontally and 85 apart vertically, offset by
        // one: index 0 lands at (30, -165), 1 at (30, -250), 2 at (266, -80) and 3 at (266, -165).
        obj.transform.localPosition = new Vector3(30f + ((aIndex + 1) / 3) * 236f, -80f - ((aIndex + 1) % 3) * 85, 0);
		int i = PlayerValues.CurrentlySelectedSquadIndex;
			obj.transform.localScale = new Vector3(1,1,1);
		
        MetroStatBlocks statBlocks = MetroHelper.GetComponent<MetroStatBlocks>(obj.transform, "StatBlocks");
        TextMesh nameText = MetroHelper.GetComponent<TextMesh>(obj.transform, "Name");
        TextMesh descText = MetroHelper.GetComponent<TextMesh>(obj.transform, "Description");
        
        nameText.text = aName;
        descText.text = desc;
        statBlocks.setPercent(aValue);
        statBlocks.setSpriteIcon(attribute);
        
    }
}

/*
 * Base component for entries in the store and list UI. It tracks whether the item is owned and
 * whether it is hidden by an IAP card, a star threshold or a lock pref. On purchase it spends
 * silver, writes the inventory or a personal pref, sends analytics events, refreshes registered
 * IRefreshable listeners and then saves all data. On equip it assigns the item to a slot of a
 * squad member, based on the category taken from altCategory or the parent object's name.
 * Subclasses override the virtual stat methods to supply stats for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



[AddComponentMenu("MetroUI/Data Item")]
public class MetroListDataItem : MonoBehaviour
{
	public enum ItemAtlas
	{
		none,
		gun,
		consumables,
		gear,
		gear2,
		patches
	}

	public string associatedIAPCard;
	public MetroIapCard myIAPCard;
	public bool isFrozenSynapse;
	public bool hiddenFromMarketplace;
	public bool unavailableInFreeVersion;
	/// <summary>
	/// Because of the new modifier, this.name in this class reads this serialized field and not the
	/// GameObject's name; some code here uses this.name and some uses gameObject.name as the
	/// inventory key.
	/// </summary>
	public new string name;
	public string description;
	public Vector3 previewPosition = new Vector3(463.0f, -212.0f, -40.0f);
	public float previewScale = 500.0f;
	public float iconScaleMultiplier = 1.0f;

	/// <summary>
	/// colorOptions is a per-instance array, while colors is one static table shared by every item.
	/// </summary>
	public Color[] colorOptions = new Color[10];
	public static Color[] colors = new Color[]
	{
		new Color(79.0f / 255.0f, 103.0f / 255.0f, 75.0f / 255.0f),
		new Color(190.0f / 255.0f, 182.0f / 255.0f, 132.0f / 255.0f),
		new Color(183.0f / 255.0f, 79.0f / 255.0f, 79.0f / 255.0f),
		new Color(132.0f / 255.0f, 171.0f / 255.0f, 190.0f / 255.0f),
		new Color(255.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f),
		new Color(0.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f),
		new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f),
		new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f),
		new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f),
		new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f)
		
	};

	/// <summary>
	/// Checks the IAP card first: when a card is found, the card alone decides the result, and the
	/// card reference is cleared again before returning. Otherwise the star threshold is checked,
	/// and finally the iapLock pref.
	/// </summary>
	public bool HiddenObject
	{
		get
		{
			setIapCard();
			if (myIAPCard != null)
			{
				// A stored value of 1 under the card's iapId hides the item; any other value,
				// including the default 0, shows it.
				if (PizzaPrefs.GetInt(myIAPCard.iapId, 0) == 1)
				{
					clearIAPCard();
					return true;
				}
				else
				{
					clearIAPCard();
					return false;
				}
			}
			else if (invisibleBeforeStarThreshold && starsRequired > PlayerValues.totalStars)
			{
				return true;
			}
			if (iapLock == string.Empty)
				return false;
			else
			{
				// Hides the item until the pref named by iapLock is set to something other than 0.
				return PizzaPrefs.GetInt(iapLock, 0) == 0;
			}
		}
	}
	
	public bool personalPurchase;
	public string personalPlayerPref = string.Empty;
	public bool multiPurchase = true;
	public int count = 1;
	
	public int silverCost;
	public int starsRequired;
	public bool invisibleBeforeStarThreshold;	//hides the item from players until they reach the star threshold
	public string iapId;
	public string iapLock;
	
	public string previewResourceString;
	public string previewSquadImage;
	
	public bool owned;
	public bool globalConsumable = false;
	public bool isGun;
	[System.NonSerialized]
	public string altCategory;
	public int playerPrefsQty;
	public ItemAtlas myAtlas;
	public int patchID;

	private List<IRefreshable> refreshList = new List<IRefreshable>();
	
	#region MonoBehaviour loop
	/// <summary>
	/// Ownership comes from the inventory count under the name field, but any item with a silver
	/// cost of zero or less counts as owned.
	/// </summary>
	void Start()
	{
		MetroSaveDataInventory lSave = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
		owned = lSave.HasItem(this.name) > 0;
		if (silverCost <= 0)
		{
			owned = true;
		}
	}
	#endregion



	/// <summary>
	/// Defaults for items that have no stats; GetStatValue returns a full bar of 1.
	/// </summary>
	public virtual int GetStatCount()						{  return 0;  }	
	public virtual string GetStatName(int aIndex)			{  return "Default";  }
    public virtual string GetAttribute(int aIndex)          {  return "Default";  }
    public virtual string GetStatDesc(int aIndex)			{  return string.Empty;  }		//What the value of the stat is (IE: Speed Diff: -2m/s)
	public virtual string GetStatDescPC(int aIndex)			{  return string.Empty;  }
	public virtual float GetStatValue(int aIndex)			{  return 1.0f;  }				//What percent (0-1) to show in the display box

	
	/// <summary>
	/// Only works on an object that is a MetroListDataWeapon, since the cast result and
	/// GetComponent are used without a check.
	/// </summary>
	public void addGun()
	{
		MetroSaveDataGuns lSaveGun = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");
		MetroGunSaveInfo saveGun = new MetroGunSaveInfo();
		
		MetroListDataWeapon listWeapon = this as MetroListDataWeapon;
		
		saveGun.accuracy = listWeapon.accuracy;
		saveGun.noise = listWeapon.noise;
		saveGun.damage = listWeapon.damage;
		saveGun.fireDelay = listWeapon.fireDelay;

		saveGun.originalGunId = listWeapon.gameObject.name;
		
		// An empty baseGunId in includedParts means the gun came without parts. It is saved with
		// its own stats, and with its own object name as both its base ID and its original ID.
		if (this.gameObject.GetComponent<MetroListDataWeapon>().includedParts.baseGunId == string.Empty)		//This weapon has no includedParts...it is a Base class gun
		{
			saveGun.baseGunId = this.gameObject.name;
			lSaveGun.Add(saveGun, string.Empty, true, 0); //For base guns
		}
		else																								//This weapon is one that came with parts
		{
			// For a gun sold with parts, the includedParts save info is used in place of the stats
			// built above, with only its originalGunId set.
			saveGun = this.gameObject.GetComponent<MetroListDataWeapon>().includedParts;
			saveGun.originalGunId = listWeapon.gameObject.name;
			lSaveGun.Add(saveGun, this.name, true, 0);
		}
	}
	
	public virtual void OnPurchase()
	{
		OnPurchase(0);
	}
	
	/// <summary>
	/// Takes one of two paths. With no personalPlayerPref, the item goes into the gun database or
	/// the inventory and analytics events are sent; with a personalPlayerPref, a pref counter is
	/// increased instead. Both paths subtract silverCost, update the header bar if one exists,
	/// refresh listeners and then save everything.
	/// </summary>
	public virtual void OnPurchase(int aColor)
	{
		if (personalPlayerPref == string.Empty)
		{
			Dictionary<string, object> infoData = new Dictionary<string, object>();

			// see if it's a weapon or not - that's important!
			if (isGun)
			{
				infoData.Add("type", "Weapon");
				addGun();
			}
			else
			{
				infoData.Add("type", GetCategory());
				// add it to the inventory in the save file
				MetroSaveDataInventory lSaveInventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
				// only add the item if it isn't owned yet, unless it can be bought multiple times
				if (lSaveInventory.HasItem(this.gameObject.name) == 0 || multiPurchase)
				{
					lSaveInventory.AddItem(this.gameObject.name,GetCategory(), aColor);
				}
			}
			
			// Apsalar measurements - resource purchase
			infoData.Add("item", this.gameObject.name);
			infoData.Add("stars_before_purchase",PlayerValues.totalStars);
			infoData.Add("virtual_money_before_purchase",PlayerValues.silver);
			
			int resourcepurchases = PlayerValues.totalVirtPurchases;
			int iappurchases = PlayerValues.totalRealPurchases;
			infoData.Add("num_prev_virtual_purchases",""+resourcepurchases);
			infoData.Add("num_prev_real_purchases",""+iappurchases);
			infoData.Add("num_completed_missions", PlayerValues.totalCompletedMissions);
			infoData.Add("num_squads",PlayerValues.numTotalTeams);
			infoData.Add("num_sessions_total", PlayerValues.totalLaunches);
			
			Apsalar.SendEvent(infoData,"purchase_virtual_all");
			
			// The "type" key is dropped so that the second, category-specific event is sent with
			// the same data minus the type.
			infoData.Remove("type");
			Apsalar.SendEvent(infoData,"purchase_virtual_" + GetCategory());
			
			
			// subtract the cost from the player's inventory
			MetroData.Instance.Silver -= silverCost;
			
			Dictionary<string, object> infoData2 = new Dictionary<string,object>();
			infoData2.Add("spent_on",GetCategory());
			infoData2.Add("amount",""+silverCost);
			Apsalar.SendEvent(infoData2,"virtual_currency_spent");
			PlayerValues.totalVirtPurchases++;
			
			// update the current confirmed silver
			if (MetroHeaderBar.Instance != null)
			{
				MetroHeaderBar.Instance.UpdateBar();
			}
		}
		else
		{
			// Adds playerPrefsQty to the stored count; for example, a stored 2 with a quantity of
			// 3 becomes 5.
			PizzaPrefs.SetInt("savItem_" + personalPlayerPref, PizzaPrefs.GetInt("savItem_" + personalPlayerPref, 0) + playerPrefsQty);
			MetroData.Instance.Silver -= silverCost;
			
			Dictionary<string, object> infoData2 = new Dictionary<string,object>();
			infoData2.Add("spent_on",GetCategory());
			infoData2.Add("amount",silverCost);
			Apsalar.SendEvent(infoData2,"virtual_currency_spent");
			
			if (MetroHeaderBar.Instance != null)
			{
				MetroHeaderBar.Instance.UpdateBar();
			}
		}
		
		// at this point, the item has been purchased and added to the player's inventory
		RefreshLinks();
		
		// save the inventory
		MetroData.Instance.SaveAll();
	}
	
	public virtual void BoughtTheThing()
	{
		MetroSaveDataInventory lSaveInventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
		if (lSaveInventory.HasItem(this.gameObject.name) == 0 || multiPurchase)
		{
			lSaveInventory.AddItem(this.gameObject.name,GetCategory(), 0);
		}
	}
	
	/// <summary>
	/// The variant, when given, is the item name stored in place of this.name. After a known
	/// category is handled, the selected squad is refreshed, this item is removed from the
	/// inventory and the previous item in that slot is returned to it, and then everything is
	/// saved. For an unknown category the method returns before any of that happens.
	/// </summary>
	public virtual void OnEquip(int aSoldier, int aConsumableSlot = 0, bool useCurrentlyViewingSquad = false, string variant = null)
	{
		string item_equipped = variant == null ? this.name : variant;
		Debug.Log(this.name + " !!!!");
		int lCurrentPlayerSquad = PlayerValues.CurrentlySelectedSquadIndex;
		if (useCurrentlyViewingSquad)
		{
			lCurrentPlayerSquad = PCSquadPage.squadViewingIndex;
		}
		MetroSaveDataSquaddie lSaveSquad = MetroData.Instance.GetSquaddie(lCurrentPlayerSquad , aSoldier);
		MetroSaveDataInventory lSaveInventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
		string previousItem = string.Empty;
	
		string parentName = GetCategory();
		Debug.Log("sdfsdfsd" + parentName);
		if (parentName == "Consumables")
		{
			// Slot argument 1 writes invSlot0, and any other value writes invSlot1. An item named
			// "None" empties the slot.
			if (aConsumableSlot == 1)
			{
				lSaveSquad.invSlot0 = item_equipped == "None" ? string.Empty : item_equipped;
			}
			else
			{
				lSaveSquad.invSlot1 = item_equipped == "None" ? string.Empty : item_equipped;
			}
		}
		else if (parentName == "Patches")
		{
			// Patches set only an ID and leave previousItem empty, so nothing is returned to the
			// inventory for them.
			lSaveSquad.patchID = this.patchID;
			AudioController.Play("EquipGear");
		}
		else if (parentName == "GearHelmets")
		{
			previousItem = lSaveSquad.helmet;
			lSaveSquad.helmet = item_equipped;
			lSaveSquad.alternateHelmet = string.Empty;
			AudioController.Play("EquipGear");
		}
		else if (parentName == "GearUniforms")
		{
			previousItem = lSaveSquad.uniform;
			lSaveSquad.uniform = item_equipped;
			lSaveSquad.alternateUniform = string.Empty;
			AudioController.Play("EquipGear");
		}
		else if (parentName == "GearVests")
		{
			previousItem = lSaveSquad.vest;
			lSaveSquad.vest = item_equipped;
			AudioController.Play("EquipGear");
		}
		else if (parentName == "GearFacegear")
		{
			previousItem = lSaveSquad.facegear;
			lSaveSquad.facegear = item_equipped;
			lSaveSquad.alternateFacegear = string.Empty;
			AudioController.Play("EquipGear");
		}
		else
		{
			Debug.Log("didnt equip nothin'");
			return;
		}
		
		MetroSaveDataSquad lSave = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
		lSave.RefreshLinks();
		lSaveInventory.Remove(this.name);
		
		// A slot that was empty or held "None" gives nothing back to the inventory.
		if (previousItem != string.Empty && previousItem != "None")
		{
			Debug.Log("unequipping " + previousItem);
			lSaveInventory.AddItem(previousItem, parentName, 0);
		}
		
		MetroData.Instance.SaveAll();
		
	}
	
	
	
	public virtual void OnSelect()
	{
		RefreshLinks();
	}
	
	public virtual bool IsSelected()
	{
		return false;
	}
	
	
	
	#region Refresh
	public void AddRefreshLink(IRefreshable aRefreshObject)
	{
		refreshList.Add(aRefreshObject);
	}
	
	public void RemoveRefreshLink(IRefreshable aRefreshObject)
	{
		refreshList.Remove(aRefreshObject);
	}
	
	/// <summary>
	/// Calls Refresh on each registered listener and skips null entries. The list allows
	/// duplicates, so an object added twice is refreshed twice, and RemoveRefreshLink removes only
	/// one entry per call.
	/// </summary>
	public void RefreshLinks()
	{
		for (int i = 0; i < refreshList.Count; i++)
		{
			if (refreshList[i] != null)
			{
				refreshList[i].Refresh();
			}
		}
	}
	#endregion
	
	/// <summary>
	/// With no altCategory set, the category is the parent object's name, so the item needs a
	/// parent and moving it to another parent changes its category.
	/// </summary>
	public string GetCategory()
	{
		if (altCategory != null && altCategory != string.Empty)
		{
			return altCategory;
		}
		else
		{
			return this.transform.parent.name;
		}
	}
	
	// Icon support
	public UIAtlas getIconAtlas()
	{
		// Any atlas value without a case, including none, returns null; hasIconAtlas checks for
		// none before the atlas is fetched.
		switch (myAtlas)
		{
			case ItemAtlas.gun:
				return MetroUISlider.Instance.gunAtlas;
			case ItemAtlas.gear:
				return MetroUISlider.Instance.gearAtlas;
			case ItemAtlas.gear2:
				return MetroUISlider.Instance.gearAtlas2;
			case ItemAtlas.consumables:
				return MetroUISlider.Instance.consumablesAtlas;
			case ItemAtlas.patches:	
				return MetroUISlider.Instance.patchesAtlas;
			default:
				return null;
		}
	}
	
	public bool hasIconAtlas()
	{
		if (myAtlas == ItemAtlas.none)
			return false;
		else
			return true;
	}

	public string icon;
	
	/// <summary>
	/// Looks the card up by associatedIAPCard only when that string is non-empty, leaving myIAPCard
	/// as it was otherwise.
	/// </summary>
	public void setIapCard()
	{
		if (associatedIAPCard != string.Empty)
		{
			myIAPCard = MetroUISlider.Instance.getIAPCard(associatedIAPCard);
		}
	}
	
	public void clearIAPCard()
	{
		if (myIAPCard != null)
		{
			this.myIAPCard = null;
		}
	}
}

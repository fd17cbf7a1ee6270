/*
 * Applies an equip choice made in the equip tab to saved squad data, then moves the UI slider
 * back. StartTab fills the details panel from data, or from the base gun of a custom gun, and
 * DoEquip later reads the same fields to decide what to do. DoEquip checks, in order, whether a
 * workbench is attached, whether a list item is set, whether a custom gun is set, and finally
 * whether a consumable slot is set; only the first match runs. Changed squad members are saved and
 * relinked, and their soldier previews are told to play a gear or weapon check-out animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroEquipTab : MonoBehaviour {
	/// <summary>
	/// Points at the instance whose Awake ran last.
	/// </summary>
	public static MetroEquipTab Instance;
	public MetroListDataItem data;
	public MetroDetailPanel details;
	public MetroGunSaveInfo gunData;
	public MetroWorkbenchDetailsPanel workbench;
	public int soldierID;
	/// <summary>
	/// Holder of the item; 0 means no one, and any other value selects the swap paths in DoEquip.
	/// </summary>
	public int equippedBy = 0;
	/// <summary>
	/// 0 means not a consumable pick; 1 and 2 select invSlot0 and invSlot1, and other values change
	/// neither slot.
	/// </summary>
	public int consumableSlot;
	
	void Awake()
	{
		Instance = this;
	}
	
	public void DoEquip()
	{
		// With a workbench attached, the pick goes to the workbench instead of a squad member and
		// nothing is saved here.
		if(workbench)
		{
			// gunData alone is enough, because data as MetroListDataWeapon yields null for other
			// item types; if both an attachment and gunData are set, this branch wins and the
			// weapon argument is null.
			if(data is MetroListDataWeapon || gunData != null)
			{
				//set gun for workbench
				workbench.SetData(data as MetroListDataWeapon,gunData);
				MetroUISlider.Instance.ScrollTo("WorkbenchDetailsPanel");
			}
			else if(data is MetroListDataAttachment)
			{
				MetroListDataAttachment att = data as MetroListDataAttachment;
				workbench.SetIcon(att.attachmentType, att.icon, att.internalAttachmentId);
				
				MetroUISlider.Instance.TabBack();
				MetroUISlider.Instance.TabBack();
			}
			else
			{
				Debug.Log("EmPtInEsS");
			}
		} 
		else if(data != null)
		{
			// Set when a None choice removes something; it selects a single TabBack instead of
			// TabBackTwice at the end.
			bool doHotJump = false;
			if (consumableSlot != 0)
			{
				// Picking None for a consumable slot returns the slot's current item to the
				// Consumables inventory and empties the slot; consumableSlot 1 maps to invSlot0
				// and 2 to invSlot1.
				if (data.name == "None")
				{
					MetroSaveDataSquaddie squaddie = MetroData.Instance.GetSquaddie(soldierID);
					if (consumableSlot == 1)
					{
						MetroData.Instance.CreateInventoryObject().AddItem(squaddie.invSlot0, "Consumables", 0);
						squaddie.invSlot0 = string.Empty;
					}
					else if (consumableSlot == 2)
					{
						MetroData.Instance.CreateInventoryObject().AddItem(squaddie.invSlot1, "Consumables", 0);
						squaddie.invSlot1 = string.Empty;
					}
					squaddie.Save();
					squaddie.RefreshLinks();
					doHotJump = true;
				}
				else
				{
					// A real consumable is equipped into the numbered slot by the item itself.
					data.OnEquip( soldierID, consumableSlot, false, null);
				}
			}
			else if( equippedBy != 0 )//SWAP
			{
				// otherSquaddie is the soldier receiving the item (soldierID) and mySquaddie its
				// current holder (equippedBy); when both ids match they are the same object.
				MetroSaveDataSquaddie otherSquaddie = MetroData.Instance.GetSquaddie(soldierID);
				
				MetroSaveDataSquaddie mySquaddie = otherSquaddie;
				if( equippedBy != soldierID )
				{
					mySquaddie = MetroData.Instance.GetSquaddie(equippedBy);
				}
				
				// Helmets and Uniforms should create a new inventory object when performing a Swap
				// Otherwise we don't free up an item in the kit!
				MetroSaveDataInventory myInv = MetroData.Instance.CreateInventoryObject();
				
				if(data is MetroListDataGear)
				{
					MetroListDataGear gear = data as MetroListDataGear;
					string temp = string.Empty;
					// Example: the holder wears helmet A and the target wears B; afterwards the
					// holder has B plus B's alternate, the target has A, and the target's
					// alternate comes from the color picker or is cleared.
					if(gear.gearType == MetroListDataGear.GearType.Helmet)
					{
						//swape heemets
						if(equippedBy != soldierID)
						{
							temp = mySquaddie.helmet;
							
							mySquaddie.helmet = otherSquaddie.helmet;
							mySquaddie.alternateHelmet = otherSquaddie.alternateHelmet;
							
							otherSquaddie.helmet = temp;
						}
						// This runs even when equippedBy equals soldierID, so re-equipping a
						// soldier's own helmet still updates the chosen color variant.
						if(gear.hasAlternateVariants && details.colorOptions != null)
						{
							otherSquaddie.alternateHelmet = details.colorOptions.getSelectedPrefab();
						}
						else
						{
							otherSquaddie.alternateHelmet = string.Empty;
						}
					}
					else if(gear.gearType == MetroListDataGear.GearType.Facegear)
					{
						//Swap facegear
						if(equippedBy != soldierID)
						{
							temp = mySquaddie.facegear;
							
							mySquaddie.facegear = otherSquaddie.facegear;
							mySquaddie.alternateFacegear = otherSquaddie.alternateFacegear;
							
							otherSquaddie.facegear = temp;
						}
						
						if(gear.hasAlternateVariants && details.colorOptions != null)
						{
							otherSquaddie.alternateFacegear = details.colorOptions.getSelectedPrefab();
						}
						else
						{
							otherSquaddie.alternateFacegear = string.Empty;
						}
					}
					else if(gear.gearType == MetroListDataGear.GearType.Uniform)
					{
						//swap uniforms
						if(equippedBy != soldierID)
						{
							temp = mySquaddie.uniform;
							
							mySquaddie.uniform = otherSquaddie.uniform;
							mySquaddie.alternateUniform = otherSquaddie.alternateUniform;
							
							otherSquaddie.uniform = temp;
						}
						if(gear.hasAlternateVariants && details.colorOptions != null)
						{
							otherSquaddie.alternateUniform = details.colorOptions.getSelectedPrefab();
						}
						else
						{
							otherSquaddie.alternateUniform = string.Empty;
						}
					}
					else if(gear.gearType == MetroListDataGear.GearType.Vest)
					{
						//swap vests
						temp = mySquaddie.vest;
						
						// Vests have no alternate variant and no same-soldier check; when both ids
						// match, swapping an object with itself leaves the vest unchanged.
						mySquaddie.vest = otherSquaddie.vest;
						otherSquaddie.vest = temp;
					}
					
					// Only the receiving soldier's previews animate.
					List<MetroSoldierPreview> previewsSwap = otherSquaddie.mySoldierPreviews();
					foreach(MetroSoldierPreview prev in previewsSwap)
					{
						prev.startCheckingOutGear();
					}
				}
				else
				{
					// Non-gear items change nothing, but both squad members are still saved below.
					Debug.Log("Can only swap gear!");
				} // GEAR only!
				
				otherSquaddie.Save();
				otherSquaddie.RefreshLinks();
				// Skipped when both ids name the same squad member, since it was just saved.
				if( equippedBy != soldierID)
				{
					mySquaddie.Save();
					mySquaddie.RefreshLinks();
				}
			}
			else
			{
				// Unheld items are equipped through the item's own OnEquip with slot 0; the
				// gear-specific work below only records alternate variants and animates previews.
				data.OnEquip(soldierID, 0, false, null);
				
				if(data is MetroListDataGear)
				{
					MetroListDataGear gear = data as MetroListDataGear;
					// Choosing the None gear entry returns one tab instead of two.
					if(data.name=="None")
					{
						doHotJump = true;
					}					
					// Looked up by both the selected squad index and the soldier id, unlike the
					// single-id lookups elsewhere in this method.
					MetroSaveDataSquaddie selectedSquaddie = MetroData.Instance.GetSquaddie(PlayerValues.CurrentlySelectedSquadIndex, soldierID);
					// Helmet, facegear and uniform each store the color picker's prefab or clear
					// it, then save; vests and other gear types save nothing here.
					if(gear.gearType == MetroListDataGear.GearType.Helmet)
					{
						//saving state for equipping alternate helmet
						if(gear.hasAlternateVariants && details.colorOptions != null)
						{
							selectedSquaddie.alternateHelmet = details.colorOptions.getSelectedPrefab();
						}
						else
						{
							selectedSquaddie.alternateHelmet = string.Empty;
						}
						selectedSquaddie.Save();
					}
					if(gear.gearType == MetroListDataGear.GearType.Facegear)
					{
						//saving state for equipping alternate facegear
						if(gear.hasAlternateVariants && details.colorOptions != null)
						{
							selectedSquaddie.alternateFacegear = details.colorOptions.getSelectedPrefab();
						}
						else
						{
							selectedSquaddie.alternateFacegear = string.Empty;
						}
						selectedSquaddie.Save();
					}
					else if(gear.gearType == MetroListDataGear.GearType.Uniform)
					{
						//saving state for equipping alternate uniform
						if(gear.hasAlternateVariants && details.colorOptions != null)
						{
							selectedSquaddie.alternateUniform = details.colorOptions.getSelectedPrefab();
						}
						else
						{
							selectedSquaddie.alternateUniform = string.Empty;
						}
						selectedSquaddie.Save();
					}

					List<MetroSoldierPreview> previewsSwap = selectedSquaddie.mySoldierPreviews();
					foreach(MetroSoldierPreview prev in previewsSwap)
					{
						prev.startCheckingOutGear();
					}
				}
			
			}
			
			//jump back two tabs!
			if(doHotJump == true)
			{
				// A None removal backs out one tab; every other pick in this branch backs out two.
				MetroUISlider.Instance.TabBack();
			}else
			{
				MetroUISlider.Instance.TabBackTwice();
			}
		}
		else if(gunData != null)
		{
			// Custom gun without a list item: with no holder, the gun index is written straight
			// onto the soldier, replacing whatever gunId was there.
			if(equippedBy == 0)
			{
				//not equipped, just do blind substitution
				MetroSaveDataSquaddie selectedSquaddie = MetroData.Instance.GetSquaddie(PlayerValues.CurrentlySelectedSquadIndex, soldierID);
				selectedSquaddie.gunId = gunData.gunIndex;
				selectedSquaddie.Save();
				selectedSquaddie.RefreshLinks();
				
				List<MetroSoldierPreview> previewsSwap = selectedSquaddie.mySoldierPreviews();
				// Only this unheld path plays the equip sound.
				AudioController.Play("EquipWeapon");
				foreach(MetroSoldierPreview prev in previewsSwap)
				{
					// Shotguns play the shotgun check-out, assault and sniper guns the rifle
					// check-out, and other gun types animate nothing.
					if(gunData.myType == Gun.gunType.shotgun)
					{
						prev.startCheckingOutShotgun();
					}
					else if(gunData.myType == Gun.gunType.assault || gunData.myType == Gun.gunType.sniper)
					{
						prev.startCheckingOutRifle();	
					}
				}
				
				MetroUISlider.Instance.TabBackTwice();
			}
			else
			{
				//equipped by him, so swap A and B.
				MetroSaveDataSquaddie selectedSquaddie = MetroData.Instance.GetSquaddie(soldierID);
				MetroSaveDataSquaddie otherSquaddie = MetroData.Instance.GetSquaddie(equippedBy);//theother that has ur gun
				
				//do the swap, then do both links
				int holdingPattern = selectedSquaddie.gunId;
				selectedSquaddie.gunId = otherSquaddie.gunId;
				otherSquaddie.gunId = holdingPattern;

				//make sure to save and update all links
				selectedSquaddie.Save();
				otherSquaddie.Save();
				selectedSquaddie.RefreshLinks();
				otherSquaddie.RefreshLinks();
				
				// Only the selecting soldier's previews animate.
				List<MetroSoldierPreview> previewsSwap = selectedSquaddie.mySoldierPreviews();
				foreach(MetroSoldierPreview prev in previewsSwap)
				{
					if(gunData.myType == Gun.gunType.shotgun)
					{
						prev.startCheckingOutShotgun();
					}
					else if(gunData.myType == Gun.gunType.assault || gunData.myType == Gun.gunType.sniper)
					{
						prev.startCheckingOutRifle();	
					}
				}
				
				MetroUISlider.Instance.TabBackTwice();
			}	
		}
		else if (consumableSlot != 0)
		{
			// Reached with neither data nor gunData: empties the given consumable slot, returns
			// its item to the Consumables inventory, then backs out one tab.
			MetroSaveDataSquaddie sq = MetroData.Instance.GetSquaddie(soldierID);
			if (consumableSlot == 1)
			{
				MetroData.Instance.CreateInventoryObject().AddItem(sq.invSlot0, "Consumables", 0);
				sq.invSlot0 = string.Empty;
			}
			else if (consumableSlot == 2)
			{
				MetroData.Instance.CreateInventoryObject().AddItem(sq.invSlot1, "Consumables", 0);
				sq.invSlot1 = string.Empty;
			}
			sq.Save();
			sq.RefreshLinks();
			
			MetroUISlider.Instance.TabBack();
		}
	}
	
	/// <summary>
	/// Shows the equip panel and hands this tab and its gun details to the details panel.
	/// </summary>
	public void StartTab()
	{
		MetroHelper.GetChild(transform, "EquipPanel").gameObject.SetActive(true);
		
		// The base gun entry is swapped into data only while SetData runs, then data is put back,
		// so DoEquip still sees the original item.
		MetroListDataItem saveData = data;
		//hotswap name of target data to gun <-- copy the data, dont overwrite with gun stats
		if(gunData != null && gunData.baseGunId != string.Empty)
		{
			// A custom gun with a base id is displayed using that base gun's list entry from the
			// Guns category.
			data = MetroData.Instance.Get("Guns", gunData.baseGunId);
		}
		
		if( data != null )
		{
			// These panel fields are assigned before SetData so they are in place when it runs.
			details.equipTab = this;
			details.customGun = gunData;
			details.equippedBy = equippedBy;
			details.SetData(data);
			data = saveData;
		}
		else
		{
			Debug.Log("Equip tab enabled without data!");
		}
	}
}

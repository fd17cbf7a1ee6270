/*
 * One class serves three modes, chosen by isMarketplace and isSellback: buying, selling back, and
 * a soldier's loadout. activateMenu loads the soldier (loadout only), clears the right panel,
 * shows the silver and returns to the tab view. Each display call records the list it builds
 * (listCategory, listAttachmentType, consumableSlot). selectCard, equip, unequip, setAttachment
 * and refreshCurrentCategory then read those values, so a list must be displayed before a card is
 * chosen. On the loadout page, each change is saved to the squaddie, then MetroData, then disk,
 * and the soldier meshes and the list are rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

//the marketplace (isMarketplace: buy with silver; with isSellback too: sell back what you own) and the loadout page of
//one soldier of the squad being viewed (neither: equip his gun, its attachments, his gear and consumables, colour them
//and name his gun).  The left panel shows the three tabs with their buttons, or the cards of one kind of item; the
//right one the chosen item and the silver.
public class PCMarketplacePage : PCMenu {
	/// <summary>
	/// ActivateTab opens the consumables tab for any value other than Weapons or Gear.
	/// </summary>
	public enum MarketplaceCategory {Weapons, Gear, Consumables};

	/// <summary>
	/// this is set again on every activateMenu, so it points at the page opened last.
	/// </summary>
	public static PCMarketplacePage instance;

	public bool isMarketplace;
	public bool isSellback;

	public PCMarketplaceTab weaponsTab;
	public PCMarketplaceTab gearTab;
	public PCMarketplaceTab consumablesTab;
	
	//the left panel: the tab buttons, or the cards (with the back button)
	public GameObject tabButtons;
	public GameObject cardsPanel;
	public Transform cardGrid;
	public PCMarketplaceItemCard cardPrefab;
	/// <summary>
	/// this must be above 0, since addCard divides by it. Card i goes to column i % cardsPerRow and
	/// row i / cardsPerRow: with 4 a row and spacing (200, -120), card 5 sits at (200, -120).
	/// </summary>
	public int cardsPerRow = 4;
	public Vector2 cardSpacing = new Vector2(200f, -120f);
	
	//the right panel
	public UILabel silverLabel;
	public UILabel itemNameLabel;
	public UILabel itemDescLabel;
	public UILabel itemPriceLabel;
	public PCMenuStatDisplay[] statDisplays;
	
	//the loadout page's soldier, his gun's name and the colour picker
	public UILabel soldierLabel;
	public Transform theManZone;
	public PCNameGunButton gunNameButton;
	public PCColorPicker colorPicker;
	
	/// <summary>
	/// currentTab starts as Weapons, the enum's first value, and backToTab reopens whatever it
	/// holds.
	/// </summary>
	private MarketplaceCategory currentTab;
	private List<PCMarketplaceItemCard> shownCards = new List<PCMarketplaceItemCard>();
	/// <summary>
	/// the parameters of the last display call, read again when a card is chosen or the list is
	/// refreshed.
	/// </summary>
	private string listCategory;
	/// <summary>
	/// -1 means no attachment filter.
	/// </summary>
	private int listAttachmentType = -1;
	/// <summary>
	/// 1 is the first consumable slot (invSlot0), 2 the second, and 0 any list that isn't
	/// consumables.
	/// </summary>
	private int consumableSlot;
	private bool showingCards;
	
	/// <summary>
	/// soldier counts from 1, so characters[soldier - 1] is his model.
	/// </summary>
	private int soldier;
	private MetroSaveDataSquaddie squaddie;
	private EquipmentPiece.EquipmentType colorType;
	
	/// <summary>
	/// the tabs are initialized here, before any activateMenu can activate or deactivate them.
	/// </summary>
	void Awake() {
		weaponsTab.Initialize();
		gearTab.Initialize();
		consumablesTab.Initialize();
	}
	
	//num: the soldier (1-4) of the loadout page
	public override void activateMenu(int num) {
		base.activateMenu(num);
		instance = this;
		
		//the owned guns' save, there before they are read or changed, so SaveAll writes them
		MetroData.Instance.GetSave("GunDatabase");
		
		if (!isMarketplace) {
			soldier = num;
			// the squaddie comes from the squad the squad page is viewing.
			squaddie = MetroData.Instance.GetSquaddie(PCSquadPage.squadViewingIndex, soldier);
			soldierLabel.text = squaddie.firstInitialLastName().ToUpper() + "\n" + squaddie.mySpecializationString().ToUpper();
			gunNameButton.setName(MetroSaveDataGuns.GunSave[squaddie.gunId].customName);
			showMan();
		}
		
		// the right panel is cleared, so no item from an earlier visit stays shown.
		showStats(null);
		updateSilver();
		ActivateTab(MarketplaceCategory.Weapons);
		backToTab();
	}
	
	public override void deactivateMenu() {
		base.deactivateMenu();
		// the colour Finish returns is not stored here, so a choice still open in the picker is
		// dropped when the page closes.
		if (PCColorPicker.isActive)
			colorPicker.Finish();
		if (!isMarketplace)
			PCMenuSoldierMeshes.Instance.hideDudes();
	}
	
	//the soldier's model, standing in theManZone
	private void showMan() {
		// the squad's models are refreshed before characters is read. The soldier's model is then
		// moved under theManZone at its local origin.
		PCMenuSoldierMeshes.Instance.ChangeSquad(PCSquadPage.squadViewingIndex, false);
		Transform man = PCMenuSoldierMeshes.Instance.characters[soldier - 1].transform;
		man.parent = theManZone;
		man.localPosition = Vector3.zero;
		man.localRotation = Quaternion.identity;
		man.localScale = Vector3.one * 90f;
	}
	
	#region tabs
	public void ActivateTab(MarketplaceCategory category) {
		weaponsTab.Deactivate();
		gearTab.Deactivate();
		consumablesTab.Deactivate();
		if (category == MarketplaceCategory.Weapons)
			weaponsTab.Activate();
		else if (category == MarketplaceCategory.Gear)
			gearTab.Activate();
		else
			consumablesTab.Activate();
	}

	public void OnWeaponsTabActivated() {
		currentTab = MarketplaceCategory.Weapons;
		
		//on the loadout page a soldier's gun takes only the attachments it has slots for
		MetroListDataWeapon gun = isMarketplace ? null : currentGunData();
		for (int i = 0; i < weaponsTab.subTabs.Length; i++) {
			PCMarketplaceAttachmentButton button = weaponsTab.subTabs[i] as PCMarketplaceAttachmentButton;
			if (button != null)
				button.IsAllowed = gun == null || hasSlot(gun, button);
		}
	}

	public void OnGearTabActivated() {
		currentTab = MarketplaceCategory.Gear;
	}

	public void OnConsumablesTabActivated() {
		currentTab = MarketplaceCategory.Consumables;
	}

	public void showWeaponsTab() {
		ActivateTab(MarketplaceCategory.Weapons);
		backToTab();
	}

	public void showGearTab() {
		ActivateTab(MarketplaceCategory.Gear);
		backToTab();
	}

	//from the cards back to the tab and its buttons
	public void backToTab() {
		showingCards = false;
		clearCards();
		cardsPanel.SetActive(false);
		tabButtons.SetActive(true);
		ActivateTab(currentTab);
	}
	
	/// <summary>
	/// any button type not listed here counts as allowed.
	/// </summary>
	private bool hasSlot(MetroListDataWeapon gun, PCMarketplaceAttachmentButton button) {
		if (button is PCMarketplaceSuppressorsButton) return gun.suppressorSlot;
		if (button is PCMarketplaceTriggersButton) return gun.triggerSlot;
		if (button is PCMarketplaceGripsButton) return gun.gripSlot;
		if (button is PCMarketplaceIRDevicesButton) return gun.irSlot;
		if (button is PCMarketplaceLightsButton) return gun.lightSlot;
		if (button is PCMarketplaceGasSystemsButton) return gun.gasSystemSlot;
		return true;
	}
	#endregion
	
	#region the lists
	public void displayGuns(bool refreshing) {
		display("Guns", -1, 0);
	}

	public void displayClothes(bool refreshing) {
		display("GearUniforms", -1, 0);
	}

	public void displayVests(bool refreshing) {
		display("GearVests", -1, 0);
	}

	public void displayHeadgear(bool refreshing) {
		display("GearHelmets", -1, 0);
	}

	public void displayFacegear(bool refreshing) {
		display("GearFacegear", -1, 0);
	}

	//invSlotOne: the soldier's first consumable slot (invSlot0), else the second
	public void displayEquippableConsumables(bool invSlotOne) {
		// this maps to the slot values 1 or 2 that consumableSlot holds.
		display("Consumables", -1, invSlotOne ? 1 : 2);
	}

	public void displayGasSystems(bool refreshing) {
		display("Attachments", (int)MetroListDataAttachment.AttachmentType.GasSystem, 0);
	}

	public void displayGrips(bool refreshing) {
		display("Attachments", (int)MetroListDataAttachment.AttachmentType.Grip, 0);
	}

	public void displayIRDevices(bool refreshing) {
		display("Attachments", (int)MetroListDataAttachment.AttachmentType.IRDevice, 0);
	}

	public void displayLights(bool refreshing) {
		display("Attachments", (int)MetroListDataAttachment.AttachmentType.Light, 0);
	}

	public void displaySuppressors(bool refreshing) {
		display("Attachments", (int)MetroListDataAttachment.AttachmentType.Suppressor, 0);
	}

	public void displayTriggers(bool refreshing) {
		display("Attachments", (int)MetroListDataAttachment.AttachmentType.Trigger, 0);
	}
	
	//the list shown again, after a purchase or a sale changed what is owned
	public void refreshCurrentCategory() {
		// nothing is rebuilt while the tab buttons are showing.
		if (showingCards)
			display(listCategory, listAttachmentType, consumableSlot);
	}
	
	private void display(string category, int attachmentType, int slot) {
		listCategory = category;
		listAttachmentType = attachmentType;
		consumableSlot = slot;
		showingCards = true;
		
		tabButtons.SetActive(false);
		weaponsTab.Deactivate();
		gearTab.Deactivate();
		consumablesTab.Deactivate();
		cardsPanel.SetActive(true);
		clearCards();
		
		// the loadout page and the sellback list show the owned guns; buying lists the catalogue
		// guns through the general branch below.
		if (category == "Guns" && (!isMarketplace || isSellback)) {
			//the guns owned: the ones nobody carries, and on the loadout page the soldier's own first
			if (!isMarketplace)
				addCard(MetroData.Instance.Get("Guns", MetroSaveDataGuns.GunSave[squaddie.gunId].baseGunId), squaddie.gunId);
			foreach (MetroGunSaveInfo gun in new List<MetroGunSaveInfo>(MetroSaveDataGuns.GunSave.Values)) {
				int owner, squad;
				// only guns that GunIdInUse does not report get a card; the owner and squad it
				// returns are not used.
				if (!MetroOwnedWeaponList.GunIdInUse(gun.gunIndex, out owner, out squad))
					addCard(MetroData.Instance.Get("Guns", gun.baseGunId), gun.gunIndex);
			}
			return;
		}
		
		// a blank card (no data, gunId 0) lets the soldier take an item off. Uniforms get none, so
		// they can be swapped but not removed.
		if (!isMarketplace && category != "GearUniforms")
			addCard(null, 0);
		
		MetroSaveDataInventory inventory = (MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory");
		foreach (MetroListDataItem item in MetroData.Instance.GetCategory(category)) {
			MetroListDataAttachment attachment = item as MetroListDataAttachment;
			// while filtering, items that are not attachments, or are of another type, are
			// skipped.
			if (attachmentType >= 0 && (attachment == null || (int)attachment.attachmentType != attachmentType))
				continue;
			// buying shows the items for sale. The loadout consumables list shows every non-global
			// consumable, owned or not. Selling and the other loadout lists show only what the
			// inventory holds, counted by object name.
			if (isMarketplace && !isSellback) {
				if (forSale(item))
					addCard(item, 0);
			} else if (!isMarketplace && category == "Consumables") {
				if (!item.globalConsumable)
					addCard(item, 0);
			} else if (inventory.HasItem(item.gameObject.name) > 0) {
				addCard(item, 0);
			}
		}
	}
	
	//items bought with silver: not hidden, not a DLC's without it, and not the ones only a store purchase unlocks
	private bool forSale(MetroListDataItem item) {
		if (item.hiddenFromMarketplace || item.silverCost <= 0)
			return false;
		if (item.isFrozenSynapse && !MetroData.hasFrozenSynapseContent)
			return false;
		if (item.invisibleBeforeStarThreshold && item.starsRequired > PlayerValues.totalStars)
			return false;
		// an item tied to a store purchase, through a card or its own id, is never sold for
		// silver.
		if (!string.IsNullOrEmpty(item.associatedIAPCard) || !string.IsNullOrEmpty(item.iapId))
			return false;
		// an iapLock item is shown once PizzaPrefs holds that key at 1, as
		// MetroIapCard.BoughtTheThing sets it.
		return string.IsNullOrEmpty(item.iapLock) || PizzaPrefs.GetInt(item.iapLock, 0) == 1;
	}
	
	private void addCard(MetroListDataItem data, int gunId) {
		PCMarketplaceItemCard card = (PCMarketplaceItemCard)Instantiate(cardPrefab);
		card.transform.parent = cardGrid;
		// the card's index is the count before it is added, which places the cards in order across
		// the grid.
		int i = shownCards.Count;
		card.transform.localPosition = new Vector3((i % cardsPerRow) * cardSpacing.x, (i / cardsPerRow) * cardSpacing.y, 0f);
		card.transform.localScale = Vector3.one;
		card.marketPage = this;
		card.gunId = gunId;
		card.isBlank = data == null;
		// atlasFor reads listCategory, so display has to set it before calling addCard.
		card.sprite.atlas = atlasFor(listCategory);
		card.setData(data);
		// the names run "None" for the blank card, "Gun7" for an owned gun with gunId 7, and
		// otherwise the item's name.
		card.gameObject.name = data == null ? "None" : (gunId > 0 ? "Gun" + gunId : data.gameObject.name);
		shownCards.Add(card);
	}
	
	private void clearCards() {
		foreach (PCMarketplaceItemCard card in shownCards) {
			// Unity's Destroy takes effect only later in the frame, so the card is hidden at once
			// to keep it from showing alongside the new list.
			card.gameObject.SetActive(false);
			Destroy(card.gameObject);
		}
		shownCards.Clear();
	}
	
	private UIAtlas atlasFor(string category) {
		if (category == "Guns") return PCMenuManager.instance.gunAtlas;
		if (category == "Attachments") return PCMenuManager.instance.attachmentsAtlas;
		if (category == "Consumables") return PCMenuManager.instance.consumablesAtlas;
		if (category == "GearHelmets" || category == "GearFacegear") return PCMenuManager.instance.faceHeadGearAtlas;
		// uniforms, vests and any other category use the gear atlas.
		return PCMenuManager.instance.gearAtlas;
	}
	
	//what the tooltip of an owned gun's card lists
	public string getAttachmentsList(int gunId) {
		if (!MetroSaveDataGuns.GunSave.ContainsKey(gunId))
			return string.Empty;
		return MetroSaveDataGuns.GunSave[gunId].attachmentsListed();
	}
	#endregion
	
	#region choosing
	public void selectCard(PCMarketplaceItemCard card) {
		AudioController.Play("UI_Click");
		// a blank card leaves the right panel as it was.
		if (!card.isBlank)
			showStats(card.data);
		
		if (isMarketplace && isSellback) {
			// gun cards are sold by their saved gun (card.gunId), other cards by their item data.
			if (listCategory == "Guns")
				PCPopupWindow.ShowSellGunStuff(MetroSaveDataGuns.GunSave[card.gunId]);
			else
				PCPopupWindow.ShowSellStuff(card.data);
		} else if (isMarketplace) {
			// a purchase popup appears only when the silver covers the cost; otherwise a notice
			// shows the price.
			if (MetroData.Instance.Silver >= card.data.silverCost)
				PCPopupWindow.ShowPurchaseStuff(card.data);
			else
				PCPopupWindow.ShowGenericPopup("NOT ENOUGH SILVER", "You need " + card.data.silverCost + " silver to buy this.");
		} else {
			equip(card);
		}
	}
	
	//the loadout page: the card goes on the soldier (the blank card takes off what is there)
	private void equip(PCMarketplaceItemCard card) {
		// the gun list never adds a blank card, so card.data is set here.
		if (listCategory == "Guns") {
			squaddie.gun = card.data.gameObject.name;
			squaddie.gunId = card.gunId;
			gunNameButton.setName(MetroSaveDataGuns.GunSave[squaddie.gunId].customName);
		} else if (listCategory == "Attachments") {
			setAttachment(card.isBlank ? null : (MetroListDataAttachment)card.data);
		} else if (card.isBlank) {
			unequip();
		} else {
			// OnEquip gets the soldier and consumableSlot, so a consumable goes into the slot its
			// list was opened for.
			card.data.OnEquip(soldier, consumableSlot, true, null);
		}
		
		// the squaddie is written into his save before SaveAll, and SaveAll before the prefs go to
		// disk.
		squaddie.Save();
		MetroData.Instance.SaveAll();
		PizzaPrefs.SaveToDisk();
		
		PCMenuSoldierMeshes.Instance.RefreshGuns(PCSquadPage.squadViewingIndex, true);
		PCMenuSoldierMeshes.Instance.RefreshGear(PCSquadPage.squadViewingIndex);
		// the list is rebuilt so the cards reflect the inventory after the change.
		refreshCurrentCategory();
	}
	
	private void unequip() {
		MetroSaveDataInventory inventory = MetroData.Instance.CreateInventoryObject();
		string previous = string.Empty;
		if (listCategory == "Consumables") {
			// slot 1 clears invSlot0 and slot 2 invSlot1. previous stays empty here, so a
			// consumable goes back to no inventory.
			if (consumableSlot == 1)
				squaddie.invSlot0 = string.Empty;
			else
				squaddie.invSlot1 = string.Empty;
		} else if (listCategory == "GearVests") {
			previous = squaddie.vest;
			squaddie.vest = "None";
		} else if (listCategory == "GearHelmets") {
			previous = squaddie.helmet;
			squaddie.helmet = "None";
			squaddie.alternateHelmet = string.Empty;
		} else if (listCategory == "GearFacegear") {
			previous = squaddie.facegear;
			squaddie.facegear = "None";
			squaddie.alternateFacegear = string.Empty;
		}
		// "None" and an empty string both mean nothing was worn. A vest that was worn goes back to
		// the inventory under "GearVests"; AddItem ignores the colour.
		if (previous != string.Empty && previous != "None")
			inventory.AddItem(previous, listCategory, 0);
	}
	
	//puts the attachment on the soldier's gun (null takes the one of that kind off); what comes off goes back to the inventory
	private void setAttachment(MetroListDataAttachment attachment) {
		MetroGunSaveInfo gun = MetroSaveDataGuns.GunSave[squaddie.gunId];
		// the type comes from the list that was displayed, not from the attachment itself, so a
		// blank card clears the slot of that list's type.
		MetroListDataAttachment.AttachmentType type = (MetroListDataAttachment.AttachmentType)listAttachmentType;
		string id = attachment == null ? string.Empty : attachment.internalAttachmentId;
		string previous = string.Empty;
		if (type == MetroListDataAttachment.AttachmentType.GasSystem) { previous = gun.gasId; gun.gasId = id; }
		else if (type == MetroListDataAttachment.AttachmentType.Grip) { previous = gun.gripId; gun.gripId = id; }
		else if (type == MetroListDataAttachment.AttachmentType.IRDevice) { previous = gun.irId; gun.irId = id; }
		else if (type == MetroListDataAttachment.AttachmentType.Light) { previous = gun.lightId; gun.lightId = id; }
		else if (type == MetroListDataAttachment.AttachmentType.Optic) { previous = gun.sightsId; gun.sightsId = id; }
		else if (type == MetroListDataAttachment.AttachmentType.Suppressor) { previous = gun.suppId; gun.suppId = id; }
		else if (type == MetroListDataAttachment.AttachmentType.Trigger) { previous = gun.triggerId; gun.triggerId = id; }
		
		MetroSaveDataInventory inventory = MetroData.Instance.CreateInventoryObject();
		// the fitted attachment's id is turned into an item name before it returns to the
		// inventory; an empty result adds nothing.
		previous = MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(previous);
		if (previous != string.Empty)
			inventory.AddItem(previous, "Attachments", 0);
		// the old attachment is returned before the new one is removed. Refitting the same
		// attachment adds 1 and then takes 1, leaving its count unchanged.
		if (attachment != null)
			inventory.Remove(attachment.gameObject.name);
		AudioController.Play("EquipGear");
	}
	
	private MetroListDataWeapon currentGunData() {
		// this looks up the gun by originalGunId, while the gun list uses baseGunId.
		return MetroData.Instance.Get("Guns", MetroSaveDataGuns.GunSave[squaddie.gunId].originalGunId) as MetroListDataWeapon;
	}
	
	//the right panel: the item's name, description, price and stats (null clears it)
	public void showStats(MetroListDataItem data) {
		// a null item gives count 0, which hides every stat row. Rows past the item's stat count
		// are hidden too.
		int count = data == null ? 0 : data.GetStatCount();
		for (int i = 0; i < statDisplays.Length; i++) {
			statDisplays[i].gameObject.SetActive(i < count);
			if (i < count) {
				statDisplays[i].setName(data.GetStatName(i));
				statDisplays[i].setValueLabel(data.GetStatDescPC(i));
				statDisplays[i].showPerc(data.GetStatValue(i));
			}
		}
		if (data == null) {
			itemNameLabel.text = string.Empty;
			itemDescLabel.text = string.Empty;
			itemPriceLabel.text = string.Empty;
			return;
		}
		itemNameLabel.text = (LocStrings.strings.ContainsKey(data.gameObject.name) ? LocStrings.strings[data.gameObject.name] : data.gameObject.name).ToUpper();
		itemDescLabel.text = data.description;
		// the sell price is the cost times resellValue, truncated: a cost of 250 at 0.5 sells for
		// 125.
		itemPriceLabel.text = isMarketplace ? (isSellback ? "SELLS FOR " + (int)(data.silverCost * MetroShowSellback.resellValue) : "COSTS " + data.silverCost) : string.Empty;
	}
	
	public void updateSilver() {
		silverLabel.text = "SILVER: " + MetroData.Instance.Silver;
	}
	#endregion
	
	#region the loadout's gun and colours
	public void renameCurrentGun(string gunName) {
		MetroSaveDataGuns.GunSave[squaddie.gunId].customName = gunName;
		gunNameButton.setName(gunName);
		
		// each of these names sets its own PlayerPrefs flag to 1 and plays a sound, only while
		// that flag is not yet 1.
		if (gunName == "I Love Pluto Nash" && PlayerPrefs.GetInt("MuricaCheat", 0) != 1) {
			PlayerPrefs.SetInt("MuricaCheat", 1);
			AudioController.Play("MuricaEagleScreech");
		}
		if (gunName == "Ryan Gosling is Ugly" && PlayerPrefs.GetInt("GoldM4", 0) != 1) {
			PlayerPrefs.SetInt("GoldM4", 1);
			AudioController.Play("MuricaEagleScreech");
		}
		if (gunName == "Spooky Gourd Helmet" && PlayerPrefs.GetInt("Pumpy", 0) != 1) {
			PlayerPrefs.SetInt("Pumpy", 1);
			AudioController.Play("MuricaEagleScreech");
		}
		
		// the new name is saved to disk straight away, like the other loadout changes.
		MetroData.Instance.SaveAll();
		PizzaPrefs.SaveToDisk();
	}
	
	//the first press opens the colour picker on that piece of the soldier; the next one keeps the colour chosen
	public void ColorPickerPressed(EquipmentPiece.EquipmentType equipmentType) {
		// the second press stores the picker's colour on the piece recorded at the first press.
		// Other piece types store nothing but are still saved.
		if (PCColorPicker.isActive) {
			int color = colorPicker.Finish();
			if (colorType == EquipmentPiece.EquipmentType.Gun)
				MetroSaveDataGuns.GunSave[squaddie.gunId].baseGunColor = color;
			else if (colorType == EquipmentPiece.EquipmentType.Uniform)
				squaddie.uniformColor = color;
			else if (colorType == EquipmentPiece.EquipmentType.BodyArmor)
				squaddie.vestColor = color;
			else if (colorType == EquipmentPiece.EquipmentType.Helmet)
				squaddie.helmetColor = color;
			squaddie.Save();
			MetroData.Instance.SaveAll();
			PizzaPrefs.SaveToDisk();
			return;
		}
		
		PlayerCharacter man = PCMenuSoldierMeshes.Instance.characters[soldier - 1];
		// this is remembered for the second press, which may come after other clicks.
		colorType = equipmentType;
		if (equipmentType == EquipmentPiece.EquipmentType.Gun)
			colorPicker.Initialize(man.myGun, MetroSaveDataGuns.GunSave[squaddie.gunId].baseGunColor);
		else if (equipmentType == EquipmentPiece.EquipmentType.Uniform)
			colorPicker.Initialize(man.myUniform, squaddie.uniformColor);
		else if (equipmentType == EquipmentPiece.EquipmentType.BodyArmor)
			colorPicker.Initialize(man.myVest, squaddie.vestColor);
		else if (equipmentType == EquipmentPiece.EquipmentType.Helmet)
			colorPicker.Initialize(man.myHelmet, squaddie.helmetColor);
	}
	#endregion
}

/*
 * SetData fills the card from one catalogue item and ends by calling RefreshPurchaseData, which
 * OnEnable calls again whenever the card is shown, so the price, count and button stay current
 * after a purchase. equipToID and equippedBy must be set before SetData, because they decide
 * whether swatches show, whether the star lock applies, and whether the purchase event is wired up
 * or removed. The panel keeps the item and its instantiated preview model between calls.
 */
using UnityEngine;
using System.Collections.Generic;

// The big card of one item in a detail tab: its name, description, icon, preview model, stats, price and how many the
// player owns. In the marketplace its button buys the item (MetroPurchaseItemEvent, in the colour of the selected
// swatch, behind the item's star lock); opened to equip a soldier (equipToID set) the same button equips it.
[AddComponentMenu("MetroUI/Detail Panel")]
public class MetroDetailPanel : MonoBehaviour
{
	public MetroDetailPanelColors colorOptions;
	public MetroGunSaveInfo customGun;
	public MetroEquipTab equipTab;
	/// <summary>
	/// Soldier ID that already holds the item, 0 for nobody; in equip mode the label reads SWAP
	/// when this is another soldier than equipToID.
	/// </summary>
	public int equippedBy;
	/// <summary>
	/// 0 means marketplace mode; any other value is the soldier the button equips the item to.
	/// </summary>
	public int equipToID;
	public int selectedColor;

	private MetroListDataItem data;
	private GameObject previewObj;

	void OnEnable()
	{
		// Before the first SetData there is no item, so there is nothing to refresh.
		if (data != null)
		{
			RefreshPurchaseData();
		}
	}

	public void SetData(MetroListDataItem aData)
	{
		data = aData;
		bool equipping = equipToID != 0;

		// Title precedence: the raw object name, replaced by its localized string when LocStrings
		// has one, and both overridden by a custom gun's own name.
		string title = data.name;
		if (LocStrings.strings.ContainsKey(data.name))
		{
			title = LocStrings.strings[data.name];
		}
		if (customGun != null)
		{
			title = customGun.customName;
		}
		MetroHelper.GetComponent<TextMesh>(transform, "Title").text = title.ToUpper();
		MetroHelper.GetComponent<TextMesh>(transform, "Description").text = data.description;

		// A custom gun lists its fitted attachments, a catalogue weapon its built-in attachment
		// string, and any other item shows none.
		string attachments = string.Empty;
		if (customGun != null)
		{
			attachments = customGun.attachmentsListed();
		}
		else if (data is MetroListDataWeapon)
		{
			attachments = ((MetroListDataWeapon)data).myAttachmentString();
		}
		MetroHelper.GetComponent<TextMesh>(transform, "Attachments").text = attachments;

		UISprite icon = MetroHelper.GetComponent<UISprite>(transform, "Icon");
		if (data.hasIconAtlas())
		{
			icon.atlas = data.getIconAtlas();
		}
		icon.spriteName = data.icon;

		// Destroys the previous item's model so that repeated SetData calls do not stack previews
		// under Preview.
		if (previewObj != null)
		{
			Destroy(previewObj);
			previewObj = null;
		}
		if (!string.IsNullOrEmpty(data.previewResourceString))
		{
			previewObj = (GameObject)Instantiate(Resources.Load(data.previewResourceString, typeof(GameObject)));
			previewObj.name = "PreviewObj";
			previewObj.transform.parent = MetroHelper.GetChild(transform, "Preview");
			previewObj.transform.localPosition = data.previewPosition;
			previewObj.transform.localScale = Vector3.one * data.previewScale;
			MetroHelper.SetChildLayers(previewObj.transform, 0);
		}

		// Walks the child rows Stat0, Stat1, … until one is missing; with five rows and three
		// stats, Stat0–Stat2 are filled, Stat3–Stat4 hidden, and the loop stops at Stat5.
		for (int i = 0; ; i++)
		{
			Transform row = MetroHelper.GetChild(transform, "Stat" + i);
			if (row == null)
			{
				break;
			}
			row.gameObject.SetActive(i < data.GetStatCount());
			if (i < data.GetStatCount())
			{
				MetroHelper.GetComponent<TextMesh>(row, "Name").text = data.GetStatName(i).ToUpper();
				MetroHelper.GetComponent<TextMesh>(row, "Description").text = data.GetStatDesc(i);
				MetroStatBlocks blocks = MetroHelper.GetComponent<MetroStatBlocks>(row, "StatBlocks");
				// The absolute value gives a negative stat the same bar length as a positive one.
				blocks.setPercent(Mathf.Abs(data.GetStatValue(i)));
				blocks.setSpriteIcon(data.GetAttribute(i));
			}
		}

		// Swatch i gets colour index i; swatches show only when buying a non-gun multi-purchase
		// item, and the first starts selected.
		List<MetroColorSwatch> swatches = MetroHelper.GetComponents<MetroColorSwatch>(transform);
		for (int i = 0; i < swatches.Count; i++)
		{
			swatches[i].panel = this;
			swatches[i].SetColor(i, 0);
			swatches[i].gameObject.SetActive(!equipping && !data.isGun && data.multiPurchase);
		}
		if (swatches.Count > 0)
		{
			swatches[0].SetSelected(true);
		}

		MetroStarLock starLock = GetComponentInChildren<MetroStarLock>();
		if (starLock != null)
		{
			// Equipping something already owned skips the star requirement.
			starLock.requiredStars = equipping ? 0 : data.starsRequired;
		}

		Transform button = MetroHelper.GetChild(transform, "PurchasableButton");
		MetroPurchaseItemEvent purchase = button.GetComponent<MetroPurchaseItemEvent>();
		// In equip mode the purchase event is removed so the same button no longer buys.
		if (equipping)
		{
			if (purchase != null)
			{
				Destroy(purchase);
			}
			MetroHelper.GetComponent<TextMesh>(button, "ButtonLabel").text = equippedBy != 0 && equippedBy != equipToID ? "SWAP" : "EQUIP";
		}
		else
		{
			purchase.dataItem = data;
			purchase.panel = this;
			MetroHelper.GetComponent<TextMesh>(button, "ButtonLabel").text = LocStrings.strings["buy"].ToUpper();
		}

		RefreshPurchaseData();
	}

	// The price and the count owned, after a purchase too; an IAP item the store can't sell keeps its button hidden.
	public void RefreshPurchaseData()
	{
		UILabel cost = MetroHelper.GetComponent<UILabel>(transform, "SilverCost");
		UILabel owned = MetroHelper.GetComponent<UILabel>(transform, "Owned");
		Transform button = MetroHelper.GetChild(transform, "PurchasableButton");

		// Equip mode shows no price and always shows the button; the owned line names the current
		// holder, if any.
		if (equipToID != 0)
		{
			cost.text = string.Empty;
			owned.text = equippedBy != 0 ? "EQUIPPED: " + MetroData.Instance.GetSquaddieName(equippedBy) : string.Empty;
			button.gameObject.SetActive(true);
			return;
		}

		// Owned count comes from the item's personal pref key if it has one, else for guns from
		// the saved custom guns built on this item, else from the inventory count.
		int count = 0;
		if (data.personalPlayerPref != string.Empty)
		{
			count = PizzaPrefs.GetInt("savItem_" + data.personalPlayerPref, 0);
		}
		else if (data.isGun)
		{
			foreach (KeyValuePair<int, MetroGunSaveInfo> gun in MetroSaveDataGuns.GunSave)
			{
				if (gun.Value.originalGunId == data.gameObject.name)
				{
					count++;
				}
			}
		}
		else
		{
			count = ((MetroSaveDataInventory)MetroData.Instance.GetSave("Inventory")).HasItem(data.gameObject.name);
		}
		owned.text = "OWNED: " + count;

		// A single-purchase item can be bought only while none is owned; an IAP item also needs
		// its product in the store list and its pref flag still 0.
		bool canBuy = data.multiPurchase || count == 0;
		// The IAP card is set only for this read and cleared after it.
		data.setIapCard();
		if (data.myIAPCard != null)
		{
			cost.text = data.myIAPCard.getPriceForDetailPanel();
			canBuy = canBuy && data.myIAPCard.isStoreAvailable() && PizzaPrefs.GetInt(data.myIAPCard.iapId, 0) == 0;
			data.clearIAPCard();
		}
		else
		{
			cost.text = string.Empty + data.silverCost;
		}
		button.gameObject.SetActive(canBuy);
	}
}

/*
 * Drives one shared modal popup that works as a plain message box, an item buy/sell dialog with a
 * quantity picker, and a gun sell dialog. Static Show methods fill the labels, pick which panel
 * group is active, and store the pending item, gun, quantity and sell mode in static fields. The
 * private action methods later read that state to change silver, inventory and the gun list, then
 * save and refresh the marketplace page. Awake must set instance before any static Show call. A
 * Show method must run before its matching action so that currData or selectedGun is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCPopupWindow : MonoBehaviour
{
	/// <summary>
	/// Item chosen by ShowPurchaseStuff or ShowSellStuff. Purchase, QuantityUp and QuantityDown
	/// read its silverCost and name, and Purchase and CancelPurchase clear it.
	/// </summary>
	public static MetroListDataItem currData = null;
	/// <summary>
	/// Gun chosen by ShowSellGunStuff and consumed by SellGun; the attachment toggle reprices it.
	/// </summary>
	public static MetroGunSaveInfo selectedGun = null;
	
	/// <summary>
	/// When true, SellGun credits the full value including attachments and they go with the gun;
	/// when false they return to inventory.
	/// </summary>
	public static bool sellingAttachments;
	/// <summary>
	/// Units in the buy/sell dialog, kept between 1 and 99 by QuantityUp and QuantityDown.
	/// </summary>
	public static int currQuantity;
	
	public GameObject silverHolder;
	public UILabel silverText;
	public UILabel gunSilverText;
	
	/// <summary>
	/// Callbacks for the message popup, stored by Show and run by ClickOK, ClickCancel or Escape.
	/// </summary>
	private System.Action onOK;
	private System.Action onCancel;
	
	//Popup Header
	public UILabel headerText;
	public UILabel bodyText;
	
	//Purchase Window
	public UILabel purchaseBodyText;
	public UILabel purchaseQtyText;
	public UILabel purchaseSilverText;
	public UILabel purchaseButtonText;
	
	//Sell Window
	public UILabel sellBodyText;
	public UILabel sellSilverText;
	public UILabel sellAttachmentsText;
	public UISprite sellAttachmentsToggle;
	
	//Cancel
	public GameObject cancelButton;
	public UILabel cancelText;

	//OK
	public GameObject okButton;
	public UILabel okText;
	
	public UILabel currentMoney;
	
	public GameObject purchaseStuff;
	public GameObject nonPurchaseStuff;
	public GameObject sellStuff;
	
	public UISprite leftArrowBackground;
	public UISprite rightArrowBackground;
	
	/// <summary>
	/// isSelling switches the item dialog between buying and selling, where sell prices are 20% of
	/// cost; isSellingGun marks the gun sell dialog.
	/// </summary>
	public static bool isSelling = false;
	public static bool isSellingGun = false;
	
	/// <summary>
	/// Count of this item in inventory, read when ShowSellStuff opens; it caps the sell quantity
	/// and tells Purchase whether the item sold out.
	/// </summary>
	public static int numOwned;
	
	/// <summary>
	/// Set by Show and cleared by the next Update, so the Escape check skips one frame and a key
	/// release in the frame that opened the popup does not close it at once.
	/// </summary>
	public static bool justShowed = false;

	/// <summary>
	/// Same RGB as the enabled arrow tint set by the Arrow On methods.
	/// </summary>
	private Color orange = new Color32(242, 111, 33, 255);
	
	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// Escape prefers Cancel and falls back to OK when no cancel callback was given; with
		// neither callback it does nothing.
		if( !justShowed )
		{
			if( Input.GetKeyUp( KeyCode.Escape ) )
			{
				if( onCancel != null )
					ClickCancel();
				else if( onOK != null )
					ClickOK();
			}
		}
		else
		{
			justShowed = false;
		}
	}

	/// <summary>
	/// Handles the attachment checkbox in the gun sell dialog: flips sellingAttachments, swaps the
	/// sprite, enlarges it when checked, and recomputes the shown price as 20% of GetGunValue with
	/// or without attachments.
	/// </summary>
	public void ButtonPressed(string buttonId)
	{
		if (buttonId == "AttachmentsToggle")
		{
			sellingAttachments = !sellingAttachments;
            instance.sellAttachmentsToggle.spriteName = sellingAttachments ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
			instance.sellAttachmentsToggle.transform.localScale = sellingAttachments ? new Vector3(36, 36, 1) : new Vector3(30, 30, 1);
			
			int price = (int)(GetGunValue(selectedGun, sellingAttachments) * 0.2f);
			instance.sellSilverText.text = "" + price;
		}
	}
	
	void ClickOK()
	{
		// The container is hidden before the callback because Show ends by activating it, so a
		// callback that opens another popup leaves it visible.
		cancelButton.transform.parent.gameObject.SetActive(false);
		if( null != onOK )
			onOK();
		instance.hideSilver();
	}
	
	void ClickCancel()
	{
		instance.hideSilver();
		
		cancelButton.transform.parent.gameObject.SetActive(false);
		// Like ClickOK, the popup is already hidden when the callback runs.
		onCancel();
	}
	
	public static PCPopupWindow instance = null;
	
	/// <summary>
	/// Sets up the message popup. OKCancel shows both buttons, CancelOnly shows Cancel, and any
	/// other style shows OK only. The texts and callbacks are stored for the buttons and Escape,
	/// and the current silver is shown.
	/// </summary>
	public static void Show(string aHeaderText, string aBodyText, PCPopupStyle style, System.Action aOnOk, string aOKText = "OK" , System.Action aOnCancel = null, string aCancelText = "Cancel", bool backOnComplete = false, bool showSilver = false)
	{
		PCPopupWindow.justShowed = true;
		instance.displaySilver();
		
		instance.purchaseStuff.SetActive(false);
		instance.nonPurchaseStuff.SetActive(true);
		instance.sellStuff.SetActive(false);
		
		instance.onOK = aOnOk;
		instance.okText.text = aOKText;
		instance.onCancel = aOnCancel;
		instance.cancelText.text = aCancelText;
		instance.headerText.text = aHeaderText;
		instance.bodyText.text = aBodyText;
		if( style == PCPopupStyle.OKCancel ) {
			instance.cancelButton.SetActive(true);
			instance.okButton.SetActive(true);
		} else if (style == PCPopupStyle.CancelOnly) {
			instance.cancelButton.SetActive(true);
			instance.okButton.SetActive(false);
		} else {
			instance.cancelButton.SetActive( false );
			instance.okButton.SetActive(true);
		}
		
		instance.cancelButton.transform.parent.gameObject.SetActive(true);
	}
	
	public static void ShowGenericPopup( string aHeaderText, string aBodyText)
	{
		// OK-only message with no callbacks, so Escape does nothing and OK just closes it.
		PCPopupWindow.Show( aHeaderText, aBodyText, PCPopupStyle.OKOnly, null, "OK", null, "Cancel" );
	}
	
	
	/// <summary>
	/// Opens the buy dialog at quantity 1 with the left arrow dimmed; the right arrow lights only
	/// if two units are affordable, e.g. Silver 250 and silverCost 100 need 200, so it lights.
	/// </summary>
	public static void ShowPurchaseStuff( MetroListDataItem data)
	{
		isSelling = false;
		isSellingGun = false;
		instance.displaySilver();
		
		instance.purchaseStuff.SetActive(true);
		instance.nonPurchaseStuff.SetActive(false);
		instance.sellStuff.SetActive(false);
		currData = data;
		currQuantity = 1;
		
		instance.purchaseButtonText.text = "PURCHASE";
		
		// The display name comes from LocStrings, keyed by the item's GameObject name.
		instance.purchaseBodyText.text = "Would you like to purchase " + LocStrings.strings[data.gameObject.name] + "?";
		
		instance.purchaseQtyText.text = "1";
		instance.purchaseSilverText.text = "" + data.silverCost;
		
		instance.showLeftPurchaseArrowOff();
		if( MetroData.Instance.Silver >= (currQuantity + 1) * currData.silverCost && currQuantity < 99 )
			instance.showRightPurchaseArrowOn();
		else
			instance.showRightPurchaseArrowOff();
	}
	
	/// <summary>
	/// Reuses the buy panel for selling a stackable item: the button reads SELL, the price shows
	/// 20% of silverCost, and numOwned comes from the Inventory save so the right arrow lights only
	/// when at least two are owned.
	/// </summary>
	public static void ShowSellStuff( MetroListDataItem data)
	{
		isSelling = true;
		isSellingGun = false;
		instance.displaySilver();
		
		instance.purchaseStuff.SetActive(true);
		instance.nonPurchaseStuff.SetActive(false);
		instance.sellStuff.SetActive(false);
		
		currData = data;
		currQuantity = 1;

		instance.purchaseButtonText.text = "SELL";
		
		instance.purchaseBodyText.text = "Would you like to sell " + LocStrings.strings[data.gameObject.name] + "?";
		
		instance.purchaseQtyText.text = "1";
		// Shown as a float product, e.g. silverCost 150 shows 30.
		instance.purchaseSilverText.text = "" + currData.silverCost * 0.2f;
		
		instance.showLeftPurchaseArrowOff();
		MetroSaveDataInventory inv = (MetroSaveDataInventory) MetroData.Instance.GetSave( "Inventory" );
		numOwned = inv.HasItem( data.name );
		
		if( numOwned >= currQuantity + 1 && currQuantity < 99)
			instance.showRightPurchaseArrowOn();
		else
			instance.showRightPurchaseArrowOff();
	}
	
	/// <summary>
	/// Opens the gun sell panel. The price starts without attachments, and the checkbox appears
	/// only if at least one attachment slot is filled.
	/// </summary>
	public static void ShowSellGunStuff( MetroGunSaveInfo data )
	{
		isSelling = true;
		isSellingGun = true;
		
		instance.displayGunSilver();
		instance.sellStuff.SetActive(true);
		instance.purchaseStuff.SetActive(false);
		instance.nonPurchaseStuff.SetActive(false);
		
		selectedGun = data;
		currQuantity = 1;
		
		instance.sellBodyText.text = "Would you like to sell " + data.customName + "?";
		
		// Example: a 500 silver base gun gives (int)(500 * 0.2) = 100.
		int price = (int)(GetGunValue(selectedGun, false) * 0.2f);
		instance.sellSilverText.text = "" + price;

		// Reset so the checkbox starts unchecked for each gun shown.
		sellingAttachments = false;
		bool hasAttachments = PCPopupWindow.HasAttachments( data, true );
		
		if( hasAttachments )
		{
			instance.sellAttachmentsToggle.gameObject.SetActive(true);
			instance.sellAttachmentsText.gameObject.SetActive(true);

			instance.sellAttachmentsToggle.spriteName = sellingAttachments ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";
			instance.sellAttachmentsToggle.transform.localScale = sellingAttachments ? new Vector3(36, 36, 1) : new Vector3(30, 30, 1);
		}
		else
		{
			instance.sellAttachmentsToggle.gameObject.SetActive(false);
			instance.sellAttachmentsText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sells selectedGun. With the box checked the player gets 20% of gun plus attachments;
	/// otherwise 20% of the bare gun, and each filled attachment slot is added back to inventory
	/// with its color. The gun is removed either way, data is saved, the static sell state is
	/// cleared and the marketplace page is refreshed.
	/// </summary>
	private void SellGun()
	{
		instance.sellStuff.SetActive(false);
		MetroSaveDataGuns metroSaveDataGuns = (MetroSaveDataGuns)MetroData.Instance.GetSave("GunDatabase");
		if( sellingAttachments )
		{
			MetroData.Instance.Silver += (int)(GetGunValue(selectedGun, true) * 0.2f) ; //Sell all together
		}
		else
		{
			MetroData.Instance.Silver += (int)(GetGunValue(selectedGun, false) * 0.2f) ;
			
			MetroSaveDataInventory inventory = MetroData.Instance.CreateInventoryObject();
			if (selectedGun.gasId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.gasId), "Attachments", selectedGun.gasColor);
			}
			if (selectedGun.gripId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.gripId), "Attachments", selectedGun.gripColor);
			}
			if (selectedGun.irId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.irId), "Attachments", selectedGun.irColor);
			}
			if (selectedGun.lightId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.lightId), "Attachments", selectedGun.lightColor);
			}
			if (selectedGun.sightsId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.sightsId), "Attachments", selectedGun.sightsColor);
			}
			if (selectedGun.suppId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.suppId), "Attachments", selectedGun.suppColor);
			}
			if (selectedGun.triggerId != string.Empty)
			{
				inventory.AddItem(MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(selectedGun.triggerId), "Attachments", selectedGun.triggerColor);
			}
		}
		metroSaveDataGuns.Remove(selectedGun); //Always remove the gun
		
		MetroData.Instance.SaveAll();
		selectedGun = null;
		sellingAttachments = false;
		isSellingGun = false;
		isSelling = false;

		PCMarketplacePage.instance.refreshCurrentCategory();
		PCMarketplacePage.instance.updateSilver();
		
		PizzaPrefs.SaveToDisk();
		
		instance.hideSilver();
	}
	
	
	/// <summary>
	/// Completes the item dialog. Selling credits (int)(currQuantity * silverCost * 0.2) and
	/// removes one inventory entry by name per unit, e.g. 3 units at 150 give 90 silver; buying
	/// calls OnPurchase once per unit. currData is cleared afterwards, so the dialog must be
	/// reopened before another purchase.
	/// </summary>
	private void Purchase()
	{
		instance.purchaseStuff.SetActive(false);
		instance.sellStuff.SetActive(false);
		
		if( isSelling )
		{
			MetroSaveDataInventory metroSaveDataInventory = MetroData.Instance.GetSave("Inventory") as MetroSaveDataInventory;
			MetroData.Instance.Silver += (int)(currQuantity * currData.silverCost * 0.2f); //Sell all together
			for( int i = 0; i < currQuantity; i++ )
			{
				metroSaveDataInventory.Remove( currData.name );
			}
			MetroData.Instance.SaveAll();
		}
		else
		{
			for( int i = 0; i < currQuantity; i++ )
				currData.OnPurchase(0);
		}
		
		PCMarketplacePage.instance.showStats( currData );
		currData = null;
		
		// Selling every owned unit removes the item from its category, so the list is rebuilt;
		// otherwise only stats and silver update.
		if( isSelling && currQuantity >= numOwned )
		{
			PCMarketplacePage.instance.refreshCurrentCategory();
		}
		
		PCMarketplacePage.instance.updateSilver();
		
		PizzaPrefs.SaveToDisk();
		
		instance.hideSilver();
		
		isSelling = false;
	}
	
	/// <summary>
	/// Drops the pending item and gun and hides both dialog panels without changing any saved data.
	/// </summary>
	private void CancelPurchase()
	{
		selectedGun = null;
		currData = null;
		isSelling = false;

		instance.purchaseStuff.SetActive(false);
		instance.sellStuff.SetActive(false);
		
		instance.hideSilver();
	}
	
	/// <summary>
	/// Raises the quantity by one if the next unit is allowed. Selling needs numOwned to cover it;
	/// buying needs Silver to cover (currQuantity + 1) * silverCost; both stay at or below 99. It
	/// then relabels quantity and price, recolors the right arrow for the unit after that, and
	/// lights the left arrow. Example: Silver 250 and cost 100 go from 1 to 2, then 300 &gt; 250
	/// dims the right arrow.
	/// </summary>
	private void QuantityUp()
	{
		bool canPurchase = true;
		if( isSelling )
		{
			canPurchase = numOwned >= currQuantity + 1 && currQuantity < 99;
		}
		else
		{
			canPurchase = MetroData.Instance.Silver >= (currQuantity + 1) * currData.silverCost && currQuantity < 99;
		}
		
		if( canPurchase )
		{
			currQuantity++;
			instance.purchaseQtyText.text = "" + currQuantity;
			
			if( isSelling )
			{
				instance.purchaseSilverText.text = "" + currData.silverCost * currQuantity * 0.2f;
				if( numOwned >= currQuantity + 1 && currQuantity < 99)
					showRightPurchaseArrowOn();
				else
					showRightPurchaseArrowOff();
			}				
			else
			{
				instance.purchaseSilverText.text = "" + currData.silverCost * currQuantity;
				if( MetroData.Instance.Silver >= (currQuantity + 1) * currData.silverCost && currQuantity < 99 )
					showRightPurchaseArrowOn();
				else
					showRightPurchaseArrowOff();
		
			}
			
			showLeftPurchaseArrowOn();
		}
	}
	
	/// <summary>
	/// Lowers the quantity to no less than 1 and reprices; the left arrow dims once it reaches 1.
	/// </summary>
	private void QuantityDown()
	{
		if( currQuantity > 1 )
		{
			currQuantity--;
			instance.purchaseQtyText.text = "" + currQuantity;
			
			if( isSelling )
				instance.purchaseSilverText.text = "" + currData.silverCost * currQuantity * 0.2f;
			else
				instance.purchaseSilverText.text = "" + currData.silverCost * currQuantity;
			
			if( currQuantity > 1 )
				showLeftPurchaseArrowOn();
			else
				showLeftPurchaseArrowOff();
			
			showRightPurchaseArrowOn();
		}
	}
	
	/// <summary>
	/// Enabled arrow tint; the Off methods use dark grey.
	/// </summary>
	private void showRightPurchaseArrowOn()
	{
		rightArrowBackground.color = new Color(242.0f / 255f, 111.0f / 255.0f, 33.0f/255.0f);
	}
	
	private void showRightPurchaseArrowOff()
	{
		rightArrowBackground.color = new Color(50.0f / 255f, 50.0f / 255.0f, 50.0f/255.0f);
	}
	
	private void showLeftPurchaseArrowOn()
	{
		leftArrowBackground.color = new Color(242.0f / 255f, 111.0f / 255.0f, 33.0f/255.0f);
	}
	
	private void showLeftPurchaseArrowOff()
	{
		leftArrowBackground.color = new Color(50.0f / 255f, 50.0f / 255.0f, 50.0f/255.0f);
	}

	/// <summary>
	/// Shows the silver counter with the current balance; hideSilver hides it again when a dialog
	/// closes.
	/// </summary>
	private void displaySilver()
	{
		silverText.text= string.Empty + MetroData.Instance.Silver;

		silverHolder.SetActive(true);
	}
	
	/// <summary>
	/// Refreshes only the gun dialog's own silver label; the shared silver counter is left as it
	/// was.
	/// </summary>
	private void displayGunSilver()
	{
		gunSilverText.text = "" + MetroData.Instance.Silver;
	}

	private void hideSilver()
	{
		silverHolder.SetActive(false);
	}
	
	/// <summary>
	/// Starts from the base gun's silverCost in the Guns catalog and adds the Attachments
	/// silverCost of each of the seven slots holding an id; a slot whose lookup returns null adds
	/// nothing. Example: base 500 with sights 100 and grip 50 gives 650, or 500 when
	/// aIncludeAttachments is false.
	/// </summary>
	public static int GetGunValue(MetroGunSaveInfo aGun, bool aIncludeAttachments = true)
	{
		int silverValue = MetroData.Instance.Get("Guns", aGun.baseGunId).silverCost;
		
		if( aIncludeAttachments )
		{
			MetroListDataItem data = null;
			
			
			if (aGun.gasId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.gasId));
				if (data != null)
					silverValue += data.silverCost;
			}
			if (aGun.gripId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.gripId));
				if (data != null)
					silverValue += data.silverCost;
			}
			if (aGun.irId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.irId));
				if (data != null)
					silverValue += data.silverCost;
			}
			if (aGun.lightId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.lightId));
				if (data != null)
					silverValue += data.silverCost;
			}
			if (aGun.sightsId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.sightsId));
				if (data != null)
					silverValue += data.silverCost;
			}
			if (aGun.suppId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.suppId));
				if (data != null)
					silverValue += data.silverCost;
			}
			if (aGun.triggerId != string.Empty)
			{
				data = MetroData.Instance.Get("Attachments", MetroWorkbenchDetailsPanel.GetDataFromAttachmentID(aGun.triggerId));
				if (data != null)
					silverValue += data.silverCost;
			}
		}
		
		return silverValue;
	}
	
	/// <summary>
	/// True when any of the seven attachment ids is non-empty; always false when
	/// aIncludeAttachments is false.
	/// </summary>
	public static bool HasAttachments(MetroGunSaveInfo aGun, bool aIncludeAttachments = true)
	{
		if (aIncludeAttachments)
		{
			if (aGun.gasId != string.Empty)
				return true;
			if (aGun.gripId != string.Empty)
				return true;
			if (aGun.irId != string.Empty)
				return true;
			if (aGun.lightId != string.Empty)
				return true;
			if (aGun.sightsId != string.Empty)
				return true;
			if (aGun.suppId != string.Empty)
				return true;
			if (aGun.triggerId != string.Empty)
				return true;
		}
		
		return false;
	}
}

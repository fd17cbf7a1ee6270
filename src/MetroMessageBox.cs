/*
 * Drives a single modal dialog reached through the static `instance` set in `Awake`. `Show` fills
 * in the texts, callbacks, button layout and optional purchase widgets, and turns slider scrolling
 * off until OK or Cancel closes the box. OK either hands an IAP card to `IapManager` and waits for
 * `PurchaseSuccessful`, `PurchaseRestored` or `PurchaseFailed`, or checks the silver cost and runs
 * the OK callback. The static pricing settings are reset on every `Show`, so callers must change
 * them after calling it.
 */
using UnityEngine;
using System;

public class MetroMessageBox : MonoBehaviour {
	
	/// <summary>
	/// Every static method goes through this, so the dialog object must have run `Awake` before any
	/// of them is called.
	/// </summary>
	public static MetroMessageBox instance;

	/// <summary>
	/// Replaced on each `Show` and cleared once a purchase result arrives.
	/// </summary>
	private Action onOK;
	private Action onCancel;
	
	//send to panel instead of called function
	private string okPanel;	
	private string cancelPanel;
	
	//for pricing system
	public MetroListDataItem itemToBuy;
	/// <summary>
	/// Quantity the silver cost is multiplied by. `ChangeQuantity` keeps it between 1 and 98.
	/// </summary>
	public static int currQty = 0;
	public MetroIapCard iapCard;
	public bool backOnOK;//will tell the message box to back when the ok button is hit
	
	public static int maxQty = -1;//for mission selection when doing replays
	public static float moneyMultiplier = 1.0f;//for IAP boosts
	public static bool restrictIfPoor = true;//can be turned off
	
	GameObject cancelButton;
	GameObject okButton;

	Color orange = new Color32( 242, 111, 33, 255 );
		
	void Awake(){
		instance = this;
		// The child is activated before the whole dialog hides itself, so it is already on the
		// first time the dialog appears.
		MetroHelper.GetChild(transform, "InvisibleThis").gameObject.SetActive(true);
		cancelButton = MetroHelper.GetChild(transform, "CancelButton").gameObject;
		okButton = MetroHelper.GetChild(transform, "OKButton").gameObject;
		gameObject.SetActive(false);
	}

	public void ClickOK() 
	{
		// IAP path: both buttons are hidden and a wait message shown. The dialog stays up until a
		// purchase result method restores the OK button. In the editor the purchase completes at
		// once.
		if (iapCard != null)
		{
			cancelButton.SetActive(false);
			okButton.SetActive(false);
			MetroHelper.GetComponent<TextMesh>(instance.transform, "Label").text = LocStrings.strings["pleaseWait"];
			IapManager.Instance.BuyTheThing(iapCard, true);
			if (Application.isEditor)
			{
				iapCard.BoughtTheThing();
				PurchaseSuccessful();
			}
		}
		else
		{
			if (restrictIfPoor && itemToBuy)
			{
				// Total is quantity times cost times multiplier, e.g. 3 x 100 x 0.5 = 150 against
				// 120 silver returns here, leaving the dialog open and `onOK` not run.
				if (currQty*itemToBuy.silverCost*moneyMultiplier > MetroData.Instance.Silver)
				{
					return;
				}
			}
			if (onOK != null)
			{
				onOK();
			}
			// Hiding comes after `onOK`, so a dialog reopened from inside `onOK` is hidden again
			// here.
			instance.gameObject.SetActive(false);
			MetroUISlider.Instance.enableSliding = true;
			if (backOnOK)
			{
				MetroUISlider.Instance.TabBack();
			}
		}
	}
	
	public void ClickCancel() 
	{
		// Hiding comes before `onCancel`, so a cancel callback can open a new dialog.
		instance.gameObject.SetActive(false);
		MetroUISlider.Instance.enableSliding = true;
		if (onCancel != null)
		{
			onCancel();
		}
	}
	
	public static void Show(string aHeaderText, string aText, MetroMsg aMsgType = MetroMsg.OKCancel, Action aOnOK = null, string aOKText = "OK", Action aOnCancel = null, string aCancelText = "Cancel", MetroListDataItem item = null, int quantity = 0, MetroIapCard _iapCard = null, bool doBackOnComplete=false, bool allowPricing = true) 
	{
		instance.onOK = aOnOK;
		instance.onCancel = aOnCancel;
		instance.itemToBuy = item;
		instance.iapCard = _iapCard;
		instance.backOnOK = doBackOnComplete;
		// The pricing statics go back to their defaults on every call: no quantity cap, multiplier
		// 1 and the silver check on.
		currQty = quantity;
		maxQty = -1;
		moneyMultiplier = 1.0f;
		restrictIfPoor = true;

		MetroHelper.GetComponent<TextMesh>(instance.transform, "Header").text = aHeaderText;
		MetroHelper.GetComponent<TextMesh>(instance.transform, "Label").text = aText;
		// The OK text is wrapped in an orange color tag; `ChangeQuantity` strips and rewraps it.
		MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text = "<color=#f26f21ff>" + aOKText + "</color>";
		MetroHelper.GetComponent<TextMesh>(instance.transform, "CancelLabel").text = aCancelText;
		
		Transform button = MetroHelper.GetChild(instance.transform, "OKButton");
		Transform cancel = MetroHelper.GetChild(instance.transform, "CancelButton");
		
		// One button is centered at x 0 and two buttons sit at -148 and 148. Any other message
		// type leaves the buttons as they were.
		if (aMsgType == MetroMsg.CancelOnly)
		{
			button.gameObject.SetActive(false);
			cancel.gameObject.SetActive(true);
			cancel.localPosition = new Vector3(0, cancel.localPosition.y, cancel.localPosition.z);
		}
		else if (aMsgType == MetroMsg.OKCancel)
		{
			button.gameObject.SetActive(true);
			cancel.gameObject.SetActive(true);
			
			button.localPosition = new Vector3(-148, button.localPosition.y, button.localPosition.z);
			cancel.localPosition = new Vector3(148, cancel.localPosition.y, cancel.localPosition.z);
		}
		else if (aMsgType == MetroMsg.OKOnly)
		{
			button.gameObject.SetActive(true);
			cancel.gameObject.SetActive(false);
			button.localPosition = new Vector3(0, button.localPosition.y, button.localPosition.z);
		}
		
		instance.gameObject.SetActive(true);
		MetroUISlider.Instance.enableSliding = false;
		
		// Purchase widgets show only for an item with pricing allowed; multi-purchase items get
		// quantity arrows and an amount starting at "1".
		if (instance.itemToBuy && allowPricing)
		{
			MetroHelper.GetChild(instance.transform, "PurchaseStuff").gameObject.SetActive(true);
			MetroHelper.GetChild(instance.transform, "SilverCost").GetComponent<UILabel>().text = instance.itemToBuy.silverCost.ToString();
			if (item.multiPurchase)
			{
				MetroHelper.GetChild(instance.transform, "Amount").GetComponent<UILabel>().text = "1";
				MetroHelper.GetChild(instance.transform, "LeftArrow").gameObject.SetActive(true);
				MetroHelper.GetChild(instance.transform, "RightArrow").gameObject.SetActive(true);	
				MetroHelper.GetChild(instance.transform, "QTYLabel").gameObject.SetActive(true);	
			}
			else
			{
				MetroHelper.GetChild(instance.transform, "LeftArrow").gameObject.SetActive(false);
				MetroHelper.GetChild(instance.transform, "RightArrow").gameObject.SetActive(false);	
				MetroHelper.GetChild(instance.transform, "QTYLabel").gameObject.SetActive(false);	
				MetroHelper.GetChild(instance.transform, "Amount").GetComponent<UILabel>().text = "";
			}
			
		}
		else
		{
			MetroHelper.GetChild(instance.transform, "PurchaseStuff").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The panel names are stored on the instance and the scroll methods are passed as callbacks,
	/// so OK and Cancel each scroll to their panel.
	/// </summary>
	public static void ShowPanel(string aHeaderText, string aText, MetroMsg aMsgType = MetroMsg.OKCancel, string aOKPanel = null, string aOKText = "OK", string aCancelPanel = "", string aCancelText = "Cancel") {
		instance.okPanel = aOKPanel;
		instance.cancelPanel = aCancelPanel;
		Show(aHeaderText, aText, aMsgType, instance.ScrollOK, aOKText, instance.ScrollCancel, aCancelText);
	}


	/// <summary>
	/// `onOK` runs on success, then the callbacks and card are cleared. The next OK click therefore
	/// takes the non-IAP path and just closes the box.
	/// </summary>
	public static void PurchaseSuccessful()
	{
		instance.gameObject.SetActive(true);
		instance.cancelButton.SetActive(false);
		instance.okButton.SetActive(true);
		if (instance.onOK != null)
		{
			instance.onOK();
		}
		instance.onOK = null;
		instance.onCancel = null;
		instance.iapCard = null;
		MetroHelper.GetComponent<TextMesh>(instance.transform, "Label").text = LocStrings.strings["purchaseSuccessful"];
		MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text = "<color=#f26f21ff>" + LocStrings.strings["confirm"] + "</color>";
	}
	
	public static void PurchaseRestored()
	{
		instance.gameObject.SetActive(true);
		instance.cancelButton.SetActive(false);
		instance.okButton.SetActive(true);
		if (instance.onOK != null)
		{
			instance.onOK();
		}
		instance.onOK = null;
		instance.onCancel = null;
		instance.iapCard = null;
		MetroHelper.GetComponent<TextMesh>(instance.transform, "Label").text = LocStrings.strings["purchaseRestored"];
		MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text = "<color=#f26f21ff>" + LocStrings.strings["confirm"] + "</color>";
	}

	/// <summary>
	/// Unlike success and restore, failure clears `onOK` without running it and shows the error
	/// text as the message.
	/// </summary>
	public static void PurchaseFailed(string error)
	{
		instance.gameObject.SetActive(true);
		instance.cancelButton.SetActive(false);
		instance.okButton.SetActive(true);
		instance.onOK = null;
		instance.onCancel = null;
		instance.iapCard = null;
		MetroHelper.GetComponent<TextMesh>(instance.transform, "Label").text = error;
		MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text = "<color=#f26f21ff>" + LocStrings.strings["confirm"] + "</color>";
	}

	private void ScrollOK()
	{
		// An empty panel name means the button only closes the dialog.
		if (okPanel != string.Empty)
		{
			MetroUISlider.Instance.ScrollTo(okPanel);
		}
	}
	
	private void ScrollCancel()
	{
		if (cancelPanel != string.Empty)
		{
			MetroUISlider.Instance.ScrollTo(cancelPanel);
		}
	}
	
	
	private void ButtonPressed(string buttonId)
	{
		if(buttonId == "LeftArrow")
		{
			ChangeQuantity(-1);
		}
		else if(buttonId == "RightArrow")
		{
			ChangeQuantity(1);
		}
	}
	
	public void ChangeQuantity(int diff)
	{
		
		// The new quantity must stay between 1 and 98 and, when `maxQty` is set, not exceed it.
		// For example 98+1 and 1-1 are both rejected.
		if(currQty + diff <= 0)
		{
			return;
		}
		
		if(currQty + diff >= 99)
		{
			return;
		}
		
		if(maxQty != -1 && currQty + diff > maxQty)
		{
			return;
		}
		
		currQty += diff;
		// The displayed cost includes the money multiplier.
		MetroHelper.GetChild(instance.transform, "SilverCost").GetComponent<UILabel>().text = (itemToBuy.silverCost * currQty * moneyMultiplier).ToString();
		MetroHelper.GetChild(instance.transform, "Amount").GetComponent<UILabel>().text = currQty.ToString();
		
		// Pulls the plain text out of the tagged label, e.g. "<color=#f26f21ff>OK</color>" splits
		// on '>' to "OK</color", then on '<' to "OK". Untagged text passes through unchanged.
		string okLabel = MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text;
		string[] okSplit = okLabel.Split(new char[]{'>'});
		okLabel = okSplit.Length > 1 ? okSplit[1] : okSplit[0];
		okSplit = okLabel.Split(new char[]{'<'});
		okLabel = okSplit[0];
		
		// Greys the OK label when the total silver cost exceeds the player's silver, and restores
		// the orange otherwise.
		if(currQty * itemToBuy.silverCost > MetroData.Instance.Silver)
		{
			MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text = "<color='grey'>" + okLabel + "</color>";
		}
		else
		{
			MetroHelper.GetComponent<TextMesh>(instance.transform, "OKLabel").text = "<color=#f26f21ff>" + okLabel + "</color>";
		}

		
	}
}

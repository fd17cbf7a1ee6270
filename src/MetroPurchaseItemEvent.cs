/*
 * Handles a tap on a purchase button and ignores taps made before Start has run or while the UI
 * slider is scrolling. An item with an IAP card gets a store confirmation box, an item with an
 * iapId is bought through IapManager, and any other item costs silver and gets a confirmation box
 * whose OK callback, BuyTheThing, carries out the purchase.
 */
using System;
using UnityEngine;

[AddComponentMenu("MetroUI/OnClick Purchase Item")]
public class MetroPurchaseItemEvent : MonoBehaviour
{
	public MetroListDataItem dataItem;
	
	public MetroDetailPanel panel;
	
	public MetroSquadSelect squadSelect;
	
	private bool started;
	
	public void Start()
	{
		started = true;
	}
	
	private void OnClick()
	{
		if (started && MetroUISlider.Instance.NotScrolling())
		{
			dataItem.setIapCard();
			if (dataItem.myIAPCard != null)
			{
				MetroIapCard iapCard = dataItem.myIAPCard;
				MetroListDataSquad myDataSquad = dataItem as MetroListDataSquad;
				
				if (IapManager.iapProducts != null && IapManager.iapProducts.Count > 0)
				{
					// we got products!
					string msg = LocStrings.strings[iapCard.iapId];
					string title = LocStrings.strings["buyItem"];
					// Store products are keyed by the card's iapId with underscores removed and
					// lower-cased, so "Pack_One" becomes "packone". A fixed suffix is stripped
					// from the store title.
					title = title.Replace("{itemName}", IapManager.iapProducts[iapCard.iapId.Replace("_", string.Empty).ToLower()].title.Replace(" (Breach & Clear)", string.Empty));
					string btn = LocStrings.strings["buyPrice"];
					btn = btn.Replace("{price}", string.Empty + IapManager.iapProducts[iapCard.iapId.Replace("_", string.Empty).ToLower()].price);
					if (myDataSquad != null)
					{
						MetroMessageBox.Show(title, msg, MetroMsg.OKCancel, myDataSquad.OnPurchase, btn, null, "Cancel", null, 0, iapCard);
					}
					else
					{
						MetroMessageBox.Show(title, msg, MetroMsg.OKCancel, null, btn, null, "Cancel", null, 0, iapCard);
					}
				}
				else
				{
					// When there are no store products outside the editor, no box is shown.
					if (UnityEngine.Application.isEditor)
					{
						// editor only
						string msg = LocStrings.strings[iapCard.iapId];
						if (myDataSquad != null)
						{
							MetroMessageBox.Show("Buy " + iapCard.iapId + "?", msg, MetroMsg.OKCancel, myDataSquad.OnPurchase, "Buy\n$X.XX", null, "Cancel", null, 0, iapCard);
						}
						else
						{
							MetroMessageBox.Show("Buy " + iapCard.iapId + "?", msg, MetroMsg.OKCancel, null, "Buy\n$X.XX", null, "Cancel", null, 0, iapCard);
						}
					}
				}
				
				// The card is cleared whether or not a box was shown, and the click ends here.
				dataItem.clearIAPCard();
				return;
			}
			
			Apsalar.SendEvent("clk_purchase");
			if (dataItem.iapId != string.Empty)
			{
				// A multi-purchase item with an iapId gets no action on this path.
				if (!dataItem.multiPurchase)
				{
					IapManager.Instance.BuyTheThing(dataItem, panel);
					if(Application.isEditor)
					{
						// simulate a purchase event
						IapManager.Instance.StoreKitManager_purchaseSuccessfulEvent(null);	
					}	
				}	
			}
			else
			{
				// Affordability is checked against a single unit's silverCost.
				if (MetroData.Instance.Silver >= dataItem.silverCost)
				{
					string title = LocStrings.strings["likeToPurchase"];
					string msg = LocStrings.strings["howMany"];
					if (dataItem.multiPurchase)
					{
						msg = LocStrings.strings["howMany"];
					}
					else
					{
						msg = LocStrings.strings["purchase?"];
					}
					title = title.Replace("{itemName}", LocStrings.strings[dataItem.gameObject.name]);
					MetroMessageBox.Show(msg, title, MetroMsg.OKCancel, BuyTheThing, LocStrings.strings["buy"].ToUpper(), null, LocStrings.strings["cancel"].ToUpper(), dataItem, 1);
				}
				else
				{
					// Without enough silver, offers to open the IapScreen1 panel instead.
					MetroMessageBox.ShowPanel(LocStrings.strings["insufficientSilver"], LocStrings.strings["youCannotAfford"], MetroMsg.OKCancel, "IapScreen1", LocStrings.strings["yes"], string.Empty, LocStrings.strings["no"]);
				}
			}
		}
	}
	
	/// <summary>
	/// Calls OnPurchase once per MetroMessageBox.currQty, so a quantity of 3 gives three calls.
	/// With a panel it passes the panel's selected colour and then refreshes the panel; with only
	/// squadSelect it passes 0; with neither it does nothing.
	/// </summary>
	private void BuyTheThing()
	{
		if (panel != null)
		{
			for (int i = 0; i<MetroMessageBox.currQty; i++)
			{
				dataItem.OnPurchase(panel.selectedColor);
			}
			panel.RefreshPurchaseData();
		}
		else
		{
			if (squadSelect != null)
			{
				for (int i = 0; i<MetroMessageBox.currQty; i++)
				{
					dataItem.OnPurchase(0);
				}
			}
		}
	}
}

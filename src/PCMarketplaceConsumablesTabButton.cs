/*
 * A click switches the marketplace page to its Consumables tab, then plays the click sound.
 */
using UnityEngine;

public class PCMarketplaceConsumablesTabButton : MonoBehaviour 
{
	//ref to market place page
	public PCMarketplacePage marketPage;

	private void OnClick()
	{
		marketPage.ActivateTab(PCMarketplacePage.MarketplaceCategory.Consumables);
		AudioController.Play("UI_Click");
	}
}

/*
 * A click switches the marketplace page to its Gear tab, then plays the click sound.
 */
using UnityEngine;

public class PCMarketplaceGearTabButton : MonoBehaviour 
{
	//ref to market place page
	public PCMarketplacePage marketPage;

	private void OnClick()
	{
		marketPage.ActivateTab(PCMarketplacePage.MarketplaceCategory.Gear);
		AudioController.Play("UI_Click");
	}
}

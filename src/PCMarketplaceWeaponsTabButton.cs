/*
 * Clicking switches the marketplace to its Weapons category and plays the click sound.
 */
using UnityEngine;

public class PCMarketplaceWeaponsTabButton : MonoBehaviour {

    public PCMarketplacePage marketPage;
    
	private void OnClick()
	{
		marketPage.ActivateTab(PCMarketplacePage.MarketplaceCategory.Weapons);
        AudioController.Play("UI_Click");
	}
}

using UnityEngine;

//primarily used to switch the left panel to the tab selection from the new market page size selections
public class PCMarketplaceBackButton : MonoBehaviour 
{
	//ref to market place page
	public PCMarketplacePage marketPage;

	private void OnClick()
	{
		marketPage.backToTab();
		AudioController.Play("UI_Click");
	}
}

using UnityEngine;

public class PCMarketplaceLightsButton : PCMarketplaceAttachmentButton 
{	
	//button used to select light (similar to guns icons, in that the card item has data)
	public override void OnClick()
	{
		// Hides the lights list before the base click handling runs.
		marketPage.displayLights(false);
        base.OnClick();
    }

	protected override void OnButton1()
	{
		// Returns to the weapons tab after the base button handling.
		base.OnButton1 ();
		marketPage.showWeaponsTab();
	}
}

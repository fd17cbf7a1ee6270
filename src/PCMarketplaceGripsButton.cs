using UnityEngine;

public class PCMarketplaceGripsButton : PCMarketplaceAttachmentButton 
{	
	//button used to select grips (similar to guns icons, in that the card item has data)
	public override void OnClick()
	{
		marketPage.displayGrips(false);
        base.OnClick();
	}


	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showWeaponsTab();
	}
}

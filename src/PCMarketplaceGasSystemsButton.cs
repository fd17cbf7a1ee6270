using UnityEngine;

public class PCMarketplaceGasSystemsButton : PCMarketplaceAttachmentButton 
{	
	//button used to select gas systems (similar to guns icons, in that the card item has data)
	public override void OnClick()
	{
		marketPage.displayGasSystems(false);
        base.OnClick();
	}


	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showWeaponsTab();
	}
}

using UnityEngine;

public class PCMarketplaceIRDevicesButton : PCMarketplaceAttachmentButton 
{	
	//button used to select Infrared Devices (similar to guns icons, in that the card item has data)
	public override void OnClick()
	{
		marketPage.displayIRDevices(false);
        base.OnClick();
	}

	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showWeaponsTab();
	}
}

using UnityEngine;

//button used to select facegear (similar to guns icons, in that the card item has data)
public class PCMarketplaceFacegearButton : PCMarketplaceButton 
{
	public override void OnClick()
	{
		marketPage.displayFacegear(false);
        base.OnClick();
	}

	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showGearTab();
	}
}

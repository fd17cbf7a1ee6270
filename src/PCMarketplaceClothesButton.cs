using UnityEngine;

//button used to select clothes button
public class PCMarketplaceClothesButton : PCMarketplaceButton 
{
	public override void OnClick()
	{
		marketPage.displayClothes(false);
        base.OnClick();
	}

	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showGearTab();
	}
}

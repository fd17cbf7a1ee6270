using UnityEngine;

//button used to select headgear (similar to guns icons, in that the card item has data)
public class PCMarketplaceHeadgearButton : PCMarketplaceButton 
{
	public override void OnClick()
	{
		marketPage.displayHeadgear(false);
        base.OnClick();
    }

	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showGearTab();
	}
}

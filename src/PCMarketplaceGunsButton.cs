/*
 * A click lists guns, then plays the base click sound; OnButton1 leaves sub-tabs and shows the
 * weapons tab.
 */
using UnityEngine;

public class PCMarketplaceGunsButton : PCMarketplaceButton 
{	
	public override void OnClick()
	{
		marketPage.displayGuns(false);
        base.OnClick();
	}


	protected override void OnButton1 ()
	{
		base.OnButton1 ();
		marketPage.showWeaponsTab();
	}
}

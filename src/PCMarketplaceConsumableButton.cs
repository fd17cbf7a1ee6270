using UnityEngine;

//used to select consumables (similar to guns icons, in that the card item has data)
public class PCMarketplaceConsumableButton : PCMarketplaceButton 
{
	public bool invSlotOne;


	public override void OnClick ()
	{
		marketPage.displayEquippableConsumables(invSlotOne);
        base.OnClick();
    }
}

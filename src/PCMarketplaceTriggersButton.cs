/// <summary>
/// Clicking shows triggers before the base click handling. Button 1 returns to the weapons tab.
/// </summary>
public class PCMarketplaceTriggersButton : PCMarketplaceAttachmentButton {
    
    public PCMarketplaceTriggersButton()
    {
    }
    public override void OnClick ()
	{
		marketPage.displayTriggers( false );
		base.OnClick();
    }
    
    protected override void OnButton1()
    {
        base.OnButton1();
        marketPage.showWeaponsTab();
    }
}

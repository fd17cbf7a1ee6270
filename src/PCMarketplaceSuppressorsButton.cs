/// <summary>
/// Clicking shows suppressors before the base click handling runs. Button 1 returns to the weapons
/// tab.
/// </summary>
public class PCMarketplaceSuppressorsButton : PCMarketplaceAttachmentButton {
    
    public PCMarketplaceSuppressorsButton()
    {
    }
    public override void OnClick ()
	{
		marketPage.displaySuppressors( false );
		base.OnClick();
    }
    
    protected override void OnButton1()
    {
        base.OnButton1();
        marketPage.showWeaponsTab();
    }
}

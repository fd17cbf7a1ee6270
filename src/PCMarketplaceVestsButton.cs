/// <summary>
/// Clicking shows vests before the base click handling. Button 1 returns to the gear tab.
/// </summary>
public class PCMarketplaceVestsButton : PCMarketplaceButton {
    
    public PCMarketplaceVestsButton()
    {
    }
    public override void OnClick ()
	{
		marketPage.displayVests( false );
		base.OnClick();
    }
    
    protected override void OnButton1()
    {
        base.OnButton1();
        marketPage.showGearTab();
    }
}

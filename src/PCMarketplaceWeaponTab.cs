using UnityEngine;

public class PCMarketplaceWeaponTab : PCMarketplaceTab 
{

	// Use this for initialization
	void Start () 
	{
	}
	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
	}
	// Activate the tab
	public override void Activate()
	{
		marketplacePage.OnWeaponsTabActivated();
		base.Activate();
	}
	// Deactivate the tab
	public override void Deactivate()
	{
		base.Deactivate();
	}
}

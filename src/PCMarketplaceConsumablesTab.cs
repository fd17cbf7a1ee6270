using UnityEngine;

public class PCMarketplaceConsumablesTab : PCMarketplaceTab 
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

	public override void Activate() 
	{
		marketplacePage.OnConsumablesTabActivated();
		base.Activate ();
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}
}

using UnityEngine;

//used for toggling whether gun accessories are allowed or not
public class PCMarketplaceAttachmentButton : PCMarketplaceButton 
{


	private bool isAllowed = true;
	public bool IsAllowed 
	{
		get
		{
			return isAllowed;
		}
		set
		{
			isAllowed = value;
		}
	}

	public override void OnClick()
	{
		if (isAllowed) 
		{
			base.OnClick();
		}
	}
}

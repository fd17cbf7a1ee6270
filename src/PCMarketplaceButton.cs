using UnityEngine;

//all of the marketplace buttons derive from this class
public class PCMarketplaceButton : MonoBehaviour 
{
	public PCMarketplacePage marketPage;
	public PCMarketplaceTab parentTab;
	public PCColorPickerButton colorPickerButton;

	public virtual void OnClick()
	{
		AudioController.Play ("UI_Click");
	}

	protected void OnNoAvailableItems()
	{

	}

	protected virtual void OnButton1 ()
	{
		parentTab.InSubTabs = false;
	}
}

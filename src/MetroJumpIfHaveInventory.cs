using UnityEngine;

/// <summary>
/// Script attached to a MetroUI element.  On click, jump to a MetroUI panel (team panels).
/// </summary>
[AddComponentMenu("MetroUI/OnClick Jump To Panel If Have Inventory")]
public class MetroJumpIfHaveInventory : MonoBehaviour 
{
	public string panelName;
	public string inventoryCategory;
	public int squaddieID;
	
	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && enabled)
		{
			Apsalar.SendEvent("clk_jumpTo_" + panelName);
			MetroUISlider.Instance.ScrollTo(panelName);
		}
	}
}

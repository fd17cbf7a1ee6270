using UnityEngine;

/// <summary>
/// Script attached to a UI element.  On click, jump to anohter MetroUI panel.
/// </summary>
[AddComponentMenu("MetroUI/OnClick Jump To Panel If Have Guns")]
public class MetroJumpIfHaveGuns : MonoBehaviour 
{
	public string panelName;

	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && enabled)
		{
			Apsalar.SendEvent("clk_jumpTo_" + panelName);
			MetroUISlider.Instance.ScrollTo(panelName);
		}
	}
}

/*
 * Click handler that, while the UI slider is not scrolling, logs an analytics event and invokes
 * the named method on the detail panel if it is active.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Detail Panel Button")]
public class MetroDetailPanelButton : MonoBehaviour {
	public string methodToCall;
	public MetroDetailPanel detailPanel;
	
	void OnClick()
	{
		if( MetroUISlider.Instance.NotScrolling() )
		{
			Apsalar.SendEvent("clk_detail_panel_button_"+methodToCall);
			if(detailPanel.gameObject.activeSelf) detailPanel.Invoke(methodToCall, 0.0f);
		}
	}
}

/*
 * On a click while not scrolling, flips the shared stat mode, then refreshes every soldier preview
 * under the great-grandparent transform so each redraws in the new mode.
 */
using UnityEngine;

public class MetroDetailToggleButton : MonoBehaviour {
	
	void OnClick()
	{
		if( MetroUISlider.Instance.NotScrolling() )
		{
			MetroSoldierPreview.toggleStatMode();
			Transform panel = transform.parent.parent.parent;
			MetroSoldierPreview[] prevs = panel.GetComponentsInChildren<MetroSoldierPreview>();
			foreach(MetroSoldierPreview preview in prevs)
			{
				preview.Refresh();	
			}
			
		}
	}
}

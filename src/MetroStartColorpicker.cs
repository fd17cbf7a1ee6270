/*
 * Opens the equipment picker when this button is clicked, and passes any color it receives on to
 * the workbench panel.
 */
using UnityEngine;

public class MetroStartColorpicker : MonoBehaviour
{
	public MetroWorkbenchDetailsPanel workbench;
	
	public MetroEquipmentpicker picker;
	
    public MetroSoldierPreview preview;
    public int soldierID;
	
	void OnClick()
	{
		Apsalar.SendEvent("clk_start_colorpicker");
		// The analytics event is sent on every click, but a click that arrives while the slider is
		// still scrolling opens nothing.
		if (MetroUISlider.Instance.NotScrolling())
		{
			if (picker != null)
			{
				picker.SetActiveInstance();
			}
            // A soldierID of zero opens the picker for the workbench, using the
            // MetroFullscreenView found under its "Fullscreen" child; any other value opens it for
            // that soldier with the preview.
            if (soldierID == 0)
            {
                MetroEquipmentpicker.Show(true, workbench, MetroHelper.GetComponent<MetroFullscreenView>(workbench.transform, "Fullscreen"));
            }
            else
            {


                MetroEquipmentpicker.Show(true, soldierID, preview);
            }
		}
		
		
	}
	
	
	void OnColorChange(Color aColor)
	{
		workbench.SetColor(aColor);
	}
}

/*
 * Relays presses on the preview star: pressing down spawns the drag star, and releasing removes
 * it.
 */
using UnityEngine;

public class MetroColorpickerBeginDrag : MonoBehaviour
{
	public MetroColorpicker pickerPanel;
	
	void OnPress(bool aIsDown)
	{
		if (aIsDown)
		{
			pickerPanel.OnStarPress();
		}
		else
		{
			pickerPanel.OnStarDestroy();
		}
	}
}

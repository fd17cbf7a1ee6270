/*
 * Sends a confirm-click analytics event, then confirms the shared picker's current color.
 */
using UnityEngine;

public class MetroColorpickerConfirmEvent : MonoBehaviour
{
	public MetroColorpickerConfirmEvent()
	{
	}

	private void OnClick()
	{
		Apsalar.SendEvent("clk_color_picker_confirm");
		MetroColorpicker.Instance.OnConfirm();
	}
}

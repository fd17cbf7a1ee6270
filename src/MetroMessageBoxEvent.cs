/*
 * Logs an analytics event, then forwards the click to msgBox as OK or Cancel, depending on the OK
 * flag.
 */
using UnityEngine;

public class MetroMessageBoxEvent : MonoBehaviour {
	public bool OK;
	public MetroMessageBox msgBox;

	void OnClick() {
		if(OK) {
			Apsalar.SendEvent("clk_message_box_ok_");
			msgBox.ClickOK();
		} else {
			Apsalar.SendEvent("clk_message_box_cancel");
			msgBox.ClickCancel();
		}
	}
}

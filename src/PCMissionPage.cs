// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PCMissionPage : PCMenu {
	public string dataString;

	public void makeCardActive(PCMenuMissionCard card) {
	}
}

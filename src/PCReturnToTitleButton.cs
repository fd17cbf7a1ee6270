/*
 * Button click handler that calls FakeFirstLaunch on the menu manager.
 */
using UnityEngine;

public class PCReturnToTitleButton : MonoBehaviour {
	void OnClick()
	{
		PCMenuListManager.instance.FakeFirstLaunch(false, true);
	}
}

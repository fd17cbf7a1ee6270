/*
 * Ignoring clicks while the slider scrolls, it sends a tracking event and runs the named
 * squad-confirmation method.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Squad Confirmation Button")]
public class MetroSquadConfirmationButton : MonoBehaviour
{
	public string methodToCall;
	
	void OnClick ()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			Apsalar.SendEvent("clk_sqdcreat_"+methodToCall);
			// Invoke looks up methodToCall by name, so it must exactly match a method on the
			// manager.
			MetroUISlider.Instance.squadConfirmationManager.Invoke(methodToCall, 0);
		}
	}
}

/*
 * When the slider is not scrolling, a click logs an analytics event and calls the manager method
 * named by methodToCall through Invoke with no delay.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Squad Creation Button")]
public class MetroSquadCreationButton : MonoBehaviour
{
	public string methodToCall;
	
	public MetroSquadCreationManager squadCreationManager;
	
	void OnClick ()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			Apsalar.SendEvent("clk_sqdcreat_"+methodToCall);
			squadCreationManager.Invoke(methodToCall, 0);
		}
	}
}

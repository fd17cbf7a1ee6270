/*
 * When the slider is still and the component is enabled, a click logs an event and restarts squad
 * creation.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Restart Squad Button")]
public class MetroRestartSquadButton : MonoBehaviour
{	
	private void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && enabled)
		{
			Apsalar.SendEvent("clk_squad_creation_startover");
			MetroSquadCreationData.startOver();
		}
	}
}

/*
 * Toggles the linked mission brief on click, unless the slider is scrolling.
 */
using UnityEngine;

public class MetroShowMissionBriefButton
	: MonoBehaviour 
{
	public MetroShowMissionBrief brief;
	
	public void OnClick()
	{
		if(MetroUISlider.Instance.NotScrolling())
		{
			brief.fade();
		}
	}
}

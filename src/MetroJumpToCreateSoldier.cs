using UnityEngine;

/// <summary>
/// Script attached to a MetroUI element.  On click, jump to the MetroUI panel for creating a soldier knowing which soldier you 
/// want to create.
/// </summary>
[AddComponentMenu("MetroUI/OnClick Jump To CreateSoldier")]
public class MetroJumpToCreateSoldier : MonoBehaviour 
{
	public int soldierIndex = 0;
	
	void OnClick()
	{
		if(MetroUISlider.Instance.NotScrolling() && enabled)
		{
			Apsalar.SendEvent("clk_jumpTo_create_soldier" + soldierIndex);
			MetroSquadCreationData.currentMan = soldierIndex;
			
			MetroUISlider.Instance.ScrollTo("PortraitPanel" + (soldierIndex + 1));
			MetroUISlider.Instance.squadCreationManagers[soldierIndex].refreshMeshes();
			MetroUISlider.Instance.squadCreationManagers[soldierIndex].refreshPortraits();
		}
	}
}

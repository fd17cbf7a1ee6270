/*
 * On click, activates the selected squad; the click is ignored while the UI slider is scrolling.
 */
using UnityEngine;

public class SquadActivateButton : MonoBehaviour
{
	public MetroSquadSelect squadSelect;
	
	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling())
			squadSelect.activateCurrentSquad();
	}  
}

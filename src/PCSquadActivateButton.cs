/*
 * Forwards a click to the squad selector and plays a click sound.
 */
using UnityEngine;

public class PCSquadActivateButton : MonoBehaviour
{
	private void OnClick()
	{
		squadSelect.activateCurrentSquad();
		AudioController.Play("UI_Click");
	}

	public PCSquadSelect squadSelect;
}

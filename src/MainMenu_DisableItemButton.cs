/*
 * Hides this button on enable when the selected soldier has no second slot.
 */
using UnityEngine;

public class MainMenu_DisableItemButton : MonoBehaviour {

	void OnEnable() {
		if (!PlayerValues.currSquadInfo.teamMembers[MainMenu_Controller.currentlySelectedSoldier].hasSecondSlot) {
			gameObject.SetActive(false);
		}
	}
}

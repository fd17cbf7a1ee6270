using UnityEngine;

//moves a soldier page to another man of the squad being viewed: with no soldier set, the stats page's arrows step to
//the next (or previous) man; with a soldier (1-4), the buttons under each man of the squad page open his page
//(the stats page, or the loadout page, a PCMarketplacePage)
public class PCCycleSquadMember : MonoBehaviour {
	public PCMenu page;
	public int soldier;
	public bool forward = true;

	void OnClick() {
		PCSoldierStatsPage statsPage = page as PCSoldierStatsPage;
		if (soldier == 0) {
			statsPage.cycleSquadMembers(forward);
			return;
		}
		if (statsPage != null) {
			statsPage.currentSoldier = soldier;
		}
		AudioController.Play("UI_Click");
		PCMenuManager.activateMenu(page, soldier);
	}
}

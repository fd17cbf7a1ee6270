/*
 * Clicking plays a click sound and opens a YES/NO popup, and only the YES answer asks the squad
 * page to delete the squad being viewed.
 */
using UnityEngine;

public class DeleteSquadButton : MonoBehaviour {

	public PCSquadPage squadPage;

    private void OnClick()
    {
        AudioController.Play("UI_Click");

        PCPopupWindow.Show("DELETE SQUAD", "Are you sure you want to delete this squad? You will not be able to restore them after deleting. Equipped gear will be returned to your inventory.", PCPopupStyle.OKCancel,
            DeleteSquad, "YES",
            Cancel, "NO");
    }

    /// <summary>
    /// The NO callback leaves the squad untouched.
    /// </summary>
    public void Cancel()
    {
        
    }

    public void DeleteSquad()
    {
        squadPage.deleteSquadViewing();
    }
}

using UnityEngine;

//primarily handles those elusive "View More" and "Edit Squad" buttons that show up on the main menu at the end of the day
public class ListClickHandler : MonoBehaviour 
{
	public PCMenuListManager listMan;
	public PCMenuListManager.MenuNode myNode;

	private void OnClick()
	{

        MetroSaveDataMissions missions = MetroData.Instance.CreateMissionObject();
        missions.activeMissionName = string.Empty;
        missions.Save();
		clickedStuff();
	}

	public void clickedStuff()
	{
		if(myNode != null && listMan!=null && !listMan.sideMenuBlocked && !myNode.isOpen)
		{
			AudioController.Play("UI_Click");
			//this is set up this way because the original design of the system had only three panels, and no faders on any of the panels.
			//if you show a menu node that is NOT blackLeft, the base is set to dark so you can see a subtle fader to show you which menu you're on now.
			//since there are more panels in the new system (the left two), all of them have faders that will always be on.
			//since we're forcing all of them to be on, we have to temporarily turn cover them all while the new menu goes transitions in to keep them from flashing on.
			//this is why this is set here
			if(myNode.associatedMenu == "quit") {
				PCPopupWindow.Show("QUIT", "Do you want to quit and exit to desktop?", PCPopupStyle.OKCancel,
					Quit, "YES",
					Cancel, "NO");
			} else if ( myNode.associatedMenu == "SquadCreationMenu" ) {
                int cost = SquadCreationPage.costOfSquad(MetroData.numSquadsOwned);
                if (cost > MetroData.Instance.Silver) // Can't pay for it
                {
                    PCPopupWindow.Show("CANNOT CREATE NEW SQUAD", "A new squad will cost " + cost + ". You do not have enough silver.", PCPopupStyle.OKOnly,
                        Cancel, "OK",
                        Cancel, "CANCEL",
                        false, true);
                }
                else
                {
                    PCPopupWindow.Show("CREATE NEW SQUAD", "Do you want to create a new squad?  It will cost " + cost + " silver to create.", PCPopupStyle.OKCancel,
                        playerConfirmed, "YES",
                        Cancel, "NO",
                        false, true);
                }
			} else {
				PCMenuListManager.MenuNode node = myNode;
				
				PCMenuManager.instance.thisMenuIsBlackLeft.enabled = true;
				PCMenuManager.instance.thisMenuIsBlackRight.enabled = true;
				
				listMan.StopCoroutine("FadeToMenu");
				listMan.StartCoroutine(listMan.FadeToMenu(node, false));

				if (node.blockSideMenu)
					listMan.setAllOptionsActive(false, null);
			}
		}
	}

	public void playerConfirmed() {
		listMan.showToFinalDepth(myNode);
		if(myNode.blockSideMenu)
			listMan.setAllOptionsActive(false, null);
		}
	
	private void Cancel() {
		PCMenuListManager.quitPopupUp = false;
	}
	
	private void Quit() {
		PCMenuListManager.quitPopupUp = false;
		PizzaPrefs.SaveToDisk ();
		Application.Quit ();
	}

}

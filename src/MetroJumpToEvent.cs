/*
 * Scrolls the MetroUI slider to panelName when this element is clicked, after passing several
 * gates. The first trip to the campaign panel asks once whether to start the tutorial. The main
 * panel is reached only if some squad save is marked created. A non-empty iapLock needs that pref
 * to equal 1, and otherwise a purchase box built from myIapCard is shown. EnterTheTrainingZone and
 * ToCampaignPanel are the two answers to the tutorial question.
 */
using UnityEngine;

/// <summary>
/// Script attached to a UI element.  On Click, jumps to a 
/// MetroUI panel.  Normally this is on some kind of GUI button or teazer button.  
/// </summary>
[AddComponentMenu("MetroUI/OnClick Jump To Panel")]
public class MetroJumpToEvent : MonoBehaviour 
{
	public string panelName;
	public bool disableFullscreenOnJump = false;
	public string iapLock;
	public string iapLink;
	public MetroIapCard myIapCard;

	void OnClick()
	{
		if (enabled)
		{
			// With disableFullscreenOnJump set, a jump is allowed during scrolling as long as a
			// fullscreen view is open. That view is closed before the jump.
			if (MetroUISlider.Instance.NotScrolling() || 
				(disableFullscreenOnJump && MetroFullscreenView.ActiveInstance != null))
			{
				Apsalar.SendEvent("clk_jumpTo_" + panelName);
				
				if(MetroFullscreenView.ActiveInstance!=null)
				{
					MetroFullscreenView.ActiveInstance.SetFullscreen(false);
				}
				if (panelName == "CampaignPanel" && PizzaPrefs.HasKey("TrainingPrompt") == false)
				{
					// The key is written before the box appears, so the question is asked only
					// once, even if the player dismisses it.
					PizzaPrefs.SetInt("TrainingPrompt", 1);
					MetroMessageBox.Show(LocStrings.strings["tutorial?"], LocStrings.strings["startTutorialQuestion"], 
										 MetroMsg.OKCancel, EnterTheTrainingZone, LocStrings.strings["yes"], ToCampaignPanel,
									 LocStrings.strings["no"], null);
				}
				else
				{
					if(panelName == "MainPanel")
					{
						bool isCreated = false;
						// Squad saves are keyed Squad1 up to Squad followed by numTotalTeams, and
						// the loop stops at the first created one.
						for(int i = 1; i <= PlayerValues.numTotalTeams; i++)
						{
							MetroSaveDataSquad squad = (MetroSaveDataSquad) MetroData.Instance.GetSave("Squad"+i);
							if(squad.isCreated) {
								isCreated = true;
								break;
							}
						}
						
						if(!isCreated)
							return; // no squad has been created yet
					}
				
					if (iapLock != string.Empty)
					{
						if (PizzaPrefs.GetInt(iapLock, 0) == 1)
						{
							//we can go
							MetroUISlider.Instance.ScrollTo(panelName);
						}
						else
						{
							//we can't go
							string desc = LocStrings.strings[myIapCard.iapId];
						
							// On a device, the title and price come from the IAP product keyed by
							// the card's iapId with underscores removed and lowercased, so
							// Some_Pack looks up somepack.
							if (Application.isEditor == false)
							{
								string question = LocStrings.strings["buyItem"];
								
								string moneyButton = LocStrings.strings["buyPrice"];
								question = question.Replace("{itemName}", IapManager.iapProducts[myIapCard.iapId.Replace("_", string.Empty).ToLower()].title.Replace(" (Breach & Clear)", string.Empty));
								moneyButton = moneyButton.Replace("{price}", "" + IapManager.iapProducts[myIapCard.iapId.Replace("_", string.Empty).ToLower()].price);

								MetroMessageBox.Show(question, desc,
					                             MetroMsg.OKCancel, null, moneyButton, null, "Cancel", 
								                     null, 0, myIapCard);
							}
							else
							{
								MetroMessageBox.Show("Buy " + myIapCard.iapId + "?", desc,
						                             MetroMsg.OKCancel, null, "Buy\n$6.66", null, "Cancel", 
						                             null, 0, myIapCard);
							}
						}
					}
					else
					{
						MetroUISlider.Instance.ScrollTo(panelName);
					}
				}
			}
		}
	}
	
	void GoThroughIapLink()
	{
		MetroUISlider.Instance.ScrollTo(panelName);
	}
	
	/// <summary>
	/// Sets tutorial mode and the panel to return to, then loads the loading scene with levelToLoad
	/// set to the tutorial level.
	/// </summary>
	public void EnterTheTrainingZone()
	{
		PlayerValues.tutorialMode = true;
		MetroTab.lastPanel = "MainPanel";
		LoadScreen.levelToLoad = "TutorialLand2";
		Application.LoadLevel("LoadingLand");
	}
	
	public void ToCampaignPanel()
	{
		MetroUISlider.Instance.ScrollTo("CampaignPanel");
	}
}

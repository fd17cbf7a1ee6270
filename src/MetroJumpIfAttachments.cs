using UnityEngine;

/// <summary>
/// Script attached to an actor info that checks whether a certain attachment can be equipped on a gun
/// using the progress the player has.  If the player doesn't have the tools to equip the gun, it doesn't allow
/// him.
/// </summary>
public class MetroJumpIfAttachments : MonoBehaviour 
{
	public string panelName;
	public MetroListDataAttachment.AttachmentType ofType;
	public MetroWorkbenchDetailsPanel workbench;
	
	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && enabled)
		{
			Apsalar.SendEvent("clk_jumpTo_" + panelName);

			MetroSaveDataInventory attachments = MetroData.Instance.CreateInventoryObject();
			foreach (string s in attachments.GetCategory("Attachments"))
			{
				MetroListDataAttachment attachment = (MetroListDataAttachment)MetroData.Instance.Get("Attachments", s);
				if (attachment != null)
				{
					if (attachment.attachmentType == ofType)
					{
						MetroUISlider.Instance.ScrollTo(panelName);
						return;
					}
				}
			}
				
			// this bypasses the "no attachments" check for gear that comes with an attachment preinstalled
			bool hasPreins = false;
			
			if(ofType == MetroListDataAttachment.AttachmentType.GasSystem && 
			   workbench.customGun.gasId != string.Empty)
				hasPreins = true;
			else if(ofType == MetroListDataAttachment.AttachmentType.Grip && 
			   workbench.customGun.gripId != string.Empty)
				hasPreins = true;
			else if(ofType == MetroListDataAttachment.AttachmentType.IRDevice && 
			   workbench.customGun.irId != string.Empty)
				hasPreins = true;
			else if(ofType == MetroListDataAttachment.AttachmentType.Light && 
			   workbench.customGun.lightId != string.Empty)
				hasPreins = true;
			else if(ofType == MetroListDataAttachment.AttachmentType.Optic && 
			   workbench.customGun.sightsId != string.Empty)
				hasPreins = true;
			else if(ofType == MetroListDataAttachment.AttachmentType.Suppressor && 
			   workbench.customGun.suppId != string.Empty)
				hasPreins = true;
			else if(ofType == MetroListDataAttachment.AttachmentType.Trigger && 
			   workbench.customGun.triggerId != string.Empty)
				hasPreins = true;
				
			if(hasPreins)
				MetroUISlider.Instance.ScrollTo(panelName);
			else
				MetroMessageBox.ShowPanel(LocStrings.strings["noAttachment"], LocStrings.strings["youHaveNoAttachments"], MetroMsg.OKOnly, 
			                          string.Empty, LocStrings.strings["ok"], string.Empty, LocStrings.strings["ok"]);
		}
	}
}

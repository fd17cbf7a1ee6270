/*
 * Equip-button click handler that acts only when the slider is not scrolling, the component is
 * enabled, and it has a soldier ID above zero or a workbench. An item named "None" is copied into
 * the shared equip tab state and equipped at once. A weapon, or any item with gun save data, goes
 * to the workbench when one is set, and the slider then scrolls to the workbench details panel.
 * Everything else fills the equip tab state and only navigates, without equipping.
 */
using UnityEngine;

/*
	Metro equip event - attach to metro UI buttons
	to allow the item to be equipped wthrough scripting.
*/
[AddComponentMenu("MetroUI/OnClick Equip Item")]
public class MetroEquipEvent : MonoBehaviour {
	public int soldierID;
	public MetroListDataItem data;
	public MetroGunSaveInfo gunData;
	public MetroWorkbenchDetailsPanel workbench;
	public int consumableSlot;
	
	void OnClick()
	{
		if( MetroUISlider.Instance.NotScrolling() )
		{
			if( soldierID > 0 || workbench)
			{
				if(enabled)
				{
					Apsalar.SendEvent("clk_equip_button");
					
					//unequip
					if(data != null && data.name=="None")
					{
						MetroEquipTab.Instance.gunData = gunData;
						MetroEquipTab.Instance.data = data;
						MetroEquipTab.Instance.workbench = workbench;
						MetroEquipTab.Instance.gunData = gunData;
						MetroEquipTab.Instance.soldierID = soldierID;
						// equippedBy is read from a MetroItemCard on the same object, which must
						// be present.
						MetroEquipTab.Instance.equippedBy = GetComponent<MetroItemCard>().equippedBy;
						MetroEquipTab.Instance.consumableSlot = consumableSlot;
						Debug.Log("----Doing unequip!---"+MetroEquipTab.Instance.data.name);
						MetroEquipTab.Instance.DoEquip();
					}
					else if(workbench && data is MetroListDataAttachment && data.name == "None")
					{
						MetroListDataAttachment att = data as MetroListDataAttachment;
						workbench.SetIcon(att.attachmentType, att.icon, att.internalAttachmentId);
						MetroUISlider.Instance.TabBack();
					}
					else
					{
						//equipping to workbench
						if(workbench && (data is MetroListDataWeapon || gunData != null))
						{
							//set gun for workbench
							workbench.SetData(data as MetroListDataWeapon,gunData);
							MetroUISlider.Instance.ScrollTo("WorkbenchDetailsPanel");
						}
						else 
						{
							MetroEquipTab.Instance.gunData = gunData;
							MetroEquipTab.Instance.data = data;
							MetroEquipTab.Instance.workbench = workbench;
							MetroEquipTab.Instance.gunData = gunData;
							MetroEquipTab.Instance.soldierID = soldierID;
							MetroEquipTab.Instance.equippedBy = GetComponent<MetroItemCard>().equippedBy;
							MetroEquipTab.Instance.consumableSlot = consumableSlot;
	
							// DoEquip is not called on this path; the click only scrolls to the
							// panel named by the MetroJumpToEvent on this object, which must
							// exist.
							MetroJumpToEvent jump = gameObject.GetComponent<MetroJumpToEvent>();
							MetroUISlider.Instance.ScrollTo(jump.panelName);
						}
					}
				}
			}
		}
	}
}

/*
 * Item-card click handler, active only while the slider is not scrolling. It first lets the item
 * set up its IAP card. If that yields a card, it clears it and does nothing else. Otherwise it
 * logs a click, copies its fields into the shared equip tab, takes the detail panel from three
 * levels up, and equips.
 */
using UnityEngine;

public class MetroEquipTabEvent : MonoBehaviour {
	public int soldierID;
	public MetroListDataItem data;
	public MetroGunSaveInfo gunData;
	public MetroWorkbenchDetailsPanel workbench;
	public int consumableSlot;
	public int equippedBy = 0;
	void OnClick()
	{
		if( MetroUISlider.Instance.NotScrolling() )
		{
			if(data!=null)
			{
				data.setIapCard();
			}
			// setIapCard runs first, so this test sees whatever card it just assigned.
			if(data!=null && data.myIAPCard!=null)//this card contains an IAP config
			{
				data.clearIAPCard();
			}
			else
			{
				Apsalar.SendEvent("clk_item_card");			
				
				MetroEquipTab.Instance.gunData = gunData;
				MetroEquipTab.Instance.data = data;
				MetroEquipTab.Instance.workbench = workbench;
				MetroEquipTab.Instance.gunData = gunData;
				MetroEquipTab.Instance.soldierID = soldierID;
				MetroEquipTab.Instance.equippedBy = equippedBy;
				MetroEquipTab.Instance.consumableSlot = consumableSlot;
				
				//skirt jump-to detail panel this way <-- it's getting pretty southern here.
				Transform p =  transform.parent;
				if(p!=null)p = p.parent;
				// The great-grandparent is used without a null check, so it must exist whenever
				// the grandparent does. With no grandparent, the tab keeps its previous details
				// panel.
				if(p!=null)
				{
		            p =  p.parent;
		  			MetroDetailPanel detailPanel = p.GetComponent<MetroDetailPanel>();
		   			MetroEquipTab.Instance.details = detailPanel;
				}
				
				MetroEquipTab.Instance.DoEquip();
			}
		}
	}
}

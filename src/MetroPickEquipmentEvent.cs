/*
 * On click, sends an analytics event named for the chosen equipment type, then tells the picker to
 * switch to that type. Types without a case send no event but still reach SetType.
 */
using UnityEngine;

public class MetroPickEquipmentEvent : MonoBehaviour
{
	public EquipmentPiece.EquipmentType aType;
	
	public MetroEquipmentpicker picker;
	
	private void OnClick()
	{
		switch (aType)
		{
		case (EquipmentPiece.EquipmentType.Gun):
			
			Apsalar.SendEvent("clk_color_gun");
			break;
			
		case (EquipmentPiece.EquipmentType.Grip):
			
			Apsalar.SendEvent("clk_color_grip");
			break;
			
		case (EquipmentPiece.EquipmentType.Muzzle):
			
			Apsalar.SendEvent("clk_color_muzzle");
			break;
			
		case (EquipmentPiece.EquipmentType.SideRail):
			
			Apsalar.SendEvent("clk_color_siderail");
			break;
			
		case (EquipmentPiece.EquipmentType.SightsOptics):
			
			Apsalar.SendEvent("clk_color_optics");
			break;
			
		case (EquipmentPiece.EquipmentType.UpperRail):
			
			Apsalar.SendEvent("clk_color_upperrail");
			break;
			
		default:
			
			break;
		}
		
		// Runs after the switch for every type.
		picker.SetType(aType);
	}
}

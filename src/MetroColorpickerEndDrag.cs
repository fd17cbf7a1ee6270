/*
 * Turns a generated swatch into a drop target and a button. Dropping the drag star onto it stores
 * the star color in that swatch, and clicking it loads the swatch's color into the picker's
 * sliders.
 */
using UnityEngine;

public class MetroColorpickerEndDrag : MonoBehaviour
{
	public MetroColorpicker pickerPanel;

	void OnDrop(GameObject other)
	{
		// Only drops that come from the star's begin-drag object count; any other dragged object
		// is ignored.
		if (other.GetComponent<MetroColorpickerBeginDrag>() != null)
		{
			pickerPanel.OnStarRelease(gameObject);
		}
	}

	void OnClick()
	{
		// A swatch showing an equipment icon resets to that equipment's default color
		if (MetroHelper.GetComponent<UISprite>(transform, "Color").spriteName != "White")
		{
			// Assumes that the workbench panel and its preview gun can be found. The color is
			// recomputed from the selected equipment's default and falls back to white when no
			// branch matches.
			MetroWorkbenchDetailsPanel workbenchScript = GameObject.Find("WorkbenchDetailsPanel").GetComponent<MetroWorkbenchDetailsPanel>();
			Gun currentGun = workbenchScript.previewObj.GetComponent<Gun>();
			Color equipmentColor = Color.white;
			if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.Muzzle && currentGun.muzzleAttachment != null)
			{
				equipmentColor = currentGun.muzzleAttachment.defaultColor;
			}
			else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.Grip && currentGun.gripAttachment != null)
			{
				equipmentColor = currentGun.gripAttachment.defaultColor;
			}
			else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.SightsOptics && currentGun.sightsAttachment != null)
			{
				equipmentColor = currentGun.sightsAttachment.defaultColor;
			}
			else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.UpperRail && currentGun.upperRailAttachment != null)
			{
				equipmentColor = currentGun.upperRailAttachment.defaultColor;
			}
			else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.SideRail && currentGun.sideRailAttachment != null)
			{
				equipmentColor = currentGun.sideRailAttachment.defaultColor;
			}
			else if (workbenchScript.selectedEquipment == EquipmentPiece.EquipmentType.Gun)
			{
				equipmentColor = currentGun.defaultColor;
			}
			pickerPanel.SetColor(equipmentColor);
		}
		else
		{
			// A plain swatch passes its tint, which SetSwatchColor set from the bank or, for
			// black, from the equipment default.
			pickerPanel.SetColor(MetroHelper.GetComponent<UISprite>(transform, "Color").color);
		}
	}
}

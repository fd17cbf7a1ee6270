// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class MetroDetailPanel : MonoBehaviour {
	public MetroDetailPanelColors colorOptions;
	public MetroGunSaveInfo customGun;
	public MetroEquipTab equipTab;
	public int equippedBy;
	public int equipToID;
	public int selectedColor;

	public void SetData(MetroListDataItem data) {
	}

	public void RefreshPurchaseData() {
	}
}

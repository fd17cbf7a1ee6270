// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PCMarketplacePage : MonoBehaviour {
	public enum MarketplaceCategory {Weapons, Gear, Consumables};

	public static PCMarketplacePage instance;

	public bool isMarketplace;
	public bool isSellback;

	public void ActivateTab(MarketplaceCategory category) {
	}

	public void OnWeaponsTabActivated() {
	}

	public void OnGearTabActivated() {
	}

	public void OnConsumablesTabActivated() {
	}

	public void showWeaponsTab() {
	}

	public void showGearTab() {
	}

	public void backToTab() {
	}

	public void refreshCurrentCategory() {
	}

	public void updateSilver() {
	}

	public void selectCard(PCMarketplaceItemCard card) {
	}

	public void showStats(MetroListDataItem data) {
	}

	public void ColorPickerPressed(EquipmentPiece.EquipmentType equipmentType) {
	}

	public string getAttachmentsList(int gunId) {
		return null;
	}

	public void renameCurrentGun(string gunName) {
	}

	public void displayGuns(bool show) {
	}

	public void displayClothes(bool show) {
	}

	public void displayVests(bool show) {
	}

	public void displayHeadgear(bool show) {
	}

	public void displayFacegear(bool show) {
	}

	public void displayEquippableConsumables(bool invSlotOne) {
	}

	public void displayGasSystems(bool show) {
	}

	public void displayGrips(bool show) {
	}

	public void displayIRDevices(bool show) {
	}

	public void displayLights(bool show) {
	}

	public void displaySuppressors(bool show) {
	}

	public void displayTriggers(bool show) {
	}
}

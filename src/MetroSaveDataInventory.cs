// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class MetroSaveDataInventory : MetroSaveDataItem {

	public void AddItem(string itemName, string category, int color) {
	}

	public int HasItem(string itemName) {
		return 0;
	}

	public void Remove(string itemName) {
	}

	public InventoryItem Get(string itemName) {
		return null;
	}

	public string[] GetCategory(string category) {
		return null;
	}

	public string[] GetCategories() {
		return null;
	}

	public InventoryItem[] GetCategoryItems(string category) {
		return null;
	}
}

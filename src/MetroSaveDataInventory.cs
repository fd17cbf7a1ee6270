using UnityEngine;
using System.Collections.Generic;

// What the player owns and hasn't equipped: item name, catalogue category and count (save key "save_Inventory").
// An item leaves the inventory when its count falls to zero.
public class MetroSaveDataInventory : MetroSaveDataItem {
	const char separator = '`';

	public string items = string.Empty;	// InventoryItem.Encode() of each item, separated by `

	private List<InventoryItem> inventory = new List<InventoryItem>();

	// the colour a piece was bought in is not kept: the inventory counts pieces by name
	public void AddItem(string itemName, string category, int color) {
		InventoryItem item = Get(itemName);
		if (item == null) {
			item = new InventoryItem(itemName);
			item.category = category;
			item.unlocked = true;
			inventory.Add(item);
		}
		item.count++;
	}

	public int HasItem(string itemName) {
		InventoryItem item = Get(itemName);
		return item == null ? 0 : item.count;
	}

	public void Remove(string itemName) {
		InventoryItem item = Get(itemName);
		if (item == null) {
			return;
		}
		item.count--;
		if (item.count <= 0) {
			inventory.Remove(item);
		}
	}

	public InventoryItem Get(string itemName) {
		for (int i = 0; i < inventory.Count; i++) {
			if (inventory[i].name == itemName) {
				return inventory[i];
			}
		}
		return null;
	}

	public string[] GetCategory(string category) {
		List<string> names = new List<string>();
		for (int i = 0; i < inventory.Count; i++) {
			if (inventory[i].category == category) {
				names.Add(inventory[i].name);
			}
		}
		return names.ToArray();
	}

	public string[] GetCategories() {
		List<string> categories = new List<string>();
		for (int i = 0; i < inventory.Count; i++) {
			if (!categories.Contains(inventory[i].category)) {
				categories.Add(inventory[i].category);
			}
		}
		return categories.ToArray();
	}

	public InventoryItem[] GetCategoryItems(string category) {
		List<InventoryItem> found = new List<InventoryItem>();
		for (int i = 0; i < inventory.Count; i++) {
			if (inventory[i].category == category) {
				found.Add(inventory[i]);
			}
		}
		return found.ToArray();
	}

	public override void Save() {
		items = string.Empty;
		for (int i = 0; i < inventory.Count; i++) {
			items += inventory[i].Encode() + separator;
		}
		base.Save();
	}

	public override void Load() {
		items = string.Empty;
		base.Load();
		inventory.Clear();
		string[] encoded = items.Split(separator);
		for (int i = 0; i < encoded.Length; i++) {
			if (encoded[i] == string.Empty) {
				continue;
			}
			InventoryItem item = new InventoryItem();
			item.Decode(encoded[i]);
			inventory.Add(item);
		}
	}
}

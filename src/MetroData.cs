// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class MetroData : MonoBehaviour {
	public static MetroData Instance;
	public static int numSquadsOwned;
	public static bool hasFrozenSynapseContent;

	public int CurrentItemSlot;

	public int Silver {
		get { return 0; }
		set { }
	}

	public static void checkFrozenSynapseDLC() {
	}

	public MetroListDataItem Get(string category, string itemName) {
		return null;
	}

	public List<MetroListDataItem> GetCategory(string category) {
		return null;
	}

	public MetroListData GetMetroListData(string listName) {
		return null;
	}

	public MetroSaveData GetSave(string saveName) {
		return null;
	}

	public MetroSaveDataSquaddie GetSquaddie(int soldierID) {
		return null;
	}

	public MetroSaveDataSquaddie GetSquaddie(int squadIndex, int soldierNumber) {
		return null;
	}

	public string GetSquaddieName(int soldierID) {
		return null;
	}

	public MetroSaveDataInventory CreateInventoryObject() {
		return null;
	}

	public MetroSaveDataMissions CreateMissionObject() {
		return null;
	}

	public Transform saveTransform() {
		return null;
	}

	public void SaveAll() {
	}
}

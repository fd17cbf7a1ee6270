using UnityEngine;
using System.Collections.Generic;

// The catalogue and the save objects. The catalogue is this object's children: one child a category (a MetroListData)
// holding its items (MetroListData* components). The save objects (MetroSaveData*) sit under the child "SaveData"; one
// that isn't there yet is made when asked for, by its name, and reads its saved form from PizzaPrefs.
public class MetroData : MonoBehaviour {
	public static MetroData Instance;
	public static bool hasFrozenSynapseContent;

	public int CurrentItemSlot;

	private Transform saves;

	// squads made on the PC menu, numbered 1..numSquadsOwned; kept in the store at once (deleting a squad only writes it to disk);
	// until the PC menu has counted them, the squads made on the other menus from squad 1 on
	public static int numSquadsOwned {
		get {
			int made = 0;
			while (new TeamInfo(made + 1).isCreated) {
				made++;
			}
			return PizzaPrefs.GetInt("NumSquadsOwned", made);
		}
		set { PizzaPrefs.SetInt("NumSquadsOwned", value); }
	}

	public int Silver {
		get { return PlayerValues.silver; }
		set { PlayerValues.silver = value; }
	}

	// the save loads with the first menu that comes up; the Metro menu has no other call to SaveGame.Init
	void Awake() {
		Instance = this;
		saveTransform();
		SaveGame.Init();
		if (!PizzaPrefs.HasKey("save_GunDatabase")) {
			GetSave("GunDatabase").Save();	// the gun database has a saved form from the first launch (a legacy squad has no guns in it)
		}
	}

	// there is no store for downloadable content here: the Frozen Synapse squad comes with the PizzaPrefs flag alone
	public static void checkFrozenSynapseDLC() {
		hasFrozenSynapseContent = PizzaPrefs.GetInt("FrozenSynapseDLC", 0) == 1;
	}

	public MetroListDataItem Get(string category, string itemName) {
		Transform list = transform.Find(category);
		if (list == null) {
			return null;
		}
		for (int i = 0; i < list.childCount; i++) {
			if (list.GetChild(i).name == itemName) {
				return list.GetChild(i).GetComponent<MetroListDataItem>();
			}
		}
		return null;
	}

	public List<MetroListDataItem> GetCategory(string category) {
		MetroListData list = GetMetroListData(category);
		if (list == null) {
			return null;
		}
		list.CheckData();
		return list.data;
	}

	public MetroListData GetMetroListData(string listName) {
		Transform list = transform.Find(listName);
		return list == null ? null : list.GetComponent<MetroListData>();
	}

	public MetroSaveData GetSave(string saveName) {
		Transform root = saveTransform();
		for (int i = root.childCount - 1; i >= 0; i--) {
			Transform child = root.GetChild(i);
			if (child.name == saveName) {
				MetroSaveDataItem found = child.GetComponent<MetroSaveDataItem>();
				if (found != null) {
					return found;
				}
			}
		}
		return CreateSave(saveName);
	}

	public MetroSaveDataSquaddie GetSquaddie(int soldierID) {
		return GetSquaddie(PlayerValues.CurrentlySelectedSquadIndex, soldierID);
	}

	public MetroSaveDataSquaddie GetSquaddie(int squadIndex, int soldierNumber) {
		return GetSave("Sq" + squadIndex + "Squaddie" + soldierNumber) as MetroSaveDataSquaddie;
	}

	public string GetSquaddieName(int soldierID) {
		return GetSquaddie(soldierID).firstInitialLastName();
	}

	public MetroSaveDataInventory CreateInventoryObject() {
		return GetSave("Inventory") as MetroSaveDataInventory;
	}

	public MetroSaveDataMissions CreateMissionObject() {
		return GetSave("Progression") as MetroSaveDataMissions;
	}

	public Transform saveTransform() {
		if (saves == null) {
			GameObject root = new GameObject("SaveData");
			root.transform.parent = transform;
			saves = root.transform;
		}
		return saves;
	}

	// every save object writes its saved form, then the profile's counters, then the store goes to disk;
	// the active squad is PlayerValues' own, so "SelectedSquad" (which only mirrors it) is not written back
	public void SaveAll() {
		Transform root = saveTransform();
		for (int i = 0; i < root.childCount; i++) {
			MetroSaveDataItem save = root.GetChild(i).GetComponent<MetroSaveDataItem>();
			MetroSaveDataSquad squad = save as MetroSaveDataSquad;
			if (save != null && (squad == null || !squad.representsActiveSquad)) {
				save.Save();
			}
		}
		PlayerValues.savePlayerInfo();
		PizzaPrefs.SaveToDisk();
	}

	// the save objects the game asks for by name: Inventory, GunDatabase, Progression, SelectedSquad, Squad{i}, Sq{i}Squaddie{n}
	private MetroSaveDataItem CreateSave(string saveName) {
		GameObject go = new GameObject(saveName);
		go.SetActive(false);
		go.transform.parent = saveTransform();
		MetroSaveDataItem save = null;
		if (saveName == "Inventory") {
			save = go.AddComponent<MetroSaveDataInventory>();
		} else if (saveName == "GunDatabase") {
			save = go.AddComponent<MetroSaveDataGuns>();
		} else if (saveName == "Progression") {
			save = go.AddComponent<MetroSaveDataMissions>();
		} else if (saveName == "SelectedSquad") {
			MetroSaveDataSquad selected = go.AddComponent<MetroSaveDataSquad>();
			selected.representsActiveSquad = true;
			save = selected;
		} else if (saveName.StartsWith("Squad")) {
			MetroSaveDataSquad squad = go.AddComponent<MetroSaveDataSquad>();
			squad.SquadIndex = int.Parse(saveName.Substring(5));
			save = squad;
		} else if (saveName.StartsWith("Sq") && saveName.Contains("Squaddie")) {
			MetroSaveDataSquaddie squaddie = go.AddComponent<MetroSaveDataSquaddie>();
			int at = saveName.IndexOf("Squaddie");
			squaddie.squadID = int.Parse(saveName.Substring(2, at - 2));
			squaddie.soldierID = int.Parse(saveName.Substring(at + 8));
			save = squaddie;
		}
		if (save == null) {
			DestroyImmediate(go);
			return null;
		}
		SerializedStrings(save);
		go.SetActive(true);
		return save;
	}

	// as a component saved in a scene has them: its public string fields empty rather than null
	internal static void SerializedStrings(Component c) {
		foreach (System.Reflection.FieldInfo f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)) {
			if (f.FieldType == typeof(string) && f.GetValue(c) == null) {
				f.SetValue(c, string.Empty);
			}
		}
	}
}

// The level editor's panel: picks grid cells, paints tiles on them, places enemies and insertion points,
// saves the level through CustomLevelManager and opens the scene again on a blank level, the saved level or its mission.
using UnityEngine;
using System.Collections.Generic;

public class LevelEditorUI : MonoBehaviour {
	// what the next load of the custom level scene opens
	public static bool blankLevel;
	public static bool playLevel;

	// where CustomLevelManager.SaveLevel writes the level
	public const string savedLevelName = "craptest.bncmap";

	public UILabel infoLabel;
	// tile buttons are named by these; the index is the tile's digit in the level string
	public string[] tileNames = new string[] {"Floor", "HalfCover", "Wall", "Door", "Grass", "", "OpenDoor"};

	CustomLevelManager clm;
	GridManagerEditMode grid;
	string note = string.Empty;

	public void Initialize() {
		clm = CustomLevelManager.clm;
		grid = clm.gridManagerEm;
		grid.currentlySelectedCell = new Coordinates(-1, -1);
		if (clm.blankLevelMode) {
			grid.ToggleRenderers();
		}
		for (int i = 0; i < grid.decoBlocks.Length; i++) {
			grid.decoBlocks[i].name = "Block (" + (i % clm.width) + "," + (i / clm.width) + ")";
		}
		ShowInfo();
	}

	void Update() {
		if (grid == null || !Input.GetMouseButtonDown(0) || UICamera.hoveredObject != null) {
			return;
		}
		RaycastHit hit;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, LayerMasks.onlyImpassableGrid)) {
			return;
		}
		int i = System.Array.IndexOf(grid.decoBlocks, hit.transform);
		if (i < 0) {
			return;
		}
		Coordinates c = new Coordinates(i % clm.width, i / clm.width);
		if (grid.currentlySelectedCells.Contains(c)) {
			grid.currentlySelectedCells.Remove(c);
		}
		else {
			grid.currentlySelectedCells.Add(c);
		}
		grid.currentlySelectedCell = c;
		note = string.Empty;
		ShowInfo();
	}

	void OnTile(GameObject button) {
		int val = System.Array.IndexOf(tileNames, button.name);
		foreach (Coordinates c in grid.currentlySelectedCells) {
			grid.SetCoordinateToValue(c, val);
		}
		ClearSelection();
		grid.SetBlockColors();
	}

	// an enemy of the button's type on each selected cell, in the terrorist hunt layout, on every difficulty
	void OnEnemy(GameObject button) {
		foreach (Coordinates c in grid.currentlySelectedCells) {
			CustomEnemySpawn spawn = Instantiate(Resources.Load("CustomLevelStuff/EnemyTypes/" + button.name, typeof(CustomEnemySpawn))) as CustomEnemySpawn;
			spawn.enemyType = button.name;
			spawn.mPosition = c;
			spawn.combatBehavior = EnemySpawnPoint.behaviorType.Normal;
			spawn.alertedBehavior = EnemySpawnPoint.behaviorType.Aggressive;
			spawn.difficulties = new bool[] {true, true, true, true, true};
			spawn.transform.position = new Vector3(c.x, 0, c.y);
			clm.enemySpawnsHunt.Add(spawn);
		}
		ClearSelection();
	}

	// the first selected cell is the door, the next five the squad's spawn points
	void OnInsertion(GameObject button) {
		List<Coordinates> cells = grid.currentlySelectedCells;
		if (cells.Count != 6) {
			note = "select the door cell, then five spawn cells";
			ShowInfo();
			return;
		}
		CustomInsertionPoint point = Instantiate(Resources.Load("CustomLevelStuff/InsertionPoint", typeof(CustomInsertionPoint))) as CustomInsertionPoint;
		point.doorCell = cells[0];
		point.allowedEntryTypes = new bool[] {true, true, true, true};
		point.spawnPoints = cells.GetRange(1, 5).ToArray();
		clm.insertionPoints.Add(point);
		ClearSelection();
	}

	void OnSave() {
		if (NoInsertionPoint()) {
			return;
		}
		clm.SaveLevel();
		CustomLevelManager.customLevelName = savedLevelName;
		note = "saved " + savedLevelName;
		ShowInfo();
	}

	void OnNew() {
		Open(true, false);
	}

	//the level saved here, in this run or an earlier one; the one opened otherwise
	void OnLoad() {
		if (PizzaPrefs.LoadCustomLevel(savedLevelName) != null) {
			CustomLevelManager.customLevelName = savedLevelName;
		}
		Open(false, false);
	}

	void OnPlay() {
		if (NoInsertionPoint()) {
			return;
		}
		Open(false, true);
	}

	//the squad comes in by an insertion point: a level without one is neither saved nor played
	bool NoInsertionPoint() {
		if (clm.insertionPoints.Count > 0) {
			return false;
		}
		note = "place an insertion point first";
		ShowInfo();
		return true;
	}

	void Open(bool blank, bool play) {
		blankLevel = blank;
		playLevel = play;
		Application.LoadLevel(Application.loadedLevelName);
	}

	void ClearSelection() {
		grid.currentlySelectedCells.Clear();
		grid.currentlySelectedCell = new Coordinates(-1, -1);
		note = string.Empty;
		ShowInfo();
	}

	void ShowInfo() {
		infoLabel.text = clm.levelName + " by " + clm.creatorName + ", " + clm.width + "x" + clm.height + ", enemies " + clm.enemySpawnsHunt.Count
			+ ", insertion points " + clm.insertionPoints.Count + ", selected " + grid.currentlySelectedCells.Count + (note.Length > 0 ? ": " + note : string.Empty);
	}
}

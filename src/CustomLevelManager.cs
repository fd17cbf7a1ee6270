/*
 * Builds a custom level from a JSON string loaded by name, or builds an empty level, and writes
 * the editor's current state back as JSON. Awake picks the mode. GenerateLevel parses the stored
 * JSON into level fields, a tile grid and instantiated prefabs for decorations, doors, enemy
 * spawns, player spawns and insertion points, while blank mode makes an all-white grid and empty
 * lists. SaveLevel walks those same lists and the edit-mode grid and rebuilds a dictionary with
 * the keys GenerateLevel reads, so the two must change together. The lists are public and shared
 * with the editor UI, which is initialized only after they exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomLevelManager : MonoBehaviour {
	/// <summary>
	/// Set to whichever instance last ran Awake, giving other code static access to the current
	/// manager.
	/// </summary>
	public static CustomLevelManager clm;
    /// <summary>
    /// Static level name used when the inspector override is left empty.
    /// </summary>
    public static string customLevelName;
    public bool gridPreviewMode = false;
    public bool blankLevelMode = false;
    /// <summary>
    /// Name passed to the level loader; Awake replaces an empty value with the static name.
    /// </summary>
    public string customLevelNameOverride;

    private LevelManager lvm;
    private GridManager gridManager;

    [System.NonSerialized]
    public GridManagerEditMode gridManagerEm;

	[System.NonSerialized]
	public LevelEditorUI levelEditorUi;

    private GameManager gameManager;

    /// <summary>
    /// Parsed level document, kept as a field so LoadEnemySpawns can read lists from it; only
    /// GenerateLevel sets it.
    /// </summary>
    private Dictionary<string, object> levelJson;

    public string levelName;
    public string creatorName;
    public int width;
    public int height;
    /// <summary>
    /// Raw tile string with one character per cell, turned into colors by IntsToColors.
    /// </summary>
    public string levelCells;
    public List<CustomDecoMesh> decoMeshes;
    public List<CustomDecoMesh> doors;
    public List<CustomEnemySpawn> enemySpawnsHunt;
    public List<CustomEnemySpawn> enemySpawnsBomb;
    public List<CustomEnemySpawn> enemySpawnsEscape;
    public List<CustomPlayerSpawnEscape> playerSpawnsEscape;
    public List<CustomInsertionPoint> insertionPoints;

    /// <summary>
    /// Parent object for the instantiated decoration and door meshes; both Awake branches create it
    /// fresh.
    /// </summary>
    [System.NonSerialized]
    public GameObject meshParent;

	/// <summary>
	/// Runs in a fixed order. The static handle, the name fallback and the scene lookups come first
	/// because GenerateLevel and the blank branch use gridManager or gridManagerEm. The editor UI
	/// is initialized last, once every list is filled.
	/// </summary>
	void Awake() {
		clm = this;
        // For example, an override left as an empty string with customLevelName "MyLevel" loads
        // "MyLevel".
        if (customLevelNameOverride == string.Empty) {
            customLevelNameOverride = customLevelName;
        }
        lvm = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        gridManager = FindObjectOfType(typeof(GridManager)) as GridManager;
        gridManagerEm = FindObjectOfType(typeof(GridManagerEditMode)) as GridManagerEditMode;
		levelEditorUi = FindObjectOfType(typeof(LevelEditorUI)) as LevelEditorUI;

		if (!blankLevelMode) {
			GenerateLevel();
		}
		else {
			// Blank mode uses the width and height already set in the inspector; a 10 by 8 level
			// gives 80 white cells.
			Color[] defaultLevelColors = new Color[width * height];
			for (int i = 0; i < defaultLevelColors.Length; i++) {
				defaultLevelColors[i] = Color.white;
			}
			decoMeshes = new List<CustomDecoMesh>();
			doors = new List<CustomDecoMesh>();
			enemySpawnsHunt = new List<CustomEnemySpawn>();
			enemySpawnsBomb = new List<CustomEnemySpawn>();
			enemySpawnsEscape = new List<CustomEnemySpawn>();
			playerSpawnsEscape = new List<CustomPlayerSpawnEscape>();
			insertionPoints = new List<CustomInsertionPoint>();
			meshParent = new GameObject("DecoMeshes");

            // Default names given to a new blank level.
            levelName = "User Name's Level";
            creatorName = "User Name";

			// Blank mode always builds through the edit-mode grid, whatever gridPreviewMode says.
			gridManagerEm.GenerateGridFromTexture2D(defaultLevelColors, width, height, levelName);
			gridManagerEm.ToggleRenderers();

		}
        // Forces a full garbage collection once every level object has been created.
        System.GC.Collect();

		// Skipped when the lookup found no LevelEditorUI in the scene.
		if (levelEditorUi) {
			levelEditorUi.Initialize();
		}
   
    }

    /// <summary>
    /// Every key below is read with the indexer, so a stored level missing any of them throws
    /// KeyNotFoundException and stops loading partway. If the JSON is not an object, the cast
    /// yields null and the first read throws.
    /// </summary>
    void GenerateLevel() {
        levelJson = (EveryplayMiniJSON.Json.Deserialize(PizzaPrefs.LoadCustomLevel(customLevelNameOverride)) as Dictionary<string, object>);
        levelName = levelJson["levelName"].ToString();
        creatorName = levelJson["creatorName"].ToString();
        width = int.Parse(levelJson["width"].ToString());
        height = int.Parse(levelJson["height"].ToString());
        levelCells = levelJson["tiles"].ToString();

        // Preview mode builds the runtime grid and toggles its renderers; otherwise the edit-mode
        // grid is built and its renderers are left as they are.
        if (gridPreviewMode) {
            gridManager.GenerateGridFromTexture2D(IntsToColors(levelCells), width, height, levelName);
            gridManager.ToggleRenderers();
        }
        else {
            gridManagerEm.GenerateGridFromTexture2D(IntsToColors(levelCells), width, height, levelName);
        }


        meshParent = new GameObject("DecoMeshes");

        List<object> meshList = (levelJson["decoMeshes"] as List<object>);
        decoMeshes = new List<CustomDecoMesh>();
        // Each entry names its prefab by meshId under the decoration resources folder, and the
        // same id is stored on the instance so SaveLevel can write it back.
        foreach (Dictionary<string, object> dict in meshList) {
            CustomDecoMesh thisMesh = Instantiate(Resources.Load("CustomLevelStuff/DecoMeshes/" + dict["meshId"].ToString(), typeof(CustomDecoMesh))) as CustomDecoMesh;
            thisMesh.meshId = dict["meshId"].ToString();
            // Positions are stored as "x,y" strings, so "3,7" yields x 3 and y 7; the string is
            // split twice, once for each coordinate.
            thisMesh.mPosition = new Coordinates(int.Parse(dict["position"].ToString().Split(","[0])[0]), int.Parse(dict["position"].ToString().Split(","[0])[1]));
            thisMesh.mRotation = int.Parse(dict["rotation"].ToString());
            // Grid y maps to world z, so cell (3,7) sits at world (3, 0, 7).
            thisMesh.transform.position = new Vector3(thisMesh.mPosition.x, 0, thisMesh.mPosition.y);
            // The stored rotation is negated about the vertical axis, so a saved 90 gives a Y
            // angle of -90.
            thisMesh.transform.eulerAngles = new Vector3(0, -thisMesh.mRotation, 0);
            decoMeshes.Add(thisMesh);
            thisMesh.transform.parent = meshParent.transform;
        }

        List<object> doorList = (levelJson["doors"] as List<object>);
        doors = new List<CustomDecoMesh>();
        // Doors share the decoration prefab folder and the CustomDecoMesh type but are keyed by
        // doorId, and SaveLevel writes them to a separate list.
        foreach (Dictionary<string, object> dict in doorList) {
            CustomDecoMesh thisDoor = Instantiate(Resources.Load("CustomLevelStuff/DecoMeshes/" + dict["doorId"].ToString(), typeof(CustomDecoMesh))) as CustomDecoMesh;
            thisDoor.meshId = dict["doorId"].ToString();
            thisDoor.mPosition = new Coordinates(int.Parse(dict["position"].ToString().Split(","[0])[0]), int.Parse(dict["position"].ToString().Split(","[0])[1]));
            thisDoor.mRotation = int.Parse(dict["rotation"].ToString());
            thisDoor.transform.position = new Vector3(thisDoor.mPosition.x, 0, thisDoor.mPosition.y);
            thisDoor.transform.eulerAngles = new Vector3(0, -thisDoor.mRotation, 0);
            doors.Add(thisDoor);
            thisDoor.transform.parent = meshParent.transform;
        }

        // Each mode's enemies live under their own key and go through the same loader.
        enemySpawnsHunt = LoadEnemySpawns("enemySpawnsHunt");
        enemySpawnsBomb = LoadEnemySpawns("enemySpawnsBomb");
        enemySpawnsEscape = LoadEnemySpawns("enemySpawnsEscape");

        List<object> playerSpawnsList = (levelJson["playerSpawnsEscape"] as List<object>);
        playerSpawnsEscape = new List<CustomPlayerSpawnEscape>();
        // Player spawns keep only grid position and rotation. Their transforms stay where
        // instantiation put them, and they are not parented to meshParent.
        foreach (Dictionary<string, object> dict in playerSpawnsList) {
            CustomPlayerSpawnEscape thisSpawn = Instantiate(Resources.Load("CustomLevelStuff/PlayerSpawnEscape", typeof(CustomPlayerSpawnEscape))) as CustomPlayerSpawnEscape;
            thisSpawn.mPosition = new Coordinates(int.Parse(dict["position"].ToString().Split(","[0])[0]), int.Parse(dict["position"].ToString().Split(","[0])[1]));
            thisSpawn.mRotation = int.Parse(dict["rotation"].ToString());
            playerSpawnsEscape.Add(thisSpawn);
        }

        List<object> insertionPointsList = (levelJson["insertionPoints"] as List<object>);
        insertionPoints = new List<CustomInsertionPoint>();
        foreach (Dictionary<string, object> dict in insertionPointsList) {
            CustomInsertionPoint thisInsertionPoint = Instantiate(Resources.Load("CustomLevelStuff/InsertionPoint", typeof(CustomInsertionPoint))) as CustomInsertionPoint;
            thisInsertionPoint.doorCell = new Coordinates(int.Parse(dict["doorCell"].ToString().Split(","[0])[0]), int.Parse(dict["doorCell"].ToString().Split(","[0])[1]));
            // Flags come from a string of at least four '0'/'1' characters, so "1010" gives true,
            // false, true, false. Any non-digit character makes int.Parse throw.
            thisInsertionPoint.allowedEntryTypes = new bool[4];
            for (int i = 0; i < 4; i ++) {
                thisInsertionPoint.allowedEntryTypes[i] = int.Parse(dict["allowedEntryTypes"].ToString()[i].ToString()) == 1;
            }
            // Exactly five spawn points are read, from keys spawnPoint1 through spawnPoint5, each
            // an "x,y" string.
            thisInsertionPoint.spawnPoints = new Coordinates[5];
            for (int i = 0; i < 5; i ++) {
                thisInsertionPoint.spawnPoints[i] = new Coordinates(int.Parse(dict["spawnPoint"+(i+1).ToString()].ToString().Split(","[0])[0]), int.Parse(dict["spawnPoint"+(i+1).ToString()].ToString().Split(","[0])[1]));
            }
            insertionPoints.Add(thisInsertionPoint);
        }
    }

    /// <summary>
    /// Builds one mode's enemy list from the array under the given key of levelJson, so
    /// GenerateLevel must have parsed the document first.
    /// </summary>
    List<CustomEnemySpawn> LoadEnemySpawns(string enemyList) {
        List<CustomEnemySpawn> goingList = new List<CustomEnemySpawn>();
        List<object> thisList = (levelJson[enemyList] as List<object>);
        foreach (Dictionary<string, object> dict in thisList) {
            // The enemyType string doubles as the prefab name under the enemy-type resources
            // folder.
            CustomEnemySpawn thisSpawn = Instantiate(Resources.Load("CustomLevelStuff/EnemyTypes/" + dict["enemyType"].ToString(), typeof(CustomEnemySpawn))) as CustomEnemySpawn;
            thisSpawn.enemyType = dict["enemyType"].ToString();
            thisSpawn.mPosition = new Coordinates(int.Parse(dict["position"].ToString().Split(","[0])[0]), int.Parse(dict["position"].ToString().Split(","[0])[1]));
            thisSpawn.mRotation = int.Parse(dict["rotation"].ToString());
            // Behaviors are stored as the enum's integer value and cast straight back to
            // EnemySpawnPoint.behaviorType; SaveEnemySpawns writes the same integers.
            thisSpawn.combatBehavior = (EnemySpawnPoint.behaviorType) int.Parse(dict["combatBehavior"].ToString());
            thisSpawn.alertedBehavior = (EnemySpawnPoint.behaviorType) int.Parse(dict["alertedBehavior"].ToString());
            thisSpawn.alwaysSpawn = int.Parse(dict["alwaysSpawn"].ToString()) == 1;
            thisSpawn.difficulties = new bool[5];
            for (int i = 0; i < 5; i ++) {
                // difficulties is a five-character string with one flag per difficulty, so "01101"
                // sets indices 1, 2 and 4.
                thisSpawn.difficulties[i] = int.Parse(dict["difficulties"].ToString()[i].ToString()) == 1;
            }
            goingList.Add(thisSpawn);
        }

        return goingList;
    }

    /// <summary>
    /// Mirrors LoadEnemySpawns: each spawn becomes a dictionary with the same keys, and the five
    /// difficulty flags are packed back into a string such as "11000".
    /// </summary>
    List<Dictionary<string, object>> SaveEnemySpawns(List<CustomEnemySpawn> enemyList) {
        List<Dictionary<string, object>> goingList = new List<Dictionary<string, object>>();
        foreach (CustomEnemySpawn thisSpawn in enemyList) {
            Dictionary<string, object> thisDict = new Dictionary<string, object>();
            thisDict.Add("enemyType", thisSpawn.enemyType);
            thisDict.Add("position", thisSpawn.mPosition.x + "," + thisSpawn.mPosition.y);
            thisDict.Add("rotation", thisSpawn.mRotation);
            thisDict.Add("combatBehavior", (int) thisSpawn.combatBehavior);
            thisDict.Add("alertedBehavior", (int) thisSpawn.alertedBehavior);
            thisDict.Add("alwaysSpawn", (thisSpawn.alwaysSpawn ? 1 : 0));
            string d = string.Empty;
            for (int i = 0; i < 5; i ++) {
                d += (thisSpawn.difficulties[i] ? "1" : "0");
            }
            thisDict.Add("difficulties", d);
            goingList.Add(thisDict);
        }
        return goingList;
    }

    /// <summary>
    /// Gathers the current level into one dictionary and serializes it with the same JSON library
    /// used for loading. Tiles come from the edit-mode grid, so this needs gridManagerEm. Every
    /// list must be non-null, which both Awake branches ensure.
    /// </summary>
    public void SaveLevel() {
        Dictionary<string, object> levelDict = new Dictionary<string, object>();
        levelDict.Add("levelName", levelName);
        levelDict.Add("creatorName", creatorName);
        levelDict.Add("width", width);
        levelDict.Add("height", height);
        levelDict.Add("tiles", gridManagerEm.GetLevelString());
        List<Dictionary<string, object>> meshesList = new List<Dictionary<string, object>>();
        for (int i = 0; i < decoMeshes.Count; i ++) {
            Dictionary<string, object> thisDict = new Dictionary<string, object>();
            thisDict.Add("meshId", decoMeshes[i].meshId);
            thisDict.Add("position", decoMeshes[i].mPosition.x + "," + decoMeshes[i].mPosition.y);
            // Rotation is saved as a number rather than a string; loading reads it back through
            // ToString and int.Parse, which accepts either.
            thisDict.Add("rotation", decoMeshes[i].mRotation);

            meshesList.Add(thisDict);
        }
        levelDict.Add("decoMeshes", meshesList);
        List<Dictionary<string, object>> doorsList = new List<Dictionary<string, object>>();
        for (int i = 0; i < doors.Count; i ++) {
            Dictionary<string, object> thisDict = new Dictionary<string, object>();
            thisDict.Add("doorId", doors[i].meshId);
            thisDict.Add("position", doors[i].mPosition.x + "," + doors[i].mPosition.y);
            thisDict.Add("rotation", doors[i].mRotation);

            doorsList.Add(thisDict);
        }
        levelDict.Add("doors", doorsList);
        levelDict.Add("enemySpawnsHunt", SaveEnemySpawns(enemySpawnsHunt));
        levelDict.Add("enemySpawnsBomb", SaveEnemySpawns(enemySpawnsBomb));
        levelDict.Add("enemySpawnsEscape", SaveEnemySpawns(enemySpawnsEscape));
        
        List<Dictionary<string, object>> playerSpawsEscapeList = new List<Dictionary<string, object>>();
        for (int i = 0; i < playerSpawnsEscape.Count; i ++) {
            Dictionary<string, object> thisDict = new Dictionary<string, object>();
            thisDict.Add("position", playerSpawnsEscape[i].mPosition.x + "," + playerSpawnsEscape[i].mPosition.y);
            thisDict.Add("rotation", playerSpawnsEscape[i].mRotation);
            playerSpawsEscapeList.Add(thisDict);
        }
        levelDict.Add("playerSpawnsEscape", playerSpawsEscapeList);

        List<Dictionary<string, object>> insertionPointsList = new List<Dictionary<string, object>>();
        for (int i = 0; i < insertionPoints.Count; i ++) {
            Dictionary<string, object> thisDict = new Dictionary<string, object>();
            // Four flags and five spawn points are written, matching the fixed counts
            // GenerateLevel reads back; shorter arrays throw IndexOutOfRangeException here.
            thisDict.Add("doorCell", insertionPoints[i].doorCell.x + "," + insertionPoints[i].doorCell.y);
            string entryTypes = string.Empty;
            for (int j = 0; j < 4; j ++) {
                entryTypes += insertionPoints[i].allowedEntryTypes[j] ? "1" : "0";
            }
            thisDict.Add("allowedEntryTypes", entryTypes);
            for (int j = 0; j < 5; j ++) {
                thisDict.Add("spawnPoint" + (j+1), insertionPoints[i].spawnPoints[j].x + "," + insertionPoints[i].spawnPoints[j].y);
            }
            insertionPointsList.Add(thisDict);
        }
        levelDict.Add("insertionPoints", insertionPointsList);

        // The level is written under a fixed file name, not under levelName or the name it was
        // loaded from.
        PizzaPrefs.SaveCustomLevel("craptest.bncmap", EveryplayMiniJSON.Json.Serialize(levelDict));
        Debug.Log("ya did it!");
    }

	/// <summary>
	/// Maps each tile character to a color for the grid builders: '0' white, '1' green, '2' red,
	/// '3' yellow, '4' blue, '6' magenta. The result has one color per character, so "0120" gives
	/// white, green, red, white.
	/// </summary>
	Color[] IntsToColors(string level) {
		Color[] goingColor = new Color[level.Length];
		for (int i = 0; i < level.Length; i++)
		{
			if (level[i] == '0')
			{
				goingColor[i] = Color.white;
			}
			else if (level[i] == '1')
			{
				goingColor[i] = Color.green;
			}
			else if (level[i] == '2')
			{
				goingColor[i] = Color.red;
			}
			else if (level[i] == '3')
			{
				goingColor[i] = new Color(1f, 1f, 0f);
			}
			else if (level[i] == '4')
			{
				goingColor[i] = Color.blue;
			}
			else if (level[i] == '6')
			{
				goingColor[i] = new Color(1f, 0f, 1f);
			}
		}
		// Characters with no branch, such as '5', keep the array default, which is fully
		// transparent black.
		return goingColor;
	}
}

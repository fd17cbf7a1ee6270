// The custom level scene: CustomLevelManager over the level named by CustomLevelManager.customLevelName (the shipped
// one until the editor saves its own), in the editor (GridManagerEditMode and LevelEditorUI), on a blank level, or
// played as a mission. LevelEditorUI.blankLevel / playLevel choose. The prefabs CustomLevelManager loads from
// Resources/CustomLevelStuff are blank placeholders; to play, an enemy type's holds its enemy prefab. No art: blank
// materials, box colliders and labels.
using UnityEngine;
using System.Collections.Generic;

public static class Scene_CustomLevel
{
	public const string shippedLevel = "CustomLevels/Compound.bncmap";
	public static readonly string[] enemyTypes = {"Insurgent", "Zombie"};

	const int uiLayer = 5;
	/// <summary>
	/// The UI camera's orthographic size 1 spans 2 world units top to bottom. With the root scaled
	/// by this, 1080 virtual pixels fill that height.
	/// </summary>
	const float px = 2f / 1080f;	// one virtual pixel in world units

	static UIFont font;

	public static void Setup()
	{
		// Only when unset; a name chosen earlier stays.
		if (CustomLevelManager.customLevelName == null)
			CustomLevelManager.customLevelName = shippedLevel;

		if (LevelEditorUI.playLevel) {
			MissionLevel.Begin(null);	// the GameManager and the GridManager, on which CustomLevelManager generates the level's grid
			// The enemy type assets come from Resources and are given the mission's prefab, so
			// every spawn of that type carries it.
			foreach (string type in enemyTypes)
				((CustomEnemySpawn)Resources.Load("CustomLevelStuff/EnemyTypes/" + type, typeof(CustomEnemySpawn))).myVisual = MissionLevel.EnemyPrefab(type);
		}

		GameObject managerObject = new GameObject("CustomLevelManager");
		CustomLevelManager clm = managerObject.AddComponent<CustomLevelManager>();
		clm.customLevelNameOverride = string.Empty;
		clm.blankLevelMode = LevelEditorUI.blankLevel;
		// The grid is previewed only when the level is played.
		clm.gridPreviewMode = LevelEditorUI.playLevel;
		clm.width = 10;
		clm.height = 10;

		if (LevelEditorUI.playLevel) {
			// awoken in this order: the level loads, then CustomLevelMission builds the mission around it
			new GameObject("CustomLevelMission").AddComponent<CustomLevelMission>();
			MissionLevel.Finish();
		}
		else {
			Editor();
		}
	}

	// the grid of blocks seen from above, and the editor's panel on the left
	static void Editor()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 10f;
		// The main camera leaves out the UI layer and the UI camera draws only that layer, so each
		// object is drawn by one camera.
		camera.cullingMask = ~(1 << uiLayer);
		// Looks straight down on the grid; orthographic size 10 shows 20 world units from top to
		// bottom.
		cam.transform.position = new Vector3(5f, 30f, 9.5f);
		cam.transform.eulerAngles = new Vector3(90f, 0f, 0f);

		GridManagerEditMode grid = new GameObject("GridManagerEditMode").AddComponent<GridManagerEditMode>();
		GameObject block = Engine.NewAsset("DecoBlock");
		// On the impassable grid layer, so Host.Show does not list the blocks as buttons.
		block.layer = MissionLevel.impassableGridLayer;
		block.AddComponent<MeshRenderer>();
		block.AddComponent<BoxCollider>();
		grid.decoBlockPrefab = block.transform;
		GameObject floor = new GameObject("FloorMesh");
		floor.AddComponent<MeshRenderer>();
		grid.floorMesh = floor.transform;
		grid.fullCover = Blank("FullCover");
		grid.halfCover = Blank("HalfCover");
		grid.doorMat = Blank("Door");
		grid.penetratable = Blank("Penetrable");
		grid.selected = Blank("Selected");

		GameObject uiRoot = Node(null, "UI Root (2D)", 0f, 0f);
		UIRoot rootScaler = uiRoot.AddComponent<UIRoot>();
		// A fixed height of 1080 matches px, so the positions below are in virtual pixels.
		rootScaler.automatic = false;
		rootScaler.manualHeight = 1080;
		uiRoot.transform.localScale = Vector3.one * px;
		GameObject uiCamera = Node(uiRoot.transform, "Camera", 0f, 0f);
		// With near 0.1 and far 20 from z -10, the UI at z 0 is in view.
		uiCamera.transform.position = new Vector3(0f, 0f, -10f);
		Camera ui = uiCamera.AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		ui.nearClipPlane = 0.1f;
		ui.farClipPlane = 20f;
		ui.depth = 1f;
		// Deeper and clearing only depth, so the panel is drawn over the grid without wiping it.
		ui.clearFlags = CameraClearFlags.Depth;
		ui.cullingMask = 1 << uiLayer;
		uiCamera.AddComponent<UICamera>();
		font = Engine.NewAsset("Helvetica").AddComponent<UIFont>();

		GameObject panel = Node(uiRoot.transform, "LevelEditorUI", 0f, 0f);
		LevelEditorUI editor = panel.AddComponent<LevelEditorUI>();
		editor.infoLabel = Text(panel.transform, "Info", string.Empty, 0f, 500f);
		float y = 400f;
		foreach (string tile in editor.tileNames) {
			// Empty tile names get no button and leave no gap.
			if (tile.Length == 0)
				continue;
			Button(panel, tile, "OnTile", y);
			y -= 60f;
		}
		foreach (string type in enemyTypes) {
			Button(panel, type, "OnEnemy", y);
			y -= 60f;
		}
		Button(panel, "InsertionPoint", "OnInsertion", y);
		// 100 pixels below the last entry, then 60 apart.
		Button(panel, "Save", "OnSave", y - 100f);
		Button(panel, "Load", "OnLoad", y - 160f);
		Button(panel, "New", "OnNew", y - 220f);
		Button(panel, "Play", "OnPlay", y - 280f);
	}

	static Material Blank(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	static GameObject Node(Transform parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.layer = uiLayer;
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
		}
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static UILabel Text(Transform parent, string name, string text, float x, float y)
	{
		UILabel label = Node(parent, name, x, y).AddComponent<UILabel>();
		label.font = font;
		label.text = text;
		return label;
	}

	// a labelled button down the left side that sends the function to the panel
	static void Button(GameObject panel, string name, string function, float y)
	{
		UILabel label = Text(panel.transform, name, name.ToUpper(), -600f, y);
		// The collider takes the click; it is also what Host.Find looks for.
		label.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 50f, 1f);
		UIButtonMessage message = label.gameObject.AddComponent<UIButtonMessage>();
		// The panel's LevelEditorUI receives the named function.
		message.target = panel;
		message.functionName = function;
	}
}

// Scene_CustomLevel's part that wakes after CustomLevelManager has loaded the level and before the mission does: the
// level's doors, its one room, insertion points and hunt enemies become the mission's.
public class CustomLevelMission : MonoBehaviour
{
	void Awake()
	{
		CustomLevelManager clm = CustomLevelManager.clm;
		LevelManager level = MissionLevel.levelManager;
		// a terrorist hunt that is no catalogue mission: its result is rated for none, and its report leads back to the menu
		GameManager.currGameMode = GameManager.GameMode.TerroristHunt;
		MetroSaveDataMissions missions = MetroData.Instance.CreateMissionObject();
		missions.activeMissionName = string.Empty;
		missions.Save();
		// One room over the whole grid: a 10 by 10 level spans cells 0 to 9 each way.
		MissionLevel.AddRoom("Level", 0, 0, clm.width - 1, clm.height - 1, MissionLevel.Around(clm.width, clm.height, clm.levelCells));

		foreach (CustomInsertionPoint ip in clm.insertionPoints) {
			Vector2[] stack = new Vector2[ip.spawnPoints.Length];
			for (int i = 0; i < stack.Length; i++)
				stack[i] = new Vector2(ip.spawnPoints[i].x, ip.spawnPoints[i].y);
			// Facing in degrees from the first spawn point towards the door, x over y. Spawn (3,0)
			// with door (3,1) gives 0; spawn (2,1) with door (3,1) gives 90. Needs at least one
			// spawn point.
			float facing = Mathf.Atan2(ip.doorCell.x - stack[0].x, ip.doorCell.y - stack[0].y) * Mathf.Rad2Deg;
			GameManager.InsertionPoint point = MissionLevel.AddDoor(ip.doorCell.x, ip.doorCell.y, facing, stack);
			// Entry types by index are normal, explosive, shotgun and lockpick, so at least four
			// are needed.
			point.allowNormalBreach = ip.allowedEntryTypes[0];
			point.allowExplosiveBreach = ip.allowedEntryTypes[1];
			point.allowShotgunBreach = ip.allowedEntryTypes[2];
			point.allowLockpickBreach = ip.allowedEntryTypes[3];
		}

		// the hunt's enemies; a layout a difficulty (very easy to very hard) of those placed on it, the always-spawning ones guaranteed
		EnemySpawnPoint[] points = new EnemySpawnPoint[clm.enemySpawnsHunt.Count];
		for (int i = 0; i < points.Length; i++) {
			CustomEnemySpawn spawn = clm.enemySpawnsHunt[i];
			// One spawn point per placed enemy, shared by every difficulty's layout.
			points[i] = MissionLevel.AddEnemy(spawn.mPosition.x, spawn.mPosition.y, spawn.mRotation);
			points[i].enemyPrefab = spawn.myVisual;
			points[i].combatBehavior = spawn.combatBehavior;
			points[i].alertedBehavior = spawn.alertedBehavior;
		}
		// Index d matches each enemy's difficulties[d], from 0 for very easy to 4 for very hard.
		List<LevelManager.EnemyLayout>[] layouts = {level.enemyLayoutsVeryEasy, level.enemyLayoutsEasy, level.enemyLayouts, level.enemyLayoutsHard, level.enemyLayoutsVeryHard};
		for (int d = 0; d < layouts.Length; d++) {
			LevelManager.EnemyLayout layout = new LevelManager.EnemyLayout();
			layout.guaranteedSpawnPoints = new List<EnemySpawnPoint>();
			layout.spawnPoints = new List<EnemySpawnPoint>();
			for (int i = 0; i < points.Length; i++) {
				if (clm.enemySpawnsHunt[i].difficulties[d]) {
					(clm.enemySpawnsHunt[i].alwaysSpawn ? layout.guaranteedSpawnPoints : layout.spawnPoints).Add(points[i]);
					// Guaranteed and other points are counted alike, so the count is every enemy
					// placed for this difficulty.
					layout.enemiesToSpawn++;
				}
			}
			// Every difficulty gets one layout, empty if no enemy is placed for it.
			layouts[d].Add(layout);
		}
	}
}

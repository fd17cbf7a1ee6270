// The custom level scene: CustomLevelManager over the level named by CustomLevelManager.customLevelName (the shipped
// one until the editor saves its own), in the editor (GridManagerEditMode and LevelEditorUI), on a blank level, or
// played as a mission. LevelEditorUI.blankLevel / playLevel choose. The prefabs CustomLevelManager loads from
// Resources/CustomLevelStuff are filled in here. No art: blank materials, box colliders and labels.
using UnityEngine;

public static class Scene_CustomLevel
{
	public const string shippedLevel = "CustomLevels/Compound.bncmap";
	public static readonly string[] enemyTypes = {"Insurgent"};

	const int uiLayer = 5;
	const float px = 2f / 1080f;	// one virtual pixel in world units

	static UIFont font;

	public static void Setup()
	{
		if (CustomLevelManager.customLevelName == null)
			CustomLevelManager.customLevelName = shippedLevel;

		Placeholders();

		GameObject managerObject = new GameObject("CustomLevelManager");
		CustomLevelManager clm = managerObject.AddComponent<CustomLevelManager>();
		clm.customLevelNameOverride = string.Empty;
		clm.blankLevelMode = LevelEditorUI.blankLevel;
		clm.gridPreviewMode = LevelEditorUI.playLevel;
		clm.width = 10;
		clm.height = 10;

		Editor();
	}

	// what CustomLevelManager instantiates: a deco mesh that covers one cell, a door, the enemy types, the spawn markers
	static void Placeholders()
	{
		CustomDecoMesh crate = (CustomDecoMesh)Resources.Load("CustomLevelStuff/DecoMeshes/Crate", typeof(CustomDecoMesh));
		crate.rows = Rows(new int[] {1});
		CustomDecoMesh door = (CustomDecoMesh)Resources.Load("CustomLevelStuff/DecoMeshes/Door", typeof(CustomDecoMesh));
		door.rows = Rows(new int[] {3});
		foreach (string type in enemyTypes)
			Resources.Load("CustomLevelStuff/EnemyTypes/" + type, typeof(CustomEnemySpawn));
		Resources.Load("CustomLevelStuff/PlayerSpawnEscape", typeof(CustomPlayerSpawnEscape));
		Resources.Load("CustomLevelStuff/InsertionPoint", typeof(CustomInsertionPoint));
	}

	static System.Collections.Generic.List<CustomDecoMesh.RowOfBools> Rows(params int[][] rows)
	{
		System.Collections.Generic.List<CustomDecoMesh.RowOfBools> list = new System.Collections.Generic.List<CustomDecoMesh.RowOfBools>();
		foreach (int[] cells in rows) {
			CustomDecoMesh.RowOfBools row = new CustomDecoMesh.RowOfBools();
			row.cellTypes = cells;
			list.Add(row);
		}
		return list;
	}

	// the grid of blocks seen from above, and the editor's panel on the left
	static void Editor()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 10f;
		camera.cullingMask = ~(1 << uiLayer);
		cam.transform.position = new Vector3(5f, 30f, 9.5f);
		cam.transform.eulerAngles = new Vector3(90f, 0f, 0f);

		GridManagerEditMode grid = new GameObject("GridManagerEditMode").AddComponent<GridManagerEditMode>();
		GameObject block = Engine.NewAsset("DecoBlock");
		block.layer = 12;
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
		rootScaler.automatic = false;
		rootScaler.manualHeight = 1080;
		uiRoot.transform.localScale = Vector3.one * px;
		GameObject uiCamera = Node(uiRoot.transform, "Camera", 0f, 0f);
		uiCamera.transform.position = new Vector3(0f, 0f, -10f);
		Camera ui = uiCamera.AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		ui.nearClipPlane = 0.1f;
		ui.farClipPlane = 20f;
		ui.depth = 1f;
		ui.clearFlags = CameraClearFlags.Depth;
		ui.cullingMask = 1 << uiLayer;
		uiCamera.AddComponent<UICamera>();
		font = Engine.NewAsset("Helvetica").AddComponent<UIFont>();

		GameObject panel = Node(uiRoot.transform, "LevelEditorUI", 0f, 0f);
		LevelEditorUI editor = panel.AddComponent<LevelEditorUI>();
		editor.infoLabel = Text(panel.transform, "Info", string.Empty, 0f, 500f);
		float y = 400f;
		foreach (string tile in editor.tileNames) {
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
		label.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 50f, 1f);
		UIButtonMessage message = label.gameObject.AddComponent<UIButtonMessage>();
		message.target = panel;
		message.functionName = function;
	}
}

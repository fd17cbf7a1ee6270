// Scene helper (not a scene): builds what every mission level holds around its own layout: the GameManager with the squad
// prefabs, the grid (built by GridManager's own code from rows of cell types), rooms and zones, the LevelManager with its
// doors, spawn points and layouts, the cameras, the HUD (NGUI_TacOverlay) with the door choice (DoorEntryManager), and the
// screens' pooled objects. A mission scene calls Begin, then adds its rooms, doors and spawn points, then Finish.
// SCN_OFF_BLD_01, SCN_OFF_RM06, TutorialLand2 and custom levels use it.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Begin sets the three public static managers, and every Add method and Finish read them, so Begin
/// must run first in a scene; a second Begin replaces them with new objects.
/// </summary>
public static class MissionLevel
{
	// the HUD's layer, seen only by the NGUI camera
	public const int uiLayer = 5;
	/// <summary>
	/// Floor, door and open-doorway cell prefabs get this layer; the other five cell prefabs get
	/// impassableGridLayer.
	/// </summary>
	public const int passableGridLayer = 8;
	public const int impassableGridLayer = 12;

	/// <summary>
	/// Set by Begin; the Add methods write into levelManager, and AddTacticalPosition reads cells
	/// from gridManager, so the grid must exist before those calls.
	/// </summary>
	public static GameManager gameManager;
	public static GridManager gridManager;
	public static LevelManager levelManager;

	/// <summary>
	/// Built by BuildAtlas at the start of BuildHud; Sprite and the door icon prefab point their
	/// UISprites at it, so they only get an atlas when called after BuildAtlas.
	/// </summary>
	static UIAtlas atlas;
	/// <summary>
	/// Kept from Begin until Finish, which hands it to Catalogue.Equipment.
	/// </summary>
	static MetroData catalogue;

	// The GameManager and the grid. rows[z] holds one character a cell along x: GridManager's cell types
	// (0 floor, 1 half cover, 2 wall, 3 door, 4 low cover, 5 black wall, 6 open doorway, 7 three-quarter cover).
	// rows null: the grid is generated on the GridManager elsewhere (a custom level's), and Around follows it.
	public static GameManager Begin(string[] rows)
	{
		// Reuses the MetroData instance when one exists; otherwise Catalogue.Build makes the data.
		catalogue = MetroData.Instance != null ? MetroData.Instance : Catalogue.Build();
		GameObject gmObject = new GameObject("GameManager");
		gameManager = gmObject.AddComponent<GameManager>();
		gameManager.gameRecording = gmObject.AddComponent<GameRecording>();

		gridManager = new GameObject("GridManager").AddComponent<GridManager>();
		// Each cell type gets its own template asset with a collider, mesh and GridCellWorld; the
		// layer marks whether the squad can walk that cell type.
		gridManager.cellPrefab = CellPrefab("GridCell", passableGridLayer);
		gridManager.halfCellPrefab = CellPrefab("HalfCell", impassableGridLayer);
		gridManager.threeQuartersCellPrefab = CellPrefab("ThreeQuartersCell", impassableGridLayer);
		gridManager.impassableCellPrefab = CellPrefab("ImpassableCell", impassableGridLayer);
		gridManager.blackCellPrefab = CellPrefab("BlackCell", impassableGridLayer);
		gridManager.doorCellPrefab = CellPrefab("DoorCell", passableGridLayer);
		gridManager.penetrableCellPrefab = CellPrefab("PenetrableCell", impassableGridLayer);
		gridManager.openDoorCellPrefab = CellPrefab("OpenDoorCell", passableGridLayer);
		if (rows != null) {
			// A flat, row-major colour array: index i is cell (i % width, i / width), with width
			// taken from rows[0], so rows must hold at least one row. For example, with 3 rows of
			// 4, i = 6 is row 1, character 2.
			Color[] colors = new Color[rows[0].Length * rows.Length];
			for (int i = 0; i < colors.Length; i++) {
				colors[i] = CellColor(rows[i / rows[0].Length][i % rows[0].Length]);
			}
			// GridManager builds the cells from these colours, width by height, in the same
			// row-major order.
			gridManager.GenerateGridFromTexture2D(colors, rows[0].Length, rows.Length, "Grid");
		}

		levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
		// Every collection starts empty rather than null, so the Add methods can append to it
		// directly.
		levelManager.insertionPoints = new GameManager.InsertionPoint[0];
		levelManager.enemyLayoutsVeryEasy = new List<LevelManager.EnemyLayout>();
		levelManager.enemyLayoutsEasy = new List<LevelManager.EnemyLayout>();
		levelManager.enemyLayouts = new List<LevelManager.EnemyLayout>();
		levelManager.enemyLayoutsHard = new List<LevelManager.EnemyLayout>();
		levelManager.enemyLayoutsVeryHard = new List<LevelManager.EnemyLayout>();
		levelManager.bombLayoutsVeryEasy = new List<LevelManager.BombLayout>();
		levelManager.bombLayoutsEasy = new List<LevelManager.BombLayout>();
		levelManager.bombLayouts = new List<LevelManager.BombLayout>();
		levelManager.bombLayoutsHard = new List<LevelManager.BombLayout>();
		levelManager.bombLayoutsVeryHard = new List<LevelManager.BombLayout>();
		levelManager.bombSpawnEnemyTypes = new List<EnemySpawnPoint>();
		levelManager.extractionZones = new List<LevelManager.ExtractionZone>();
		levelManager.overShoulderObjects = new GameObject[0];
		// Links the two managers before Around fills in the level's zone and camera start.
		gameManager.levelManager = levelManager;
		if (rows != null) {
			// Joining the rows keeps the same row-major order as the colours, so Around's index i
			// names the same cell the grid built from colours[i].
			Around(rows[0].Length, rows.Length, string.Join(string.Empty, rows));
		}
		return gameManager;
	}

	// what stands on a generated grid (cells: its cell types, row after row from z = 0): a door object on every door
	// cell, the camera's start over the middle, the zone of the whole level; gives the door cells
	public static Vector2[] Around(int width, int height, string cells)
	{
		List<Vector2> doors = new List<Vector2>();
		for (int i = 0; i < cells.Length; i++) {
			// Only '3' (door) gets a door object; '6' (open doorway) is left as a grid cell.
			if (cells[i] == '3') {
				GameObject door = new GameObject("Door " + (i % width) + "," + (i / width));
				// For example, with width 5, i = 12 gives cell (2, 2); the y of -0.5 is the same
				// height the spawn points below use.
				door.transform.position = new Vector3(i % width, -0.5f, i / width);
				door.AddComponent<MeshFilter>();
				door.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
				door.AddComponent<WorldDoor>();
				doors.Add(new Vector2(i % width, i / width));
			}
		}
		// The middle of the grid: width 10 and height 6 give (4.5, 0, 2.5), halfway between cells
		// 0 and 9 along x and between 0 and 5 along z.
		levelManager.initialCameraPosition = new Vector3((width - 1) * 0.5f, 0, (height - 1) * 0.5f);
		// The whole-level zone spans cell (0,0) to the far corner (width-1, height-1).
		levelManager.wholeZone = AddZone("WholeLevel", 0, 0, width - 1, height - 1);
		return doors.ToArray();
	}

	/// <summary>
	/// Maps a cell-type character to the colour GridManager reads; '0' and any character not listed
	/// fall to white.
	/// </summary>
	static Color CellColor(char c)
	{
		switch (c) {
		case '1': return Color.green;
		case '2': return Color.red;
		case '3': return new Color(1f, 1f, 0f);
		case '4': return Color.blue;
		case '5': return Color.black;
		case '6': return new Color(1f, 0f, 1f);
		case '7': return new Color(0f, 1f, 1f);
		}
		return Color.white;
	}

	static GridCellWorld CellPrefab(string name, int layer)
	{
		// Engine.NewAsset gives the template object; the prefab fields hold its GridCellWorld
		// component.
		GameObject asset = Engine.NewAsset(name);
		asset.layer = layer;
		asset.AddComponent<BoxCollider>();
		asset.AddComponent<MeshFilter>();
		asset.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		return asset.AddComponent<GridCellWorld>();
	}

	public static Zone AddZone(string name, int x1, int z1, int x2, int z2)
	{
		Zone zone = new GameObject(name).AddComponent<Zone>();
		// A zone here is a single rectangle, given as one-entry corner arrays.
		zone.bottomLeftCellVec = new Vector2[] {new Vector2(x1, z1)};
		zone.upperRightCellVec = new Vector2[] {new Vector2(x2, z2)};
		return zone;
	}

	// a room over the cells from (x1,z1) to (x2,z2), its walls and the door cells on them included
	public static Room AddRoom(string name, int x1, int z1, int x2, int z2, params Vector2[] doors)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);	// it wakes (reading its cells) once they are set, also when added in play
		Room room = go.AddComponent<Room>();
		room.bottomLeftCellVec = new Vector2[] {new Vector2(x1, z1)};
		room.upperRightCellVec = new Vector2[] {new Vector2(x2, z2)};
		// The door cells are stored as passed; with no doors given, params makes an empty array.
		room.doorVecs = doors;
		room.roomOverheadOffsets = new Room.RoomOverheadOffset[0];
		// Each room gets its own overhead template, whose collider the room-pick uses.
		GameObject overhead = Engine.NewAsset("RoomOverhead");
		overhead.layer = 16;	// LayerMasks.roomOverheads: the intel choice picks a room by its overhead
		overhead.AddComponent<BoxCollider>();
		overhead.AddComponent<MeshFilter>();
		room.roomOverheadPrefab = overhead.AddComponent<MeshRenderer>();
		room.roomOverheadPrefab.material = new Material(Shader.Find("Diffuse"));
		// The intel icon sits 2 units above the room's centre: for x1 = 2 and x2 = 7 its x is 4.5.
		room.roomIntelIconLocation = Child(room, "IntelIcon").transform;
		room.roomIntelIconLocation.position = new Vector3((x1 + x2) * 0.5f, 2f, (z1 + z2) * 0.5f);
		room.roomCams = new Transform[0];
		// The first room added becomes the level's room; later rooms leave it unchanged.
		if (levelManager.room == null) {
			levelManager.room = room;
		}
		// Activating now wakes the Room with all its cells, doors and overhead already set.
		go.SetActive(true);
		return room;
	}

	// a door the squad can breach from: the stack's spawn points outside it (the first is the breacher), where the
	// camera looks at it from and where its icon is drawn
	public static GameManager.InsertionPoint AddDoor(int doorX, int doorZ, float facing, params Vector2[] stack)
	{
		GameManager.InsertionPoint ip = new GameManager.InsertionPoint();
		ip.doorCell = new Vector2(doorX, doorZ);
		// One spawn point for each stack entry, in order; stack[0] is read below for the camera,
		// so at least one entry is needed.
		ip.spawnPoints = new PlayerSpawnPoint[stack.Length];
		for (int i = 0; i < stack.Length; i++) {
			PlayerSpawnPoint sp = new GameObject("PlayerSpawn " + doorX + "," + doorZ + " " + i).AddComponent<PlayerSpawnPoint>();
			sp.transform.position = new Vector3(stack[i].x, -0.5f, stack[i].y);
			sp.initialOrientation = facing;
			ip.spawnPoints[i] = sp;
		}
		GameObject cam = new GameObject("DoorCamera " + doorX + "," + doorZ);
		// The camera stands 2 units behind the breacher along the facing, at height 1.6. For
		// example, facing 90 turns forward into (1,0,0), so with the breacher at (6,3) the camera
		// is at (4, 1.6, 3).
		cam.transform.position = new Vector3(stack[0].x, 1.6f, stack[0].y) - Quaternion.Euler(0, facing, 0) * Vector3.forward * 2f;
		// Pitched 10 degrees down, turned the same way as the stack.
		cam.transform.eulerAngles = new Vector3(10, facing, 0);
		ip.cameraPoint = cam.transform;
		GameObject icon = new GameObject("DoorIcon " + doorX + "," + doorZ);
		// The icon floats 1 unit above the door cell itself, not above the stack.
		icon.transform.position = new Vector3(doorX, 1f, doorZ);
		ip.doorIconDrawPoint = icon.transform;
		// The array is copied into a list and back on each call, so doors keep the order AddDoor
		// was called in.
		List<GameManager.InsertionPoint> all = new List<GameManager.InsertionPoint>(levelManager.insertionPoints);
		all.Add(ip);
		levelManager.insertionPoints = all.ToArray();
		return ip;
	}

	// the extraction: the zone the squad must reach, and where it starts (for every difficulty)
	public static void AddExtraction(Zone zone, float facing, params Vector2[] spawns)
	{
		LevelManager.ExtractionZone extraction = new LevelManager.ExtractionZone();
		// Every call adds another extraction zone to the list.
		extraction.zone = zone;
		levelManager.extractionZones.Add(extraction);
		List<PlayerSpawnPoint> points = new List<PlayerSpawnPoint>();
		foreach (Vector2 at in spawns) {
			// Named by its cell, so two spawns on one cell share a name.
			PlayerSpawnPoint sp = new GameObject("ExtractionSpawn " + at.x + "," + at.y).AddComponent<PlayerSpawnPoint>();
			sp.transform.position = new Vector3(at.x, -0.5f, at.y);
			sp.initialOrientation = facing;
			points.Add(sp);
		}
		// One list object serves all five difficulties; a later AddExtraction replaces it with its
		// own spawns while the zones from earlier calls stay in extractionZones.
		levelManager.extractionVESpawns = points;
		levelManager.extractionESpawns = points;
		levelManager.extractionMSpawns = points;
		levelManager.extractionHSpawns = points;
		levelManager.extractionVHSpawns = points;
	}

	// an enemy's spawn point on that cell, facing that way
	public static EnemySpawnPoint AddEnemy(int x, int z, float facing)
	{
		EnemySpawnPoint sp = new GameObject("EnemySpawn " + x + "," + z).AddComponent<EnemySpawnPoint>();
		sp.transform.position = new Vector3(x, -0.5f, z);
		sp.initialOrientation = facing;
		// The enemy prefab is built on the first AddEnemy and then shared by every later spawn
		// point through the static field.
		if (enemy == null) enemy = EnemyPrefab("Enemy");
		sp.enemyPrefab = enemy;
		return sp;
	}
	static EnemyCharacter enemy;

	// an enemy layout for those difficulties (1 very easy to 5 very hard; none given: all): spawns that many of the points
	// (the guaranteed ones first)
	public static LevelManager.EnemyLayout AddEnemyLayout(int enemiesToSpawn, EnemySpawnPoint[] guaranteed, EnemySpawnPoint[] others, params int[] difficulties)
	{
		LevelManager.EnemyLayout layout = new LevelManager.EnemyLayout();
		layout.enemiesToSpawn = enemiesToSpawn;
		// Both arrays are copied into new lists, so changing them afterwards does not change the
		// layout.
		layout.guaranteedSpawnPoints = new List<EnemySpawnPoint>(guaranteed);
		layout.spawnPoints = new List<EnemySpawnPoint>(others);
		// Index d - 1 picks the list: 1 very easy, 2 easy, 3 normal, 4 hard, 5 very hard.
		List<LevelManager.EnemyLayout>[] lists = {levelManager.enemyLayoutsVeryEasy, levelManager.enemyLayoutsEasy, levelManager.enemyLayouts,
			levelManager.enemyLayoutsHard, levelManager.enemyLayoutsVeryHard};
		for (int d = 1; d <= 5; d++) {
			// With difficulties {4, 5}, only the hard and very hard lists get the layout; with
			// none, all five do. Values outside 1 to 5 match nothing. The same layout object goes
			// into each chosen list.
			if (difficulties.Length == 0 || System.Array.IndexOf(difficulties, d) >= 0) {
				lists[d - 1].Add(layout);
			}
		}
		return layout;
	}

	// a spot an alerted enemy may take up in its room, facing that way (its cover counted as the editor counts it)
	public static TacticalPosition AddTacticalPosition(int x, int z, float facing)
	{
		TacticalPosition tp = new GameObject("TacticalPosition " + x + "," + z).AddComponent<TacticalPosition>();
		tp.transform.position = new Vector3(x, -0.5f, z);
		tp.directionToFace = facing;
		// Reads the cell from the grid built in Begin (or generated elsewhere), so tactical
		// positions must come after the grid. Each adjacent cell with half cover adds one to the
		// count.
		foreach (GridCell cell in PathHelper.adjacentCellsForEditor(gridManager.getCell(x, z), false)) {
			if (cell.isHalfCover) {
				tp.numAdjacentCover++;
			}
		}
		return tp;
	}

	// a point of an enemy's patrol, where he turns that way
	public static PatrolPoint AddPatrolPoint(int x, int z, float facing)
	{
		PatrolPoint pp = new GameObject("PatrolPoint " + x + "," + z).AddComponent<PatrolPoint>();
		pp.transform.position = new Vector3(x, -0.5f, z);
		pp.directionToFace = facing;
		return pp;
	}

	public static LevelManager.BombLayout AddBombLayout(int numBombsToSpawn, params BombSpawnPoint[] points)
	{
		LevelManager.BombLayout layout = new LevelManager.BombLayout();
		layout.numBombsToSpawn = numBombsToSpawn;
		// A bomb layout has no guaranteed points; every point passed goes into spawnPoints.
		layout.guaranteedSpawnPoints = new List<BombSpawnPoint>();
		layout.spawnPoints = new List<BombSpawnPoint>(points);
		// The same layout is added for every difficulty.
		levelManager.bombLayoutsVeryEasy.Add(layout);
		levelManager.bombLayoutsEasy.Add(layout);
		levelManager.bombLayouts.Add(layout);
		levelManager.bombLayoutsHard.Add(layout);
		levelManager.bombLayoutsVeryHard.Add(layout);
		return layout;
	}

	// a bomb over the cells from (x1,z1) up to (x2,z2), the far edges left out as BombSpawnPoint counts them
	public static BombSpawnPoint AddBomb(int x1, int z1, int x2, int z2, float timeToDefuse)
	{
		BombSpawnPoint sp = new GameObject("BombSpawn " + x1 + "," + z1).AddComponent<BombSpawnPoint>();
		// The two corners are stored as given; BombSpawnPoint does its own counting of the cells
		// between them.
		sp.xCoordinate = x1;
		sp.zCoordinate = z1;
		sp.xCoordinate2 = x2;
		sp.zCoordinate2 = z2;
		sp.timeToDefuseBomb = timeToDefuse;
		Bomb bomb = Child(sp, "Bomb").AddComponent<Bomb>();
		// Centred on the cells before the far edges: x1 = 3 and x2 = 5 give x = 3.5, the middle of
		// cells 3 and 4.
		bomb.transform.position = new Vector3((x1 + x2 - 1) * 0.5f, -0.5f, (z1 + z2 - 1) * 0.5f);
		bomb.gameObject.AddComponent<MeshFilter>();
		bomb.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		sp.myBomb = bomb;
		return sp;
	}

	// the cameras, the HUD and the screens' objects; the squad's prefabs on the GameManager
	public static void Finish()
	{
		// Finish expects Begin and the level's own Add calls to have run: the screens and
		// equipment come first, then cameras, icons and particles, then the soldier prefab, and
		// last the HUD.
		MissionScreens.Build();
		// Uses the catalogue Begin stored.
		Catalogue.Equipment(catalogue);
		GameManager gm = gameManager;
		// The cameras start from levelManager.initialCameraPosition, which Around sets, so Around
		// must have run before Finish.
		BuildCameras(gm);
		BuildWorldIcons(gm);
		BuildParticles(gm);
		// One prefab object is shared by all eight faction fields.
		PlayerCharacter soldier = SoldierPrefab();
		gm.sealPrefab = soldier;
		gm.sfPrefab = soldier;
		gm.rangersPrefab = soldier;
		gm.jtf2Prefab = soldier;
		gm.sasPrefab = soldier;
		gm.kskPrefab = soldier;
		gm.spetsnazPrefab = soldier;
		gm.frozenSynapsePrefab = soldier;
		gm.deathAnimCurves = new GameManager.DeathAnimCurves();
		// A flat curve, 0 at time 0 and at time 1; the other three falls share the same curve
		// object.
		gm.deathAnimCurves.fallForward = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
		gm.deathAnimCurves.fallForward2 = gm.deathAnimCurves.fallForward;
		gm.deathAnimCurves.fallBackward = gm.deathAnimCurves.fallForward;
		gm.deathAnimCurves.fallOnButt = gm.deathAnimCurves.fallForward;
		// A single material for the UAV.
		gm.uavMats = new Material[] {new Material(Shader.Find("Diffuse"))};
		// The HUD comes last, after the GameManager's other fields are in place.
		BuildHud(gm);
	}

	static GameObject Child(Component parent, string name)
	{
		return Child(parent.gameObject, name);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// The child takes its parent's layer, so HUD children stay on uiLayer and cell, room or
		// character children stay on their parent's layer; its local transform is reset so it sits
		// exactly on the parent.
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	#region Cameras
	// pivot > holder > game camera (GameCamera moves the holder between its iso and overhead spots)
	static void BuildCameras(GameManager gm)
	{
		GameObject pivot = new GameObject("CameraPivot");
		// The pivot starts over the level's middle, as Around placed it.
		pivot.transform.position = levelManager.initialCameraPosition;
		GameObject holder = Child(pivot, "CameraHolder");
		GameObject camObject = Child(holder, "GameCamera");
		camObject.tag = "MainCamera";
		Camera cam = camObject.AddComponent<Camera>();
		// All layers but uiLayer (bit 5), so the world camera leaves the HUD to the HUD camera.
		cam.cullingMask = ~(1 << uiLayer);
		cam.farClipPlane = 200f;
		GameCamera gameCamera = camObject.AddComponent<GameCamera>();
		gameCamera.pivot = pivot.transform;
		// Both the iso and overhead spots sit 40 units above the pivot, looking straight down.
		gameCamera.isoTrans = Child(pivot, "IsoSpot").transform;
		gameCamera.isoTrans.localPosition = new Vector3(0, 40, 0);
		gameCamera.isoTrans.localEulerAngles = new Vector3(90, 0, 0);
		gameCamera.overTrans = Child(pivot, "OverSpot").transform;
		gameCamera.overTrans.localPosition = new Vector3(0, 40, 0);
		gameCamera.overTrans.localEulerAngles = new Vector3(90, 0, 0);
		// Left without a parent.
		gameCamera.rotatedPivot = new GameObject("RotatedPivot").transform;
		gameCamera.fadeThing = camObject.AddComponent<PlayMakerFSM>();
		gameCamera.worldUnitsPerMousePixel = new Vector2(0.05f, 0.05f);
		gameCamera.standardMask = cam.cullingMask;
		// The same mask with the room-overhead layers cleared, so those overheads can be hidden.
		gameCamera.noOverheadsMask = cam.cullingMask & ~LayerMasks.roomOverheads;

		GameObject bro = new GameObject("ActionCamera");
		Camera broCam = bro.AddComponent<Camera>();
		// The action, door and flyby cameras start disabled and draw the same layers as the game
		// camera.
		broCam.enabled = false;
		broCam.cullingMask = cam.cullingMask;
		bro.AddComponent<ActionCamera>();
		gameCamera.broCamera = broCam;

		Camera follow = new GameObject("DoorCamera").AddComponent<Camera>();
		follow.enabled = false;
		follow.cullingMask = cam.cullingMask;
		gameCamera.followCam = follow;

		LevelFlyby flyby = new GameObject("FlybyCamera").AddComponent<LevelFlyby>();
		flyby.cam = flyby.gameObject.AddComponent<Camera>();
		flyby.cam.enabled = false;
		flyby.cam.cullingMask = cam.cullingMask;
		// The flyby runs 4 seconds between two nodes placed relative to the level's middle: with
		// the centre at (4.5, 0, 2.5), node 0 is at (-5.5, 20, -12.5) and node 1 at (14.5, 25,
		// -12.5). Only node 1 is turned to look at the centre.
		flyby.length = 4f;
		Vector3 center = levelManager.initialCameraPosition;
		flyby.nodes = new Transform[] {Child(flyby, "Node0").transform, Child(flyby, "Node1").transform};
		flyby.nodes[0].position = center + new Vector3(-10, 20, -15);
		flyby.nodes[1].position = center + new Vector3(10, 25, -15);
		flyby.nodes[1].LookAt(center);
		gameCamera.flybyCam = flyby;
		gm.gameCamera = gameCamera;

		gm.overlayCam = new GameObject("OverlayCamera").AddComponent<Camera>();
		// A mask of 0 draws no layer at all.
		gm.overlayCam.cullingMask = 0;
		gm.behindManCam = new GameObject("BehindManCamera").AddComponent<Camera>();
		gm.behindManCam.cullingMask = 0;
		gm.behindManCam.enabled = false;
	}
	#endregion

	#region World
	static OverlayElement WorldIcon(string name, string sprite)
	{
		// The sprite has no atlas set and starts disabled.
		GameObject go = new GameObject(name);
		go.AddComponent<UISprite>().spriteName = sprite;
		go.GetComponent<UISprite>().enabled = false;
		return go.AddComponent<OverlayElement>();
	}

	static void BuildWorldIcons(GameManager gm)
	{
		gm.fullCoverIcon = WorldIcon("FullCoverIcon", "BC_Icons_fullCover");
		gm.halfCoverIcon = WorldIcon("HalfCoverIcon", "BC_Icons_halfCover");
		gm.bombIcon = WorldIcon("BombIcon", "BC_Icons_bomb");
		gm.extractionIcon = WorldIcon("ExtractionIcon", "BC_Icons_extraction");
		gm.targetIcon = WorldIcon("TargetIcon", "BC_Icons_target");
		gm.stabilizeIcon = WorldIcon("StabilizeIcon", "BC_Icons_stabilize");
		// Four health icons, each with the medpack sprite.
		gm.healthIcons = new OverlayElement[4];
		for (int i = 0; i < 4; i++) {
			gm.healthIcons[i] = WorldIcon("HealthIcon" + i, "BC_Icons_medpack");
		}
		gm.selectedEnemyCircle = new GameObject("SelectedEnemyCircle");
		GameObject radius = new GameObject("GrenadeRadius");
		gm.grenadeRadius = radius.AddComponent<ParticleSystem>();
		radius.AddComponent<RealTimeParticle>();
		// The grenade radius starts inactive.
		radius.SetActive(false);
	}

	// the particle effects the game plays by name, blank
	static void BuildParticles(GameManager gm)
	{
		// Every name gets an effect, so a lookup by any of these names finds one.
		gm.particlePlayer = new GameObject("ParticlePlayer").AddComponent<ParticlePlayer>();
		gm.particlePlayer.particles = new List<ParticlePlayer.ParticleEffect>();
		string[] names = {"default", "person", "frag", "flashbang", "breachCharge", "uavMan", "guyHealed", "wood", "metal", "concrete", "glass",
			"frozenSynapseBloodSquirt", "frozenSynapseBloodPuddleSmall", "frozenSynapseBloodPuddle", "frozenSynapseFrag"};
		foreach (string name in names) {
			ParticlePlayer.ParticleEffect effect = new ParticlePlayer.ParticleEffect();
			effect.particleName = name;
			// Each effect has its own asset and particle system: not looping, 0.5 seconds long,
			// with an empty sound id.
			GameObject asset = Engine.NewAsset("Particle " + name);
			effect.partSystem = asset.AddComponent<ParticleSystem>();
			effect.partSystem.loop = false;
			effect.partSystem.duration = 0.5f;
			effect.sfxId = string.Empty;
			gm.particlePlayer.particles.Add(effect);
		}
	}

	// one soldier prefab for every faction
	static PlayerCharacter SoldierPrefab()
	{
		GameObject asset = Engine.NewAsset("Soldier");
		asset.layer = 10;
		CharacterParts(asset);
		PlayerCharacter pc = asset.AddComponent<PlayerCharacter>();
		// Catalogue.Serialized runs on the bare component, before the fields below are set.
		Catalogue.Serialized(pc);
		pc.myAlignment = Character.alignment.player;
		pc.voiceType = "Seal";
		// Fill comes before the default outfit, since Fill sets the three defaults to empty; set
		// the other way round they would be cleared.
		Fill(pc);
		GameObject head = Child(asset, "HeadModel");
		// The face and arm renderers are added after Fill, so they are not in bodyRenderers.
		pc.faceRenderer = Child(head, "Face").AddComponent<MeshRenderer>();
		pc.armRenderer = Child(asset, "Arms").AddComponent<SkinnedMeshRenderer>();
		pc.whiteGuyMaterialArms = new Material(Shader.Find("Diffuse"));
		pc.blackGuyMaterialArms = new Material(Shader.Find("Diffuse"));
		pc.patchParent = Child(asset, "Patch").transform;
		pc.patchParent2 = Child(asset, "Patch2").transform;
		pc.defaultUniform = "Prefab_Uniform_Multicam";
		pc.defaultVest = "Prefab_Vest_Plate";
		pc.defaultHelmet = "Prefab_Helmet_Ops";
		return pc;
	}

	// an enemy prefab; by the name Zombie a Zombie (a custom level's enemy type)
	public static EnemyCharacter EnemyPrefab(string name)
	{
		GameObject asset = Engine.NewAsset(name);
		asset.layer = 11;
		CharacterParts(asset);
		// Only the exact name "Zombie" makes a Zombie; any other name makes a plain
		// EnemyCharacter.
		EnemyCharacter ec = name == "Zombie" ? asset.AddComponent<Zombie>() : asset.AddComponent<EnemyCharacter>();
		Catalogue.Serialized(ec);
		// A Zombie also gets a fresh set of memory preferences.
		if (ec is Zombie) ((Zombie)ec).memoryPrefs = new Zombie.MemoryPreferences();
		ec.myAlignment = Character.alignment.enemy;
		ec.voiceType = "Enemy";
		ec.maxHealth = Statistics.HealthByRating(new CharacterInfo(name, string.Empty).health.rating);	// his info's ratings, as he makes it on waking
		// the tactical positions he likes: near, in a corner, by cover, watching the doors the squad may come through
		ec.tacPosPrefs.distanceToReachWeight = -0.5f;
		ec.tacPosPrefs.inCornerWeight = 1f;
		ec.tacPosPrefs.nextToCoverWeight = 2f;
		ec.tacPosPrefs.likelyEntryPointSeenWeight = 3f;
		ec.tacPosPrefs.seesAllLikelyEntryPointsWeight = 2f;
		ec.tacPosPrefs.unlikelyEntryPointSeenWeight = 1f;
		Fill(ec);
		return ec;
	}

	static void CharacterParts(GameObject asset)
	{
		// The collider is 0.8 wide and deep and 2 tall, centred at height 1, so it spans y 0 to 2
		// from the character's feet.
		BoxCollider box = asset.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(0.8f, 2, 0.8f);
		// Animator and skinned renderer sit on a Model child, not on the character's root.
		GameObject model = Child(asset, "Model");
		model.AddComponent<Animator>();
		model.AddComponent<SkinnedMeshRenderer>();
	}

	static void Fill(Character c)
	{
		// The internal camera pivot hangs under its own parent, behind and above the right
		// shoulder (0.3, 1.8, -0.7).
		GameObject pivotParent = Child(c, "CameraPivotParent");
		c.internalCameraPivot = Child(pivotParent, "CameraPivot").transform;
		c.internalCameraPivot.localPosition = new Vector3(0.3f, 1.8f, -0.7f);
		c.gunHandle = Child(c, "GunHandle").transform;
		c.gunHandle.localPosition = new Vector3(0.2f, 1.2f, 0.3f);
		c.gunHolster = Child(c, "GunHolster").transform;
		c.grenadeHandle = Child(c, "GrenadeHandle").transform;
		c.grenadeHandle.localPosition = new Vector3(0.3f, 1.5f, 0);
		c.headCenter = Child(c, "Head").transform;
		c.headCenter.localPosition = new Vector3(0, 1.7f, 0);
		c.torsoCenter = Child(c, "Torso").transform;
		c.torsoCenter.localPosition = new Vector3(0, 1.2f, 0);
		GameObject confused = Child(c, "Confused");
		c.confusedParticle = confused.AddComponent<ParticleSystem>();
		confused.AddComponent<MeshRenderer>();
		// The health blocks get their serialized defaults like the characters.
		c.myHealthBlocks = Child(c, "HealthBlocks").AddComponent<HealthBlocks>();
		Catalogue.Serialized(c.myHealthBlocks);
		// Gathered at this point: the Model's skinned renderer and the Confused mesh renderer.
		// Renderers added later are not in the array.
		c.bodyRenderers = c.GetComponentsInChildren<Renderer>();
		c.headAccessories = new GameObject[0];
		c.goodFrozenMat = new Material[0];
		// Empty defaults; SoldierPrefab sets its own afterwards, while enemies keep them empty.
		c.defaultUniform = string.Empty;
		c.defaultVest = string.Empty;
		c.defaultHelmet = string.Empty;
	}
	#endregion

	#region Hud
	static void BuildAtlas()
	{
		GameObject asset = Engine.NewAsset("HudAtlas");
		// The atlas is an asset holding one material and ten sprites that have only names.
		atlas = asset.AddComponent<UIAtlas>();
		atlas.spriteMaterial = new Material(Shader.Find("Diffuse"));
		string[] names = {"button", "portrait", "highlight", "star", "door", "circle", "xout", "finger", "icon", "panel"};
		foreach (string name in names) {
			UIAtlas.Sprite sprite = new UIAtlas.Sprite();
			sprite.name = name;
			atlas.spriteList.Add(sprite);
		}
	}

	static UILabel Label(GameObject parent, string name, string text, float x, float y)
	{
		GameObject go = Child(parent, name);
		// Positions are local to the parent, in the HUD's units.
		go.transform.localPosition = new Vector3(x, y, 0);
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(GameObject parent, string name, string sprite, float x, float y, float w, float h)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0);
		// A sprite's size is its local scale: w by h.
		go.transform.localScale = new Vector3(w, h, 1);
		UISprite s = go.AddComponent<UISprite>();
		s.atlas = atlas;
		s.spriteName = sprite;
		return s;
	}

	static TextMesh Text(GameObject parent, string name, string text, float x, float y)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0);
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	// a clickable button: a collider of that size, its sprite, and NGUI_GenericButton passing ButtonPressed(name) on
	static GameObject Button(GameObject parent, string name, GameObject sendTo, string text, float x, float y, float w, float h)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0);
		// The collider matches the button's size, which is what takes the clicks.
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.functionName = "ButtonPressed";
		go.AddComponent<NGUI_GenericButton>().sendMessageTo = sendTo;
		// The background sprite is the button's first child, and stays its only UISprite until
		// callers add more.
		Sprite(go, "Background", "button", 0, 0, w, h);
		// A null text leaves the button without a label, and NGUI_GenericButton.label stays unset.
		if (text != null) {
			go.GetComponent<NGUI_GenericButton>().label = Label(go, "Label", text, 0, 0);
		}
		return go;
	}

	static void BuildHud(GameManager gm)
	{
		BuildAtlas();
		GameObject root = new GameObject("HUD");
		root.layer = uiLayer;
		// The HUD root stands 5000 units out along x, away from the level.
		root.transform.position = new Vector3(5000, 0, 0);
		root.AddComponent<UIRoot>();
		GameObject camObject = Child(root, "HudCamera");
		Camera cam = camObject.AddComponent<Camera>();
		cam.orthographic = true;
		// An orthographic camera of size 1, seeing from -10 to 10 in depth.
		cam.orthographicSize = 1;
		cam.nearClipPlane = -10;
		cam.farClipPlane = 10;
		// Depth 10 draws it after the world cameras, and clearing only depth keeps their picture
		// under the HUD.
		cam.depth = 10;
		cam.clearFlags = CameraClearFlags.Depth;
		cam.cullingMask = 1 << uiLayer;
		// Only uiLayer objects take NGUI clicks and hovers.
		camObject.AddComponent<UICamera>().eventReceiverMask = 1 << uiLayer;
		GameObject panel = Child(camObject, "Panel");
		panel.AddComponent<UIPanel>();

		NGUI_TacOverlay hud = panel.AddComponent<NGUI_TacOverlay>();
		GameObject h = panel;
		hud.phaseText = Label(h, "Phase", string.Empty, 0, 360);
		hud.commandPanelText = Label(h, "CommandPanel", string.Empty, 0, 330);

		// The camera button has no text; its two small boxes show which view is on.
		hud.cameraButton = Button(h, "CameraButton", h, null, -470, 350, 60, 40);
		hud.isoBox = Sprite(hud.cameraButton, "IsoBox", "icon", -10, 0, 16, 16);
		hud.topDownBox = Sprite(hud.cameraButton, "TopDownBox", "icon", 10, 0, 16, 16);
		GameObject quit = Button(h, "QuitButton", h, "QUIT", -380, 350, 100, 40);
		// GetComponentInChildren finds the label that Button made from "QUIT".
		hud.quitButtonText = quit.GetComponentInChildren<UILabel>();

		// the squad bar: a portrait a soldier
		GameObject squadBar = Child(h, "SquadBar");
		hud.squadTabs = new GameObject[4];
		hud.soldierLabels = new UILabel[4];
		hud.tacticLabels = new UILabel[4];
		hud.portraitHighlights = new UISprite[4];
		hud.statusIcons = new UISprite[4];
		for (int i = 0; i < 4; i++) {
			// Tabs go left to right at x -440, -310, -180 and -50; the index after the comma in
			// the name tells the tabs apart in ButtonPressed.
			GameObject tab = Button(squadBar, "PortraitHolder," + i, h, null, -440 + i * 130, -330, 120, 70);
			hud.squadTabs[i] = tab;
			hud.soldierLabels[i] = Label(tab, "Name", string.Empty, 0, 20);
			hud.tacticLabels[i] = Label(tab, "Tactic", "-", 0, -15);
			hud.portraitHighlights[i] = Sprite(tab, "Highlight", "highlight", 0, 0, 124, 74);
			hud.portraitHighlights[i].enabled = false;
			hud.statusIcons[i] = Sprite(tab, "Status", "icon", 50, 25, 16, 16);
			hud.statusIcons[i].gameObject.SetActive(false);
		}

		// the tactic choices
		hud.choicesPanel = Child(h, "Choices");
		string[] tactics = {"Move", "HalfSpeed", "Sprint", "Hold", "Suppress", "Grenade", "ThrowAndGo", "Catch", "Consumable", "Stabilize",
			"WedgeDoor", "Intel", "Surprise", "Regeneration", "FirstShot", "Ghost", "DrawFire"};
		hud.tacticButtons = new GameObject[tactics.Length];
		for (int i = 0; i < tactics.Length; i++) {
			// Buttons stack downward 36 apart: the first at y 300 and the seventeenth at 300 - 16
			// * 36 = -276; each label is the tactic's name in capitals.
			hud.tacticButtons[i] = Button(hud.choicesPanel, "Tactic," + tactics[i], h, tactics[i].ToUpper(), 430, 300 - i * 36, 150, 32);
		}
		hud.undoButton = Button(h, "UndoButton", h, "UNDO", 110, -330, 100, 50);
		// The confirm button sits under the choices panel, so it shows and hides with it.
		Button(hud.choicesPanel, "ConfirmButton", h, "OK", 220, -330, 100, 50);
		hud.breachButton = Button(h, "BreachButton", h, "BREACH", 420, -330, 150, 70);
		// The breach button's label is its only UILabel, so this finds "BREACH".
		hud.breachButtonText = hud.breachButton.GetComponentInChildren<UILabel>();

		hud.xpGoldSilver = Child(h, "XpGoldSilver");
		hud.xpGoldSilver.transform.localPosition = new Vector3(0, 300, 0);
		hud.bombHealthStuff = Child(h, "BombStatus");
		hud.timeRemainingStuff = Child(h, "TimeRemaining");
		hud.bombTimeText = Label(hud.timeRemainingStuff, "BombTime", string.Empty, 0, 290);
		hud.funFinger = Sprite(h, "FunFinger", "finger", 0, 0, 30, 30).gameObject;

		// the end of the mission
		hud.missionCompleteTextHolder = Child(h, "MissionComplete");
		Label(hud.missionCompleteTextHolder, "MissionCompleteText", "MISSION OVER", 0, 180);
		hud.stars = new Transform[4];
		hud.blammos = new Blammo[4];
		for (int i = 0; i < 4; i++) {
			// Four stars 80 apart, at x -120, -40, 40 and 120.
			hud.stars[i] = Sprite(h, "Star" + i, "star", -120 + i * 80, 100, 60, 60).transform;
			GameObject blammo = Child(h, "Blammo" + i);
			// Star and blammo share the parent h, so copying the local position puts each blammo
			// on its star.
			blammo.transform.localPosition = hud.stars[i].localPosition;
			hud.blammos[i] = blammo.AddComponent<Blammo>();
			blammo.SetActive(false);
		}
		hud.prePostActionPopup = Button(h, "ViewAARButton", h, null, 0, -60, 300, 60);
		// The text is a TextMesh, not a UILabel, since the button was made without text.
		Text(hud.prePostActionPopup, "AViewAARText", "VIEW AFTER ACTION REPORT", 0, 0);
		hud.replayButton = Button(h, "ReplayButton", h, "REPLAY", -150, -150, 150, 50);
		hud.replayUpload = Button(h, "ReplayUploadButton", h, "SHARE", 150, -150, 150, 50);

		hud.popup = Child(h, "Popup");
		hud.popupTitle = Label(hud.popup, "PopupTitle", string.Empty, 0, 80);
		hud.popupBody = Label(hud.popup, "PopupBody", string.Empty, 0, 20);
		Button(hud.popup, "PopupOkButton", h, "OK", 0, -60, 120, 50);

		// The door-choice UI is built under the same panel.
		hud.doorEntryManager = BuildDoorEntry(h);
	}

	// the door choice: an icon a door over the level, and the panel of one door (who goes in there, and how)
	static DoorEntryManager BuildDoorEntry(GameObject h)
	{
		GameObject demObject = Child(h, "DoorEntry");
		DoorEntryManager dem = demObject.AddComponent<DoorEntryManager>();
		BreachingReorderer reorderer = Child(demObject, "Reorderer").AddComponent<BreachingReorderer>();
		// The identity order: portrait i stays at place i.
		reorderer.reversePortraitLocations = new int[] {0, 1, 2, 3};
		dem.reorderer = reorderer;

		GameObject doorPanel = Child(demObject, "DoorPanel");
		dem.doorName = Text(doorPanel, "DoorName", string.Empty, 0, 250);
		dem.methodHeader = Text(doorPanel, "MethodHeader", string.Empty, 0, -120);
		dem.methodDesc = Text(doorPanel, "MethodDesc", string.Empty, 0, -150);
		dem.lastNames = new TextMesh[4];
		dem.specNames = new TextMesh[4];
		dem.currentDoor = new TextMesh[4];
		dem.positionNotYetSet = new TextMesh[4];
		dem.pieceOfShitXThings = new UISprite[4];
		dem.portraits = new UITexture[4];
		for (int i = 0; i < 4; i++) {
			// Slots at x -300, -100, 100 and 300; their presses go to the DoorEntryManager's
			// object, not to the HUD panel.
			GameObject slot = Button(doorPanel, "SoldierSlot," + i, demObject, null, -300 + i * 200, 50, 180, 120);
			dem.lastNames[i] = Text(slot, "LastName", string.Empty, 0, 40);
			dem.specNames[i] = Text(slot, "Spec", string.Empty, 0, 15);
			dem.currentDoor[i] = Text(slot, "Door", string.Empty, 0, -10);
			dem.positionNotYetSet[i] = Text(slot, "NotSet", string.Empty, 0, -35);
			dem.pieceOfShitXThings[i] = Sprite(slot, "XOut", "xout", 0, 0, 40, 40);
		}
		string[] kinds = {"Regular", "Breach", "Pick", "Shotgun"};
		UISprite[] opens = new UISprite[4];
		UISprite[] borders = new UISprite[4];
		GameObject[] xouts = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// Button names such as "BreachOpenButton" come from the kind names.
			GameObject b = Button(doorPanel, kinds[i] + "OpenButton", demObject, kinds[i].ToUpper(), -300 + i * 200, -220, 160, 60);
			// Only the Background sprite exists at this point, so it is what
			// GetComponentInChildren returns; the border and x-out come after.
			opens[i] = b.GetComponentInChildren<UISprite>();
			borders[i] = Sprite(b, "Border", "panel", 0, 0, 164, 64);
			xouts[i] = Sprite(b, "XOut", "xout", 0, 0, 40, 40).gameObject;
		}
		// Indexes 0 to 3 follow kinds: regular, breach, pick, shotgun.
		dem.regularOpen = opens[0];
		dem.regularBorder = borders[0];
		dem.normalXOut = xouts[0];
		dem.breachOpen = opens[1];
		dem.breachBorder = borders[1];
		dem.explosiveXOut = xouts[1];
		dem.pickOpen = opens[2];
		dem.pickBorder = borders[2];
		dem.lockpickXOut = xouts[2];
		dem.shotgunOpen = opens[3];
		dem.shotgunBorder = borders[3];
		dem.shotgunXOut = xouts[3];
		dem.breachChargeQtyText = Text(doorPanel, "BreachChargeQty", string.Empty, -100, -260);
		dem.lockPickQtyText = Text(doorPanel, "LockPickQty", string.Empty, 100, -260);
		// The next-door button's text is a TextMesh, and its sprite is the Background made by
		// Button.
		dem.nextDoorButton = Button(doorPanel, "NextDoorButton", demObject, null, 400, 250, 120, 50);
		dem.nextDoorText = Text(dem.nextDoorButton, "NextDoorText", "NEXT DOOR", 0, 0);
		dem.nextDoorButtonSprite = dem.nextDoorButton.GetComponentInChildren<UISprite>();
		// The door panel starts hidden inside the door-choice object.
		doorPanel.SetActive(false);

		// what AfterUav instantiates for each door
		GameObject iconAsset = Engine.NewAsset("EntryDoorButton");
		// The layer is set on the asset so that Child copies uiLayer to the icon and its text.
		iconAsset.layer = uiLayer;
		EntryDoorButton entry = iconAsset.AddComponent<EntryDoorButton>();
		GameObject icon = Child(iconAsset, "Icon");
		// The clickable part is the 60 by 60 icon child, which sends its presses to the
		// DoorEntryManager's object.
		icon.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		icon.AddComponent<UIButtonMessage>().functionName = "ButtonPressed";
		icon.AddComponent<NGUI_GenericButton>().sendMessageTo = demObject;
		entry.doorIcon = icon.AddComponent<UISprite>();
		entry.doorIcon.atlas = atlas;
		entry.doorIcon.spriteName = "door";
		entry.doorName = Text(iconAsset, "DoorName", string.Empty, 0, 40);
		entry.helperStuff = Child(iconAsset, "Helper");
		dem.entryDoorPrefab = entry;

		GameObject otherAsset = Engine.NewAsset("EntryOtherDoorButton");
		otherAsset.layer = uiLayer;
		// This button takes clicks on its root: an 80 by 80 collider matching the circle sprite.
		otherAsset.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		otherAsset.AddComponent<UIButtonMessage>().functionName = "ButtonPressed";
		otherAsset.AddComponent<NGUI_GenericButton>().sendMessageTo = demObject;
		EntryOtherDoorButton other = otherAsset.AddComponent<EntryOtherDoorButton>();
		other.circle = Sprite(otherAsset, "Circle", "circle", 0, 0, 80, 80);
		other.extension = Sprite(otherAsset, "Extension", "panel", 45, 0, 10, 10);
		other.doorLetter = Text(otherAsset, "Letter", string.Empty, 0, 0);
		dem.otherDoorPrefab = other;
		// Start empty rather than null.
		dem.otherDoorButtons = new EntryOtherDoorButton[0];
		dem.doorIcons = new UISprite[0];
		dem.doorIconNames = new TextMesh[0];

		// the door choice waits, hidden, for the GameManager
		demObject.SetActive(false);
		// The DoorEntryManager comes back inactive, with its door panel also hidden.
		return dem;
	}
	#endregion
}

/*
 * Builds and holds the level's cell grid in one of two ways: by raycasting down onto existing
 * geometry, or by reading one colour-coded pixel per cell from a texture. For every impassable
 * cell it spawns a block object. Both builders fill Grid.cells through the row-major indexer. The
 * texture builder then replaces grids with its single grid and sets default sound absorption on
 * every cell. The lookup, door, toggle, gizmo and print methods read only grids[0], so a builder
 * must have filled it before they run.
 */
using UnityEngine;

public class GridManager : MonoBehaviour {
	public GridCellWorld cellPrefab;
	public GridCellWorld halfCellPrefab;
	public GridCellWorld threeQuartersCellPrefab;
	public GridCellWorld impassableCellPrefab;
	public GridCellWorld blackCellPrefab;
	public GridCellWorld doorCellPrefab;
	public GridCellWorld penetrableCellPrefab;
	public GridCellWorld openDoorCellPrefab;
	public FogOfWar fogOfWar;
	
	/// <summary>
	/// Static handle to the most recently awoken instance, assigned in Awake so it is set before
	/// any Start method runs.
	/// </summary>
	public static GridManager gridManager;

	public Grid[] grids;

	void Awake() {
		gridManager = this;
	}

	void Update() {

	}

	/// <summary>
	/// Fills every configured grid by sampling terrain height under each cell centre. A cell whose
	/// ray finds no hit becomes impassable at height 3. A hit within 0.1 of zero is snapped to 0
	/// and passable. Any other height becomes impassable at 1. allPassable overrides all of this to
	/// passable floor. Only impassable cells get a spawned block, parented under one GameObject per
	/// grid; passable cells are data only.
	/// </summary>
	public void InitializeGrids(bool  allPassable) {
		int j = 0;
		foreach(Grid grid in grids) {
			grid.cells = new GridCell[grid.cellsWide * grid.cellsLong];
			grid.heightLevel = grid.firstCellPosition.y;
			ScDebug.Log(grid.cellsLong +" LONG!!");
			GameObject g = new GameObject(grid.name);
			g.transform.parent = transform;
			for(int i = 0; i < grid.cellsWide; ++i) {
				for(int k = 0; k < grid.cellsLong; ++k) {
					float terrainHeight = CastFromHeight(50.0f, new Vector3(grid.firstCellPosition.x+(i*grid.cellSize), grid.heightLevel, grid.firstCellPosition.z+(k*grid.cellSize)));
					bool isPassable = true;
					if(terrainHeight == -1.0f) {
						isPassable = false;
						terrainHeight = 3.0f;
					}
					else if(terrainHeight > -0.1f && terrainHeight < 0.1f) {
						isPassable = true;
						terrainHeight = 0.0f;
					}
					else {
						isPassable = false;
						terrainHeight = 1.0f;
					}
					if(allPassable) {
						isPassable = true;
						terrainHeight = 0.0f;
					}
					if(!isPassable) {
						// The block is placed at terrainHeight - 1, so a height-1 cell sits
						// centred at y 0.
						GridCellWorld cell = Instantiate(isPassable ? cellPrefab : impassableCellPrefab, new Vector3(grid.firstCellPosition.x+(i*grid.cellSize), terrainHeight-1, grid.firstCellPosition.z+(k*grid.cellSize)), Quaternion.identity) as GridCellWorld;
						grid[i, k] = new GridCell();
						
						cell.transform.localScale = Vector3.one * grid.cellSize;
						cell.transform.parent = g.transform;
						cell.name = grid.name+" ("+i.ToString()+","+k.ToString()+")";
						grid[i,k].xCoordinate = i;
						grid[i,k].zCoordinate = k;
						grid[i,k].passable = isPassable;
	
						cell.transform.localScale = new Vector3(1,2,1);
						cell.transform.Translate(Vector3.up * grid[i, k].height);
						cell.gameObject.layer = 12;
					}
					else {
						grid[i, k] = new GridCell();
						grid[i, k].xCoordinate = i;
						grid[i, k].zCoordinate = k;
						grid[i, k].passable = true;
						grid[i, k].height = terrainHeight;
					}
				}
			}
			ScDebug.Log("Created "+grid.cellsWide+"x"+grid.cellsLong+" grid named "+grid.name);
			++j;
		}
	}
	
	/// <summary>
	/// GetPixels(0) returns the base mip level row by row from the bottom, so texture rows become z
	/// and columns become x.
	/// </summary>
	public void GenerateGridFromTexture2D( Texture2D tex )
	{
		GenerateGridFromTexture2D( tex.GetPixels( 0 ), tex.width, tex.height, tex.name );
	}
	
	/// <summary>
	/// Turns each colour into a cell type and sets height, passability, door flags and prefab from
	/// that type. It spawns a block for each impassable cell and one stretched floor under the
	/// whole grid. Every index from 0 to colors.Length - 1 is written, so with width*height colours
	/// no cell is left null, which setUpDefaultSoundAbsorption relies on.
	/// </summary>
	public void GenerateGridFromTexture2D( Color[] colors, int mWidth, int mHeight, string mName ) {
		
		int countWhite = 0;
		foreach( Color c in colors )
		{
			if( c == Color.white )
				countWhite++;
		}
		
		ScDebug.Log( "percentage of cells that are passable: " + countWhite * 100f / colors.Length + "%" );
		
		Grid grid = new Grid();
		grid.cellsWide = mWidth;
		grid.cellsLong = mHeight;
		grid.cells = new GridCell[grid.cellsWide * grid.cellsLong];
		grid.heightLevel = 0.5f; // dependent on thickness of floor
		
		GameObject g = new GameObject(mName);
		g.transform.parent = transform;
		
		for(int i = 0; i < colors.Length; ++i) {
			int myType = ColorToCellType( colors[ i ] );
			
			// Don't spawn anything if Grid Cell Type == 0
			float terrainHeight = 0.0f;
			bool isPassable = true;
			bool isPenetrable = false;
			bool isDoor = false;
			
			GridCellWorld myCellPrefab = null;
			int xCoord = 0;
			int zCoord = 0;
			// xCoord and zCoord must start at 0 because XZFromI only increments z.
			XZFromI( grid.cellsWide, grid.cellsLong, i, ref xCoord, ref zCoord );
			// Types 1 to 7 are all impassable and differ in height and prefab: cover is 1,
			// three-quarter blocks are 1.25, tall grass is 0.5 and walls or doors are 1.5.
			if( myType == 0 )
			{
				terrainHeight = 0.0f;
				isPassable = true;
				myCellPrefab = cellPrefab;
			}
			else if( myType == 1 )
			{
				terrainHeight = 1.0f;
				isPassable = false;
				myCellPrefab = halfCellPrefab;
			}
			else if( myType == 2 )
			{
				terrainHeight = 1.5f;
				isPassable = false;
				myCellPrefab = impassableCellPrefab;
				
			}
			else if( myType == 3 )
			{
				terrainHeight = 1.5f;
				isPassable = false;
				myCellPrefab = doorCellPrefab;
				isDoor = true;
				
			}
			else if( myType == 4)
			{
				terrainHeight = 0.5f;
				isPassable = false;
				myCellPrefab = penetrableCellPrefab;
			}
			else if( myType == 5)
			{
				terrainHeight = 1.5f;
				isPassable = false;
				if( blackCellPrefab != null )
					myCellPrefab = blackCellPrefab;
				else
					myCellPrefab = impassableCellPrefab;
			}
			else if( myType == 6 )
			{
				terrainHeight = 1.5f;
				isPassable = false;
				myCellPrefab = blackCellPrefab;
				isDoor = true;
				isPenetrable = true;
				
			}
			else if( myType == 7 )
			{
				terrainHeight = 1.25f;
				isPassable = false;
				myCellPrefab = threeQuartersCellPrefab;				
			}

			if(!isPassable) {
				GridCellWorld cell = Instantiate(myCellPrefab, new Vector3(grid.firstCellPosition.x+(xCoord*grid.cellSize), terrainHeight-1.0f, grid.firstCellPosition.z+(zCoord*grid.cellSize)), Quaternion.identity) as GridCellWorld;
				grid[xCoord, zCoord] = new GridCell();
				grid[xCoord, zCoord].gridCellWorld = cell;
				// Only type 6 is both door and penetrable; its collider is disabled and its state
				// starts Open.
				if( isDoor && isPenetrable ) {
					cell.collider.enabled = false;
				}
				// This cell-size scale is kept only for heights 1 and 0.5; the branches below
				// overwrite it for 1.5 and 1.25.
				cell.transform.localScale = Vector3.one * grid.cellSize;
				cell.transform.parent = g.transform;
				cell.name = g.name+" ("+xCoord.ToString()+","+zCoord.ToString()+")";
				grid[xCoord, zCoord].xCoordinate = xCoord;
				grid[xCoord, zCoord].zCoordinate = zCoord;
				grid[xCoord, zCoord].height = terrainHeight;
				grid[xCoord, zCoord].passable = isPassable;
				grid[xCoord, zCoord].isDoor = isDoor;
				if( isPenetrable )
					grid[xCoord, zCoord].myDoorState = GridCell.doorState.Open;
				// 1.5f is a wall
				// 1.0f is a piece of cover
				// 0.5f is really tall grass
				// 0.0f is nothing to reserve the data
				if(grid[xCoord, zCoord].height == 1.5f) {
					cell.transform.localScale = new Vector3(1,4,1);
					// Type-3 doors go on layer 8 while every other wall goes on 12; RaiseDoors
					// later moves doors between these layers by state.
					if( myType != 3 )
						cell.gameObject.layer = 12;
					else
						cell.gameObject.layer = 8;
				}
				else if( grid[xCoord, zCoord].height == 1 || grid[xCoord, zCoord].height == 1.25f ) {
					cell.gameObject.layer = 12;
					if( grid[xCoord, zCoord].height == 1.25f )
						cell.transform.localScale = new Vector3(1,1.6f,1);
				}
				else if( grid[xCoord, zCoord].height == 0.5f ) {
					cell.gameObject.layer = 12;
				}
			}
			else {
				grid[xCoord, zCoord] = new GridCell();
				grid[xCoord, zCoord].xCoordinate = xCoord;
				grid[xCoord, zCoord].zCoordinate = zCoord;
				grid[xCoord, zCoord].passable = true;
				grid[xCoord, zCoord].height = terrainHeight;
			}
		}
		
		GridCellWorld floor = Instantiate(cellPrefab, Vector3.zero, Quaternion.identity) as GridCellWorld;
		// Centres the floor under the cells. With 10x8 cells and firstCellPosition (0,-0.5,0) it
		// lands at (4.5,-1.5,3.5), spanning -0.5 to 9.5 in x. The offsets are in cell counts, so
		// this alignment holds for cellSize 1.
		floor.transform.position = grid.firstCellPosition + new Vector3(grid.cellsWide*0.5f, -1, grid.cellsLong*0.5f) - new Vector3(0.5f,0,0.5f);
		floor.transform.parent = g.transform;
		floor.name = g.name+" Floor";
		floor.transform.localScale = new Vector3(grid.cellsWide, 1, grid.cellsLong );
		// Discards any earlier grids; from here on all lookups see only this grid.
		grids = new Grid[1];
		grids[0] = grid;
		setUpDefaultSoundAbsorption();
	}
	
	/// <summary>
	/// Converts a flat row-major index to coordinates by repeated subtraction. With width 10 and i
	/// 23, two subtractions give z 2 and x 3, matching the indexer's z*cellsWide + x.
	/// </summary>
	void XZFromI(int width, int height, int i, ref int x, ref int z)
	{
		while( i >= width ) {
			i -= width;
			++z;
		}
		x = i;
	}
	
	/// <summary>
	/// Colours must match exactly; yellow maps to 3, magenta to 6, cyan to 7, and any unlisted
	/// colour falls back to 0 (open floor).
	/// </summary>
	int ColorToCellType( Color c )
	{
		if( c == Color.white )
			return 0;
		else if( c == Color.green )
			return 1;
		else if( c == Color.red )
			return 2;
		else if( c == Color.black )
			return 5;
		else if( c == Color.blue )
			return 4;
		else if( c == new Color( 1f, 1f, 0f ) )
			return 3;
		else if( c == new Color( 1f, 0f, 1f ) )
			return 6;
		else if( c == new Color( 0f, 1f, 1f ) )
			return 7;
		else
			return 0;
	}

	/// <summary>
	/// Casts straight down from y = height at the cell's x and z, for height+1 units, so the ray
	/// reaches y = -1. It only sees the onlyPassableGrid layers. -1 is returned as the no-hit
	/// marker.
	/// </summary>
	public float CastFromHeight(float height, Vector3 cellPosition) {
		RaycastHit hit;
		Vector3 position = new Vector3(cellPosition.x, height, cellPosition.z);
		if(Physics.Raycast(position, Vector3.down, out hit, height+1, LayerMasks.onlyPassableGrid)) {
			return hit.point.y;
		}
		return -1;
	}
	
	/// <summary>
	/// The first cell that has a world object decides the new state, and every block is set to the
	/// inverse of it, so mixed visibility becomes uniform. Null cells are logged by their flat
	/// index.
	/// </summary>
	public void ToggleRenderers() {
		bool firstCell = false;
		bool cur = false;
		for(int i = 0; i < grids[0].cells.Length; ++i) {
			if(grids[0].cells[i] != null) {
				if(grids[0].cells[i].gridCellWorld != null) {
					if(!firstCell) {
						firstCell = true;
						cur = grids[0].cells[i].gridCellWorld.renderer.enabled;
					}
					grids[0].cells[i].gridCellWorld.renderer.enabled = !cur;
				}
			}
			else
				ScDebug.Log(i);
		}
		ScDebug.Log(grids[0].cells.Length);
	}
	
	/// <summary>
	/// vec.y is read as z. Unlike the int overload, this one does no bounds check before indexing.
	/// </summary>
	public GridCell getCell(Vector2 vec) {
		return grids[0][Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.y)];
	}

	/// <summary>
	/// Returns null for any coordinate outside the grid instead of indexing.
	/// </summary>
	public GridCell getCell(int x, int z) {
		if(x >= 0 && z >= 0 && x < grids[0].cellsWide && z < grids[0].cellsLong)
			return grids[0][x,z];
		return null;
	}
	
	public void setUpDefaultSoundAbsorption()
	{
		Grid grid = grids[0];
		
		for(int i = 0; i < grid.cellsWide; ++i) {
			for(int k = 0; k < grid.cellsLong; ++k) {
				grid[i, k].setDefaultSoundAbsorption();
			}
		}
		
	}
	
	/// <summary>
	/// Syncs every door cell with its state. Open or Broken doors move to layer 8 and become
	/// passable; any other state moves to layer 12 and blocks. Door cells must have a
	/// gridCellWorld, which the texture builder gives types 3 and 6.
	/// </summary>
	public void RaiseDoors()
	{
		Grid grid = grids[0];
		for(int xSoundDoor = 0; xSoundDoor < grid.cellsWide; ++xSoundDoor) {
			for(int zSoundDoor = 0; zSoundDoor < grid.cellsLong; ++zSoundDoor) {
				if( grid[xSoundDoor, zSoundDoor].isDoor ) {
					if( grid[ xSoundDoor, zSoundDoor ].myDoorState == GridCell.doorState.Open || grid[ xSoundDoor, zSoundDoor ].myDoorState == GridCell.doorState.Broken ) {
						grid[xSoundDoor, zSoundDoor].gridCellWorld.gameObject.layer = 8;
						grid[xSoundDoor, zSoundDoor].passable = true;
					}
					else {
						grid[xSoundDoor, zSoundDoor].gridCellWorld.gameObject.layer = 12;
						grid[xSoundDoor, zSoundDoor].passable = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Rounds the offset from the first cell to the nearest index. With origin (0,-0.5,0), cellSize
	/// 1 and location (3.6,0,2.4), the result is cell (4,2); outside positions give null.
	/// </summary>
	public GridCell closestCell(Vector3 location) {
		location -= grids[0].firstCellPosition;
		int xToUse = Mathf.RoundToInt(location.x/grids[0].cellSize);
		int zToUse = Mathf.RoundToInt(location.z/grids[0].cellSize);
		return getCell(xToUse, zToUse);
	}

	/// <summary>
	/// Outlines the grid in unit cells at y 0, shifted by half a cell so the edges surround cell
	/// centres. It ignores firstCellPosition and cellSize.
	/// </summary>
	public void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Vector3 p = new Vector3(-0.5f,0,-0.5f);
		
		Gizmos.DrawLine(p+Vector3.zero, p+new Vector3(0,0,grids[0].cellsLong));
		Gizmos.DrawLine(p+Vector3.zero, p+new Vector3(grids[0].cellsWide,0,0));
		Gizmos.DrawLine(p+new Vector3(grids[0].cellsWide,0,grids[0].cellsLong), p+new Vector3(grids[0].cellsWide,0,0));
		Gizmos.DrawLine(p+new Vector3(0,0,grids[0].cellsLong), p+new Vector3(grids[0].cellsWide,0,grids[0].cellsLong));
	}
	
	/// <summary>
	/// Emits one digit per cell in array order, so rows run along x with z increasing. The digits
	/// reuse the texture type codes, though black walls print as 2. Cells matching no branch, such
	/// as 1.25-height blocks or doors made passable by RaiseDoors, add nothing, so the string can
	/// be shorter than the cell count.
	/// </summary>
	public void PrintLevelToConsole()
	{
		string levelString = string.Empty;
		foreach( GridCell gc in grids[ 0 ].cells )
		{
			if( gc.height == 0.0f &&  gc.passable )
				levelString += "0";
			else if( gc.height == 1f  && !gc.passable )
				levelString += "1";
			else if( gc.height == 1.5f && !gc.passable && !gc.isDoor )
				levelString += "2";
			else if( gc.height == 1.5f && !gc.passable && gc.isDoor && gc.myDoorState != GridCell.doorState.Open )
				levelString += "3";
			else if( gc.height == 1.5f && !gc.passable && gc.isDoor && gc.myDoorState == GridCell.doorState.Open )
				levelString += "6";
			else if( gc.height == 0.5f && !gc.passable )
				levelString += "4";

		}
		Debug.Log( levelString );
	}

	[System.Serializable]
	public class Grid {
		public string name = "Default Grid";
		public float cellSize = 1.0f;
		public int cellsWide = 10;
		public int cellsLong = 10;
		public Vector3 firstCellPosition = new Vector3(0, -0.5f, 0);
		public float heightLevel;
		public GridCell[] cells;

		/// <summary>
		/// Row-major layout: (x, z) maps to z*cellsWide + x, so with cellsWide 10, cell (3,2) is
		/// element 23. An x outside its range is not rejected and lands in a neighbouring row.
		/// </summary>
		public GridCell this[int xIndex, int zIndex] {
			get {
				return cells[zIndex * cellsWide + xIndex];
			}
			set {
				cells[zIndex * cellsWide + xIndex] = value;
			}

		}

		/// <summary>
		/// Copies the settings, but the copy holds the same cells array, so cell changes made
		/// through either grid show in both.
		/// </summary>
		public Grid Copy() {
			Grid g = new Grid();
			g.name = name;
			g.cellSize = cellSize;
			g.cellsLong = cellsLong;
			g.cellsWide = cellsWide;
			g.firstCellPosition = firstCellPosition;
			g.heightLevel = heightLevel;
			g.cells = cells;
			return g;
		}
	}
}

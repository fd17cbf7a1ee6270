/*
 * A Unity component that marks an area of the first grid as one or more rectangles of cells, each
 * given by a bottom-left and upper-right corner stored at the same index of two arrays. The
 * serialized Vector2 arrays hold the corners as grid coordinates and are resolved into GridCell
 * references through MyGrid, either at Start or lazily on the first query. Start also derives the
 * bounding size and world-space center of all rectangles. The static save and load methods copy
 * between the two forms for every Zone in the scene.
 */
using UnityEngine;
using System.Collections.Generic;


public class Zone : MonoBehaviour {
    [System.NonSerialized] public int quads;
    [System.NonSerialized] public GridCell[] bottomLeftCell;
    [System.NonSerialized] public GridCell[] upperRightCell;
    [System.NonSerialized] public Vector3 centerPosition;
    [System.NonSerialized] public int gridWidth, gridHeight;
    /// <summary>
    /// Vector2.y holds the grid z coordinate. Entries pair by index with upperRightCellVec, and
    /// loops run over this array's length, so the other array must be at least as long.
    /// </summary>
    public Vector2[] bottomLeftCellVec;
    public Vector2[] upperRightCellVec;
    
    public GridManager.Grid MyGrid {
        get {
            // When the static gridManager reference is not set, the grid is found by a scene
            // search on every access.
            if (GridManager.gridManager) { return GridManager.gridManager.grids[0];  } else return (FindObjectOfType(typeof(GridManager)) as GridManager).grids[0];
        }
    }

    /// <summary>
    /// Falls back to the serialized coordinates while the resolved array is still null, so gizmos
    /// and queries work before Start.
    /// </summary>
    public GridCell getBottomLeft(int index) {
        if (bottomLeftCell == null) {
            return MyGrid[(int)bottomLeftCellVec[index].x, (int)bottomLeftCellVec[index].y];
        }
        return bottomLeftCell[index];
    }

    public GridCell getUpperRight(int index) {
        if (upperRightCell == null) {
            return MyGrid[(int)upperRightCellVec[index].x, (int)upperRightCellVec[index].y];
        }
        return upperRightCell[index];
    }

    void Start () {
        bottomLeftCell = new GridCell[bottomLeftCellVec.Length];
        upperRightCell = new GridCell[upperRightCellVec.Length];

        for (int i = 0; i < bottomLeftCellVec.Length; i++) {
            bottomLeftCell[i] = MyGrid[(int)bottomLeftCellVec[i].x, (int)bottomLeftCellVec[i].y];
            upperRightCell[i] = MyGrid[(int)upperRightCellVec[i].x, (int)upperRightCellVec[i].y];
        }

        // The starting values assume grid coordinates between 0 and 10000. For example, rectangles
        // (2,3)-(5,6) and (8,1)-(9,4) give min (2,1) and max (9,6), so the width is 7 and the
        // height is 5. These are coordinate differences, not cell counts.
        int minX = 10000;
        int minZ = 10000;
        int maxX = 0;
        int maxZ = 0;

        for (int i = 0; i < bottomLeftCell.Length; i++) {
            if (getBottomLeft(i).xCoordinate < minX) minX = bottomLeftCell[i].xCoordinate;
            if (bottomLeftCell[i].zCoordinate < minZ) minZ = bottomLeftCell[i].zCoordinate;
            if (upperRightCell[i].xCoordinate > maxX) maxX = upperRightCell[i].xCoordinate;
            if (upperRightCell[i].zCoordinate > maxZ) maxZ = upperRightCell[i].zCoordinate;
        }
        gridWidth = maxX - minX;
        gridHeight = maxZ - minZ;
        // The center is the midpoint of the corner cells' positions.
        centerPosition = GridManager.gridManager.grids[0][minX, minZ].position + GridManager.gridManager.grids[0][maxX, maxZ].position;
        centerPosition *= 0.5f;

	}
    
    public virtual void OnDrawGizmosSelected() {
        for (int i = 0; i < bottomLeftCellVec.Length; i++) {
            if (getBottomLeft(i) != null && getUpperRight(i) != null) {
                Gizmos.color = new Color(1, 0, 1, 0.5f);
                Vector3 cubePos = (getBottomLeft(i).position + getUpperRight(i).position) * 0.5f;
                cubePos.y = 1;
                // Adding 1 is needed because both corners are inclusive. The cube is 2 tall and
                // centered at y 1, so it spans y 0 to 2.
                Gizmos.DrawCube(cubePos, new Vector3(getUpperRight(i).xCoordinate - getBottomLeft(i).xCoordinate + 1, 2, getUpperRight(i).zCoordinate - getBottomLeft(i).zCoordinate + 1));
            }
        }
    }
	
    public bool IsCharacterInZone(Character character) {
        return IsCellWithinZone(character.gridX, character.gridZ);
    }

    public bool IsCellWithinZone(GridCell gC) {
        return IsCellWithinZone(gC.xCoordinate, gC.zCoordinate);
    }

    public bool IsCellWithinZone(int xCoordinate, int zCoordinate) {
        // The resolved arrays are built here if Start has not run yet.
        if (bottomLeftCell == null) {
            bottomLeftCell = new GridCell[bottomLeftCellVec.Length];
            upperRightCell = new GridCell[upperRightCellVec.Length];

            for (int i = 0; i < bottomLeftCellVec.Length; i++) {
                bottomLeftCell[i] = MyGrid[(int)bottomLeftCellVec[i].x, (int)bottomLeftCellVec[i].y];
                upperRightCell[i] = MyGrid[(int)upperRightCellVec[i].x, (int)upperRightCellVec[i].y];
            }
        }

        for (int i = 0; i < bottomLeftCell.Length; i++) {
            // Both bounds are inclusive. The method returns true as soon as any rectangle contains
            // the cell, so overlapping rectangles are allowed.
            if (xCoordinate >= getBottomLeft(i).xCoordinate && xCoordinate <= getUpperRight(i).xCoordinate &&
                zCoordinate >= getBottomLeft(i).zCoordinate && zCoordinate <= getUpperRight(i).zCoordinate) {
                return true;
            }


        }

        return false;
    }

    /// <summary>
    /// The zones' cell arrays must already be resolved, by Start or LoadInternalZoneData, before
    /// this method writes them back as coordinates.
    /// </summary>
    public static void SaveInternalZoneData() {
        Zone[] zones = FindObjectsOfType(typeof(Zone)) as Zone[];

        foreach (var z in zones) {
            z.bottomLeftCellVec = new Vector2[z.bottomLeftCell.Length];
            z.upperRightCellVec = new Vector2[z.upperRightCell.Length];

            for (int i = 0; i < z.bottomLeftCellVec.Length; i++) {
                z.bottomLeftCellVec[i] = new Vector2((float)z.bottomLeftCell[i].xCoordinate, (float)z.bottomLeftCell[i].zCoordinate);
                z.upperRightCellVec[i] = new Vector2((float)z.upperRightCell[i].xCoordinate, (float)z.upperRightCell[i].zCoordinate);
            }
        }
    }

    public static void LoadInternalZoneData()
    {

        GridManager.Grid grid = (FindObjectOfType(typeof(GridManager)) as GridManager).grids[0];
        Zone[] zones = FindObjectsOfType(typeof(Zone)) as Zone[];

        foreach (var z in zones)
        {
            z.bottomLeftCell = new GridCell[z.bottomLeftCellVec.Length];
            z.upperRightCell = new GridCell[z.upperRightCellVec.Length];
            
            for (int i = 0; i < z.bottomLeftCellVec.Length; i++)
            {
                z.bottomLeftCell[i] = grid[(int)z.bottomLeftCellVec[i].x, (int)z.bottomLeftCellVec[i].y];
                z.upperRightCell[i] = grid[(int)z.upperRightCellVec[i].x, (int)z.upperRightCellVec[i].y];
            }
            

        }
    }

    /// <summary>
    /// Walks every cell of each rectangle, corners included, and keeps only the passable ones. A
    /// cell that lies in two overlapping rectangles is added once for each.
    /// </summary>
    public List<GridCell> allCellsInZone() {
        List<GridCell> zoneCells = new List<GridCell>();
        GridManager.Grid grid = GridManager.gridManager.grids[0];

        for (int i = 0; i < bottomLeftCellVec.Length; i++) {
            for (int x = getBottomLeft(i).xCoordinate; x <= getUpperRight(i).xCoordinate; x++) {
                for (int z = getBottomLeft(i).zCoordinate; z <= getUpperRight(i).zCoordinate; z++) {
                    GridCell gC = grid[x, z];
                    if (gC.isPassable()) {
                        zoneCells.Add(gC);                      
                    }
                }
            }
        }
        return zoneCells;
    }
    
}

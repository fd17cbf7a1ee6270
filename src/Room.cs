/*
 * Builds a room out of one or more rectangles of grid cells, given by the inherited corner
 * vectors. On Awake it turns those corners and the stored door coordinates into GridCell
 * references. It also works out the room's bounding box, center, camera height and orientation,
 * and spawns one hidden overhead glow plane per rectangle, which Update pulses while
 * ToggleOverheadGlow has them on. The query and bulk methods walk every cell of each rectangle in
 * the first grid, both corners included. FindDoors and FindTacticalPositions fill the serialized
 * doorVecs and tacticalPositions, so doorVecs must hold valid coordinates before Awake reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room : Zone
{
    /// <summary>
    /// Index of this room in the shared allRooms array, set in Awake.
    /// </summary>
    [System.NonSerialized]
    public int roomId;

    /// <summary>
    /// Derived in Awake from the larger side of the bounding box and kept between 36.5 and 75.
    /// </summary>
    [System.NonSerialized]
    public float cameraHeight;

    /// <summary>
    /// True when the bounding box spans more cells along z than along x.
    /// </summary>
    [System.NonSerialized]
    public bool rotate90Degs;

    // Where the door cells are
    [System.NonSerialized]
    public GridCell[] doors;

    // Where the door cells drawn in the scene are in gridCell format.  
    // This is populated by the Editor scripts
    public Vector2[] doorVecs;

    // Populated by the Enumerator
    public TacticalPosition[] tacticalPositions;

    public Transform roomIntelIconLocation;

    // Renderer components (planes) that get put in place above the rooms when
    // overhead glow is on. This is done at the Awake stage.
    public Renderer[] roomOverheads;

    public Renderer roomOverheadPrefab;

    public Transform[] roomCams;

    /// <summary>
    /// World y at which every overhead plane is placed; Awake overwrites the y of the computed
    /// center with it.
    /// </summary>
    public float roomOverheadHeight = 2f;

    /// <summary>
    /// Extra distance per rectangle by which its overhead plane grows past the rectangle: xMin and
    /// zMin push the low edges outward, xMax and zMax the high edges.
    /// </summary>
    [System.Serializable]
    public class RoomOverheadOffset
    {
        public int xMin;
        public int zMin;
        public int xMax;
        public int zMax;

        /// <summary>
        /// Total growth along each axis, added straight onto the plane's scale.
        /// </summary>
        public int TotalX { get { return xMin + xMax; } }
        public int TotalZ { get { return zMin + zMax; } }
    }

    private bool overheadGlowEnabled;

    /// <summary>
    /// colorFrom is the tint read from the spawned planes' material; colorTo is the same color with
    /// alpha 0, so lerping between them only fades the glow.
    /// </summary>
    private Color colorFrom;
    private Color colorTo;

    public float firstCameraRotation;
    public RoomOverheadOffset[] roomOverheadOffsets;

    /// <summary>
    /// Shared by all rooms; roomId values are positions in this array, so they only stay consistent
    /// while every room uses the same search result.
    /// </summary>
    public static Room[] allRooms;

    void Awake()
	{
        // The first room to wake runs the scene search, and later rooms that find themselves in
        // the result reuse it. A room missing from the array forces a new search, which can
        // reorder the ids of rooms that woke earlier.
        if (allRooms == null || System.Array.IndexOf(allRooms, this) < 0)
            allRooms = FindObjectsOfType(typeof (Room)) as Room[];
        
        for(int i = 0; i < allRooms.Length; i++)
        {
            if (allRooms[i] == this)
            {
                roomId = i;
                break;
            }
        }

        bottomLeftCell = new GridCell[bottomLeftCellVec.Length];
        upperRightCell = new GridCell[upperRightCellVec.Length];
        for (int i = 0; i < bottomLeftCellVec.Length; i++)
        {
            bottomLeftCell[i] = MyGrid[(int)bottomLeftCellVec[i].x, (int)bottomLeftCellVec[i].y];
            upperRightCell[i] = MyGrid[(int)upperRightCellVec[i].x, (int)upperRightCellVec[i].y];
        }
        
        doors = new GridCell[doorVecs.Length];
        for (int i = 0; i < doorVecs.Length; i++)
        {
            doors[i] = MyGrid[(int)doorVecs[i].x, (int)doorVecs[i].y];
        }

        // Bounding box over all rectangles: the smallest x and z come from the bottom-left
        // corners, the biggest from the upper-right corners. The 10000 start value only works
        // while grid coordinates stay below it.
        int smallestXCoordinate = 10000;
        int smallestZCoordinate = 10000;
        int biggestXCoordinate = 0;
        int biggestZCoordinate = 0;
        for (int i =  0; i < bottomLeftCell.Length; i++)
        {
            if (getBottomLeft(i).xCoordinate < smallestXCoordinate)
                smallestXCoordinate = bottomLeftCell[i].xCoordinate;
            if (bottomLeftCell[i].zCoordinate < smallestZCoordinate)
                smallestZCoordinate = bottomLeftCell[i].zCoordinate;
            if (upperRightCell[i].xCoordinate > biggestXCoordinate)
                biggestXCoordinate = upperRightCell[i].xCoordinate;
            if (upperRightCell[i].zCoordinate > biggestZCoordinate)
                biggestZCoordinate = upperRightCell[i].zCoordinate;
        }

        // These are coordinate differences, so a room spanning cells 3 to 12 gets a width of 9,
        // not 10.
        gridWidth = biggestXCoordinate - smallestXCoordinate;
        gridHeight = biggestZCoordinate - smallestZCoordinate;

        rotate90Degs = gridHeight > gridWidth;
        
        // Midpoint of the world positions of the two bounding-box corner cells in the first grid.
        centerPosition = GridManager.gridManager.grids[0][smallestXCoordinate, smallestZCoordinate].position +
                         GridManager.gridManager.grids[0][biggestXCoordinate, biggestZCoordinate].position;
        centerPosition *= 0.5f;


        //38.5 is decent height for most rooms, larger rooms need higher
        int sizeOverTen = Mathf.Max(gridHeight, gridWidth) - 10;
        // Each cell of the larger side beyond 10 adds 0.4. A larger side of 20 gives 38.5 + 0.4 *
        // 10 = 42.5, while a side of 5 gives 36.5.
        cameraHeight = 38.5f + .4f * sizeOverTen;

        // The floor of 36.5 is reached below a side of 5; the ceiling of 75 needs a side of about
        // 102.
        cameraHeight = Mathf.Clamp(cameraHeight, 36.5f, 75f);

        roomOverheads = new Renderer[bottomLeftCell.Length];
        // If the inspector array does not match the rectangle count, it is replaced with all-zero
        // offsets, so the planes cover exactly their rectangles.
        if (roomOverheadOffsets.Length != bottomLeftCell.Length)
        {
            roomOverheadOffsets = new RoomOverheadOffset[bottomLeftCell.Length];
            for (int xi = 0; xi < roomOverheadOffsets.Length; xi++)
            {
                roomOverheadOffsets[xi] = new RoomOverheadOffset();
            }
        }
        
        for (int i = 0; i < bottomLeftCell.Length; i++)
        {
            // Adding (xMax - xMin) before halving shifts the center by half that difference.
            // Combined with the xMin + xMax added to the scale, the low edge moves out by xMin and
            // the high edge by xMax. For example, xMin = 1 and xMax = 0 shifts the center by -0.5,
            // widens the plane by 1, and leaves the high edge fixed.
            Vector3 overheadLocation = (bottomLeftCell[i].position +  upperRightCell[i].position);

            overheadLocation.x += (-roomOverheadOffsets[i].xMin + roomOverheadOffsets[i].xMax);
            overheadLocation.z += (-roomOverheadOffsets[i].zMin + roomOverheadOffsets[i].zMax);

            overheadLocation *= .5f;
            overheadLocation.y = roomOverheadHeight;

            roomOverheads[i] = Instantiate(roomOverheadPrefab, overheadLocation, Quaternion.identity) as Renderer;
            // The width is the corner-to-corner distance plus one unit, so the plane reaches past
            // both corner cell centers. The y scale is 0 because the plane lies flat.
            roomOverheads[i].transform.localScale =
                new Vector3((upperRightCell[i].position.x - bottomLeftCell[i].position.x) + 1f + roomOverheadOffsets[i].TotalX,
                            0f,
                            (upperRightCell[i].position.z - bottomLeftCell[i].position.z) + 1f + roomOverheadOffsets[i].TotalZ);
            roomOverheads[i].transform.parent = transform;
            roomOverheads[i].name = "RoomOverhead," + roomId;
            roomOverheads[i].gameObject.SetActive(false);

            // Overwritten on each pass, so the last plane's tint is the one used for all planes.
            // With no rectangles it stays the default all-zero color.
            colorFrom = roomOverheads[i].material.GetColor("_TintColor");
        }

        colorTo = colorFrom;
        colorTo.a = 0f;
    }

    void Update()
    {
        if (overheadGlowEnabled)
        {
            foreach (Renderer roomOverheadRenderer in roomOverheads)
            {
                // The realtime clock keeps the pulse running regardless of Time.timeScale.
                // PingPong runs 0 to 1 and back every two seconds, and halving it caps the blend
                // at half of colorFrom, so alpha peaks at half the original tint's alpha.
                roomOverheadRenderer.material.SetColor("_TintColor",
                    Color.Lerp(colorTo, colorFrom, Mathf.PingPong(Time.realtimeSinceStartup, 1f) * .5f));
            }
        }
    }

    public void ToggleOverheadGlow(bool enable)
    {
        overheadGlowEnabled = enable;
        foreach (Renderer roomOverheadRenderer in roomOverheads)
        {
            // Every plane starts fully transparent on each toggle, so enabling always fades in
            // from invisible rather than jumping to a mid-pulse color.
            roomOverheadRenderer.material.SetColor("_TintColor", new Color(colorTo.r, colorTo.g, colorTo.b, 0));
            roomOverheadRenderer.gameObject.SetActive(enable);
            roomOverheadRenderer.enabled = enable;
        }
    }


    public virtual void FindDoors()
    {
        List<Vector2> doorList = new List<Vector2>();
        // Looks the GridManager up in the scene instead of using the static
        // GridManager.gridManager that the other methods rely on.
        GridManager.Grid firstGrid = (FindObjectOfType(typeof (GridManager)) as GridManager).grids[0];
        
        for(int i = 0; i < bottomLeftCellVec.Length; i++)
        {
            for (int x = getBottomLeft(i).xCoordinate; x <= getUpperRight(i).xCoordinate; x++)
            {
                for (int y = getBottomLeft(i).zCoordinate; y <= getUpperRight(i).zCoordinate; y++)
                {
                    // Rectangles can share cells, so the duplicate check keeps a door cell that
                    // lies in two rectangles from being stored twice.
                    if (firstGrid[x,y].isDoor && !IsDoorAlreadyInList(doorList, new Vector2(x,y)))
                    {
                        doorList.Add(new Vector2(x,y));
                    }
                }
            }
        }

        doorVecs = doorList.ToArray();
    }

    public virtual void FindTacticalPositions()
    {
        List<TacticalPosition> tacticalPositionList = new List<TacticalPosition>();
        GridManager gridManager = FindObjectOfType(typeof (GridManager)) as GridManager;
        
        // This local shadows the field, which is why the result is assigned through this.
        TacticalPosition[] tacticalPositions = FindObjectsOfType(typeof (TacticalPosition)) as TacticalPosition[];
        foreach(TacticalPosition tp in tacticalPositions)
        {
            GridCell gcTp = gridManager.closestCell(tp.transform.position);
            // A position belongs to this room when the cell nearest to it reports this room, so
            // positions between rooms go to whichever room owns the nearest cell.
            if (gcTp.MyRoom() == this)
            {
                tacticalPositionList.Add(tp);
            }
        }
        
        this.tacticalPositions = tacticalPositionList.ToArray();
    }

    private bool IsDoorAlreadyInList(List<Vector2> list, Vector2 vec)
    {
        foreach(Vector2 v in list)
        {
            if (v.x == vec.x && v.y == vec.y)
                return true;
        }
        return false;
    }

    public virtual List<Character> getAllOccupants()
    {
        List<Character> toReturn = new List<Character>();
        GridManager.Grid firstGrid = GridManager.gridManager.grids[0];

        for(int i = 0; i < bottomLeftCellVec.Length; i++)
        {
            for (int x = getBottomLeft(i).xCoordinate; x <= getUpperRight(i).xCoordinate; x++)
            {
                for (int y = getBottomLeft(i).zCoordinate; y <= getUpperRight(i).zCoordinate; y++)
                {
                    // Every occupant of each cell is appended, dead characters included; callers
                    // such as isClear filter them.
                    toReturn.AddRange(firstGrid[x, y].occupants);
                }
            }
        }

        return toReturn;
    }

    public virtual void seeAllCells()
    {
        GridManager.Grid firstGrid = GridManager.gridManager.grids[0];
        for(int i = 0; i < bottomLeftCellVec.Length; i++)
        {
            for (int x = getBottomLeft(i).xCoordinate; x <= getUpperRight(i).xCoordinate; x++)
            {
                for (int y = getBottomLeft(i).zCoordinate; y <= getUpperRight(i).zCoordinate; y++)
                {
                    firstGrid[x, y].seen();
                }
            }
        }        
    }
   
    public virtual List<CharacterPlacement> placesWithCoverFromPlayers()
    {
        List<CharacterPlacement> toReturn = new List<CharacterPlacement>();

        GridManager.Grid firstGrid = GridManager.gridManager.grids[0];
        for (int i = 0; i < bottomLeftCellVec.Length; i++)
        {
            for (int x = getBottomLeft(i).xCoordinate; x <= getUpperRight(i).xCoordinate; x++)
            {
                for (int y = getBottomLeft(i).zCoordinate; y <= getUpperRight(i).zCoordinate; y++)
                {
                    GridCell gc = firstGrid[x, y];
                    // Only passable cells are candidates. Each is tested against the players still
                    // in the game who stand in this room, and at most one placement is added per
                    // cell.
                    if (gc.isPassable())
                    {
                        foreach (PlayerCharacter pc in GameManager.m.playerCharacters)
                        {
                            if (pc.isOutOfTheGame()) continue;
                            GridCell gcPC = pc.MyGridCell;

                            if (gcPC.MyRoom() != this) continue;

                            float angle = gc.angleToFaceCell(gcPC);

                            // A cell from which the character could lean out for cover when facing
                            // the player, or null when there is none.
                            GridCell temp = gc.cellLeaningIntoForCover(angle);

                            // If a lean cell exists, the first such player settles this cell: it
                            // is added only when the lean cell has a clear shot, and the loop
                            // stops either way. Without a lean cell the cell needs both a clear
                            // shot and half cover from that player; otherwise the next player is
                            // tried.
                            if (temp != null)
                            {
                                if (!LineHelper.shotBlocked(temp, pc.MyGridCell))
                                    toReturn.Add(new CharacterPlacement(gc, angle));
                                break;
                            }
                            else if (!LineHelper.shotBlocked(gc, pc.MyGridCell) && gc.hasHalfCoverFromCell(gcPC))
                            {
                                toReturn.Add(new CharacterPlacement(gc, angle));
                                break;
                            }
                        }
                    }
                }
            }
        }

        return toReturn;
    }

    public virtual void unseeAllCells()
    {
        GridManager.Grid firstGrid = GridManager.gridManager.grids[0];
        for(int i = 0; i < bottomLeftCellVec.Length; i++)
        {
            for (int x = getBottomLeft(i).xCoordinate; x <= getUpperRight(i).xCoordinate; x++)
            {
                for (int y = getBottomLeft(i).zCoordinate; y <= getUpperRight(i).zCoordinate; y++)
                {
                    firstGrid[x, y].unseen();
                }
            }
        }        
    }

    public virtual bool isClear()
    {
        List<Character> characters = getAllOccupants();
        foreach(Character c in characters)
        {
            // Dead characters are skipped, so the room counts as clear when it is empty or holds
            // only the dead and non-enemies.
            if(c.isDead())
            {
                continue;
            }else if(c.isEnemy())
            {
                return false;
            }
        }
        return true;
    }
}

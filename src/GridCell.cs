/*
 * Represents one square of the tactical grid at integer x and z coordinates. It holds the square's
 * terrain height, passability, door state, fog-of-war state, occupants, claims and suppression
 * records. Height sets the cover type and sound absorption. The door methods change the door
 * state, update the scene object's collider, layer and transparency, and then reveal the rooms
 * that can be reached through opened doors using GameManager. Every neighbour lookup goes through
 * GridManager.gridManager.getCell, so the grid manager must exist before most members are used.
 * The breadth-first searches for movement range, revivable allies and free cells write pathfinding
 * fields on each cell they visit, so every search overwrites what an earlier one left.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GridCell
{
    /// <summary>
    /// Door state changes: Closed is the default. lockDoor moves Closed or Wedged to Locked, and
    /// unlockDoor moves Locked back to Closed. wedgeDoor moves Closed or Locked to Wedged. openDoor
    /// moves Closed to Open, and also Wedged for non-enemies. closeDoor moves Open to Closed.
    /// breakDoor sets Broken from any state.
    /// </summary>
    public enum doorState
    {
        Locked,
        Open,
        Closed,
        Broken,
        Wedged,
    }

    /// <summary>
    /// Every cell starts as hidden. showCell switches it to visible, and isVisible tests only for
    /// visible. The revealed value is not assigned anywhere in this class.
    /// </summary>
    public enum FogOfWarState {visible, hidden, revealed};

	/// <summary>
	/// Scene object for this cell. SetPassable, SetHeight and the door methods change its material,
	/// transform, collider and layer.
	/// </summary>
	public GridCellWorld gridCellWorld;
	public int xCoordinate;
	public int zCoordinate;
	public bool passable;
	public FogOfWarState fowState = FogOfWarState.hidden;
	/// <summary>
	/// Characters standing on this cell. Several queries look only at the first entry, for example
	/// reachableCells when it decides whether the searcher is an enemy.
	/// </summary>
	public List<Character> occupants;
	/// <summary>
	/// Terrain height that drives cover. Exactly 1 is half cover, above 1 and below 1.3 is
	/// three-quarters cover, above 1.1 is leanable and above 1.3 is full cover, the last two only
	/// when the cell is impassable. SetPassable writes 0 or 2, and SetHeight writes 0, 1 or 2.
	/// </summary>
	public float height;
	public doorState myDoorState = doorState.Closed;
	/// <summary>
	/// Scratch values for grid searches. reachableCells and reachableGuysToRevive overwrite
	/// pathfindingDistanceSoFar and pathfindingStatus on each cell they visit, so the values only
	/// mean something during and right after one search.
	/// </summary>
	public float pathfindingEstimatedDistance;
	public float pathfindingDistanceSoFar;
	public float pathfindingEstimatedTotalDistance;
	/// <summary>
	/// Compared with PathHelper.closedStatus to tell whether the current search has already closed
	/// this cell. It is -1 until a search first touches the cell.
	/// </summary>
	public int pathfindingStatus = -1;
	public GridCell pathfindingParent;
	/// <summary>
	/// When set, openDoor skips its sound propagation.
	/// </summary>
	public bool lockPicked;
	public bool wasWedged;
	public bool isDoor;
	public bool isBomb;
	/// <summary>
	/// SetPassable, SetHeight and setDefaultSoundAbsorption set this to 1 for open floor, 2 for
	/// height-1 obstacles and 6 for height-2 walls.
	/// </summary>
	public int soundAbsorption = 1;
	
	/// <summary>
	/// Uses an exact float comparison. Only a height of exactly 1, as SetHeight(1) writes, counts
	/// as half cover; a height of 1.05 would be three-quarters cover instead.
	/// </summary>
	public bool isHalfCover{get{return (height == 1f);}}
	public bool isThreeQuartersCover{get{return (height>1f && height < 1.3f);}}
	/// <summary>
	/// True when any orthogonal neighbour is half or three-quarters cover. Diagonal neighbours are
	/// not checked, and full-cover neighbours do not count here.
	/// </summary>
	public bool hasHalfCover
	{
		get
		{
			List<GridCell> adjacents = GetDirectlyAdjacentCells();
			foreach(GridCell g in adjacents)
			{
				if(g.isHalfCover || g.isThreeQuartersCover)
					return true;
			}
			return false;
		}
	}
	/// <summary>
	/// True when any of the up to four orthogonal neighbours is full cover, meaning taller than 1.3
	/// and impassable.
	/// </summary>
	public bool hasFullCover
	{
		get
		{
			List<GridCell> adjacents = GetDirectlyAdjacentCells();
			foreach(GridCell g in adjacents)
			{
				if(g.isFullCover)
					return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Checks only orthogonal neighbours. A bomb cell counts once isHiddenBombCell reports that it
	/// is not hidden.
	/// </summary>
	public bool isAdjacentToVisibleBomb
	{
		get
		{
			List<GridCell> adjacents = GetDirectlyAdjacentCells();
			foreach(GridCell g in adjacents)
			{
				if(g.isBomb && !g.isHiddenBombCell())
					return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Both properties require the cell to fail isPassable, so a door cell, which isPassable always
	/// accepts, is never full cover or leanable. A height-2 wall is both; a height of 1.2 is
	/// leanable and three-quarters cover but not full cover.
	/// </summary>
	public bool isFullCover {get{return ((height>1.3f) && !isPassable());}}
	public bool isLeanable {get{return ((height>1.1f) && !isPassable());}}
	
	public WorldDoor worldDoor;
	private GridCell[] cachedDoorwayCells;
	
	public override string ToString ()
	{
		return "(" + xCoordinate + "," + zCoordinate + ")";
	}
	
	public Vector2 ToVector2(){
		return new Vector2((float)xCoordinate, (float)zCoordinate);
	}

	/// <summary>
	/// World position of the cell centre, computed from the first grid's origin and cell size, with
	/// y fixed at -0.5. Example: firstCellPosition (10, _, 4), cellSize 2 and cell (3,1) give (16,
	/// -0.5, 6). If the static GridManager instance is not set, it falls back to searching the
	/// scene.
	/// </summary>
	public Vector3 position {
		get {
			GridManager.Grid grid = null;
			if(GridManager.gridManager != null) {
				grid = GridManager.gridManager.grids[0];
			}
			else {
				grid = ((GridManager)GameObject.FindObjectOfType(typeof(GridManager))).grids[0];
			}
			return new Vector3(grid.firstCellPosition.x + (grid.cellSize*xCoordinate), -.5f, grid.firstCellPosition.z + (grid.cellSize*zCoordinate));
		}
		set {
		}
	}

	/// <summary>
	/// Turns the cell into open floor (height 0, absorption 1, default material, lowered to y -1)
	/// or a full wall (height 2, absorption 6, red material, double-height scale). The visual
	/// changes are skipped when there is no gridCellWorld, but the data fields are always written.
	/// </summary>
	public void SetPassable(bool p)
	{
		passable = p;
		if(p)
		{
			if(gridCellWorld)
			{
				gridCellWorld.renderer.material = Resources.Load("Material/gridCell", typeof(Material)) as Material;
				gridCellWorld.transform.localPosition = new Vector3(gridCellWorld.transform.localPosition.x, -1f, gridCellWorld.transform.localPosition.z);
				gridCellWorld.transform.localScale = Vector3.one;
			}
			soundAbsorption = 1;
			height = 0f;
		}
		else
		{
			if(gridCellWorld)
			{
				gridCellWorld.renderer.material = Resources.Load("Material/gridCellRed", typeof(Material)) as Material;
				gridCellWorld.transform.localPosition = new Vector3(gridCellWorld.transform.localPosition.x, 0f, gridCellWorld.transform.localPosition.z);
				gridCellWorld.transform.localScale = new Vector3(1f, 2f, 1f);
			}
			height = 2f;
			soundAbsorption = 6;
		}
	}

	/// <summary>
	/// Only 0, 1 and 2 are handled. Each of these sets the material, transform, sound absorption
	/// and passability together, and both 1 and 2 make the cell impassable. Any other value changes
	/// height alone and leaves passable and absorption as they were.
	/// </summary>
	public void SetHeight(int h)
	{
		height = h;
		if(h == 0)
		{
			if(gridCellWorld)
			{
				gridCellWorld.renderer.material = Resources.Load("Material/gridCell", typeof(Material)) as Material;
				gridCellWorld.transform.localPosition = new Vector3(gridCellWorld.transform.localPosition.x, -1f, gridCellWorld.transform.localPosition.z);
				gridCellWorld.transform.localScale = Vector3.one;
			}
			soundAbsorption = 1;
			passable = true;
		}
		else if(h == 1)
		{
			if(gridCellWorld)
			{
				gridCellWorld.renderer.material = Resources.Load("Material/gridCellGreen", typeof(Material)) as Material;
				gridCellWorld.transform.localPosition = new Vector3(gridCellWorld.transform.localPosition.x, -0.5f, gridCellWorld.transform.localPosition.z);
				gridCellWorld.transform.localScale = new Vector3(1f, 2f, 1f);
			}
			soundAbsorption = 2;
			passable = false;
		}
		else if(h == 2)
		{
			if(gridCellWorld)
			{
				gridCellWorld.renderer.material = Resources.Load("Material/gridCellRed", typeof(Material)) as Material;
				gridCellWorld.transform.localPosition = new Vector3(gridCellWorld.transform.localPosition.x, 0f, gridCellWorld.transform.localPosition.z);
				gridCellWorld.transform.localScale = new Vector3(1f, 2f, 1f);
			}
			soundAbsorption = 6;
			passable = false;
		}
	}

	/// <summary>
	/// Recomputes absorption from the current flags, and the first matching test wins. Any cell
	/// that isPassable accepts gets 1, an impassable cell no taller than 1 gets 2, and a taller one
	/// gets 6.
	/// </summary>
	public void setDefaultSoundAbsorption()
	{
		if(isPassable())
			soundAbsorption = 1;
		else if(isDoor)
			soundAbsorption = 3;
		else if(height <= 1f)
			soundAbsorption = 2;
		else
			soundAbsorption = 6;
	}

	/// <summary>
	/// Blocks sight when the cell is impassable and taller than 1.3, or is a door that is Closed,
	/// Locked or Wedged. Open and Broken doors and low cover let sight through.
	/// </summary>
	public bool isSightBlockingCell(){
		if(!isPassable() && height > 1.3f){
			return true;
		}
		if(isDoor && (myDoorState == doorState.Closed || myDoorState == doorState.Locked || myDoorState == doorState.Wedged)){
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Every door cell counts as passable whatever its state. Callers that care about the door's
	/// state use isImpassable or isDoorClosed, or check myDoorState directly.
	/// </summary>
	public bool isPassable(){
		if(passable)
			return true;
		if(isDoor)
				return true;
		return false;
	}

	/// <summary>
	/// This is not the negation of isPassable: a Closed, Locked or Wedged door is impassable here
	/// yet passable there. An Open or Broken door, and any passable cell, return false.
	/// </summary>
	public bool isImpassable()
	{
		if (passable)
			return false;
		
		if (isDoor)
		{
			if (myDoorState == doorState.Broken || myDoorState == doorState.Open)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Count of current observers, so seen and unseen are meant to be called in pairs. Only the
	/// first observer, taking the count from 0 to 1, triggers showCell. unseen only decrements and
	/// hides nothing.
	/// </summary>
	public int numSeenBy;
	public void seen()
	{
		if(numSeenBy == 0)
			showCell();
		numSeenBy ++;
	}
	public void unseen()
	{
		numSeenBy --;	
	}
	
	/// <summary>
	/// Marks the cell visible and calls showMe on its non-player occupants. Enemies flagged
	/// doesntRevealWithRoom or pooled are not shown by this call.
	/// </summary>
	public void showCell()
	{
		fowState = FogOfWarState.visible;
		foreach(Character character in occupants)
		{
			if(character.myAlignment != Character.alignment.player)
			{
				EnemyCharacter _enemy = character as EnemyCharacter;
				if(_enemy != null)
				{
					if(_enemy.doesntRevealWithRoom || _enemy.isPooled)
					{
						return;
					}
				}
				character.showMe();
			}
		}
	}
	
	/// <summary>
	/// Hides only non-player occupants. It leaves fowState unchanged, so isVisible still reports
	/// the previous state.
	/// </summary>
	public void hideCell()
	{
		foreach(Character character in occupants)
		{
			if(character.myAlignment != Character.alignment.player)
			{
				character.hideMe();
			}
		}
	}

	/// <summary>
	/// Passes this cell's coordinates to the fog-of-war object, and does nothing when the grid
	/// manager has none.
	/// </summary>
	public void highlightCell(Color col)
	{
		if(GridManager.gridManager.fogOfWar != null)
		{
			GridManager.gridManager.fogOfWar.highlightCell(xCoordinate , zCoordinate , col);
		}
	}

	public bool isVisible()
	{
		return (fowState == FogOfWarState.visible);
	}

	/// <summary>
	/// Opens a door for a given character. The steps are: check the state with canOpenDoor, clear
	/// any wedge icon and wedge record, flag observers, emit sound, set the state to Open, update
	/// the visuals, then reveal rooms. The character must not be null, because both the permission
	/// check and the reveal logic read it.
	/// </summary>
	public void openDoor(bool isSecondary, float soundVolume, Character theOneWhoKnocks)
	{
		
		// Fails silently for non-door cells and for states that canOpenDoor rejects, so callers
		// get no sign that nothing happened.
		if(canOpenDoor(theOneWhoKnocks))
		{
			if(isDoorWedged() && worldDoor != null && worldDoor.wedgeIcon != null)
			{
				worldDoor.wedgeIcon.isActive = false;
				worldDoor.wedgeIcon = null;
			}
			

			// Removes this cell from GameManager.knownWedges whether or not the door was wedged
			// before.
			GameManager.m.knownWedges.Remove(this);

			// Flags every living, unpooled enemy and every player still in the game as having
			// observed a door change, regardless of distance or line of sight.
			foreach(EnemyCharacter _enemy in GameManager.m.enemyCharacters)
			{
				if(_enemy.isPooled || _enemy.isDead()){
					continue;
		        }
				_enemy.observedDoorChange = true;
			}
			foreach(PlayerCharacter _player in GameManager.m.playerCharacters)
			{
				if(_player.isOutOfTheGame()){
					continue;
				}
				_player.observedDoorChange = true;
			}
			// A picked lock opens silently. Otherwise the door sound spreads from this cell at the
			// given volume; a volume of 0 or less is also silent.
			if(soundVolume > 0 && !lockPicked)
			{
				GameManager.m.propogateSound(this,soundVolume);
			}

			myDoorState = doorState.Open;
			
			if(gridCellWorld.renderer)
			{
				// Open doors are drawn at alpha 0.4, and closeDoor sets 0.8. The collider becomes
				// a trigger and is disabled, and the object moves to layer 8, the same layer
				// breakDoor uses; closeDoor uses layer 12.
				gridCellWorld.renderer.material.color = new Color(gridCellWorld.renderer.material.color.r,
                                                          gridCellWorld.renderer.material.color.g, 
                                                          gridCellWorld.renderer.material.color.b,
                                                          0.4f);
			}
			if(gridCellWorld.collider)
			{
				gridCellWorld.collider.isTrigger = true;
				gridCellWorld.collider.enabled = false;
			}
			if(gridCellWorld)
				gridCellWorld.gameObject.layer = 8;

			if(worldDoor)
			{
				worldDoor.SetState(myDoorState, isSecondary);
			}

			// ConnectedRooms lists the rooms on the door's passable orthogonal neighbours. With
			// one room, that room's other open doors are queued. With two rooms, the unrevealed
			// side is revealed and its open doors queued, but only when exactly one side was
			// already revealed. The final loop then floods outward from the queued doors.
			List<Room> prevRooms = ConnectedRooms();

			// Rooms already counted, seeded with this door's own rooms so the flood never revisits
			// them. cellsRevealedSoFar does the same for door cells and starts with this one.
			List<Room> roomsRevealedSoFar = new List<Room>();
			roomsRevealedSoFar.AddRange(prevRooms);

			List<GridCell> cellsRevealedSoFar = new List<GridCell>();
			List<GridCell> cellsToReveal = new List<GridCell>();
			cellsRevealedSoFar.Add(this);

			if (prevRooms.Count == 1)
			{
				foreach(GridCell cell in prevRooms[0].doors)
				{
					if (cell == this)
						continue;

					if (cell.isDoorClosed())
						continue;

					cellsToReveal.Add(cell);
					cellsRevealedSoFar.Add(cell);
				}


				// When an enemy opens the door, nothing is revealed unless one of the queued doors
				// touches a room already in GameManager.revealedRooms; otherwise the method
				// returns before any reveal. Example: an enemy opens a door into a room whose
				// other open door leads to a revealed corridor, so the room is revealed and the
				// flood continues.
				if (theOneWhoKnocks.isEnemy())
				{
					bool recursiveRevealJustifiable = false;
					//check if next cells are revealed, because we don't want to 
					//reveal spaces from an enemy opening a door if no one's seen the room
					foreach (GridCell cell in cellsToReveal)
					{
						List<Room> rooms = cell.ConnectedRooms();
						foreach (Room room in rooms)
						{
							if (GameManager.m.revealedRooms.Contains(room))
							{
								recursiveRevealJustifiable = true;
								break;
							}
						}
					}
					if (!recursiveRevealJustifiable)
					{
						return;
					}

					GameManager.m.revealRoom(prevRooms[0]);
				}
				else
				{
					GameManager.m.revealRoom(prevRooms[0]);
				}
			}
			else if (prevRooms.Count == 2)
			{
				// With two rooms and both or neither already revealed, the queue stays empty and
				// this call reveals nothing.
				if (GameManager.m.revealedRooms.Contains(prevRooms[0]) && !GameManager.m.revealedRooms.Contains(prevRooms[1]))
				{
					GameManager.m.revealRoom(prevRooms[1]);
					foreach (GridCell cell in prevRooms[1].doors)
					{
						if (cellsRevealedSoFar.Contains(cell))
							continue;

						if (cell.isDoorClosed())
							continue;

						cellsToReveal.Add(cell);
						cellsRevealedSoFar.Add(cell);
					}
				}
				else if (GameManager.m.revealedRooms.Contains(prevRooms[1]) && !GameManager.m.revealedRooms.Contains(prevRooms[0]))
				{
					GameManager.m.revealRoom(prevRooms[0]);
					foreach (GridCell cell in prevRooms[0].doors)
					{
						if (cellsRevealedSoFar.Contains(cell))
							continue;

						if (cell.isDoorClosed())
							continue;

						cellsToReveal.Add(cell);
						cellsRevealedSoFar.Add(cell);
					}
				}
			}

			// Breadth-first flood. For each queued door, every room it touches that is not yet
			// counted is revealed, and that room's doors are queued unless already seen or Closed,
			// Locked or Wedged. Example: door A opens into R2, whose open door B leads to R3; R2
			// and then R3 are revealed, and a wedged door out of R3 stops the flood there.
			while (cellsToReveal.Count > 0)
			{
				GridCell adjCell = cellsToReveal[0];
				cellsToReveal.RemoveAt(0);
				List<Room> connectedRooms = adjCell.ConnectedRooms();
				foreach (Room r in connectedRooms)
				{
					if (roomsRevealedSoFar.Contains(r))
						continue;

					roomsRevealedSoFar.Add(r);
					GameManager.m.revealRoom(r);

					foreach (GridCell cell in r.doors)
					{
						if (cellsRevealedSoFar.Contains(cell))
							continue;

						if (cell.isDoorClosed())
							continue;

						cellsToReveal.Add(cell);
						cellsRevealedSoFar.Add(cell);
					}

				}
			}

		}
	}

	/// <summary>
	/// Runs the same room-reveal flood as openDoor, with the same early return when an enemy opens
	/// into an unseen area. Differences: it accepts any door state, makes no sound, clears no wedge
	/// record, flags no observers, and calls worldDoor.startOpen instead of SetState.
	/// </summary>
	public void startDoorOpen(bool isSecondary, Character theOneWhoKnocks)
	{
		if(isDoor){
			myDoorState = doorState.Open;
			
			if(gridCellWorld.renderer)
			{
				gridCellWorld.renderer.material.color = new Color(gridCellWorld.renderer.material.color.r,
			                                              gridCellWorld.renderer.material.color.g, 
			                                              gridCellWorld.renderer.material.color.b,
			                                              0.4f);
			}
			if(gridCellWorld.collider)
			{
				gridCellWorld.collider.isTrigger = true;
				gridCellWorld.collider.enabled = false;	
			}
			if(gridCellWorld)
				gridCellWorld.gameObject.layer = 8;
			if(worldDoor)
			{
				worldDoor.startOpen(isSecondary);
			}

			List<Room> prevRooms = ConnectedRooms();

			List<Room> roomsRevealedSoFar = new List<Room>();
			roomsRevealedSoFar.AddRange(prevRooms);

			List<GridCell> cellsRevealedSoFar = new List<GridCell>();
			List<GridCell> cellsToReveal = new List<GridCell>();
			cellsRevealedSoFar.Add(this);

			if (prevRooms.Count == 1)
			{
				foreach(GridCell cell in prevRooms[0].doors)
				{
					if (cell == this)
						continue;

					if (cell.isDoorClosed())
						continue;

					cellsToReveal.Add(cell);
					cellsRevealedSoFar.Add(cell);
				}


				if (theOneWhoKnocks.isEnemy())
				{
					bool recursiveRevealJustifiable = false;
					//check if next cells are revealed, because we don't want to 
					//reveal spaces from an enemy opening a door if no one's seen the room
					foreach (GridCell cell in cellsToReveal)
					{
						List<Room> rooms = cell.ConnectedRooms();
						foreach (Room room in rooms)
						{
							if (GameManager.m.revealedRooms.Contains(room))
							{
								recursiveRevealJustifiable = true;
								break;
							}
						}
					}
					if (!recursiveRevealJustifiable)
					{
						return;
					}

					GameManager.m.revealRoom(prevRooms[0]);
				}
				else
				{
					GameManager.m.revealRoom(prevRooms[0]);
				}
			}
			else if (prevRooms.Count == 2)
			{
				if (GameManager.m.revealedRooms.Contains(prevRooms[0]) && !GameManager.m.revealedRooms.Contains(prevRooms[1]))
				{
					GameManager.m.revealRoom(prevRooms[1]);
					foreach (GridCell cell in prevRooms[1].doors)
					{
						if (cellsRevealedSoFar.Contains(cell))
							continue;

						if (cell.isDoorClosed())
							continue;

						cellsToReveal.Add(cell);
						cellsRevealedSoFar.Add(cell);
					}
				}
				else if (GameManager.m.revealedRooms.Contains(prevRooms[1]) && !GameManager.m.revealedRooms.Contains(prevRooms[0]))
				{
					GameManager.m.revealRoom(prevRooms[0]);
					foreach (GridCell cell in prevRooms[0].doors)
					{
						if (cellsRevealedSoFar.Contains(cell))
							continue;

						if (cell.isDoorClosed())
							continue;

						cellsToReveal.Add(cell);
						cellsRevealedSoFar.Add(cell);
					}
				}
			}

			while (cellsToReveal.Count > 0)
			{
				GridCell adjCell = cellsToReveal[0];
				cellsToReveal.RemoveAt(0);
				List<Room> connectedRooms = adjCell.ConnectedRooms();
				foreach (Room r in connectedRooms)
				{
					if (roomsRevealedSoFar.Contains(r))
						continue;

					roomsRevealedSoFar.Add(r);
					GameManager.m.revealRoom(r);

					foreach (GridCell cell in r.doors)
					{
						if (cellsRevealedSoFar.Contains(cell))
							continue;

						if (cell.isDoorClosed())
							continue;

						cellsToReveal.Add(cell);
						cellsRevealedSoFar.Add(cell);
					}

				}
			}
		}
	}
	
	/// <summary>
	/// Acts only on an Open door. The collider stops being a trigger, the object moves to layer 12
	/// and the alpha returns to 0.8.
	/// </summary>
	public void closeDoor()
	{
		if(canCloseDoor())
		{
			ScDebug.Log("can close door");
			myDoorState = doorState.Closed;
			
			if(gridCellWorld.renderer)
			{
				gridCellWorld.renderer.material.color = new Color(gridCellWorld.renderer.material.color.r,
                                                          gridCellWorld.renderer.material.color.g, 
                                                          gridCellWorld.renderer.material.color.b,
                                                          0.8f);
			}
			if(gridCellWorld.collider)
			{
				gridCellWorld.collider.isTrigger = false;
			}
			if(gridCellWorld)
				gridCellWorld.gameObject.layer = 12;

			if(worldDoor)
			{
				worldDoor.SetState(myDoorState, false);
			}
		}	
	}

	/// <summary>
	/// Wedges a Closed or Locked door and leaves other states unchanged. Only the state and the
	/// world door are updated; the visuals and collider stay as they were for the closed door.
	/// </summary>
	public void wedgeDoor(){
		if(myDoorState == doorState.Closed || myDoorState == doorState.Locked){
			myDoorState = doorState.Wedged;

			if(worldDoor)
			{
				worldDoor.SetState(myDoorState, false);
			}
		}
	}	
	
	/// <summary>
	/// Always sets Broken and sends a sound of volume 40 from this cell, with no check on the
	/// previous state. Afterwards isImpassable and isSightBlockingCell both treat the cell as open.
	/// </summary>
	public void breakDoor(){
		ScDebug.Log("Attempting to break door");
		GameManager.m.propogateSound(this ,40.0f);
		ScDebug.Log ("Success Breaking");

		myDoorState = doorState.Broken;
		if(gridCellWorld.renderer)
		{
			gridCellWorld.renderer.material.color = new Color(gridCellWorld.renderer.material.color.r, gridCellWorld.renderer.material.color.g, gridCellWorld.renderer.material.color.b, 0.4f);
		}
		if(gridCellWorld.collider)
			gridCellWorld.collider.isTrigger = true;
		if(gridCellWorld)
			gridCellWorld.gameObject.layer = 8;

		if(worldDoor)
		{
			worldDoor.SetState(myDoorState, false);
		}
	}
		
	/// <summary>
	/// Locks a Closed or Wedged door. isDoorClosed and isSightBlockingCell treat a locked door as
	/// closed.
	/// </summary>
	public void lockDoor()
	{	
		if(canLockDoor())
		{
			myDoorState = doorState.Locked;
			
			if(worldDoor)
			{
				worldDoor.SetState(myDoorState, false);
			}
		}	
	}
	
	/// <summary>
	/// Returns a Locked door to Closed and leaves other states untouched.
	/// </summary>
	public void unlockDoor()
	{	
		if(canUnlockDoor())
		{
			myDoorState = doorState.Closed;
			
			if(worldDoor)
			{
				worldDoor.SetState(myDoorState, false);
			}
		}	
	}	

	private bool canCloseDoor(){
		if(!isDoor)
			return false;
		return (myDoorState == doorState.Open);
	}
	
	
	/// <summary>
	/// Enemies may open only a Closed door, while other characters may also open a Wedged one.
	/// Locked, Open and Broken doors are always refused.
	/// </summary>
	private bool canOpenDoor(Character theOneWhoKnocks)
	{
		if(!isDoor)
			return false;
		
		if (theOneWhoKnocks.myAlignment == Character.alignment.enemy)
		{
			return myDoorState == doorState.Closed;
		}
		return myDoorState == doorState.Closed || myDoorState == doorState.Wedged;
	}


	/// <summary>
	/// Returns false for non-door cells, so the reveal floods pass through ordinary cells and stop
	/// only at Closed, Locked or Wedged doors.
	/// </summary>
	public bool isDoorClosed()
	{
		if(!isDoor)
			return false;
		return (myDoorState == doorState.Closed || myDoorState == doorState.Locked || myDoorState == doorState.Wedged);
	}
	public bool isDoorWedged()
	{
		if(!isDoor)
			return false;
		
		return (myDoorState == doorState.Wedged);
	}
	
	private bool canBreakDoor(){
		if(!isDoor)
			return false;
		return (myDoorState == doorState.Closed || myDoorState == doorState.Locked || myDoorState == doorState.Wedged);
	}
	
	private bool canLockDoor(){
		if(!isDoor)
			return false;
		return (myDoorState == doorState.Closed || myDoorState == doorState.Wedged);
	}
	
	private bool canUnlockDoor(){
		if(!isDoor)
			return false;
		return (myDoorState == doorState.Locked);
	}


	/// <summary>
	/// A claim lasts only for the turn in which it was made. isClaimed compares turnClaimed to the
	/// current turn, so the claim lapses once GameManager.m.currentTurn moves on, even without
	/// unclaim.
	/// </summary>
	public void claim(){
		turnClaimed = GameManager.m.currentTurn;
	}

	public void unclaim(){
		turnClaimed = -1;
	}

    private int numSuppressing;
    public List<Vector2> suppressedFrom;
    public int turnClaimed = -1;
    /// <summary>
    /// During an extraction, cells inside the extraction zone never count as claimed, so any number
    /// of characters can pick them.
    /// </summary>
    public bool isClaimed()
	{
        if (GameManager.m.doingExtraction() && GameManager.m.extractionZone.IsCellWithinZone(this))
            return false;
		return (turnClaimed == GameManager.m.currentTurn);	
	}

	/// <summary>
	/// Looks only at the first occupant. An enemy counts as stationary when cannotMove says so, or
	/// when it is not alerted and has no usable patrol: no patrol info, null or empty patrol
	/// points, or doesPatrol off.
	/// </summary>
	public bool isOccupiedByStationaryEnemy()
	{
		if (occupants.Count > 0 && occupants[0].myAlignment == Character.alignment.enemy)
		{
			EnemyCharacter _enemy = occupants[0] as EnemyCharacter;
			if (_enemy.cannotMove())
				return true;
			
			if (!_enemy.isAlerted)
			{
				if (_enemy.myPatrolInfo == null || _enemy.myPatrolInfo.patrolPoints == null || _enemy.myPatrolInfo.patrolPoints.Length == 0 || !_enemy.myPatrolInfo.doesPatrol)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For each passable orthogonal neighbour, takes the first room in Room.allRooms whose zone
	/// holds it, skipping rooms already listed. A door between a corridor and an office normally
	/// yields two rooms, and a door at a dead end yields one. Diagonal and impassable neighbours
	/// add nothing, and neighbours beyond the grid edge are skipped.
	/// </summary>
	public List<Room> ConnectedRooms()
	{
		List<Room> connections = new List<Room>();
		
		GridCell[] cells = new GridCell[4];
        cells[3] = GridManager.gridManager.getCell(xCoordinate - 1, zCoordinate);
		cells[2] = GridManager.gridManager.getCell(xCoordinate + 1, zCoordinate);
		cells[1] = GridManager.gridManager.getCell(xCoordinate, zCoordinate - 1);
		cells[0] = GridManager.gridManager.getCell(xCoordinate, zCoordinate + 1);
		
		foreach(GridCell adjCell in cells)
		{
			if (adjCell == null)
				continue;
			foreach (Room room in Room.allRooms)
			{
				if (room.IsCellWithinZone(adjCell) && adjCell.isPassable() && !connections.Contains(room))
				{
					connections.Add(room);
					break;
				}
			}
		}
		return connections;
	}

	public List<GridCell> GetAdjacentCells(bool requirePassable)
	{
		return PathHelper.adjacentCells(this, requirePassable);
	}


	public List<GridCell> GetAdjacentCells(bool requirePassable, bool allowHiddenBombs)
	{
		return PathHelper.adjacentCells(this, requirePassable, allowHiddenBombs);
	}

	/// <summary>
	/// Returns up to four neighbours in the order up (+z), down, right (+x), left. Cells past the
	/// grid edge are left out, so edge cells get fewer.
	/// </summary>
	public List<GridCell> GetDirectlyAdjacentCells()
	{
		List<GridCell> adj = new List<GridCell>();
		GridCell up = upCell();
		GridCell down = downCell();
		GridCell right = rightCell();
		GridCell left = leftCell();
		if(up != null)
			adj.Add(up);
		if(down != null)
			adj.Add(down);
		if(right != null)
			adj.Add(right);
		if(left != null)
			adj.Add(left);
		
		return adj;
	}

	public GridCell leftCell()
	{
        return GridManager.gridManager.getCell(xCoordinate - 1, zCoordinate);
	}

	public GridCell rightCell()
	{
        return GridManager.gridManager.getCell(xCoordinate + 1, zCoordinate);
	}

	public GridCell upCell()
	{
		return GridManager.gridManager.getCell(xCoordinate, zCoordinate + 1);
	}

	public GridCell downCell()
	{
		return GridManager.gridManager.getCell(xCoordinate, zCoordinate - 1);
	}

	/// <summary>
	/// Diagonal neighbours. Up is +z and right is +x, so upLeft is (x-1, z+1).
	/// </summary>
	public GridCell upLeftCell()
	{
		return GridManager.gridManager.getCell(xCoordinate - 1, zCoordinate + 1);
	}
	
	public GridCell downLeftCell()
	{
        return GridManager.gridManager.getCell(xCoordinate - 1, zCoordinate - 1);
	}
	
	public GridCell upRightCell()
	{
        return GridManager.gridManager.getCell(xCoordinate + 1, zCoordinate + 1);
	}
	
	public GridCell downRightCell()
	{
        return GridManager.gridManager.getCell(xCoordinate + 1, zCoordinate - 1);
	}



	/// <summary>
	/// Convenience overloads: every door state and ordinary cell can be listed, and hidden bombs
	/// block movement.
	/// </summary>
	public List<GridCell> reachableCells(float travelDistance)
	{
		return reachableCells(travelDistance, false);
	}
	
	public List<GridCell> reachableCells(float travelDistance, bool onlyClosedDoors)
	{
		return reachableCells(travelDistance, onlyClosedDoors, false);
	}

	//	Returns a list of all the cells that a characters can reach starting from thisCell with a limited movement distance
	public List<GridCell> reachableCells(float travelDistance, bool onlyClosedDoors, bool allowHiddenBombs)
	{
		// The searcher counts as an enemy only when the first occupant of the start cell is one.
		// That decides the wedge and extraction-zone rules below.
		bool isEnemy = false;
		if (occupants.Count > 0 && occupants[0].isEnemy())
		{
			isEnemy = true;
		}
		// Starts a new search round in PathHelper before the start cell is closed. The closed
		// checks below compare against PathHelper.closedStatus.
		PathHelper.newClosedOpenValues();
		List<GridCell> reachable = new List<GridCell>();
		List<GridCell> cellsInRange = new List<GridCell>();
		pathfindingDistanceSoFar = 0.0f;
		
		// With onlyClosedDoors, the result lists only Closed or Locked door cells, so the start
		// cell is included only if it is such a door. Otherwise the start cell is always included.
		if((isDoor && (myDoorState == doorState.Closed || myDoorState == doorState.Locked)) || !onlyClosedDoors)
		{
			if(isDoor && gridCellWorld != null)
				gridCellWorld.collider.enabled = false;
			reachable.Add(this);
		}
		
		cellsInRange.Add(this);
		PathHelper.close(this);
		// Expands ring by ring, with each ring's new cells forming the next fringe. The step cost
		// is the straight-line distance between cell centres: 1 for an orthogonal step and about
		// 1.414 for a diagonal one. Example: with travelDistance 2.5 from (0,0), (2,0) is reached
		// at cost 2, while (3,0) at cost 3 is rejected, and (2,2) at 2.828 is rejected too.
		while(cellsInRange.Count > 0)
		{				
			List<GridCell> fringe = new List<GridCell>();
			foreach(GridCell cell in cellsInRange)
			{
				List<GridCell> adjs = cell.GetAdjacentCells(true, allowHiddenBombs);
				foreach(GridCell gcell in adjs)
				{
					// Door colliders are disabled as the search meets them, and this method does
					// not turn them back on.
					if(gcell.isDoor && gcell.gridCellWorld != null)
						gcell.gridCellWorld.collider.enabled = false;
					float distanceSoFar = LinearDistanceBetweenCells(cell, gcell) + cell.pathfindingDistanceSoFar;
					
					if(distanceSoFar > travelDistance)
						continue;
					
					// Enemies route around any cell the game knows to be wedged.
					if(isEnemy && GameManager.m.knownToBeWedged(gcell))
						continue;
					
					
					bool isSolid = !gcell.isPassable();
					// With allowHiddenBombs, a bomb cell that is not yet visible is walkable even
					// if isPassable rejects it.
					if (allowHiddenBombs && gcell.isBomb && !gcell.isVisible())
					{
						isSolid = false;
					}
					if(gcell != null && !isSolid)
					{			
						Room gRoom = gcell.MyRoom();
						// Cells outside every room are skipped. The exceptions are door-only
						// searches, and a non-enemy searching during an extraction when the cell
						// lies inside the extraction zone.
						if(gRoom == null && !onlyClosedDoors && !(GameManager.m.doingExtraction() && !isEnemy && GameManager.m.extractionZone.IsCellWithinZone(gcell)))
						{
							continue;
						}
						// A closed cell reached again by a cheaper route takes the lower cost and
						// is expanded again, so costs settle at the shortest route found. It is
						// not added to the result a second time.
						if(gcell.pathfindingStatus == PathHelper.closedStatus)
						{				//the cell is closed
							
							if(gcell.pathfindingDistanceSoFar > distanceSoFar)//If the cell is closed and we found a shorter path to get there, then we open it up because we're going to explore it all over again
							{
								gcell.pathfindingDistanceSoFar = distanceSoFar;
								fringe.Add(gcell);
							}
						}
						else
						{	//the cell is open
							
							gcell.pathfindingDistanceSoFar = distanceSoFar;
							// Parsed as (door is Closed or Locked) or (not onlyClosedDoors). In
							// door-only mode, a closed door is listed only when it joins more than
							// one room, so doors into dead ends are left out.
							if(gcell.isDoor && (gcell.myDoorState == GridCell.doorState.Closed || gcell.myDoorState == GridCell.doorState.Locked) || !onlyClosedDoors)
							{
								if(gcell.ConnectedRooms().Count > 1 || !onlyClosedDoors)
								{
									reachable.Add(gcell);
								}
							}
							fringe.Add(gcell);
							// Every cell entered joins the fringe even when it is not listed, so a
							// door-only search still walks through open floor.
							gcell.pathfindingStatus = PathHelper.closedStatus;
						}
					}
				}
				
			}
			cellsInRange = fringe;
		}
		
		return reachable;
	}

	/// <summary>
	/// Uses the same cost-limited expansion as reachableCells, with hidden bombs walkable and cells
	/// outside rooms skipped. Returns the cells within travelDistance that hold a player character
	/// whose canBeRevived is true. The start cell itself is never checked.
	/// </summary>
	public List<GridCell> reachableGuysToRevive(float travelDistance)
	{
		PathHelper.newClosedOpenValues();


		List<GridCell> reachableGuysThere = new List<GridCell>();
		List<GridCell> cellsInRange = new List<GridCell>();
		pathfindingDistanceSoFar = 0.0f;
		cellsInRange.Add(this);
		PathHelper.close(this);
		while(cellsInRange.Count > 0)
		{				
            List<GridCell> fringe = new List<GridCell>();
			foreach(GridCell cell in cellsInRange)
			{
				List<GridCell> adjs = cell.GetAdjacentCells(true, true);
				foreach(GridCell gcell in adjs)
				{
					float distanceSoFar = LinearDistanceBetweenCells(cell, gcell) + cell.pathfindingDistanceSoFar;
					if(distanceSoFar > travelDistance)
						continue;
					if(gcell != null && gcell.isPassable())//support doors
					{			
						Room gRoom = gcell.MyRoom();
						if(gRoom == null)
						{
							continue;
						}
						
						if(gcell.pathfindingStatus == PathHelper.closedStatus)
						{				//the cell is closed
							
							if(gcell.pathfindingDistanceSoFar > distanceSoFar)//If the cell is closed and we found a shorter path to get there, then we open it up because we're going to explore it all over again
							{
								gcell.pathfindingDistanceSoFar = distanceSoFar;
								fringe.Add(gcell);
							}
						}
						else
						{	//the cell is open
							
							gcell.pathfindingDistanceSoFar = distanceSoFar;
							
							foreach(PlayerCharacter pc in GameManager.m.playerCharacters)
							{
								if(pc.canBeRevived() && pc.MyGridCell == gcell)
								{
									reachableGuysThere.Add(gcell);
									break;
								}
							}
							fringe.Add(gcell);
							gcell.pathfindingStatus = PathHelper.closedStatus;
						}
					}

				}

			}
			cellsInRange = fringe;
		}
	
		
		return reachableGuysThere;
	}

	/// <summary>
	/// Returns the first room in Room.allRooms whose zone contains this cell, or null if none does.
	/// When the static list is null, it scans the scene for Room objects on every call.
	/// </summary>
	public Room MyRoom()//May need to lazy load this
	{	
		Room[] allRooms = Room.allRooms;
		if(Room.allRooms == null)
		{
			allRooms = GameObject.FindObjectsOfType(typeof(Room)) as Room[];
		}
		
		foreach(Room room in allRooms)
		{
			if(room.IsCellWithinZone(this))
			{
				return room;
			}
		}
		return null;
	}


	//actual distances for scoring
	public static float LinearDistanceBetweenCells(GridCell a, GridCell b)
	{
		// Euclidean distance in cell units. Example: (0,0) to (3,4) is 5.
		return Vector2.Distance(a.ToVector2(),b.ToVector2());
	}

	/// <summary>
	/// Finds the cell a crouching character here would shift into to peek past low cover while
	/// looking at directionOfView degrees, where 0 is +z and 90 is +x, as angleToFaceCell produces.
	/// The cover ahead must be half cover. The diagonal corner beyond the side cell must be neither
	/// half cover nor leanable, and the side cell must be passable and not suppressed. Returns null
	/// when no lean is possible.
	/// </summary>
	public GridCell cellLeaningIntoForCoverCrouching(float directionOfView, out bool leansLeft)
	{

		leansLeft = false;
		//orthagonal
		GridCell leftCell = this.leftCell();
		GridCell rightCell = this.rightCell();
		GridCell downCell = this.downCell();
		GridCell upCell = this.upCell();

		// Only one wrap is applied, so inputs between -360 and 720 end up between 0 and 360.
		if (directionOfView < 0)
			directionOfView += 360;
		else if (directionOfView > 360)
			directionOfView -= 360;

		// At exact cardinal angles both sides of the cover ahead are tried, and the side that
		// comes first in the code wins. Angles between cardinals fall into quadrants, where one
		// orthogonal neighbour must be the cover and the other is the cell to step into. Angles
		// above 270, including 360, reach the final branch. leansLeft is set when the returned
		// cell lies to the left of the view direction.
		if (directionOfView == 0)
		{
		 	if (upCell != null && upCell.isHalfCover)
			{
				GridCell upRight = this.upRightCell();
				if (upRight != null && !upRight.isLeanable && !upRight.isHalfCover)
				{
					if (rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
						return rightCell;
				}
				
				GridCell upLeft = this.upLeftCell();
				if (upLeft != null && !upLeft.isLeanable && !upLeft.isHalfCover)
				{
					if (leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
					{
						leansLeft = true;
						return leftCell;
					}
				}
			}
		}
		else if (directionOfView < 90)
		{
			// Example at 45 degrees with the up-right corner open: half cover to the right and a
			// free up cell give up with leansLeft true; half cover above and a free right cell
			// give right with leansLeft false.
			GridCell upRightCell = this.upRightCell();
			if (upRightCell != null && !upRightCell.isLeanable && !upRightCell.isHalfCover)
			{
				if (rightCell != null && rightCell.isHalfCover && upCell != null && upCell.isPassable() && !upCell.isSuppressed)
				{
					leansLeft = true;
					return upCell;
				}
				else if (upCell != null && upCell.isHalfCover && rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
				{
					return rightCell;
				}
			}
		}
		else if (directionOfView == 90)
		{
			if (rightCell != null && rightCell.isHalfCover)
			{
				GridCell upRightCell = this.upRightCell();
				GridCell downRightCell = this.downRightCell();
				if (upRightCell != null && !upRightCell.isHalfCover && !upRightCell.isLeanable)
				{
					if (upCell != null && upCell.isPassable() && !upCell.isSuppressed)
					{
						leansLeft = true;
						return upCell;
					}
				}
				
				if (downRightCell != null && !downRightCell.isLeanable && !downRightCell.isHalfCover)
				{
					if (downCell != null && downCell.isPassable() && !downCell.isSuppressed)
					{
						return downCell;
					}
				}
			}
		}
		else if (directionOfView < 180)
		{
			GridCell downRightCell = this.downRightCell();
			if (downRightCell != null && !downRightCell.isLeanable && !downRightCell.isHalfCover)
			{
				if (rightCell != null && rightCell.isHalfCover && downCell != null && downCell.isPassable() && !downCell.isSuppressed)
				{
					return downCell;
				}
				else if (downCell != null && downCell.isHalfCover && rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
				{
					leansLeft = true;
					return rightCell;
				}
			}
		}
		else if (directionOfView == 180)
		{
			if (downCell != null && downCell.isHalfCover)
			{
				GridCell downRight = this.downRightCell();
				GridCell downLeft = this.downLeftCell();
				if (downRight != null && !downRight.isHalfCover && !downRight.isLeanable)
				{
					if (rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
					{
						leansLeft = true;
						return rightCell;
					}
				}
				
				if (downLeft != null && !downLeft.isHalfCover && !downLeft.isLeanable)
				{
					if (leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
					{
						return leftCell;
					}
				}
			}
		}
		else if (directionOfView < 270)
		{
			GridCell downLeftCell = this.downLeftCell();
			if (downLeftCell != null && !downLeftCell.isLeanable && !downLeftCell.isHalfCover)
			{
				if (leftCell != null && leftCell.isHalfCover && downCell != null && downCell.isPassable() && !downCell.isSuppressed)
				{
					leansLeft = true;
					return downCell;
				}
				else if (downCell != null && downCell.isHalfCover && leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
				{
					return leftCell;
				}
			}
		}
 		else if(directionOfView == 270)
		{
			if (leftCell != null && leftCell.isHalfCover)
			{
				GridCell downLeftCell = this.downLeftCell();
				GridCell upLeftCell = this.upLeftCell();
				if (downLeftCell != null && !downLeftCell.isLeanable && !downLeftCell.isHalfCover)
				{
					if (downCell != null && downCell.isPassable() && !downCell.isSuppressed)
					{
						leansLeft = true;
						return downCell;
					}
				}
				
				if (upLeftCell != null && !upLeftCell.isLeanable && !upLeftCell.isHalfCover)
				{
					if (upCell != null && upCell.isPassable() && !upCell.isSuppressed)
					{
						return upCell;
					}
				}
			}
		}
		else
		{
			GridCell upLeft = upLeftCell();
			if (upLeft != null && !upLeft.isLeanable && !upLeft.isHalfCover)
			{
				if (leftCell != null && leftCell.isHalfCover && upCell != null && upCell.isPassable() && !upCell.isSuppressed)
				{
					return upCell;
				}
				else if (upCell != null && upCell.isHalfCover && leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
				{
					leansLeft = true;
					return leftCell;
				}
			}
		}
		return null;
	}


	/// <summary>
	/// Standing version of the crouching search, with the same direction branches and side checks.
	/// Here the cover ahead only needs to be leanable (impassable and taller than 1.1), and the
	/// diagonal corner only needs to be not leanable, so a half-cover corner does not block the
	/// lean.
	/// </summary>
	public GridCell cellLeaningIntoForCover(float directionOfView, out bool leansLeft)
	{
		leansLeft = false;
		
		//orthagonal
		GridCell leftCell = this.leftCell();
		GridCell rightCell = this.rightCell();
		GridCell downCell = this.downCell();
		GridCell upCell = this.upCell();
		
		if (directionOfView < 0)
			directionOfView += 360;
		else if (directionOfView > 360)
			directionOfView -= 360;
		
		if (directionOfView == 0)
		{
		 	if (upCell != null && upCell.isLeanable)
			{
				GridCell upRight = this.upRightCell();
				if (upRight != null && !upRight.isLeanable)
				{
					if (rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
						return rightCell;
				}
				
				GridCell upLeft = this.upLeftCell();
				if (upLeft != null && !upLeft.isLeanable)
				{
					if (leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
					{
						leansLeft = true;
						return leftCell;
					}
				}
			}
		}
		else if (directionOfView < 90)
		{
			GridCell upRightCell = this.upRightCell();
			if (upRightCell != null && !upRightCell.isLeanable)
			{
				if (rightCell != null && rightCell.isLeanable && upCell != null && upCell.isPassable() && !upCell.isSuppressed)
				{
					leansLeft = true;
					return upCell;
				}
				else if (upCell != null && upCell.isLeanable && rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
				{
					return rightCell;
				}
			}
		}
		else if (directionOfView == 90)
		{
			if (rightCell != null && rightCell.isLeanable)
			{
				GridCell upRightCell = this.upRightCell();
				GridCell downRightCell = this.downRightCell();
				if (upRightCell != null && !upRightCell.isLeanable)
				{
					if (upCell != null && upCell.isPassable() && !upCell.isSuppressed)
					{
						leansLeft = true;
						return upCell;
					}
				}
				
				if (downRightCell != null && !downRightCell.isLeanable)
				{
					if (downCell != null && downCell.isPassable() && !downCell.isSuppressed)
					{
						return downCell;
					}
				}
			}
		}
		else if (directionOfView < 180)
		{
			GridCell downRightCell = this.downRightCell();
			if (downRightCell != null && !downRightCell.isLeanable)
			{
				if (rightCell != null && rightCell.isLeanable && downCell != null && downCell.isPassable() && !downCell.isSuppressed)
				{
					return downCell;
				}
				else if (downCell != null && downCell.isLeanable && rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
				{
					leansLeft = true;
					return rightCell;
				}
			}
		}
		else if (directionOfView == 180)
		{
			if (downCell != null && downCell.isLeanable)
			{
				GridCell downRight = this.downRightCell();
				GridCell downLeft = this.downLeftCell();
				if (downRight != null && !downRight.isLeanable)
				{
					if (rightCell != null && rightCell.isPassable() && !rightCell.isSuppressed)
					{
						leansLeft = true;
						return rightCell;
					}
				}
				
				if (downLeft != null && !downLeft.isLeanable)
				{
					if (leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
					{
						return leftCell;
					}
				}
			}
		}
		else if (directionOfView < 270)
		{
			GridCell downLeftCell = this.downLeftCell();
			if (downLeftCell != null && !downLeftCell.isLeanable)
			{
				if (leftCell != null && leftCell.isLeanable && downCell != null && downCell.isPassable() && !downCell.isSuppressed)
				{
					leansLeft = true;
					return downCell;
				}
				else if (downCell != null && downCell.isLeanable && leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
				{
					return leftCell;
				}
			}
		}
 		else if(directionOfView == 270)
		{
			if (leftCell != null && leftCell.isLeanable)
			{
				GridCell downLeftCell = this.downLeftCell();
				GridCell upLeftCell = this.upLeftCell();
				if (downLeftCell != null && !downLeftCell.isLeanable)
				{
					if (downCell != null && downCell.isPassable() && !downCell.isSuppressed)
					{
						leansLeft = true;
						return downCell;
					}
				}
				
				if (upLeftCell != null && !upLeftCell.isLeanable)
				{
					if (upCell != null && upCell.isPassable() && !upCell.isSuppressed)
					{
						return upCell;
					}
				}
			}
		}
		else
		{
			GridCell upLeft = upLeftCell();
			if (upLeft != null && !upLeft.isLeanable)
			{
				if (leftCell != null && leftCell.isLeanable && upCell != null && upCell.isPassable() && !upCell.isSuppressed)
				{
					return upCell;
				}
				else if (upCell != null && upCell.isLeanable && leftCell != null && leftCell.isPassable() && !leftCell.isSuppressed)
				{
					leansLeft = true;
					return leftCell;
				}
			}
		}
		return null;
    }

    /// <summary>
    /// Convenience overloads that discard the leansLeft result.
    /// </summary>
    public GridCell cellLeaningIntoForCover(float directionOfView)
    {
        bool blah;
        return cellLeaningIntoForCover(directionOfView, out blah);
    }

    public GridCell cellLeaningIntoForCoverCrouching(float directionOfView)
    {
        bool blah;
        return cellLeaningIntoForCoverCrouching(directionOfView, out blah);
    }


	/// <summary>
	/// Walks breadth-first out from this cell through claimed, passable cells inside rooms and
	/// returns the first unclaimed cell it meets. That cell is among the fewest steps away, not
	/// necessarily the closest by distance. Expansion continues only from claimed cells. If every
	/// reachable cell is claimed, this cell is returned even though it is claimed.
	/// </summary>
	public GridCell nearestUnclaimedCell()
	{
		if(!isClaimed())
			return this;
		
        List<GridCell> cellsInRange = new List<GridCell>();
        // Cells already queued, so no cell enters the fringe twice.
        List<GridCell> position = new List<GridCell>();
		pathfindingDistanceSoFar = 0.0f;
        cellsInRange.Add(this);
		position.Add(this);
		while(cellsInRange.Count > 0)
		{				
			List<GridCell> fringe = new List<GridCell>();
			foreach(GridCell cell in cellsInRange)
			{				
				if(cell.isClaimed())
				{
					List<GridCell> adjs = cell.GetAdjacentCells(true, true);
					foreach(GridCell gcell in adjs)
					{			
						if(gcell != null && gcell.isPassable())
						{
							Room gRoom = gcell.MyRoom();
							if(gRoom == null)
								continue;
							if(!position.Contains(gcell)){
								fringe.Add(gcell);
								position.Add(gcell);
							}
						}

					}
				}
				else
				{
					return cell;
				}
			
			}
			cellsInRange = fringe;
		}

		return this;
	}
	
	/// <summary>
	/// Same walk as nearestUnclaimedCell, but stops at the first cell with no occupants. It also
	/// returns this cell when no empty cell is found.
	/// </summary>
	public GridCell nearestUnoccupiedCell()
	{
		if(occupants.Count == 0)
			return this;
		
        List<GridCell> cellsInRange = new List<GridCell>();
        List<GridCell> position = new List<GridCell>();
		pathfindingDistanceSoFar = 0.0f;
		cellsInRange.Add(this);
		position.Add(this);
		while(cellsInRange.Count > 0)
		{				
			List<GridCell> fringe = new List<GridCell>();
			foreach(GridCell cell in cellsInRange)
			{				
				if(cell.occupants.Count > 0)
				{
					List<GridCell> adjs = cell.GetAdjacentCells(true, true);
					foreach(GridCell gcell in adjs)
					{			
						if(gcell != null && gcell.isPassable())
						{
							Room gRoom = gcell.MyRoom();
							if(gRoom == null)
								continue;
							if(!position.Contains(gcell)){
								fringe.Add(gcell);
								position.Add(gcell);
							}
						}
						
					}
				}
				else
				{
					return cell;
				}
				
			}
			cellsInRange = fringe;
		}
		
		return this;
	}


	/// <summary>
	/// Bearing in degrees, 0 toward +z and 90 toward +x, folded into 0 to 360. Examples: a cell one
	/// step right gives 90, one step down gives 180, and one step left gives -90, folded to 270.
	/// The same cell gives 0.
	/// </summary>
	public float angleToFaceCell(GridCell otherCell){
		float xDelt = otherCell.xCoordinate - xCoordinate;
		float zDelt = otherCell.zCoordinate - zCoordinate;
		float angle = Mathf.Atan2(xDelt, zDelt) * Mathf.Rad2Deg;
		if(angle < 0)
			angle += 360;
		return angle;
	}

	/// <summary>
	/// True only when coverFrom cannot see this cell directly, yet takingCover, leaning out toward
	/// coverFrom, would see coverFrom's cell. The check uses FieldOfViewHelper from the lean cell
	/// with takingCover's own view angle and range. With no lean cell toward coverFrom, the result
	/// is false.
	/// </summary>
	public bool hasFullCoverFromCharacter(Character takingCover, Character coverFrom)
	{
		if (coverFrom.canSeeTargetCell(this))
			return false;
		
		float cellFacingAngle = angleToFaceCell(coverFrom.MyGridCell);
		GridCell leanCell = cellLeaningIntoForCover(cellFacingAngle);
		if(leanCell != null)
		{
			cellFacingAngle = leanCell.angleToFaceCell(coverFrom.MyGridCell);
			List<GridCell> visibleCells = FieldOfViewHelper.visibleCells(this, leanCell, takingCover.angleOfView, cellFacingAngle, takingCover.maxVisionDistance);
			if(visibleCells.Contains(coverFrom.MyGridCell))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Grants cover against a shooter at least two cells away along an axis when the orthogonal
	/// neighbour facing that shooter has any cover height. x and z are tested separately. Example:
	/// a shooter at (+3, +1) relative to this cell checks only the right neighbour; at (+2, -2) it
	/// checks right and then down. A shooter one step away on both axes never gets this result.
	/// </summary>
	public bool checkHasFudgedHalfCover(GridCell shooterCell)
	{
		int xDiff = shooterCell.xCoordinate - xCoordinate;
		int zDiff = shooterCell.zCoordinate - zCoordinate;
		
		if(xDiff >= 2)
		{
			GridCell right = rightCell();
			if(right != null)
			{
				if(right.isHalfCover || right.isFullCover || right.isThreeQuartersCover)
					return true;
			}
		}
		else if(xDiff <= -2)
		{
			GridCell left = leftCell();
			if(left != null)
			{
				if(left.isHalfCover || left.isFullCover || left.isThreeQuartersCover)
					return true;
			}
		}
		if(zDiff >= 2)
		{
			GridCell up = upCell();
			if(up != null)
			{
				if(up.isHalfCover || up.isFullCover || up.isThreeQuartersCover)
					return true;
			}
		}
		else if(zDiff <= -2)
		{
			GridCell down = downCell();
			if(down != null)
			{
				if(down.isHalfCover || down.isFullCover || down.isThreeQuartersCover)
					return true;
			}
		}
		return false;
		
	}

	public bool hasHalfCoverFromCell(GridCell otherCell)
	{
		if(checkHasFudgedHalfCover(otherCell))
		{
			return true;
		}
	
		// Falls back to the line-of-fire test in LineHelper when no neighbouring cover counts.
		return LineHelper.shotThroughCover(otherCell, this);
	}

	/// <summary>
	/// Skips the neighbour check and uses only LineHelper's moving variant.
	/// </summary>
	public bool hasHalfCoverFromCellMoving(GridCell otherCell)
	{	
		return LineHelper.shotThroughCoverMoving(otherCell, this);
	}
	
	/// <summary>
	/// This cell flanks otherCell when the shot is not blocked and otherCell has no half cover from
	/// here, including the neighbour rule in checkHasFudgedHalfCover.
	/// </summary>
	public bool flanksCell(GridCell otherCell)
	{
		if(!LineHelper.shotBlocked(this, otherCell)){
			return !otherCell.hasHalfCoverFromCell(this);
		}
		return false;	
	}

	/// <summary>
	/// Suppression is a counter: each applySuppression needs one matching unapplySuppression from
	/// the same source cell to lift it.
	/// </summary>
	public bool isSuppressed{get{return (numSuppressing > 0);}}
	/// <summary>
	/// Records the source's coordinates, one entry per call, so a repeated source appears more than
	/// once. Clears each occupant's personShootingAt, and asks each enemy occupant without half
	/// cover from the source to move out of suppression.
	/// </summary>
	public void applySuppression(GridCell source)
	{
		if(suppressedFrom == null)
			suppressedFrom = new List<Vector2>();
		suppressedFrom.Add(new Vector2(source.xCoordinate, source.zCoordinate));
		foreach(Character c in occupants)
		{
			c.personShootingAt = null;
			EnemyCharacter e = c as EnemyCharacter;
			if(e != null && !hasHalfCoverFromCell(source))
				e.chooseAItoMoveOutOfSuppression();
		}
		numSuppressing++;
	}
	
	/// <summary>
	/// Removes one recorded entry that matches the source's coordinates and exits the loop right
	/// after, so the list is not iterated after it changes. The counter is decremented even when no
	/// entry matched.
	/// </summary>
	public void unapplySuppression(GridCell source)
	{
		if(suppressedFrom != null)
		{
			foreach(Vector2 v in suppressedFrom)
			{
				if((int)v.x == source.xCoordinate && (int)v.y == source.zCoordinate){
					suppressedFrom.Remove(v);
					break;
				}
			}
		}
		numSuppressing--;
	}

	/// <summary>
	/// True when any recorded source is one this cell has half cover from. The stored float
	/// coordinates are rounded back to cell indices before the lookup.
	/// </summary>
	public bool isSuppressedThroughCover()
	{
		if(suppressedFrom == null)
			return false;
		foreach(Vector2 v in suppressedFrom)
		{
			GridCell supCell = GridManager.gridManager.getCell(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
			if(hasHalfCoverFromCell(supCell))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Can only be true during a bomb defusal and for cells of height exactly 1, and then only when
	/// the cell belongs to a bomb still flagged as hidden.
	/// </summary>
	public bool isHiddenBombCell()
	{
		if (GameManager.m.doingBombDefusal() && isHalfCover)
		{
			foreach(Bomb bomb in GameManager.m.bombs)
			{
				if (bomb.isHidden)
				{
					foreach(GridCell gc in bomb.myGridCells)
					{
						if (gc == this)
							return true;
					}
				}
			}
		}
		return false;
	}

}

/*
 * Keeps an editable list of waypoints for one character's planned route on the grid, each waypoint
 * paired with a pooled marker graphic. After the list changes, generatePath joins each pair of
 * neighbouring waypoints with an A* route into one CharacterPlacementPath, and generateCurvedPath
 * builds one smoothed curve over that whole path. selectWaypoint and addWaypoint set
 * selectedWaypoint, beforeWaypoint and afterWaypoint, which the move, rotation, merge and length
 * methods then read, so those methods need a generated path and usually a selection first. In
 * sprint mode only the last waypoint shows the rotation arrow graphic.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaypointPath
{
	/// <summary>
	/// Pairs a grid placement with its pooled marker, which sits at the cell's x and z at height
	/// -0.4 and is tilted -90 on x so it lies flat, with the placement's rotation as its yaw.
	/// </summary>
	public class Waypoint
	{
		public CharacterPlacement placement;
		public PathNodeGraphic graphic;

		public Waypoint(CharacterPlacement cp)
		{
			placement = cp;
			graphic = PoolManager.p.SpawnPooledObject("pathNodeRotation", new Vector3(cp.cell.position.x, -0.4f, cp.cell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, cp.rot, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(true);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		public Waypoint(CharacterPlacement cp, bool isEnabled)
		{
			placement = cp;
			graphic = PoolManager.p.SpawnPooledObject("pathNodeRotation", new Vector3(cp.cell.position.x, -0.4f, cp.cell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, cp.rot, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(isEnabled);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		/// <summary>
		/// When sprinting, the plain "pathNode" marker is spawned in place of "pathNodeRotation";
		/// the path later gives the rotation arrow back to its last waypoint only.
		/// </summary>
		public Waypoint(CharacterPlacement cp, bool isEnabled, bool isSprinting)
		{
			string nodeToSpawn = "pathNodeRotation";
			if(isSprinting)
			{
				nodeToSpawn = "pathNode";
			}
			placement = cp;
			graphic = PoolManager.p.SpawnPooledObject(nodeToSpawn, new Vector3(cp.cell.position.x, -0.4f, cp.cell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, cp.rot, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(isEnabled);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		public Waypoint(GridCell cell, float rotation)
		{
			placement = new CharacterPlacement(cell, rotation);
			graphic = PoolManager.p.SpawnPooledObject("pathNodeRotation", new Vector3(cell.position.x, -0.4f, cell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, rotation, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(true);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		public Waypoint(GridCell cell, float rotation, bool isEnabled)
		{
			placement = new CharacterPlacement(cell, rotation);
			graphic = PoolManager.p.SpawnPooledObject("pathNodeRotation", new Vector3(cell.position.x, -0.4f, cell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, rotation, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(isEnabled);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		public Waypoint(GridCell cell, float rotation, bool isEnabled, bool isSprinting)
		{
			string nodeToSpawn = "pathNodeRotation";
			if(isSprinting)
			{
				nodeToSpawn = "pathNode";
			}
			placement = new CharacterPlacement(cell, rotation);
			graphic = PoolManager.p.SpawnPooledObject(nodeToSpawn, new Vector3(cell.position.x, -0.4f, cell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, rotation, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(isEnabled);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		/// <summary>
		/// A marker's kind can't be changed in place, so the old graphic goes back to the pool and
		/// a new one is spawned at the same cell and rotation. on=true gives "pathNodeRotation" and
		/// false gives "pathNode". The enabled state is read before the old graphic is released and
		/// is copied onto the new one.
		/// </summary>
		public void toggleArrow(bool on)
		{
			bool oldEnabled = graphic.enabled;
			graphic.ReturnToPool();
			string nodeToSpawn = "pathNodeRotation";
			if(!on)
			{
				nodeToSpawn = "pathNode";
			}
			GridCell oldCell = placement.cell;
			float oldRotation = placement.rot;
			graphic = PoolManager.p.SpawnPooledObject(nodeToSpawn, new Vector3(oldCell.position.x, -0.4f, oldCell.position.z), Quaternion.identity) as PathNodeGraphic;
			graphic.transform.eulerAngles = new Vector3(-90, oldRotation, 0);
			graphic.SetActive(true);
			graphic.SetEnabled(oldEnabled);
			if(graphic.rotationCompass)
			{
				graphic.rotationCompass.ToggleMeshes(false);
			}
		}

		public void enable()
		{
			graphic.SetEnabled(true);
		}

		/// <summary>
		/// Moves only the marker and the placement; the caller must regenerate the path, as
		/// moveWaypoint and setSelectedCell do.
		/// </summary>
		public void changeCell(GridCell cell)
		{
			placement.cell = cell;
			graphic.transform.position = new Vector3(cell.position.x, -0.4f, cell.position.z);
		}

		/// <summary>
		/// Passes 0 as the previous rotation to Tick; the overload below passes the real incoming
		/// angle.
		/// </summary>
		public void changeRotation(float rotation)
		{
			placement.rot = rotation;
			graphic.transform.eulerAngles = new Vector3(-90, rotation, 0);
			graphic.Tick(rotation, 0f);
		}

		public void changeRotation(float rotation, float lastRotation)
		{
			placement.rot = rotation;
			graphic.transform.eulerAngles = new Vector3(-90, rotation, 0);
			graphic.Tick(rotation, lastRotation);
		}
	}

	/// <summary>
	/// Ordered route stops; index 0 is the start, which setSelectedCell never moves.
	/// </summary>
	public List<Waypoint> waypoints;
	/// <summary>
	/// Cell-by-cell route through every waypoint, rebuilt by generatePath; most queries below walk
	/// its placements.
	/// </summary>
	public CharacterPlacementPath path;
	public CurvedPath curvedPath;
	/// <summary>
	/// One curve per waypoint-to-waypoint A* leg; its lines are destroyed on every regeneration.
	/// </summary>
	public List<CurvedPath> curveSegments;
	public List<PathNodeGraphic> lineTips;
	// for time tick marks
	public List<PathNodeGraphic> tickMarks;
	public List<TimeTextObject> timeTickTexts;
	/// <summary>
	/// unselectWaypoint leaves this reference set and clears only the flag and the neighbours, so
	/// getSelectedCell still answers after unselecting.
	/// </summary>
	public Waypoint selectedWaypoint;
	public bool isWaypointSelected;
	/// <summary>
	/// Neighbours of the selection in the list; null when there is none or after unselectWaypoint.
	/// </summary>
	public Waypoint beforeWaypoint;
	public Waypoint afterWaypoint;
	/// <summary>
	/// Offset added to tick labels, so a value of 3 labels the four ticks 4, 5, 6 and 7.
	/// </summary>
	public int tickMarkStartTime;

	public bool isSprinting;
	/// <summary>
	/// When true, the arrow refresh hides every arrow except the last waypoint's, whose graphic is
	/// left as it is.
	/// </summary>
	public bool isWedging;

	public WaypointPath(GridCell initialCell, float initialRotation)
	{
		// The starting waypoint's marker is spawned disabled; initialize later enables every
		// marker.
		Waypoint initial = new Waypoint(new CharacterPlacement(initialCell, initialRotation), false);
		waypoints = new List<Waypoint>();
		waypoints.Add(initial);
		curveSegments = new List<CurvedPath>();
		tickMarks = new List<PathNodeGraphic>();
		timeTickTexts = new List<TimeTextObject>();
	}

	public WaypointPath(GridCell initialCell, float initialRotation, bool _isSprinting)
	{
		isSprinting = _isSprinting;
		Waypoint initial = new Waypoint(new CharacterPlacement(initialCell, initialRotation), false, isSprinting);
		waypoints = new List<Waypoint>();
		waypoints.Add(initial);
		curveSegments = new List<CurvedPath>();
		tickMarks = new List<PathNodeGraphic>();
		timeTickTexts = new List<TimeTextObject>();
	}

	public WaypointPath(GridCell initialCell, float initialRotation, GridCell secondCell, float secondRotation)
	{
		Waypoint initial = new Waypoint(new CharacterPlacement(initialCell, initialRotation), false);
		waypoints = new List<Waypoint>();
		waypoints.Add(initial);
		Waypoint second = new Waypoint(new CharacterPlacement(secondCell, secondRotation), false);
		waypoints.Add(second);
		curveSegments = new List<CurvedPath>();
		tickMarks = new List<PathNodeGraphic>();
		timeTickTexts = new List<TimeTextObject>();
	}

	public WaypointPath(GridCell initialCell, float initialRotation, GridCell secondCell, float secondRotation, bool _isSprinting)
	{
		isSprinting = _isSprinting;
		Waypoint initial = new Waypoint(new CharacterPlacement(initialCell, initialRotation), false, isSprinting);
		waypoints = new List<Waypoint>();
		waypoints.Add(initial);
		Waypoint second = new Waypoint(new CharacterPlacement(secondCell, secondRotation), false, isSprinting);
		waypoints.Add(second);
		curveSegments = new List<CurvedPath>();
		tickMarks = new List<PathNodeGraphic>();
		timeTickTexts = new List<TimeTextObject>();
	}

	/// <summary>
	/// The new path shares the original's waypoint list object, so adding or removing waypoints
	/// through either path changes both. The original's segment lines and tick marks are released
	/// first, and the new path starts with empty lists of its own.
	/// </summary>
	public WaypointPath(WaypointPath originalPath)
	{
		isSprinting = originalPath.isSprinting;
		originalPath.clearCurveSegments();
		originalPath.clearTickMarks();
		waypoints = originalPath.waypoints;

		curveSegments = new List<CurvedPath>();
		tickMarks = new List<PathNodeGraphic>();
		timeTickTexts = new List<TimeTextObject>();
	}

	public Waypoint lastWaypoint()
	{
		return waypoints[waypoints.Count-1];
	}

	public Waypoint firstWaypoint()
	{
		return waypoints[0];
	}

	/// <summary>
	/// With a single waypoint this returns that waypoint, the same as lastWaypoint.
	/// </summary>
	public Waypoint secondLastWaypoint()
	{
		if(waypoints.Count < 2)
		{
			return lastWaypoint();
		}

		return waypoints[waypoints.Count-2];
	}

	/// <summary>
	/// Shallow copy: a new list holding the same Waypoint objects, so later cell or rotation
	/// changes still show through it.
	/// </summary>
	public List<Waypoint> backupWaypoints()
	{
		List<Waypoint> wps = new List<Waypoint>();
		foreach(Waypoint wp in waypoints)
		{
			wps.Add(wp);
		}
		return wps;
	}

	public GridCell lastCell()
	{
		return lastWaypoint().placement.cell;
	}

	/// <summary>
	/// Returns the second-last waypoint's cell if it lies in a room (or during extraction).
	/// Otherwise it returns the first cell with a room that follows that cell on the path, and
	/// falls back to the waypoint's own cell. Example: path A B C with the waypoint at A, A
	/// roomless and B in a room gives B. path must already be generated.
	/// </summary>
	public GridCell secondLastCell()
	{
		GridCell slCell = secondLastWaypoint().placement.cell;
		if(slCell.MyRoom() != null || GameManager.m.doingExtraction())
		{
			return secondLastWaypoint().placement.cell;
		}

		bool takeNextNonNullRoom = false;
		foreach(CharacterPlacement cp in path.placements)
		{
			if(cp.cell == slCell)
			{
				takeNextNonNullRoom = true;
				continue;
			}
			if(takeNextNonNullRoom)
			{
				GridCell cell = cp.cell;
				if(cell.MyRoom() != null || GameManager.m.doingExtraction())
				{
					return cell;
				}
			}
		}

		return slCell;
	}

	/// <summary>
	/// Call after the waypoints are in place: it builds both paths, clears the selection, and then
	/// shows, enables and snaps every marker onto its cell.
	/// </summary>
	public void initialize()
	{
		generatePath();
		generateCurvedPath();
		unselectWaypoint();
		//the lastCell is not initially claimed, let's make sure it's definitely unclaimed!
		lastCell().unclaim();
		foreach(Waypoint wp in waypoints)
		{
			wp.graphic.SetActive(true);
			wp.graphic.SetEnabled(true);
			wp.graphic.transform.position = new Vector3(wp.placement.cell.position.x, -0.4f, wp.placement.cell.position.z);
		}
		// Sprinting spawns waypoints with plain markers, so the last one is given its arrow back
		// here.
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	/// The waypoint list contains this cell
	public bool isAlreadyWaypoint(GridCell cell)
	{
		foreach(Waypoint wp in waypoints)
		{
			if(wp.placement.cell == cell)
			{
				return true;
			}
		}
		return false;
	}

	/// The before and after waypoint lists contain this cell
	public bool isLegalMove(GridCell cell)
	{
		GridCell selectedCell = getSelectedCell();
		if(beforeWaypoint != null)
		{
			selectedCell = beforeWaypoint.placement.cell; //if there's a before waypoint, we're moving the after waypoint, so the selectedCell to calculate distances from is the before waypoint!
		}
		GridCell afterCell = null;
		if(afterWaypoint != null)
		{
			afterCell = afterWaypoint.placement.cell; //if there's an after waypoint, we're moving the before waypoint, so the afterCell to calculate distances to is the after waypoint!
		}

		// inFirstSection covers the cells up to the anchor and inSecondSection those after the
		// after cell; when both are false the walk is in the legal middle span.
		bool inFirstSection = true;
		bool inSecondSection = false;
		foreach(CharacterPlacement cp in path.placements)
		{
			if(inFirstSection || inSecondSection)
			{
				if(cp.cell == selectedCell)
				{
					if(cp.cell == cell)
					{
						return true;
					}
					inFirstSection = false;
				}
				if(cp.cell == cell)
				{
					return false;
				}
			}
			else
			{
				if(cp.cell == afterCell)
				{
					if(cp.cell == cell)
					{
						return true;
					}
					inSecondSection = true;
				}
				if(cp.cell == cell)
				{
					return true;
				}
			}
		}
		// Reached when the cell is not on the path, or when the after cell is never found, so
		// anything past the anchor counts.
		return true;
	}

	public bool isOnPath(GridCell cell)
	{
		return path.isCellOnPath(cell);
	}

	public bool isLastWaypointSelected()
	{
		return selectedWaypoint == lastWaypoint();
	}

	public bool isFirstWaypointSelected()
	{
		return selectedWaypoint == firstWaypoint();
	}

	/// <summary>
	/// Adding a cell that is already a waypoint does nothing. An on-path cell is inserted in route
	/// order with the path's rotation there; an off-path cell is appended with the old last
	/// waypoint's rotation. Either way the new waypoint is selected and its rotation is adjusted by
	/// fixSelectedWaypointRotationForDoor.
	/// </summary>
	public void addWaypoint(GridCell cell)
	{
		if(isAlreadyWaypoint(cell))
		{
			return;
		}

		Waypoint newWaypoint = null;
		if(isOnPath(cell))
		{
			int index = 0;
			// index points at the next waypoint not yet passed. Each time the walk reaches that
			// waypoint's cell, it becomes beforeWaypoint and index moves on. Example: waypoints at
			// A and D, path A B C D, and the added cell is C: A sets before to waypoint 0 and
			// index to 1, so C is inserted at 1 with waypoint 1 as afterWaypoint.
			foreach(CharacterPlacement cp in path.placements)
			{
				if(cp.cell == cell)
				{
					newWaypoint = new Waypoint(cell, cp.rot, true, isSprinting);
					afterWaypoint = waypoints[index];
					waypoints.Insert(index, newWaypoint);
					generatePath();
					generateCurvedPath();
					selectedWaypoint = newWaypoint;
					isWaypointSelected = true;
					fixSelectedWaypointRotationForDoor();
					return;
				}

				if(cp.cell == waypoints[index].placement.cell)
				{
					beforeWaypoint = waypoints[index];
					index++;
				}
			}
		}
		else
		{
			// afterWaypoint is not assigned in this branch.
			beforeWaypoint = lastWaypoint();
			newWaypoint = new Waypoint(cell, lastWaypoint().placement.rot, true, isSprinting);
			waypoints.Add(newWaypoint);
			generatePath();
			generateCurvedPath();
			selectedWaypoint = newWaypoint;
			isWaypointSelected = true;
			fixSelectedWaypointRotationForDoor();

			if(isSprinting)
			{
				showOnlyArrowGraphicsForLastWaypoint();
			}

			return;
		}
	}

	/// <summary>
	/// Puts back a waypoint whose marker went back to the pool, at its old cell, with a fresh
	/// enabled "pathNodeRotation" marker. An oldIndex of -1, as getIndex returns when a waypoint is
	/// not found, means the slot is chosen the same way addWaypoint does. The on-path branch
	/// returns early, so the sprint arrow refresh at the end runs only in the index and append
	/// cases.
	/// </summary>
	public void bringBackWaypoint(Waypoint addedWP, GridCell oldCell, int oldIndex)
	{
		unselectWaypoint();

		addedWP.placement.cell = oldCell;
		GridCell cell = addedWP.placement.cell;

		//respawn graphic
		addedWP.graphic = PoolManager.p.SpawnPooledObject("pathNodeRotation", new Vector3(cell.position.x, -0.4f, cell.position.z), Quaternion.identity) as PathNodeGraphic;
		addedWP.graphic.transform.eulerAngles = new Vector3(-90, addedWP.placement.rot, 0);
		addedWP.graphic.SetActive(true);
		addedWP.graphic.SetEnabled(true);

		if(oldIndex != -1)
		{
			waypoints.Insert(oldIndex, addedWP);
		}
		else
		{
			if(isOnPath(cell))
			{
				int index = 0;
				foreach(CharacterPlacement cp in path.placements)
				{
					if(cp.cell == cell)
					{
						waypoints.Insert(index, addedWP);
						generatePath();
						generateCurvedPath();
						return;
					}

					if(cp.cell == waypoints[index].placement.cell)
					{
						beforeWaypoint = waypoints[index];
						index++;
					}
				}
				return;
			}
			else
			{
				waypoints.Add(addedWP);
			}
		}

		generatePath();
		generateCurvedPath();
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	/// <summary>
	/// Starts from the before waypoint's rotation and walks the leg that ends at the selected
	/// waypoint; each door cell on the way resets the rotation to face into that door. At the
	/// selected cell, unless a cover lean applies, the walk keeps the first rotation that faces a
	/// passable cell, trying the start angle, then +90, -90 and -180 from it. Example: 0 tries 0,
	/// 90, -90, -180, and if none is passable it falls back to the before waypoint's rotation.
	/// </summary>
	private void fixSelectedWaypointRotationForDoor()
	{
		GridCell precedingCell = selectedWaypoint.placement.cell;
		GridCell currCell = selectedWaypoint.placement.cell;
		GridCell nextCell = null;
		float rotation = selectedWaypoint.placement.rot;
		if(beforeWaypoint != null)
		{
			precedingCell = beforeWaypoint.placement.cell;
			rotation = beforeWaypoint.placement.rot;
		}
		else
		{
			return; //LEAVE THIS HERE, so first waypoints can be rotated on any old path.
		}
		float oldRot = rotation;

		// The loop starts at index 1, so a preceding cell at the very start of the path has to be
		// caught here.
		bool betweenWaypoints = path.placements[0].cell == precedingCell ? true : false;
		if(afterWaypoint != null)
		{
			nextCell = afterWaypoint.placement.cell;
		}
		for(int i = 1; i < path.placements.Count; i++)
		{
			GridCell prev = path.placements[i-1].cell;
			GridCell next = path.placements[i].cell;
			if(betweenWaypoints)
			{
				if(next == selectedWaypoint.placement.cell)
				{
					if(next.cellLeaningIntoForCover(rotation) == null)
					{
						GridCell cell = LineHelper.cellDirectlyFacing(next, rotation);
						if(cell == null || !cell.isPassable())
						{
							rotation += 90;
							cell = LineHelper.cellDirectlyFacing(next, rotation);
							if(cell == null || !cell.isPassable())
							{
								rotation -= 180;
								cell = LineHelper.cellDirectlyFacing(next, rotation);
								if(cell == null || !cell.isPassable())
								{
									rotation -= 90;
									cell = LineHelper.cellDirectlyFacing(next, rotation);
									if(cell == null || !cell.isPassable())
									{
										rotation = oldRot;
									}
								}
							}
						}
					}
					setSelectedRotation(rotation);
					return;
				}
				else
				{
					if(next.isDoor)
					{
						rotation = prev.angleToFaceCell(next);
					}
				}
			}
			else if(next == precedingCell)
			{
				betweenWaypoints = true;
			}
		}
	}

	public void removeWaypoint(Waypoint wpToRemove)
	{
		unselectWaypoint();
		wpToRemove.graphic.ReturnToPool();
		waypoints.Remove(wpToRemove);
		generatePath();
		generateCurvedPath();
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	/// <summary>
	/// The caller must keep at least one waypoint, or the arrow refresh and later lastWaypoint
	/// calls fail on the empty list.
	/// </summary>
	public void removeLastWaypoint()
	{
		lastWaypoint().graphic.ReturnToPool();
		waypoints.RemoveAt(waypoints.Count-1);
		unselectWaypoint();
		if(waypoints.Count > 0)
		{
			generatePath();
			generateCurvedPath();
		}
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	/// <summary>
	/// Used by clear and reset: the path is not rebuilt, so path and curvedPath still describe the
	/// old route until generatePath runs.
	/// </summary>
	public void removeLastWaypointNoRepath()
	{
		lastWaypoint().graphic.ReturnToPool();
		waypoints.RemoveAt(waypoints.Count-1);
		// When sprinting, every removal respawns the markers of all the waypoints still left.
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	public void removeSelectedWaypoint()
	{
		selectedWaypoint.graphic.ReturnToPool();
		waypoints.Remove(selectedWaypoint);
		generatePath();
		generateCurvedPath();
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	public void removeBeforeWaypoint()
	{
		if(beforeWaypoint == null)
		{
			return;
		}
		
		beforeWaypoint.graphic.ReturnToPool();
		waypoints.Remove(beforeWaypoint);
		generatePath();
		generateCurvedPath();
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	public void removeAfterWaypoint()
	{
		if(afterWaypoint == null)
		{
			return;
		}
		
		afterWaypoint.graphic.ReturnToPool();
		waypoints.Remove(afterWaypoint);
		generatePath();
		generateCurvedPath();
		if(isSprinting)
		{
			showOnlyArrowGraphicsForLastWaypoint();
		}
	}

	/// <summary>
	/// The neighbours are set only when they exist and are not cleared here, so callers should
	/// unselect first to avoid a stale before or after waypoint. Only the placement path is
	/// rebuilt, not the curve.
	/// </summary>
	public Waypoint selectWaypoint(GridCell cell)
	{
		for(int i = 0; i < waypoints.Count; i++)
		{
			Waypoint wp = waypoints[i];
			if(wp.placement.cell == cell)
			{
				isWaypointSelected = true;
				if(i > 0)
				{
					beforeWaypoint = waypoints[i-1];
				}
				selectedWaypoint = wp;
				if(i < waypoints.Count - 1)
				{
					afterWaypoint = waypoints[i+1];
				}
				generatePath();
				return wp;
			}
		}
		return null;
	}

	/// <summary>
	/// For the first waypoint this returns the same waypoint.
	/// </summary>
	public Waypoint previousWaypoint(Waypoint curr)
	{
		int index = waypoints.IndexOf(curr);
		if(index == 0)
		{
			return curr;
		}
		return waypoints[index-1];
	}

	public void unselectWaypoint()
	{
		if(selectedWaypoint != null && selectedWaypoint.graphic.rotationCompass != null)
		{
			selectedWaypoint.graphic.rotationCompass.ToggleMeshes(false);
		}
		
		isWaypointSelected = false;
		beforeWaypoint = null;
		afterWaypoint = null;
	}

	/// <summary>
	/// Does nothing without a selection. The incoming path angle is passed so the marker can show
	/// both directions, and the path rotations are then recomputed from the new waypoint rotation.
	/// </summary>
	public void setSelectedRotation(float rotation)
	{
		if(isWaypointSelected)
		{
			selectedWaypoint.changeRotation(rotation, angleFromPreviousPointOnPath(selectedWaypoint));
			path.recalculateRotations();
			return;
		}
	}

	public void changeRotation(Waypoint changedWP, float rotation)
	{
		changedWP.changeRotation(rotation, angleFromPreviousPointOnPath(changedWP));
		path.recalculateRotations();
	}

	/// <summary>
	/// Angle from the path cell just before this waypoint toward it, or 0 when the waypoint is the
	/// path's first cell.
	/// </summary>
	public float angleFromPreviousPointOnPath(Waypoint point)
	{
		int index = path.indexOfCellInPath(point.placement.cell);
		if(index == 0)
		{
			return 0;
		}
		return path.placements[index-1].cell.angleToFaceCell(point.placement.cell);
	}

	public float getSelectedRotation()
	{
		return selectedWaypoint.placement.rot;
	}

	public void moveWaypoint(Waypoint movedWP, GridCell cell)
	{
		movedWP.changeCell(cell);
		generatePath();
		generateCurvedPath();
	}

	/// <summary>
	/// Returns true only when the waypoint actually moved, which needs a selection, a different
	/// cell and isLegalMove to pass.
	/// </summary>
	public bool setSelectedCell(GridCell cell)
	{
		if(selectedWaypoint == waypoints[0])
		{
			return false; //your initial waypoint may not be changed! think "The Sims"!
		}
		else if(isWaypointSelected && selectedWaypoint.placement.cell != cell && isLegalMove(cell)) //move
		{
			selectedWaypoint.changeCell(cell);
			generatePath();
			generateCurvedPath();
			return true;
		}
		return false;
	}

	public GridCell getSelectedCell()
	{
		return selectedWaypoint.placement.cell;
	}

	/// <summary>
	/// Call after moving the selection: if it now shares a cell with a neighbour, that neighbour is
	/// removed and handed back through the out parameter, with before checked ahead of after.
	/// </summary>
	public bool handleMerging(out Waypoint waypointRemoved)
	{
		if(beforeWaypoint != null && beforeWaypoint != selectedWaypoint
			 && selectedWaypoint.placement.cell == beforeWaypoint.placement.cell) //merge 
		{
			waypointRemoved = beforeWaypoint;
			removeBeforeWaypoint();
			return true;
		}
		if(afterWaypoint != null
			 && selectedWaypoint.placement.cell == afterWaypoint.placement.cell) //merge
		{
			waypointRemoved = afterWaypoint;
			removeAfterWaypoint();
			return true;
		}
		waypointRemoved = null;
		return false;
	}

	public int getIndex(Waypoint wp)
	{
		for(int i = 0; i < waypoints.Count; i++)
		{
			if(waypoints[i] == wp)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each leg's A* result drops its first cell because the previous leg already ends there.
	/// Example: waypoints at A and C with A* giving A B C, the path becomes A, B, C with frame
	/// points at 0 and 2. The last placement of each leg takes its waypoint's rotation. Needs at
	/// least one waypoint.
	/// </summary>
	public CharacterPlacementPath generatePath()
	{
		clearTickMarks();
		clearCurveSegments();
		curveSegments = new List<CurvedPath>();
		CharacterPlacementPath newPath = new CharacterPlacementPath();
		newPath.AddPlace(waypoints[0].placement);
		newPath.makeFramePoint(0, false);
		for(int i = 1; i < waypoints.Count; i++) {
			// This local shadows the path field, which is replaced only once every leg has been
			// appended.
			CharacterPlacementPath path = PathHelper.findPathAStar(waypoints[i-1].placement.cell, waypoints[i].placement.cell);
			// Only legs of more than one placement get their own curve segment.
			if(path.Length() > 1) {
				List<CharacterPlacement> placements = path.placements;
				CurvedPath cp = new CurvedPath(placements, true, true);
				curveSegments.Add(cp);
			}
			path.removeFirstCell();
			newPath.AddCellsFromPath(path);
			newPath.lastPlacement().rot = waypoints[i].placement.rot;
			newPath.makeFramePoint(newPath.Length()-1, false);
		}
		path = newPath;
		
		return path;
	}

	public CurvedPath generateCurvedPath()
	{
		curvedPath = new CurvedPath(path.placements, false, true);
		
		return curvedPath;
	}

	public CurvedPath generateCurvedPath(bool useRotations)
	{
		curvedPath = new CurvedPath(path.placements, false, useRotations);
		
		return curvedPath;
	}

	/// <summary>
	/// Removes every waypoint without rebuilding, leaving the list empty; reset keeps the first
	/// waypoint instead.
	/// </summary>
	public void clear()
	{
		clearCurveSegments();
		clearTickMarks();

		while(waypoints.Count > 0)
		{
			removeLastWaypointNoRepath();
		}
	}

	/// <summary>
	/// Releases the markers but keeps the waypoints in the list, still pointing at the pooled
	/// graphics.
	/// </summary>
	public void clearVisuals()
	{
		clearCurveSegments();
		clearTickMarks();

		foreach(Waypoint wp in waypoints)
		{
			wp.graphic.ReturnToPool();
		}
	}

	public void clearCurveSegments()
	{
		foreach(CurvedPath cp in curveSegments)
		{
			cp.destroyLine();
		}
	}

	public void reset()
	{
		clearCurveSegments();
		clearTickMarks();

		while(waypoints.Count > 1)
		{
			removeLastWaypointNoRepath();
		}
	}

	/// <summary>
	/// Hides markers, segment lines and ticks without pooling them, so activeTickMarks and
	/// SetActive can show them again.
	/// </summary>
	public void setInactive()
	{
		foreach(Waypoint wp in waypoints)
		{
			wp.graphic.SetActive(false);
		}
		foreach(CurvedPath cp in curveSegments)
		{
			cp.setDrawnActive(false);
		}
		activeTickMarks(false);
	}

	public float pathLength()
	{
		return path.physicalLength();
	}

	/// <summary>
	/// Returns 0 with fewer than two waypoints, or when secondLastCell resolves to the first
	/// waypoint's cell. Otherwise it sums the step lengths up to that waypoint's cell, or past it
	/// to the first cell with a room after it. Example: steps of 1 to a roomed waypoint cell two
	/// steps in give 2.
	/// </summary>
	public float pathLengthUpToPreviousWaypoint()
	{
		// use secondLastCell() to account for placeholder cells.
		GridCell prevWPCell = null;
		if(waypoints.Count > 1)
		{
			prevWPCell = secondLastCell();
			if(prevWPCell == waypoints[0].placement.cell) // there is only one waypoint that is not a placeholder
			{
				return 0f;
			}
		}
		else
		{
			return 0f;
		}

		float prevLength = 0f;
		bool takeNextNonNullRoom = false;
		for(int i = 1; i < path.placements.Count; i++)
		{
			GridCell prev = path.placements[i-1].cell;
			GridCell next = path.placements[i].cell;
			prevLength += GridCell.LinearDistanceBetweenCells(prev, next);

			if(takeNextNonNullRoom)
			{
				GridCell cell = next;
				if(cell.MyRoom() != null || GameManager.m.doingExtraction())
				{
					return prevLength;
				}
			}
			else if(next == prevWPCell)
			{
				GridCell cell = next;
				if(cell.MyRoom() != null || GameManager.m.doingExtraction())
				{
					return prevLength;
				}
				takeNextNonNullRoom = true;
			}
		}
		
		return prevLength;
	}

	/// <summary>
	/// Sums the path length outside the span from the before waypoint to the after waypoint, that
	/// is, the parts a move of the selection leaves unchanged. Example: path A B C D E F with the
	/// before waypoint at B, the selection at C and the after waypoint at E gives |AB| + |EF|. With
	/// no after waypoint nothing past the selection is counted.
	/// </summary>
	public float pathLengthInUnselectedSections()
	{
		GridCell precedingCell = selectedWaypoint.placement.cell;
		GridCell currCell = selectedWaypoint.placement.cell;
		GridCell nextCell = null;
		bool pastNextWaypoint = false; //into the second section, where only the rotations have changed
		bool selectedWaypointPassed = false;
		if(beforeWaypoint != null)
		{
			precedingCell = beforeWaypoint.placement.cell;
		}
		else
		{
			// With no before waypoint the selection is the first waypoint and the start of the
			// path, so the walk begins inside the span and already past the selection.
			selectedWaypointPassed = true;
		}
		bool betweenWaypoints = path.placements[0].cell == precedingCell ? true : false;
		if(afterWaypoint != null)
		{
			nextCell = afterWaypoint.placement.cell;
		}
		float prevLength = 0f;
		for(int i = 1; i < path.placements.Count; i++)
		{
			GridCell prev = path.placements[i-1].cell;
			GridCell curr = path.placements[i].cell;
			if(pastNextWaypoint)
			{
				prevLength += GridCell.LinearDistanceBetweenCells(prev, curr);
			}
			else if(betweenWaypoints)
			{
				if(selectedWaypointPassed)
				{
					if(curr == nextCell)
					{
						pastNextWaypoint = true; //cross into the second section.
					}
				}
				else if(curr == currCell) //move into waypoint
				{
					selectedWaypointPassed = true;
					if(curr == nextCell)
					{
						pastNextWaypoint = true;
					}
				}
			}
			else
			{
				prevLength += GridCell.LinearDistanceBetweenCells(prev, curr);
				if(curr == precedingCell)
				{
					betweenWaypoints = true;
				}
			}
		}
		return prevLength;
	}

	/// <summary>
	/// First path cell in a room, or the very first cell during extraction; null if no cell
	/// qualifies.
	/// </summary>
	public GridCell earliestAllowedCell()
	{
		for(int i = 0; i < path.placements.Count; i++)
		{
			GridCell cell = path.placements[i].cell;
			if(cell.MyRoom() != null || GameManager.m.doingExtraction())
			{
				return cell;
			}
		}
		return null;
	}

	/// <summary>
	/// Distance along the path to earliestAllowedCell: 0 when the first cell qualifies, and the
	/// full length when no cell does.
	/// </summary>
	public float lengthToEarliestAllowedCell()
	{
		float alLength = 0f;
		if(path.placements[0].cell.MyRoom() != null || GameManager.m.doingExtraction())
		{
			return alLength;
		}
		for(int i = 1; i < path.placements.Count; i++)
		{
			GridCell prev = path.placements[i-1].cell;
			GridCell next = path.placements[i].cell;
			alLength += GridCell.LinearDistanceBetweenCells(prev, next);
			if(next.MyRoom() != null)
			{
				return alLength;
			}
		}
		return alLength;
	}

	public List<GridCell> cellsOnPath()
	{
		List<GridCell> cells = new List<GridCell>();
		foreach(CharacterPlacement cp in path.placements)
		{
			cells.Add(cp.cell);
		}
		return cells;
	}

	/// <summary>
	/// Places up to four ticks at times 1 to 4 on curvedPath for the given speed, stopping at the
	/// first time the curve reports as invalid (past its end). curvedPath must already exist. Each
	/// tick carries a number label as a child, 0.7 units to its side.
	/// </summary>
	public void regenerateTickMarks(float moveSpeed)
	{
		clearTickMarks();

		for(int i = 1; i < 5; i++)
		{
			bool valid = false;
			float rotation = 0f;
			Vector3 position = curvedPath.positionAtTime(i, moveSpeed, out valid, out rotation);

			if(!valid)
			{
				break;
			}

			PathNodeGraphic gr = PoolManager.p.SpawnPooledObject("TickMark", new Vector3(position.x, -0.4f, position.z),
			                                                     Quaternion.identity) as PathNodeGraphic;

			gr.transform.localEulerAngles = new Vector3(0, rotation, 0);
			gr.SetActive(true);
			gr.SetEnabled(true);
			tickMarks.Add(gr);

			TimeTextObject tt = PoolManager.p.SpawnPooledObject("TimeTickText", new Vector3(position.x, -0.4f, position.z),
			                                                    Quaternion.identity) as TimeTextObject;
			tt.transform.parent = gr.transform;
			tt.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			tt.transform.localPosition = new Vector3(0.7f, 0f, 0f);
			tt.transform.localScale = new Vector3(0.1f, 0.2f, 1f);
			tt.setNumber(i + tickMarkStartTime);
			timeTickTexts.Add(tt);
		}
	}

	public void activeTickMarks(bool isActive)
	{
		foreach(PathNodeGraphic gr in tickMarks)
		{
			gr.SetActive(isActive);
		}

		foreach(TimeTextObject tt in timeTickTexts)
		{
			tt.SetActive(isActive);
		}
	}

	/// <summary>
	/// Each label is unparented before it is pooled, so the tick mark and its label go back to
	/// their pools as separate objects.
	/// </summary>
	public void clearTickMarks()
	{
		foreach(PathNodeGraphic gr in tickMarks)
		{
			gr.ReturnToPool();
		}
		foreach(TimeTextObject tt in timeTickTexts)
		{
			tt.transform.parent = null;
			tt.ReturnToPool();
		}

		timeTickTexts.Clear();
		tickMarks.Clear();
	}

	/// <summary>
	/// Each call respawns every marker through toggleArrow, even when its kind is unchanged.
	/// </summary>
	public void showOnlyArrowGraphicsForLastWaypoint()
	{
		if(isWedging)
		{
			showNoArrowGraphics();
			return;
		}

		if(waypoints.Count > 0)
		{
			for(int i = 0; i < waypoints.Count-1; i++)
			{
				waypoints[i].toggleArrow(false);
			}
			lastWaypoint().toggleArrow(true);
		}
	}

	/// <summary>
	/// The last waypoint is left alone, so it keeps whichever marker it already had.
	/// </summary>
	public void showNoArrowGraphics()
	{
		if(waypoints.Count > 0)
		{
			for(int i = 0; i < waypoints.Count-1; i++)
			{
				waypoints[i].toggleArrow(false);
			}

		}
	}
}

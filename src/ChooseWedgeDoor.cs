/*
 * Lets the player pick one reachable cell as a door-wedge target for a character, then passes the
 * resulting path to the owning tactic. initialize turns timeToMove into a distance limit and
 * builds allowedCells. checkChoice runs each frame: on a held press or a tap release, it snaps the
 * touched point to an allowed cell and makes that cell the path's only target. choiceConfirmed
 * writes the finished path into the parent tactic's paths, curved paths and graphics and then
 * assigns AI. choiceCanceled releases the claimed cell and the visuals. wedgeIcons and
 * allowedMoveIndicators hold pooled overlay handles, and both confirm and cancel release them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseWedgeDoor : Choice {
	/// <summary>
	/// Vertical lift in world units added to each allowed-cell particle, so it draws just above the
	/// cell.
	/// </summary>
	public const float allowedCellYOffset = 0.1f;
	
	public WaypointPath waypointPath;
	/// <summary>
	/// Snapshot of the waypoints, taken on confirm or cancel and passed on by the copy constructor.
	/// </summary>
	public List<WaypointPath.Waypoint> backupPath;
	public PlayerCharacter activeCharacter;
	
	public float timeToMove = 5;
	/// <summary>
	/// Set in initialize from currentMaxPathDistance(timeToMove); it bounds the reach search in
	/// resetAllowedCells.
	/// </summary>
	public float pathLengthLimit;
	
	public List<GridCell> allowedCells;
	/// <summary>
	/// Handles returned by UIGridParticles.Set, kept so the same particles can be hidden later.
	/// </summary>
	private List<int> allowedMoveIndicators;
	
	public List<OverlayElement> wedgeIcons;
	
	public Camera gameCam;
	
	/// <summary>
	/// While the character is leaning, the path starts facing the direction held before the lean,
	/// not the current view.
	/// </summary>
	public ChooseWedgeDoor(PlayerCharacter _activeCharacter){
		float dirOfView = _activeCharacter.directionOfView;
		if(_activeCharacter.isLeaning){
			dirOfView = _activeCharacter.directionWhenStartedLeaning;
		}
		waypointPath = new WaypointPath(_activeCharacter.MyGridCell, dirOfView, true);
		waypointPath.isWedging = true;
		activeCharacter = _activeCharacter;
		allowedMoveIndicators = new List<int>();
		gameCam = GameManager.m.gameCamera.camera;
		wedgeIcons = new List<OverlayElement>();
	}
	/// <summary>
	/// Resumes from an earlier choice. The old last cell is unclaimed first so the new path can
	/// pass through it. timeToMove goes back to 5, and backupPath refers to the same list as the
	/// old choice.
	/// </summary>
	public ChooseWedgeDoor(ChooseWedgeDoor oldChoice){
		timeToMove = 5;
		oldChoice.waypointPath.lastCell().unclaim();	//temp unclaim to allow movement through last cell
		waypointPath = new WaypointPath(oldChoice.waypointPath);
		waypointPath.isWedging = true;
		backupPath = oldChoice.backupPath;
		activeCharacter = oldChoice.activeCharacter;
		allowedMoveIndicators = new List<int>();
		gameCam = GameManager.m.gameCamera.camera;
		wedgeIcons = new List<OverlayElement>();
	}
	
	public override void initialize(){
		waypointPath.initialize();
		pathLengthLimit = activeCharacter.currentMaxPathDistance(timeToMove);
		resetAllowedCells();
	}
	
	/// <summary>
	/// Polled each frame while the choice is open. It bails out when the game camera is off and no
	/// UI is hovered, when a choice is already made, while the camera moves, or on multi-touch. A
	/// held press that did not move on first down previews the target continuously. A release
	/// without finger movement repeats the same selection.
	/// </summary>
	public override void checkChoice(){
		GarnotixInput.Tick();
		
		if(!gameCam.enabled && !UICamera.hoveredObject){
			return;
		}
		
		if(choiceMade == true){
			return;
		}
		
		if(GameManager.m.gameCamera.isCameraMoving()){
			return;
		}
		
		if(Input.touchCount > 1){	//no cancel on pinch
			return;
		}
		
		if(GarnotixInput.GetMouseButton() && !UICamera.hoveredObject
			&& !GarnotixInput.FingerMovedOnFirstDown())
		{
			//draw
			RaycastHit hit;
			// Only the passable-grid layer is hit, up to 1000 units from the camera.
			if(Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000, LayerMasks.onlyPassableGrid)){
				GridCell cell = DrawnPath.Vec3ToGridCell(hit.point);
				
				if(cell != null){
					// A touch outside the allowed set snaps to the nearest allowed cell when that
					// cell is under 1.5 units away. A hit 1.2 away snaps; a hit 1.6 away keeps the
					// raw cell, which the Contains test below then rejects.
					if(!allowedCells.Contains(cell)){
						GridCell altCell = DrawnPath.closestCell(hit.point, allowedCells);
						if(altCell != null){
							if(DrawnPath.distanceFromGridCell(hit.point,altCell) < 1.5f){
								cell = altCell;
							}
						}
					}
					// This return leaves the whole method, so the release handling below is
					// skipped for this frame too.
					if(cell.MyRoom() == null){
						return;	//do nothing if not on any room
					}
					if(allowedCells.Contains(cell) && !cell.isClaimed()){
						// The cell is refused when another character still in the game stands on
						// it and has no personalTactic; characters that have one are not checked.
						foreach(PlayerCharacter pc in GameManager.m.playerCharacters){
							if(pc == activeCharacter || pc.isOutOfTheGame()){
								continue;
							}
							if(pc.personalTactic == null){
								if(cell == pc.MyGridCell){
									return;
								}
							}
						}
												
						//add waypoint
						while(waypointPath.waypoints.Count > 1){	//wedge only allows 1 waypoint (the target) at a time
							waypointPath.removeLastWaypoint();
						}
						// Trimming keeps the first waypoint, so the list ends as that waypoint
						// plus this target; legalToConfirm counts on the second entry.
						waypointPath.addWaypoint(cell);
						// Redraws the icons so the new target shows white.
						updateWedgeIcons();

						waypointPath.regenerateTickMarks(activeCharacter.moveSpeed());
						
						// Holds the camera still while the finger drags to pick; the release below
						// frees it.
						GameManager.m.gameCamera.movementClaimed = true;
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
				}
			}
		}
		// The camera claim is dropped on every release, whether or not a cell is picked.
		if(GarnotixInput.GetMouseButtonUp()){
			GameManager.m.gameCamera.movementClaimed = false;
			
			
			//iOS throws out the mouseup after a double click initial finger, just want one up without moving
			if(!GarnotixInput.FingerMovedSinceFirstDown() && !UICamera.hoveredObject)
			{
				RaycastHit hit;
				if(Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000, LayerMasks.onlyPassableGrid)){
					GridCell cell = DrawnPath.Vec3ToGridCell(hit.point);
					
					if(cell != null){
						if(!allowedCells.Contains(cell)){
							GridCell altCell = DrawnPath.closestCell(hit.point, allowedCells);
							if(altCell != null){
								if(DrawnPath.distanceFromGridCell(hit.point,altCell) < 1.5f){
									cell = altCell;
								}
							}
						}
						if(cell.MyRoom() == null){
							return;	//do nothing if not on any room
						}
						if(allowedCells.Contains(cell) && !cell.isClaimed()){
							foreach(PlayerCharacter pc in GameManager.m.playerCharacters){
								if(pc == activeCharacter || pc.isOutOfTheGame()){
									continue;
								}
								if(pc.personalTactic == null){
									if(cell == pc.MyGridCell){
										return;
									}
								}
							}
						
							while(waypointPath.waypoints.Count > 1){	//wedge only allows 1 waypoint (the target) at a time
								waypointPath.removeLastWaypoint();
							}
							waypointPath.addWaypoint(cell);
							updateWedgeIcons();
							
							waypointPath.regenerateTickMarks(activeCharacter.moveSpeed());
							
							NGUI_TacOverlay.tacOverlay.slideInChoices();
						}
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// True once a target has been added after the first waypoint.
	/// </summary>
	public override bool legalToConfirm(){
		return waypointPath.waypoints.Count > 1;
	}
	
	/// <summary>
	/// Order matters. Icons are returned, a backup is taken, the path, its curve and its tick marks
	/// are generated, then the results are stored in parentTactic and the last cell is claimed.
	/// assignAI runs last because it reads paths[0] and curvedPaths[0].
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true){
	
		if(!legalToConfirm()){
			ScDebug.Log("not legal to confirm");
			return;
		}	//have to choose atleast one waypoint
		
		foreach(OverlayElement icon in wedgeIcons){
			icon.gameObject.SetActive(false);
			icon.GetComponent<PooledObject>().ReturnToPool();
		}
		wedgeIcons.Clear();
		
		if(confirmAudio){
			AudioController.Play(activeCharacter.voiceType+"Confirm", 0.7f, 0.1f);
		}
		// The backup is taken before generatePath, so it holds the waypoints as picked.
		backupPath = waypointPath.backupWaypoints();
		waypointPath.generatePath();
		waypointPath.generateCurvedPath(false);
		waypointPath.regenerateTickMarks(activeCharacter.moveSpeed());
		
		waypointPath.setInactive();
		
		for(int i=0; i < allowedMoveIndicators.Count; i++){
			UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
		}
		
		// The tactic's graphics list is created here if it has none.
		if(parentTactic.graphics == null){
			parentTactic.graphics = new List<PathNodeGraphic>();
		}
		foreach(WaypointPath.Waypoint way in waypointPath.waypoints){
			parentTactic.graphics.Add(way.graphic);
		}
		
		choiceMade = true;
		parentTactic.curvedPaths = new CurvedPath[1];
		parentTactic.curvedPaths[0] = waypointPath.curvedPath;
		parentTactic.paths = new CharacterPlacementPath[1];
		parentTactic.paths[0] = waypointPath.path;
		parentTactic.targetFriendlies = new PlayerCharacter[1];
		parentTactic.targetFriendlies[0] = activeCharacter;
		
		// A claimed cell drops out of later allowed sets, because both resetAllowedCells and
		// TacticHelper.isWedgeDoorAvailable skip claimed cells.
		waypointPath.path.claimLastCell();
		
		if(waypointPath.pathLength() <= 1){
			GameManager.m.makeCurrSoldierPathsLegal();	//nobody move if no one moving anywhere
		}
		
		GameManager.m.gameCamera.allowCameraMovement = true;
		
		parentTactic.assignAI();
	}
	
	/// <summary>
	/// Unclaims only the cell recorded on the generated path, if there is one. The waypoints are
	/// kept in backupPath for the copy constructor.
	/// </summary>
	public override void choiceCanceled(){
		base.choiceCanceled();
		
		foreach(OverlayElement icon in wedgeIcons){
			icon.gameObject.SetActive(false);
			icon.GetComponent<PooledObject>().ReturnToPool();
		}
		wedgeIcons.Clear();
		
		backupPath = waypointPath.backupWaypoints();
		
		CharacterPlacementPath p = waypointPath.path;
		if(p != null){
			if(p.claimedCell != null){
				p.claimedCell.unclaim();
			}
			waypointPath.clearVisuals();
		}
		
		for(int i=0; i < allowedMoveIndicators.Count; i++){
			UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
		}
		
	}
	
	/// <summary>
	/// Returns every current icon to the pool and spawns one per allowed cell: white for the path's
	/// last cell, grey for the rest. Six allowed cells give six icons, with at most one white.
	/// </summary>
	private void updateWedgeIcons(){
	
		foreach(OverlayElement icon in wedgeIcons){
			icon.GetComponent<PooledObject>().ReturnToPool();
		}
		wedgeIcons.Clear();

		foreach(GridCell cell in allowedCells){
			if(cell == waypointPath.lastCell()){
				wedgeIcons.Add(OverlayManager.m.SpawnDoorWedgeIcon(cell.position, Color.white));
			}else{
				wedgeIcons.Add(OverlayManager.m.SpawnDoorWedgeIcon(cell.position, Color.grey));
			}
		}
		
	}

	/// <summary>
	/// Rebuilds the allowed set. It clears old icons and particles, gathers cells reachable within
	/// pathLengthLimit from the character's cell, and drops claimed ones. It then enables each
	/// cell's world collider, shows one particle per cell and redraws the icons.
	/// </summary>
	private void resetAllowedCells(){
		
		foreach(OverlayElement icon in wedgeIcons){
			icon.GetComponent<PooledObject>().ReturnToPool();
		}
		wedgeIcons.Clear();
	
		for(int i=0; i < allowedMoveIndicators.Count; i++){
			UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
		}
		allowedMoveIndicators.Clear();

		allowedCells = activeCharacter.MyGridCell.reachableCells(pathLengthLimit, true, true);
		clearClaimedFromAllowedCells();
				
		List<GridCell> pathCells = waypointPath.cellsOnPath();
		
		foreach(GridCell allowedCell in allowedCells){
			if(allowedCell.gridCellWorld != null){
				allowedCell.gridCellWorld.collider.enabled = true;
			}
			
			allowedMoveIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedMoveCell, allowedCell.position+new Vector3(0,allowedCellYOffset,0)));
		}
		
		updateWedgeIcons();
	}
	
	/// <summary>
	/// Removal happens in a second loop, because removing from a List during foreach over it throws
	/// InvalidOperationException.
	/// </summary>
	public void clearClaimedFromAllowedCells(){
		List<GridCell> cellsToRemove = new List<GridCell>();
		foreach(GridCell cell in allowedCells){
			if(cell.isClaimed()){
				cellsToRemove.Add(cell);
			}
		}
		foreach(GridCell cell in cellsToRemove){
			allowedCells.Remove(cell);
		}
	}
	
}

/*
 * Lets the player plan one character's sprint by placing, dragging and turning waypoints on the
 * grid, then hands the finished path to the parent tactic. checkChoice runs every frame. On a
 * press it adds, selects or drags a waypoint. On release it either finishes a move or starts or
 * ends turning the last waypoint's facing. After each edit, resetAllowedCells recomputes the
 * reachable cells and their indicators from pathLengthLimit, so initialize has to run before any
 * input is handled. Each edit is pushed as a WaypointAction onto the nested UndoManager, and
 * undoLastAction pops and reverses it. choiceConfirmed bakes the path and claims its last cell,
 * while choiceCanceled unclaims that cell and clears the visuals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the path being edited, the cells it may reach, and the particle handles that must be
/// hidden before a fresh set replaces them.
/// </summary>
public class ChooseSprintPath : Choice
{
    /// <summary>
    /// The copy constructor reuses this same instance, so the undo history carries over when a
    /// choice is rebuilt from an older one.
    /// </summary>
    public UndoManager undoManager;

    public WaypointPath waypointPath;
    /// <summary>
    /// A snapshot from backupWaypoints, taken on confirm, on cancel and after the path is made
    /// legal. The copy constructor passes it on by reference.
    /// </summary>
    public List<WaypointPath.Waypoint> backupPath;
	
	/// <summary>
	/// Set only by the constructor that seeds a second waypoint. makeWaypointPathLegal uses it to
	/// put an endpoint back near this cell when trimming leaves fewer than two waypoints.
	/// </summary>
	public GridCell requiredSecondCell;

    public PlayerCharacter activeCharacter;
	
	/// <summary>
	/// Equals currentMaxPathDistance(timeToMove) times speedFactor. For example, a distance of 8
	/// with factor 1.5 allows 12.
	/// </summary>
	public float pathLengthLimit;

    /// <summary>
    /// Stays null until resetAllowedCells first runs. checkChoice, addWaypoint and closestLegalCell
    /// all read it, which is why initialize must come before input handling.
    /// </summary>
    public List<GridCell> allowedCells;
	/// <summary>
	/// True from startRotation until endRotation. While it is set, a held press turns the selected
	/// waypoint instead of moving cells, and resetAllowedCells shows cells reachable from the last
	/// cell.
	/// </summary>
	private bool rotatingCharacter;
	private bool waitingToRotateGuy;
    public float keyframeTimer;

    /// <summary>
    /// Handles returned by UIGridParticles.Instance.Set. They are kept so the same indicators can
    /// be hidden later.
    /// </summary>
    private List<int> allowedMoveIndicators;
    private List<int> allowedViewIndicators;

    /// <summary>
    /// Scales both the distance budget and the speed used for tick marks, so the sprint reaches
    /// farther and its marks are spaced for the faster pace.
    /// </summary>
    public float speedFactor = 1.5f;
    public float timeToMove = 5.0f;
    /// <summary>
    /// Lifts the cell indicators slightly above the cell position.
    /// </summary>
    public const float allowedCellYOffset = 0.1f;
    public const float timeForKeyFrame = .6f;
    /// <summary>
    /// In degrees. updateRotation redraws the view cells only when the facing has moved more than
    /// this from lastRotation.
    /// </summary>
    private const float rotChangeThreshold = 1f;

    public Camera gameCam;

    private PlayerCharacter guySelecting;

    /// <summary>
    /// Overlay icons shared through GameManager. updateCoverIcons places them above the path's last
    /// cell.
    /// </summary>
    private OverlayElement fullCoverIcon;
    private UISprite fullCoverIconGraphic;
    private OverlayElement halfCoverIcon;
    private UISprite halfCoverIconGraphic;
    private OverlayElement bombIcon;
    private OverlayElement extractionIcon;
    private UISprite bombIconGraphic;
    private UISprite extractionIconGraphic;

    /// <summary>
    /// Starts the path at the character's cell. If the character is leaning, it uses the facing
    /// from when the lean started instead of the current view direction.
    /// </summary>
    public ChooseSprintPath(PlayerCharacter _activeCharacter)
    {
		float rotation = _activeCharacter.directionOfView;
		
		if (_activeCharacter.isLeaning){
			rotation = _activeCharacter.directionWhenStartedLeaning;
		}
        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, rotation, true);

        undoManager = new UndoManager();
		
		activeCharacter = _activeCharacter;
       
        allowedMoveIndicators = new List<int>();
        allowedViewIndicators = new List<int>();

        // The same camera and icon caching is repeated in all three constructors.
        gameCam = GameManager.m.gameCamera.camera;
        fullCoverIcon = GameManager.m.fullCoverIcon;
        halfCoverIcon = GameManager.m.halfCoverIcon;
		fullCoverIconGraphic = fullCoverIcon.GetComponent<UISprite>();
		halfCoverIconGraphic = halfCoverIcon.GetComponent<UISprite>();
        bombIcon = GameManager.m.bombIcon;
        extractionIcon = GameManager.m.extractionIcon;
        bombIconGraphic = bombIcon.GetComponent<UISprite>();
        extractionIconGraphic = extractionIcon.GetComponent<UISprite>();
    }

    /// <summary>
    /// Builds a path already seeded with a second waypoint at secondWaypointCell facing
    /// secondRotation, and records that cell as required.
    /// </summary>
    public ChooseSprintPath(PlayerCharacter _activeCharacter, GridCell secondWaypointCell, float secondRotation)
    {
        undoManager = new UndoManager();
        timeToMove = 5.0f;
        float rotation = _activeCharacter.directionOfView;
		if (_activeCharacter.isLeaning){
			rotation = _activeCharacter.directionWhenStartedLeaning;
		}
        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, rotation, secondWaypointCell, secondRotation, true);
        requiredSecondCell = secondWaypointCell;
        activeCharacter = _activeCharacter;

        allowedMoveIndicators = new List<int>();
        allowedViewIndicators = new List<int>();

        gameCam = GameManager.m.gameCamera.camera;
        fullCoverIcon = GameManager.m.fullCoverIcon;
        halfCoverIcon = GameManager.m.halfCoverIcon;
        fullCoverIconGraphic = fullCoverIcon.GetComponent<UISprite>();
        halfCoverIconGraphic = halfCoverIcon.GetComponent<UISprite>();
        bombIcon = GameManager.m.bombIcon;
        extractionIcon = GameManager.m.extractionIcon;
        bombIconGraphic = bombIcon.GetComponent<UISprite>();
        extractionIconGraphic = extractionIcon.GetComponent<UISprite>();
    }

    /// <summary>
    /// Rebuilds a choice from an earlier one. The old path's last cell is unclaimed first so it is
    /// not left reserved, and the waypoints go through WaypointPath's copy constructor.
    /// </summary>
    public ChooseSprintPath(ChooseSprintPath oldChoice)
    {
        undoManager = oldChoice.undoManager;
        timeToMove = 5.0f;
        oldChoice.waypointPath.lastCell().unclaim();
        waypointPath = new WaypointPath(oldChoice.waypointPath);
		requiredSecondCell = oldChoice.requiredSecondCell;
        backupPath = oldChoice.backupPath;
		activeCharacter = oldChoice.activeCharacter;

        allowedMoveIndicators = new List<int>();
        allowedViewIndicators = new List<int>();

        gameCam = GameManager.m.gameCamera.camera;
        fullCoverIcon = GameManager.m.fullCoverIcon;
        halfCoverIcon = GameManager.m.halfCoverIcon;
        fullCoverIconGraphic = fullCoverIcon.GetComponent<UISprite>();
        halfCoverIconGraphic = halfCoverIcon.GetComponent<UISprite>();
        bombIcon = GameManager.m.bombIcon;
        extractionIcon = GameManager.m.extractionIcon;
        bombIconGraphic = bombIcon.GetComponent<UISprite>();
        extractionIconGraphic = extractionIcon.GetComponent<UISprite>();
    }

	/// <summary>
	/// The order matters here: pathLengthLimit must be set before resetAllowedCells, because the
	/// reachable distance is derived from it.
	/// </summary>
	public override void initialize(){
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(true);
        waypointPath.initialize();
        pathLengthLimit = activeCharacter.currentMaxPathDistance(timeToMove) * speedFactor;
        resetAllowedCells();
	}

	public override void checkChoice(){
        // Input is ticked first so that every query below sees this frame's state.
        GarnotixInput.Tick();
		
		// Ignores input while the game camera is off, unless the pointer is over UI.
		if (!gameCam.enabled && !UICamera.hoveredObject){
			return;
		}
        if (choiceMade){
            return;
        }
		
		// No edits happen while the camera is still moving.
		if (GameManager.m.gameCamera.isCameraMoving()){
			return;
		}
        // The icons are refreshed before the multi-touch check, so they keep following the last
        // cell during two-finger gestures.
        updateCoverIcons();
        
		// Two or more touches are a camera gesture, so the path is left alone.
		if (Input.touchCount > 1){
			return;
		}
        // While turning, a held press off the UI claims camera movement so the drag rotates the
        // facing instead of panning.
        if (rotatingCharacter && GarnotixInput.GetMouseButton() && !(bool)UICamera.hoveredObject)
        {
            GameManager.m.gameCamera.movementClaimed = true;
            updateRotation();
        }
		else {
            RaycastHit hit;
			// Press phase. The button is held, the pointer is not over UI, the finger has not
			// moved since first down, and a ray hits passable grid within 1000 units.
			if (GarnotixInput.GetMouseButton() && !(bool)UICamera.hoveredObject && !GarnotixInput.FingerMovedOnFirstDown() && Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit,1000.0f,LayerMasks.onlyPassableGrid)){
				GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
				
				// Snaps near-misses onto an allowed cell or a path cell, as described at
				// closestLegalCell.
				hitCell = closestLegalCell(hitCell, hit.point);
				
				if (hitCell != null){
					
					// A cell outside every room is accepted only during extraction, and only if it
					// lies inside the extraction zone.
					if (hitCell.MyRoom() == null){
						if (!GameManager.m.doingExtraction()){
							return;
						}
						else if (!GameManager.m.extractionZone.IsCellWithinZone(hitCell)){
							return;
						}
					}
					
					
					// A waypoint is already selected, so the press drags it onto hitCell as long
					// as that cell is allowed.
					if (waypointPath.isWaypointSelected){
						if (allowedCells.Contains(hitCell)){
							GameManager.m.gameCamera.movementClaimed = true;
							// The endpoint cannot land on a claimed cell, or on the cell of
							// another character still in the game who has no personalTactic.
							if (waypointPath.isLastWaypointSelected()){
								if (hitCell.isClaimed()){
									return;
								}
								
								foreach (PlayerCharacter enemyGuy in GameManager.m.playerCharacters){
									if (enemyGuy == activeCharacter || enemyGuy.isOutOfTheGame()){
										continue;
									}
									if (enemyGuy.personalTactic == null && hitCell == enemyGuy.MyGridCell){
										return;
									}
								}
							}
							
	                        // Tick marks and choices refresh only when setSelectedCell reports
	                        // that it accepted the cell.
	                        if (waypointPath.setSelectedCell(hitCell))
	                        {
	                            waypointPath.regenerateTickMarks(sprintSpeed());
	                            NGUI_TacOverlay.tacOverlay.slideInChoices();
	                        }
						}
					}
                    else
                    {
                        // With nothing selected, the press either picks the waypoint on hitCell or
                        // adds a new one there. Pressing the character's own cell deselects
                        // instead, so the start waypoint is never dragged.
                        WaypointPath.Waypoint selectedWaypoint = waypointPath.selectWaypoint(hitCell);
                        if (selectedWaypoint == null)
                        {
                            addWaypoint(hitCell);
                        }
                        else if (hitCell != activeCharacter.MyGridCell)
                        {
                            // Records the waypoint and the pressed cell, so that moveDone can
                            // later tell whether the drag ended somewhere else.
                            undoManager.startedMoving(selectedWaypoint, hitCell);
                            GameManager.m.gameCamera.movementClaimed = true;

                            resetAllowedCells();

                            waypointPath.regenerateTickMarks(sprintSpeed());
                            NGUI_TacOverlay.tacOverlay.slideInChoices();
                        }
                        else
                        {
                            waypointPath.unselectWaypoint();
                        }
                    }
				}
			}
		}

        // Release phase.
        if (GarnotixInput.GetMouseButtonUp()){
			
			// movementClaimed means this press edited the path. Depending on what was selected,
			// the release ends a rotation, starts turning the endpoint, or commits a middle
			// waypoint's move. It then returns so the tap handling below does not also run.
			if (GameManager.m.gameCamera.movementClaimed){
				GameManager.m.gameCamera.movementClaimed = false;
                if (waypointPath.isWaypointSelected)
                {
					if (rotatingCharacter){
						
						endRotation();
					}
                    else if (waypointPath.selectedWaypoint == waypointPath.lastWaypoint())
                    {
                        startRotation();
                    }
                    else
                    {
						movePlaced();
                    }
					
					NGUI_TacOverlay.tacOverlay.slideInChoices();
                    return;
					
                }
			}
            RaycastHit hit;
            // A plain tap with nothing selected and no finger movement since first down.
            if (waypointPath.isWaypointSelected == false && !GarnotixInput.FingerMovedSinceFirstDown() && !UICamera.hoveredObject && Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000.0f, LayerMasks.onlyPassableGrid))
            {
				GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
				
				hitCell = closestLegalCell(hitCell, hit.point);
				
				if (hitCell != null){
	                // Tapping the endpoint starts turning it, while tapping any other waypoint
	                // just deselects it. affectedWaypoint is cleared so no move or merge is
	                // recorded for a tap.
	                WaypointPath.Waypoint selectWaypoint = waypointPath.selectWaypoint(hitCell);
	                if (selectWaypoint != null)
	                {
                        undoManager.affectedWaypoint = null;

	                    NGUI_TacOverlay.tacOverlay.slideInChoices();

	                    waypointPath.regenerateTickMarks(sprintSpeed());

	                    if (selectWaypoint == waypointPath.lastWaypoint())
	                    {
	                        startRotation();
	                    }
	                    else
	                    {
	                        waypointPath.unselectWaypoint();

                            resetAllowedCells();
	                    }
	                }
	                else
	                {
	                    // Clears the selection first, so a non-null selectedWaypoint afterwards
	                    // means addWaypoint selected the new waypoint.
	                    waypointPath.selectedWaypoint = null;
	                    addWaypoint(hitCell);
	                    if (waypointPath.selectedWaypoint != null)
	                    {
                            // addedWaypoint left the new waypoint pending as a move, and a
                            // tap-added waypoint is not a move, so the pending state is dropped.
                            undoManager.affectedWaypoint = null;
	                        if (waypointPath.isLastWaypointSelected())
	                        {
	                            startRotation();
	                        }
	                        else
	                        {
	                            movePlaced();
	                        }
	                        NGUI_TacOverlay.tacOverlay.slideInChoices();
	                    }
	                }
				}
            }
        }
		
	}
	
	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, a cell is accepted if it is allowed and unclaimed,
	/// or if it is already on the path. The same check against stationary characters as in
	/// checkChoice then applies.
	/// </summary>
	private void addWaypoint(GridCell hitCell){
        if (allowedCells.Contains(hitCell) && !hitCell.isClaimed() || waypointPath.isOnPath(hitCell)){
			
			foreach (PlayerCharacter enemyGuy in GameManager.m.playerCharacters){
				if (enemyGuy == activeCharacter || enemyGuy.isOutOfTheGame()){
					continue;
				}
				if (enemyGuy.personalTactic == null && hitCell == enemyGuy.MyGridCell){
					return;
				}
			}

            waypointPath.addWaypoint(hitCell);

            // Pushes an add and also starts a pending move from the new cell, so a drag right
            // after adding is recorded as a reposition.
            undoManager.addedWaypoint(waypointPath.selectedWaypoint);

            resetAllowedCells();

            waypointPath.regenerateTickMarks(sprintSpeed());
            GameManager.m.gameCamera.movementClaimed = true;

            NGUI_TacOverlay.tacOverlay.slideInChoices();
        }
	}

    public override bool legalToConfirm()
    {
		return true;
    }
	
	/// <summary>
	/// An active rotation is ended first, which records its facing change and hides the view
	/// indicators before the path is baked.
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true){
		if (!legalToConfirm())
        {
            ScDebug.Log("not legal to confirm");
			return;	
		}
		if (rotatingCharacter){
			endRotation();
		}
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        if (confirmAudio == true)
        {
            AudioController.Play(activeCharacter.voiceType + "Confirm", .7f, allowedCellYOffset);
        }

        // The backup is taken before generatePath and generateCurvedPath rebuild the path.
        backupPath = waypointPath.backupWaypoints();
        waypointPath.generatePath();
        waypointPath.generateCurvedPath(false);

        waypointPath.regenerateTickMarks(sprintSpeed());

        waypointPath.setInactive();
		
		for (int i = 0; i < allowedMoveIndicators.Count; i ++){
			UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
		}


        // The tactic's graphics list is created if missing, and each waypoint's graphic is added
        // to it so the tactic holds them once the choice is finished.
        if (parentTactic.graphics == null)
            parentTactic.graphics = new List<PathNodeGraphic>();

        foreach (WaypointPath.Waypoint waypoint in waypointPath.waypoints)
        {
            parentTactic.graphics.Add(waypoint.graphic);
        }

        fullCoverIconGraphic.enabled = false;
        halfCoverIconGraphic.enabled = false;
        bombIcon.enabled = false;

        choiceMade = true;
		
		// A sprint yields exactly one curved path, one placement path and one target, which is the
		// active character.
		parentTactic.curvedPaths = new CurvedPath[1];
		parentTactic.curvedPaths[0] = waypointPath.curvedPath;
		
		parentTactic.paths = new CharacterPlacementPath[1];
		parentTactic.paths[0] = waypointPath.path;
		
		parentTactic.targetFriendlies = new PlayerCharacter[1];
		parentTactic.targetFriendlies[0] = activeCharacter;
		// Claiming the end cell means clearClaimedFromAllowedCells removes it for other
		// characters' paths.
		waypointPath.path.claimLastCell();
		
		GameManager.m.gameCamera.allowCameraMovement = true;
		
		if (waypointPath.pathLength() <= 1){
			GameManager.m.makeCurrSoldierPathsLegal();
		}
		
		parentTactic.assignAI();
	}
	
	/// <summary>
	/// Places the icons 2 units above the path's last cell. Cover icons follow the cell's cover
	/// flags, and the bomb or extraction icon, when shown, hides both cover icons so only one icon
	/// sits at that spot.
	/// </summary>
	private void updateCoverIcons(){

		GridCell cell = waypointPath.lastCell();
		
		fullCoverIcon.worldPosition = cell.position + new Vector3(0,2,0);
		
		fullCoverIconGraphic.enabled = cell.hasFullCover;

		halfCoverIcon.worldPosition = fullCoverIcon.worldPosition;

		halfCoverIconGraphic.enabled = cell.hasHalfCover;
		
		
		if (GameManager.m.doingBombDefusal()){
			bombIcon.worldPosition = cell.position + new Vector3(0,2,0);
            bombIconGraphic.enabled = cell.isAdjacentToVisibleBomb;

            if (bombIconGraphic.enabled)
            {
                halfCoverIconGraphic.enabled = false;
                fullCoverIconGraphic.enabled = false;
            }
		}
		else if (GameManager.m.doingExtraction()){
			extractionIcon.worldPosition = cell.position + new Vector3(0,2,0);
            extractionIconGraphic.enabled = GameManager.m.extractionZone.IsCellWithinZone(cell);

            if (extractionIconGraphic.enabled)
            {
                halfCoverIconGraphic.enabled = false;
                fullCoverIconGraphic.enabled = false;
            }
		}
	}

    /// <summary>
    /// Commits the drag of a non-final waypoint. The dragged waypoint's index is read before
    /// handleMerging, which may remove a waypoint and shift indices. A merge is recorded as a
    /// removal at that index, and otherwise a reposition is recorded if the cell changed.
    /// </summary>
    private void movePlaced()
    {
        if (undoManager.affectedWaypoint != null)
        {
            WaypointPath.Waypoint removedWaypoint = null;
            int indexOfRemovedWaypoint = waypointPath.getIndex(undoManager.affectedWaypoint);
            if (waypointPath.handleMerging(out removedWaypoint))
            {
                waypointPath.regenerateTickMarks(sprintSpeed());
                undoManager.moveMerged(removedWaypoint, indexOfRemovedWaypoint);
            }
            else
            {
                undoManager.moveDone();
            }
        }
        
        waypointPath.unselectWaypoint();

        resetAllowedCells();
		
		GameManager.m.gameCamera.allowCameraMovement = true;
    }
	
    /// <summary>
    /// Turns the screen-space drag direction into a world facing. For example, dragging straight
    /// right gives 90 degrees from screen-up, and with camera yaw 45 that becomes 135. Dragging
    /// left gives 360 - 90 = 270, plus 45 = 315.
    /// </summary>
    private void updateRotation()
    {
		GridCell curCell = waypointPath.firstWaypoint().placement.cell;

        curCell = waypointPath.getSelectedCell();
        Vector3 directionDragged = GarnotixInput.lastPosition - gameCam.WorldToScreenPoint(curCell.position);
        // WorldToScreenPoint puts depth in z, so z is dropped to compare only the on-screen
        // direction.
        directionDragged.z = 0;

        // When the pointer sits exactly over the cell there is no direction to turn toward.
        if (directionDragged == Vector3.zero)
        {
            return;
        }
        float angle = Vector3.Angle(Vector3.up, directionDragged);
        float anglesToAdd = GameManager.m.gameCamera.transform.eulerAngles.y;
        if (directionDragged.x < 0)
        {
            angle = 360 - angle;
        }
        angle += anglesToAdd;
        // The sum lies in 0 to 720, since Vector3.Angle is at most 180 and eulerAngles.y is under
        // 360, so this wraps it back into 0 to 360.
        for (; angle >= 360; angle -= 360)
        {
        }

        waypointPath.setSelectedRotation(angle);
        // The costly view-cell redraw runs only when the finger moved this frame and the facing
        // changed beyond the threshold.
        if (GarnotixInput.fingerOneDelta != Vector3.zero && Mathf.Abs(angle - lastRotation) > rotChangeThreshold)
        {
            DisplayViewableCells();
        }
    }
	
    /// <summary>
    /// Opens the facing editor for the selected waypoint, or for the first waypoint when none is
    /// selected. Any pending move is committed first, with the same merge handling as movePlaced.
    /// </summary>
    private void startRotation()
    {
        if (undoManager.affectedWaypoint != null)
        {
            WaypointPath.Waypoint removedWaypoint = null;
            int indexOfRemovedWaypoint = waypointPath.getIndex(undoManager.affectedWaypoint);
            if (waypointPath.handleMerging(out removedWaypoint))
            {
                waypointPath.regenerateTickMarks(activeCharacter.moveSpeed());
                undoManager.moveMerged(removedWaypoint, indexOfRemovedWaypoint);
            }
            else
            {
                undoManager.moveDone();
            }
        }
        GridCell curCell = waypointPath.firstWaypoint().placement.cell;
        float curRot = waypointPath.firstWaypoint().placement.rot;
        if (waypointPath.isWaypointSelected)
        {
            curCell = waypointPath.getSelectedCell();
            curRot = waypointPath.getSelectedRotation();
            if (waypointPath.selectedWaypoint != null)
            {
                // The rotation compass meshes are switched on only when the selected waypoint's
                // graphic has a compass.
                if (waypointPath.selectedWaypoint.graphic.rotationCompass != null)
                {
                    waypointPath.selectedWaypoint.graphic.rotationCompass.ToggleMeshes(true);
                }
            }
        }
        // Seeding lastRotation with the starting facing makes updateRotation's threshold compare
        // against it.
        lastRotation = curRot;
        undoManager.startedRotating(waypointPath.selectedWaypoint, curRot);
        rotatingCharacter = true;
		// The camera is locked so the drag turns the character instead of panning.
		GameManager.m.gameCamera.allowCameraMovement = false;

        resetAllowedCells();
        DisplayViewableCells();
		
		// During extraction, a waypoint outside every room ends turning immediately, so no facing
		// is chosen there.
		if (GameManager.m.doingExtraction() && curCell.MyRoom() == null){
			endRotation();
		}
    }

    /// <summary>
    /// rotationDone pushes a redirect only if the facing changed. rotatingCharacter is cleared
    /// before resetAllowedCells so the normal cell rules apply again.
    /// </summary>
    private void endRotation()
    {
        undoManager.rotationDone();
		GameManager.m.gameCamera.allowCameraMovement = true;
        rotatingCharacter = false;
        waypointPath.unselectWaypoint();

        resetAllowedCells();

        stopShowingVisibleCells();
    }
    public void stopShowingVisibleCells()
    {
        // The list is cleared after hiding, so no handle is hidden twice.
        for (int i = 0; i < allowedViewIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedViewIndicators[i]);
        }
        allowedViewIndicators.Clear();
    }
	
	public List<GridCell> viewableCells;
	private float lastRotation;
    /// <summary>
    /// Shows the cells the endpoint would see, but only while the last waypoint is selected. Closed
    /// doors along the path, plus at most one closed adjacent door within 22.5 degrees of the
    /// facing, are opened temporarily so visibility is computed as if the character passes or opens
    /// them. Their states, including wedged, are restored at the end.
    /// </summary>
    public void DisplayViewableCells(){
        stopShowingVisibleCells();
		GridCell originCell = null;
		GridCell firstCell = waypointPath.getSelectedCell();
		float thisRotation = waypointPath.getSelectedRotation();
		
		lastRotation = thisRotation;
		
		List<GridCell> openedCells = new List<GridCell>();
		
		
		
		foreach (CharacterPlacement cp in waypointPath.path.placements){
			if (cp.cell.isDoorClosed()){
				openedCells.Add(cp.cell);
				cp.cell.wasWedged = cp.cell.myDoorState == GridCell.doorState.Wedged;
				cp.cell.myDoorState = GridCell.doorState.Open;
			}
		}
		
		if (waypointPath.isLastWaypointSelected()){
			
			// The break after the first door in view means only one adjacent door is opened.
			List<GridCell> adjCells = firstCell.GetAdjacentCells(false, true);
			foreach (GridCell adjCell in adjCells){
				if (adjCell.isDoorClosed()){
					float angle = firstCell.angleToFaceCell(adjCell);
					
					if (!activeCharacter.isAngleOutOfView(angle,thisRotation, 22.5f)){
                        openedCells.Add(adjCell);
                        adjCell.wasWedged = adjCell.myDoorState == GridCell.doorState.Wedged;
                        adjCell.myDoorState = GridCell.doorState.Open;
						break;
                    }
				}
			}
			
			// This is the cell to lean into for cover at this facing, standing first and then
			// crouching. It stays null if neither applies and is passed to visibleCells as the
			// origin.
			originCell = firstCell.cellLeaningIntoForCover(thisRotation);
			
			if (originCell == null){
				originCell = firstCell.cellLeaningIntoForCoverCrouching(thisRotation);
				
			}
			
			viewableCells = FieldOfViewHelper.visibleCells(firstCell,originCell,activeCharacter.angleOfView,thisRotation,activeCharacter.maxVisionDistance);

            foreach (GridCell viewableCell in viewableCells)
            {
                allowedViewIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedViewCell, viewableCell.position + new Vector3(0, allowedCellYOffset, 0)));
            }

		}
		
		// Puts each door back as wedged or closed and resets wasWedged, so no door state leaks out
		// of this preview.
		foreach (GridCell cell in openedCells){
			if (cell.wasWedged){
                cell.myDoorState = GridCell.doorState.Wedged;
				
			}
			else {
				cell.myDoorState = GridCell.doorState.Closed;
			}
			
			cell.wasWedged = false;
		}
		
		
	}
	/// <summary>
	/// For example, a move speed of 4 times 1.5 gives 6.
	/// </summary>
	public float sprintSpeed(){
		return activeCharacter.moveSpeed()*speedFactor;
	}



    /// <summary>
    /// A backup is taken before the visuals are cleared, and any rotation is ended. The claimed end
    /// cell is released so other characters can use it again.
    /// </summary>
    public override void choiceCanceled()
    {
        base.choiceCanceled();
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        backupPath = waypointPath.backupWaypoints();
        if (rotatingCharacter)
        {
            endRotation();
        }
        CharacterPlacementPath cpath = waypointPath.path;
        if (cpath != null)
        {
            if (cpath.claimedCell != null)
            {
                cpath.claimedCell.unclaim();
            }
            waypointPath.clearVisuals();
        }
        fullCoverIconGraphic.enabled = false;
        halfCoverIconGraphic.enabled = false;
        bombIconGraphic.enabled = false;
        extractionIconGraphic.enabled = false;
        for (int i = 0; i < allowedMoveIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
        }
    }

    /// <summary>
    /// Rebuilds allowedCells for the current selection. When the first waypoint is selected, no
    /// cells are allowed and the start stays fixed. When the last waypoint is selected, the
    /// endpoint may go wherever the remaining budget reaches from the second-last cell.
    /// </summary>
    private void resetAllowedCells()
    {
        for (int i = 0; i < allowedMoveIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
        }
        allowedMoveIndicators.Clear();
        if (waypointPath.isWaypointSelected && !rotatingCharacter)
        {
            if (waypointPath.isFirstWaypointSelected())
            {
                allowedCells = new List<GridCell>();
            }
            else if (waypointPath.isLastWaypointSelected())
            {
                float lengthSoFar = waypointPath.pathLengthUpToPreviousWaypoint();
                allowedCells = waypointPath.secondLastCell().reachableCells(pathLengthLimit - lengthSoFar, false, true);
                clearClaimedFromAllowedCells();
            }
            else
            {
                allowedCells = new List<GridCell>();
                // A middle waypoint must stay reachable both from the waypoint before it and from
                // the waypoint after it. For example, with a limit of 12 and 5 used by other
                // sections, 7 remains: a cell 3 from the previous waypoint and 4 from the next one
                // fits, but 3 and 5 does not.
                float lengthSoFar = waypointPath.pathLengthInUnselectedSections();

                GridCell cellToUseAsStart = waypointPath.beforeWaypoint.placement.cell;
                // When the previous waypoint lies outside every room and this is not an
                // extraction, the search starts from earliestAllowedCell, and the length to reach
                // it is counted as already used.
                if (cellToUseAsStart.MyRoom() == null && !GameManager.m.doingExtraction())
                {
                    cellToUseAsStart = waypointPath.earliestAllowedCell();
                    lengthSoFar += waypointPath.lengthToEarliestAllowedCell();
                }
                float remainingDistance = pathLengthLimit - lengthSoFar;
                List<GridCell> potentialCells = cellToUseAsStart.reachableCells(pathLengthLimit - lengthSoFar, false, true);

                foreach (GridCell potentialCell in potentialCells)
                {
                    // The second search overwrites pathfindingDistanceSoFar, so the first search's
                    // distances are stashed in pathfindingEstimatedDistance before it runs.
                    potentialCell.pathfindingEstimatedDistance = potentialCell.pathfindingDistanceSoFar;
                }

                List<GridCell> mySecondPotentialCells = waypointPath.afterWaypoint.placement.cell.reachableCells(pathLengthLimit - lengthSoFar, false, true);
                foreach (GridCell indexSecond in mySecondPotentialCells)
                {
                    if (potentialCells.Contains(indexSecond))
                    {
                        float actualDistance = indexSecond.pathfindingEstimatedDistance + indexSecond.pathfindingDistanceSoFar;
                        if (actualDistance <= remainingDistance)
                        {
                            allowedCells.Add(indexSecond);
                        }
                    }
                }
                // Gives the allowed cells the closed status of a freshly generated closed/open
                // pair.
                PathHelper.newClosedOpenValues();
                foreach (GridCell indexCell in allowedCells)
                {
                    indexCell.pathfindingStatus = PathHelper.closedStatus;
                }
            }
        }
        else
        {
            // With nothing selected, or while turning, these are the cells a new endpoint could be
            // appended on using the budget left after the whole path.
            allowedCells = waypointPath.lastCell().reachableCells(pathLengthLimit - waypointPath.pathLength(), false, true);
            clearClaimedFromAllowedCells();
        }
        List<GridCell> cellsOnPath = waypointPath.cellsOnPath();
		
		showAllowedCellBorders();

        // One indicator per allowed cell, with each handle saved for the next reset.
        for (int i = 0; i < allowedCells.Count; i++)
        {
            allowedMoveIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedMoveCell, allowedCells[i].position + new Vector3(0, allowedCellYOffset, 0)));
        }
    }
	
	public void showAllowedCellBorders(){
	}

    /// <summary>
    /// Trims the path so it does not end where another unit is or will be. Stationary teammates and
    /// those with other tactics contribute their current cells, Move and Sprint teammates
    /// contribute their planned end cells, and living enemies that are not hidden contribute their
    /// cells.
    /// </summary>
    public void makeWaypointPathLegal()
    {
        waypointPath.lastCell().unclaim();
        List<GridCell> cellsToAvoid = new List<GridCell>();


        foreach (PlayerCharacter ch in GameManager.m.playerCharacters)
        {
            if (ch.isOutOfTheGame())
            {
                continue;
            }
            if (ch == activeCharacter)
            {
                continue;
            }
            if (ch.personalTactic == null)
            {
                cellsToAvoid.Add(ch.MyGridCell);
            } 
            else if (ch.tacticVariation == Character.TacticVariation.Move)
            {
                MoveIndividual move = ch.personalTactic as MoveIndividual;
                cellsToAvoid.Add(move.cwp.waypointPath.lastCell());
            }
            else if (ch.tacticVariation == Character.TacticVariation.Sprint)
            {
                Sprint move = ch.personalTactic as Sprint;
                cellsToAvoid.Add(move.csp.waypointPath.lastCell());
            }
            else
            {
                cellsToAvoid.Add(ch.MyGridCell);
            }
        }

        foreach (EnemyCharacter en in GameManager.m.enemyCharacters)
        {
            if (en.isDead())
            {
                continue;
            }
            if (en.isHidden)
            {
                continue;
            }
            cellsToAvoid.Add(en.MyGridCell);
        }

        float oldRotation = waypointPath.lastWaypoint().placement.rot;
        // At least one waypoint is always kept. Each pop empties the undo stack, so undo can never
        // refer to a waypoint that is gone.
        while (waypointPath.waypoints.Count > 1 && cellsToAvoid.Contains(waypointPath.lastCell()))
        {
            undoManager.actions.Clear();
            // Keeps the facing of the last removed endpoint for any replacement endpoint.
            oldRotation = waypointPath.lastWaypoint().placement.rot;
            waypointPath.removeLastWaypoint();
        }
        // A path seeded with a required second cell gets an endpoint at the nearest unclaimed cell
        // to it, so it never collapses to the start alone.
        if (waypointPath.waypoints.Count < 2 && requiredSecondCell != null)
        {
            WaypointPath.Waypoint endpoint = new WaypointPath.Waypoint(requiredSecondCell.nearestUnclaimedCell(), oldRotation, true, true);
            waypointPath.waypoints.Add(endpoint);
        }
        GridCell test = waypointPath.lastCell();
        
        // The end cell is reclaimed only after confirmation, matching the claim made in
        // choiceConfirmed.
        if (choiceMade)
        {
            waypointPath.lastCell().claim();
        }
        backupPath = waypointPath.backupWaypoints();
        waypointPath.regenerateTickMarks(sprintSpeed());
    }
    /// <summary>
    /// Claimed cells and cells whose first occupant is a visible enemy are removed. On the first
    /// turn, such a cell is removed only when its occupant is an enemy with no patrol, not
    /// patrolling, or with no patrol points. Cells held by a friendly occupant are removed unless
    /// that occupant's AI ends on another cell.
    /// </summary>
    public void clearClaimedFromAllowedCells()
    {
        List<GridCell> cellsToRemove = new List<GridCell>();
        foreach (GridCell indexCell in allowedCells)
        {
            if (indexCell.isClaimed() || (indexCell.occupants.Count > 0 && indexCell.occupants[0].isEnemy() && !indexCell.occupants[0].isHidden))
            {
                if (GameManager.m.isFirstTurn && indexCell.occupants.Count > 0)
                {
                    EnemyCharacter enemy = indexCell.occupants[0] as EnemyCharacter;
                    if (enemy != null) 
                    {
                        if (enemy.myPatrolInfo == null || !enemy.myPatrolInfo.doesPatrol || enemy.myPatrolInfo.patrolPoints.Length <= 0)
                        {
                            cellsToRemove.Add(indexCell);
                        }
                    }
                }
                else
                {
                    cellsToRemove.Add(indexCell);
                }
            }
            else if (indexCell.occupants.Count > 0 && !indexCell.occupants[0].isEnemy())
            {
                if (indexCell.occupants[0].myAI == null || indexCell.occupants[0].myAI.endPlace == null || indexCell.occupants[0].myAI.endPlace.cell == indexCell)
                {
                    cellsToRemove.Add(indexCell);
                }
            }
            
        }
        // Removals happen in a second loop because allowedCells cannot be modified while foreach
        // walks it.
        foreach (GridCell indexCell in cellsToRemove)
        {
            indexCell.pathfindingStatus--;
            allowedCells.Remove(indexCell);
        }
    }

    /// <summary>
    /// Recomputes the budget, drops endpoints until the path fits, then legalizes it. Indicators
    /// are refreshed only while the choice is still open, and otherwise the path is set inactive.
    /// </summary>
    public void updatePathLengthLimit()
    {
        
        pathLengthLimit = activeCharacter.currentMaxPathDistance(timeToMove) * speedFactor;
        waypointPath.lastCell().unclaim();
        while (waypointPath.pathLength() > pathLengthLimit && waypointPath.waypoints.Count > 0)
        {
            waypointPath.removeLastWaypoint();
        }
        makeWaypointPathLegal();
        if (!choiceMade)
        {
            resetAllowedCells();
        }
        else
        {
            waypointPath.setInactive();
        }
    }
    public void undoLastAction()
    {
        if (undoManager.actions.Count > 0)
        {
            if (rotatingCharacter)
            {
                endRotation();
            }
            // Actions come off in reverse order, so each pop reverses the most recent remaining
            // edit.
            WaypointAction nextToBeUndone = undoManager.actions.Pop();
            
            
            switch (nextToBeUndone.action)
            {
                case WaypointAction.actionType.add:
                    waypointPath.removeWaypoint(nextToBeUndone.modifiedWaypoint);
                    resetAllowedCells();
                    break;
                case WaypointAction.actionType.remove:
                    waypointPath.bringBackWaypoint(nextToBeUndone.modifiedWaypoint, nextToBeUndone.oldCell, nextToBeUndone.oldIndex);
                    resetAllowedCells();

                    break;
                // A redirect that follows an add, remove or reposition of the same waypoint came
                // from one gesture, so both are undone together. This pairing is skipped for the
                // waypoint on the character's own cell.
                case WaypointAction.actionType.redirect:
                    waypointPath.changeRotation(nextToBeUndone.modifiedWaypoint, nextToBeUndone.oldDirection);
                    if (nextToBeUndone.modifiedWaypoint.placement.cell != activeCharacter.MyGridCell && undoManager.actions.Count > 0)
                    {
                        WaypointAction nextActionToBeUndone = undoManager.actions.Peek();
                        if (nextActionToBeUndone.modifiedWaypoint == nextToBeUndone.modifiedWaypoint)
                        {
                            nextActionToBeUndone = undoManager.actions.Pop();
                            switch (nextActionToBeUndone.action)
                            {
                                case WaypointAction.actionType.add:
                                    waypointPath.removeWaypoint(nextActionToBeUndone.modifiedWaypoint);
                                    resetAllowedCells();
                                    break;
                                case WaypointAction.actionType.remove:
                                    waypointPath.bringBackWaypoint(nextActionToBeUndone.modifiedWaypoint, nextActionToBeUndone.oldCell, nextActionToBeUndone.oldIndex);
                                    resetAllowedCells();

                                    break;
                                case WaypointAction.actionType.reposition:
                                    waypointPath.moveWaypoint(nextActionToBeUndone.modifiedWaypoint, nextActionToBeUndone.oldCell);
                                    resetAllowedCells();
                                    break;
                            }
                        }
                    }
                    break;
                case WaypointAction.actionType.reposition:
                    // The waypoint is deselected before being moved back, so the cell reset
                    // afterwards uses the unselected rules.
                    waypointPath.unselectWaypoint();
                    waypointPath.moveWaypoint(nextToBeUndone.modifiedWaypoint, nextToBeUndone.oldCell);

                    resetAllowedCells();
                    break;
                case WaypointAction.actionType.repositionAndRedirect:
                    waypointPath.moveWaypoint(nextToBeUndone.modifiedWaypoint, nextToBeUndone.oldCell);
                    waypointPath.changeRotation(nextToBeUndone.modifiedWaypoint, nextToBeUndone.oldDirection);
                    resetAllowedCells();

                    break;
            }
        }
    }
	
	/// <summary>
	/// Returns hitCell unchanged when it is allowed or already on the path. Otherwise it snaps to
	/// the nearest allowed cell within 1.5 units, then to the nearest path cell within 1.5. A tap 2
	/// units from every candidate returns the original cell, which may be disallowed or null.
	/// </summary>
	private GridCell closestLegalCell(GridCell hitCell, Vector3 hitPoint){
		if (hitCell == null || !allowedCells.Contains(hitCell)){
			
			if (waypointPath.isOnPath(hitCell)){
				return hitCell;
			}
			GridCell snappedCell = DrawnPath.closestCell(hitPoint, allowedCells);
			if (snappedCell != null){
				if (DrawnPath.distanceFromGridCell(hitPoint, snappedCell) < 1.5f){
					hitCell = snappedCell;
				}
				else {
					
					List<GridCell> cellsOnPath = waypointPath.cellsOnPath();
					if (cellsOnPath != null){
						snappedCell = DrawnPath.closestCell(hitPoint, cellsOnPath);
						if (snappedCell != null && DrawnPath.distanceFromGridCell(hitPoint, snappedCell) < 1.5f){
							hitCell = snappedCell;
						}
					}
				}
			}
		}
		return hitCell;
	}
	
    /// <summary>
    /// One undo record. Each constructor fills only the fields its kind needs, and the other fields
    /// keep their defaults.
    /// </summary>
    public class WaypointAction
    {
        public enum actionType { reposition, redirect, repositionAndRedirect, add, remove }
        public actionType action;
        public WaypointPath.Waypoint modifiedWaypoint;
        public GridCell oldCell;
        public int oldIndex;
        public float oldDirection;
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
        }
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldCell = _oldCell;
        }
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell, int _oldIndex)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldCell = _oldCell;
            oldIndex = _oldIndex;
        }
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint, float _oldDirection)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldDirection = _oldDirection;
        }
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell, float _oldDirection)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldCell = _oldCell;
            oldDirection = _oldDirection;
        }
    }
    /// <summary>
    /// Records edits as a stack of WaypointActions. affectedWaypoint is the waypoint with a pending
    /// move or turn, and prevCell and prevRot hold its state from when that move or turn began.
    /// </summary>
    public class UndoManager
    {
        public Stack<WaypointAction> actions;
        public WaypointPath.Waypoint affectedWaypoint;
        private GridCell prevCell;
        private float prevRot;
        public UndoManager()
        {
            actions = new Stack<WaypointAction>();
        }
        public void startedMoving(WaypointPath.Waypoint waypointMoving, GridCell cellFrom)
        {
            affectedWaypoint = waypointMoving;
            prevCell = cellFrom;
        }
        /// <summary>
        /// A reposition is pushed only if the cell really changed, and the pending waypoint is
        /// always cleared.
        /// </summary>
        public void moveDone()
        {
            if (affectedWaypoint != null)
            {
                if (affectedWaypoint.placement.cell != prevCell)
                    movedWaypoint(affectedWaypoint, prevCell);
            }
            affectedWaypoint = null;
        }

        /// <summary>
        /// A merge is recorded as a removal of the waypoint that disappeared, at the given index,
        /// and only when the dragged waypoint's cell changed.
        /// </summary>
        public void moveMerged(WaypointPath.Waypoint goneWaypoint, int index)
        {
            if (affectedWaypoint != null)
            {
                if (affectedWaypoint.placement.cell != prevCell)
                {
                    removedWaypoint(goneWaypoint, prevCell, index);
                    affectedWaypoint = null;
                }
            }
        }
        public void startedRotating(WaypointPath.Waypoint waypointMoving, float startRot)
        {
            affectedWaypoint = waypointMoving;
            prevRot = startRot;
        }
        /// <summary>
        /// A redirect is pushed only when the facing differs from its starting value.
        /// </summary>
        public void rotationDone()
        {
            if (affectedWaypoint != null)
            {
                if (affectedWaypoint.placement.rot != prevRot)
                    rotatedWaypoint(affectedWaypoint, prevRot);
                affectedWaypoint = null;
            }
        }

        /// <summary>
        /// The add is pushed first, then a pending move starts from the new cell, so a later drag
        /// is undone before the add itself.
        /// </summary>
        public void addedWaypoint(WaypointPath.Waypoint newWaypoint)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.add, newWaypoint));
            affectedWaypoint = newWaypoint;
            startedMoving(newWaypoint, newWaypoint.placement.cell);
            debugStack();
        }
        public void removedWaypoint(WaypointPath.Waypoint newWaypoint, GridCell oldCell, int index)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.remove, newWaypoint, oldCell, index));
            debugStack();
        }
        public void movedWaypoint(WaypointPath.Waypoint waypoint, GridCell oldCell)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.reposition, waypoint, oldCell));
            debugStack();
        }
        public void movedAndRotatedWaypoint(WaypointPath.Waypoint waypoint, GridCell oldCell, float oldDirection)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.repositionAndRedirect, waypoint, oldCell, oldDirection));
            debugStack();
        }
        public void rotatedWaypoint(WaypointPath.Waypoint waypoint, float oldDirection)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.redirect, waypoint, oldDirection));
            debugStack();
        }
        private void debugStack()
        {
        }

    }
}

/*
 * Lets the player plot one character's tutorial move on the grid as a path of waypoints, set the
 * facing at the selected waypoint, or stay in place and only turn (hold position or suppress),
 * then hands the finished path to parentTactic. checkChoice runs each tick: a press selects, adds
 * or drags waypoints, and a release starts or ends a rotation and checks it against the tutorial
 * goal in tps. resetAllowedCells rebuilds the cells a waypoint may take from pathLengthLimit.
 * UndoManager stacks the edits and undoLastAction pops them. The flags rotatingCharacter,
 * holdPositionMode, waitingForMidRotation and doneChoosing gate which input is handled. A
 * constructor must run before initialize, and initialize before checkChoice.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Subclass of Choice that overrides initialize, checkChoice, legalToConfirm, choiceConfirmed and
/// choiceCanceled, and uses the base fields choiceMade and parentTactic.
/// </summary>
public class ChooseTutorialPath : Choice
{
    /// <summary>
    /// Tutorial constraints read throughout: the forced goal cell, the goal facing, whether facing
    /// is set automatically, and an optional mid-path facing.
    /// </summary>
    public TutorialPathSettings tps;
	/// <summary>
	/// Height above a cell's position at which move and view indicator particles are placed.
	/// </summary>
	public const float allowedCellYOffset    = 0.1f;
	/// <summary>
	/// Recomputed at the start of every checkChoice as "path has length 1". choiceConfirmed and
	/// makeWaypointPathLegal read it.
	/// </summary>
	public bool holdingPosition;
    /// <summary>
    /// When true, rotation turns the first waypoint (the character's own cell), and
    /// resetAllowedCells hides every indicator and returns before building allowed cells.
    /// </summary>
    public bool holdPositionMode;
    /// <summary>
    /// Narrows the view cone to 10 degrees in DisplayViewableCells and makes dragging in hold
    /// position spawn tracers.
    /// </summary>
    public bool isSuppressing;
    
	public UndoManager undoManager;
    public WaypointPath waypointPath;
    /// <summary>
    /// Copy of the waypoints taken by backupWaypoints. setMove rebuilds the path from it, so it
    /// must be set before setMove runs.
    /// </summary>
    public List<WaypointPath.Waypoint> backupPath;
    /// <summary>
    /// Set only by the four-argument constructor. Whenever trimming leaves fewer than two
    /// waypoints, a waypoint is re-added at the unclaimed cell nearest to it.
    /// </summary>
    public GridCell requiredSecondCell;
	public PlayerCharacter activeCharacter;
	public float timeToMove = 5f;
    public float speedMult = 1f;
	/// <summary>
	/// Maximum total path distance, equal to currentMaxPathDistance(timeToMove) * speedMult. For
	/// example, a returned 10 with speedMult 1.5 gives 15.
	/// </summary>
	public float pathLengthLimit;

	/// <summary>
	/// Real time of the last spawned tracer. spawnFakeTracers spawns at most one every 0.2 seconds.
	/// </summary>
	public float lastTracerTime = 0f;
	/// <summary>
	/// True between startRotation and endRotation. Mode switches, confirm, cancel and undo call
	/// endRotation first when it is set, so the rotation is recorded and the camera unlocked.
	/// </summary>
	private bool rotatingCharacter = false;
	private bool waitingToRotateGuy = false;
	public float keyframeTimer = 0f;
	/// <summary>
	/// Cells the selected or next waypoint may occupy, rebuilt by resetAllowedCells. Touches
	/// outside it snap to the closest member if that member is within 2 units.
	/// </summary>
	public List<GridCell> allowedCells;
	/// <summary>
	/// Handles returned by UIGridParticles.Set for move cells. Each is passed to Hide before the
	/// list is cleared, so no particles are left on screen.
	/// </summary>
	private List<int> allowedMoveIndicators;
	/// <summary>
	/// Handles for the view-cone cells. In hold position, a non-zero count also lets a press whose
	/// finger moved still start rotation.
	/// </summary>
	private List<int> allowedViewIndicators;
	public const float timeForKeyFrame = 0.6f;
	public Camera gameCam;


    private PlayerCharacter guySelecting;
    private OverlayElement fullCoverIcon;
    private UISprite      fullCoverIconGraphic;
    private OverlayElement halfCoverIcon;
    private UISprite      halfCoverIconGraphic;
    private OverlayElement bombIcon;
    private UISprite      bombIconGraphic;
    
    public List<GridCell> viewableCells;
    /// <summary>
    /// Degrees the angle must differ from lastRotation before updateRotation redraws the view
    /// cells.
    /// </summary>
    private const float rotChangeThreshold = 1f;
    /// <summary>
    /// Angle at the last view-cell redraw, set by startRotation and DisplayViewableCells.
    /// </summary>
    float lastRotation;
    /// <summary>
    /// Set once the goal facing is accepted and tps has mid-line rotations. From then on, touches
    /// only count on tps.midLineRotations[0].cell.
    /// </summary>
    bool waitingForMidRotation = false;
    /// <summary>
    /// Once true, checkChoice returns right after the input tick, so further touches are ignored.
    /// </summary>
    bool doneChoosing = false;
    /// <summary>
    /// When true, it blocks adding waypoints on press and blocks starting rotation on release.
    /// </summary>
    bool droppingMidRotation = false;

    /// <summary>
    /// One undoable edit: the kind of edit, the waypoint it touched, and whichever old values its
    /// constructor received. Fields not passed keep their defaults (null cell, 0 direction, index
    /// 0).
    /// </summary>
    public class WaypointAction
    {
        /// <summary>
        /// Undo applies these as follows: reposition restores oldCell, redirect restores
        /// oldDirection, repositionAndRedirect restores both, add removes the waypoint, and remove
        /// reinserts it at oldIndex on oldCell.
        /// </summary>
        public enum actionType{ reposition, redirect, repositionAndRedirect, add, remove};

        public actionType action;
        public WaypointPath.Waypoint modifiedWaypoint;
        
        public GridCell		oldCell;
        public float		oldDirection;
        public int          oldIndex;
        
        /// <summary>
        /// Used for add, where undo needs only the waypoint itself.
        /// </summary>
        public WaypointAction( actionType _action, WaypointPath.Waypoint _modifiedWaypoint )
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
        }
        
        public WaypointAction( actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldCell = _oldCell;
        }

        /// <summary>
        /// Used for remove. The index lets bringBackWaypoint restore the waypoint to its original
        /// slot in the list.
        /// </summary>
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell, int _oldIndex)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldCell = _oldCell;
            oldIndex = _oldIndex;
        }

        /// <summary>
        /// Used for redirect, storing the facing to restore.
        /// </summary>
        public WaypointAction( actionType _action, WaypointPath.Waypoint _modifiedWaypoint, float _oldDirection)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldDirection = _oldDirection;
        }

        public WaypointAction( actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell, float _oldDirection)
        {
            action = _action;
            modifiedWaypoint = _modifiedWaypoint;
            oldCell = _oldCell;
            oldDirection = _oldDirection;
        }
    }

    /// <summary>
    /// Holds the stack of edits plus one pending drag or rotation. startedMoving and
    /// startedRotating open it; moveDone, moveMerged and rotationDone close it. Only a closing call
    /// pushes an entry, and only if the value changed.
    /// </summary>
    public class UndoManager
    {
        public Stack<WaypointAction> actions;
        /// <summary>
        /// Waypoint of the pending drag or rotation, or null when nothing is pending. startRotation
        /// tests it to decide whether a move must be closed first.
        /// </summary>
        public WaypointPath.Waypoint affectedWaypoint;
        private GridCell prevCell;
        private float prevRot;
        
        public UndoManager()
        {
            actions = new Stack<WaypointAction>();
        }

        /// <summary>
        /// Only remembers the start cell. Nothing is pushed until moveDone or moveMerged.
        /// </summary>
        public void startedMoving(WaypointPath.Waypoint waypointMoving, GridCell cellFrom)
        {
            affectedWaypoint = waypointMoving;
            prevCell = cellFrom;
        }
        
        /// <summary>
        /// A tap without a drag leaves the cell unchanged, so no reposition entry is pushed. The
        /// pending waypoint is cleared either way.
        /// </summary>
        public void moveDone()
        {
            if(affectedWaypoint != null && affectedWaypoint.placement.cell != prevCell)
                movedWaypoint(affectedWaypoint, prevCell);
            affectedWaypoint = null;
        }

        /// <summary>
        /// Used when the dragged waypoint was merged into a neighbour. It records a removal with
        /// the pre-drag cell and index so undo can bring the waypoint back. If the cell did not
        /// change, the pending state is left as it is.
        /// </summary>
        public void moveMerged(WaypointPath.Waypoint goneWaypoint, int index)
        {
            if (affectedWaypoint != null && affectedWaypoint.placement.cell != prevCell)
            {
                removedWaypoint(goneWaypoint, prevCell, index);
                affectedWaypoint = null;
            }
        }
        
        /// <summary>
        /// Replaces any pending waypoint. startRotation closes a pending move before calling this,
        /// so move and rotation become separate entries.
        /// </summary>
        public void startedRotating(WaypointPath.Waypoint waypointMoving, float startRot)
        {
            affectedWaypoint = waypointMoving;
            prevRot = startRot;
        }
        
        /// <summary>
        /// Compares floats exactly, so any change in facing, however small, pushes a redirect
        /// entry.
        /// </summary>
        public void rotationDone()
        {
            if(affectedWaypoint != null)
            {
                if(affectedWaypoint.placement.rot != prevRot)
                    rotatedWaypoint(affectedWaypoint, prevRot);
                affectedWaypoint = null;
            }
        }
        
        /// <summary>
        /// Pushes add, then opens a pending move from the new cell. Example: add at cell A, drag to
        /// B, release: the stack holds add, then reposition with oldCell A.
        /// </summary>
        public void addedWaypoint(WaypointPath.Waypoint newWaypoint)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.add, newWaypoint));
            
            affectedWaypoint = newWaypoint;
            startedMoving(newWaypoint, newWaypoint.placement.cell);
            debugStack();
        }

        /// <summary>
        /// The waypoint object itself is kept, so undo reinserts the same instance.
        /// </summary>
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

    /// <summary>
    /// goalCell holds grid coordinates; Vector2.zero means no cell is forced. goalCellRotation is
    /// the facing the player must match.
    /// </summary>
    public class TutorialPathSettings
    {
        public Vector2 goalCell;
        public float goalCellRotation;
        public bool autoRotate;
        /// <summary>
        /// Only element 0 is read. Null means there is no mid-path facing step.
        /// </summary>
        public List<CharacterPlacement> midLineRotations;
        public int currMidLineRotation = -1;

        public TutorialPathSettings()
        {
        }
    }

    /// <summary>
    /// Constructor used when the path starts with only the character's cell. A leaning character
    /// starts from the direction it faced when it began leaning, not its current lean direction.
    /// </summary>
    public ChooseTutorialPath( PlayerCharacter _activeCharacter, TutorialPathSettings _tps )
    {
        tps = _tps;
        setupCommonInitialStuff();
        float direction = _activeCharacter.directionOfView;
        if(_activeCharacter.isLeaning)
            direction = _activeCharacter.directionWhenStartedLeaning;
        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, direction);
		activeCharacter = _activeCharacter;
    }

    /// <summary>
    /// Builds the path with a required second waypoint at secondWaypointCell and secondRotation.
    /// The setup is done inline here, and speedMult keeps its field initial value of 1.
    /// </summary>
    public ChooseTutorialPath(PlayerCharacter _activeCharacter, TutorialPathSettings _tps, GridCell secondWaypointCell, float secondRotation)
    {
        tps = _tps;
        undoManager = new ChooseTutorialPath.UndoManager();
        timeToMove = 5f;
        float direction = _activeCharacter.directionOfView;
        if (_activeCharacter.isLeaning)
            direction = _activeCharacter.directionWhenStartedLeaning;
        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, direction, secondWaypointCell, secondRotation, false);
        waypointPath.isWedging = false;
        requiredSecondCell = secondWaypointCell;
        activeCharacter = _activeCharacter;

        allowedMoveIndicators = new List<int>();
        allowedViewIndicators = new List<int>();
        gameCam = GameManager.m.gameCamera.camera;

        fullCoverIcon = GameManager.m.fullCoverIcon;
        fullCoverIconGraphic = fullCoverIcon.GetComponent<UISprite>();
        halfCoverIcon = GameManager.m.halfCoverIcon;
        halfCoverIconGraphic = halfCoverIcon.GetComponent<UISprite>();
        bombIcon = GameManager.m.bombIcon;
        bombIconGraphic = bombIcon.GetComponent<UISprite>();
    }

    /// <summary>
    /// Creates a fresh undo stack and indicator lists and caches the three overlay icons with their
    /// UISprite components. Later code toggles only the sprite's enabled flag.
    /// </summary>
    public void setupCommonInitialStuff()
    {
        undoManager = new ChooseTutorialPath.UndoManager();
        timeToMove = 5f;
        speedMult = 1f;
        allowedViewIndicators = new List<int>();
        allowedMoveIndicators = new List<int>();
        gameCam = GameManager.m.gameCamera.camera;

        fullCoverIcon = GameManager.m.fullCoverIcon;
        fullCoverIconGraphic = fullCoverIcon.GetComponent<UISprite>();
        halfCoverIcon = GameManager.m.halfCoverIcon;
        halfCoverIconGraphic = halfCoverIcon.GetComponent<UISprite>();
        bombIcon = GameManager.m.bombIcon;
        bombIconGraphic = bombIcon.GetComponent<UISprite>();
    }

    /// <summary>
    /// Requires activeCharacter and waypointPath. The limit is computed before resetAllowedCells
    /// because reachable cells are searched within it.
    /// </summary>
    public override void initialize ()
	{
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(true);
        waypointPath.initialize();
        pathLengthLimit = activeCharacter.currentMaxPathDistance(timeToMove) * speedMult;
        resetAllowedCells();

        // If hold position was set before initialize, rotation starts at once.
        if(holdPositionMode && !rotatingCharacter)
            startRotation();
    }

    /// <summary>
    /// Switches to turning in place. The rotation is ended first so its undo entry is kept. The
    /// waypoints are backed up before reset so setMove can restore them. Move indicators are hidden
    /// here because resetAllowedCells is not called.
    /// </summary>
    public void setHoldPosition(bool _isSuppress)
    {
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        if(rotatingCharacter)
			endRotation();

        waypointPath.clearTickMarks();
        backupPath = waypointPath.backupWaypoints();
        GameManager.m.makeCurrSoldierPathsLegal();
        waypointPath.reset();
        holdPositionMode = true;
        foreach(int a in allowedMoveIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }
        allowedMoveIndicators.Clear();

        isSuppressing = _isSuppress;
        // Rotation starts only if the reset path still exists.
        if(waypointPath.path != null)
            startRotation();
	}
    
    /// <summary>
    /// Returns from hold position to path editing by rebuilding waypoints from backupPath.
    /// </summary>
    public void setMove()
    {
        if(rotatingCharacter)
			endRotation();

        waypointPath.clear();
        // The copies are new Waypoint objects, so undo entries that point at the old ones are
        // repointed. Otherwise popping them would edit waypoints no longer in the path.
        foreach(WaypointPath.Waypoint way in backupPath)
        {
            WaypointPath.Waypoint newWay = new WaypointPath.Waypoint(way.placement);
            waypointPath.waypoints.Add(newWay);

            foreach(WaypointAction action in undoManager.actions)
            {
                if(action.modifiedWaypoint == way)
                    action.modifiedWaypoint = newWay;
            }
        }
        // Drops trailing waypoints on claimed cells, always keeping one, and keeps the facing of
        // the last one dropped. Example: backup [start, A, B] with B claimed removes B, sets rot
        // to B's facing, then stops at A.
        float rot = waypointPath.lastWaypoint().placement.rot;
        while(waypointPath.waypoints.Count > 1 && waypointPath.lastCell().isClaimed())
        {
            rot = waypointPath.lastWaypoint().placement.rot;
            waypointPath.removeLastWaypoint();
        }
        // Re-adds the required second waypoint, facing the dropped waypoint's direction, when
        // trimming left only the start.
        if(waypointPath.waypoints.Count < 2 && requiredSecondCell != null)
        {
            WaypointPath.Waypoint newWaypoint2 = new WaypointPath.Waypoint(requiredSecondCell.nearestUnclaimedCell(), rot);
            waypointPath.waypoints.Add(newWaypoint2);
        }
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(true);
        // The path and curve are regenerated before updatePathLengthLimit, which measures and
        // trims them. That call's own resetAllowedCells returns early because holdPositionMode is
        // still true, so the allowed cells are built by the call after the flag is cleared.
        waypointPath.generatePath();
        waypointPath.generateCurvedPath();
        waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
        updatePathLengthLimit();
        holdPositionMode = false;
        resetAllowedCells();
        isSuppressing = false;
	}

    /// <summary>
    /// Suppression is hold position with the flag set, so dragging fires tracers and the view cone
    /// shrinks to 10 degrees.
    /// </summary>
    public void setSuppress()
    {
        if(rotatingCharacter)
			endRotation();
        
        isSuppressing = true;
        setHoldPosition(true);
	}

    /// <summary>
    /// Per-tick input handler. Later checks are skipped while choosing is finished, the camera is
    /// off, the choice is made, or the camera is moving.
    /// </summary>
    public override void checkChoice ()
	{
		// Ticked before any early return so GarnotixInput state stays current on every frame.
		GarnotixInput.Tick();
        
        if(doneChoosing)
            return;

        holdingPosition = (waypointPath.path.Length() == 1);
        
		// With the game camera disabled, input is handled only while a UI object is hovered.
		if(gameCam.enabled == false && UICamera.hoveredObject == false)
			return;
        
		if(choiceMade)
			return;

		if(GameManager.m.gameCamera.isCameraMoving())
			return;
        
        updateCoverIcons();

        // Two or more touches end handling here, before any waypoint or rotation logic.
        if(Input.touchCount > 1)
            return;
        
        // In hold position, a press starts rotation unless autoRotate is set or the press began on
        // UI. Holding the button updates the facing, and a release ends it and hides move
        // indicators. This branch always returns.
        if(holdPositionMode)
        {
            if(!tps.autoRotate && GarnotixInput.GetMouseButtonDown() && !GarnotixInput.wasHoveredObject)
            {
                if(!GarnotixInput.FingerMovedOnFirstDown() || allowedViewIndicators.Count != 0)
                {
					GameManager.m.gameCamera.movementClaimed = true;
                    startRotation();
                    NGUI_TacOverlay.tacOverlay.verticalFinger.movementType = OverlayElement.OverlayMovement.Orbit;
                    NGUI_TacOverlay.tacOverlay.slideInChoices();
                    return;
                }
            }
            
            // movementClaimed is set when this rotation starts, so a hold that began elsewhere
            // does not turn the character.
            if(GarnotixInput.GetMouseButton() && rotatingCharacter && GameManager.m.gameCamera.movementClaimed)
            {
                updateRotation();
                if(isSuppressing)
                    spawnFakeTracers();
            }
            else if(GarnotixInput.GetMouseButtonUp() && GameManager.m.gameCamera.movementClaimed)
            {
                // Releases the camera claim before endRotation so camera movement is allowed
                // again.
                GameManager.m.gameCamera.movementClaimed = false;
                endRotation();
                NGUI_TacOverlay.tacOverlay.slideInChoices();

                foreach(int a in allowedMoveIndicators)
                {
                    UIGridParticles.Instance.Hide(a);
                }
                allowedMoveIndicators.Clear();
            }
            
            return;
        }
        
        // In path mode, holding the button while rotating turns the selected waypoint and keeps
        // the camera claim.
        if(rotatingCharacter && GarnotixInput.GetMouseButton() && !UICamera.hoveredObject)
        {
			GameManager.m.gameCamera.movementClaimed = true;
            updateRotation();
        }
        else if(GarnotixInput.GetMouseButton() && !UICamera.hoveredObject && !GarnotixInput.FingerMovedOnFirstDown())
        {
            // Handles a press whose finger has not moved. The ray hits only passable grid, up to
            // 1000 units away.
            RaycastHit hit;        
            Ray ray = gameCam.ScreenPointToRay(GarnotixInput.lastPosition);		    

            if(Physics.Raycast(ray, out hit, 1000.0f, LayerMasks.onlyPassableGrid))
            {
                GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
                if(hitCell != null)
                {
                    // While waiting for the mid-path facing, only its cell counts: a hit within 2
                    // units snaps to it, and anything farther is ignored. Otherwise a hit outside
                    // allowedCells snaps to the nearest allowed cell within 2 units.
                    if(waitingForMidRotation && hitCell != tps.midLineRotations[0].cell)
                    {
                        if(DrawnPath.distanceFromGridCell(hit.point, tps.midLineRotations[0].cell) < 2f)
                        {
                            hitCell = tps.midLineRotations[0].cell;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else if(!allowedCells.Contains(hitCell))
                    {
                        GridCell gc = DrawnPath.closestCell(hit.point, allowedCells);

                        if(gc != null && DrawnPath.distanceFromGridCell(hit.point, gc) < 2f)
                            hitCell = gc;
                    }
                    // Cells with no room are never used for waypoints.
                    if(hitCell.MyRoom() == null)
                        return;
                    // Dragging a selected waypoint only moves it into allowed cells. The last
                    // waypoint also may not land on a claimed cell or on the cell of a living
                    // other player character with no personalTactic.
                    if(waypointPath.isWaypointSelected)
                    {
                        if(allowedCells.Contains(hitCell))
                        {
                            if(waitingForMidRotation && hitCell != tps.midLineRotations[0].cell)
                                return;

						 	GameManager.m.gameCamera.movementClaimed = true;
                            
                            if(waypointPath.isLastWaypointSelected())
                            {
                                if(hitCell.isClaimed())
                                {
                                    return;
                                }
                                foreach(PlayerCharacter otherCharacter in GameManager.m.playerCharacters)
                                {
                                    if(otherCharacter == activeCharacter || otherCharacter.isDead())
                                        continue;
                                    else if(otherCharacter.personalTactic == null && hitCell == otherCharacter.MyGridCell)
                                    {
                                        return;
                                    }
                                }
                            }
                            
                            // Tick marks and the choice panel are refreshed only when
                            // setSelectedCell reports that the waypoint actually moved.
                            if(waypointPath.setSelectedCell(hitCell))
                            {    
                                waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
                                NGUI_TacOverlay.tacOverlay.slideInChoices();
                            }
                        }
                    }
                    else
                    {
                        // A press on the character's own cell neither adds nor selects a waypoint.
                        if(hitCell == activeCharacter.MyGridCell) //no moving anywhere
                            return;
                        if(waitingForMidRotation && hitCell != tps.midLineRotations[0].cell)
                            return;

                        // selectWaypoint returns null when no waypoint is on the cell. A new
                        // waypoint is then added only outside the mid-facing wait, on an allowed,
                        // unclaimed cell.
                        WaypointPath.Waypoint selectedWaypoint = waypointPath.selectWaypoint(hitCell);
                        if(selectedWaypoint == null)
                        {
                            if( !waitingForMidRotation && 
                                !droppingMidRotation && 
                                allowedCells.Contains(hitCell) && 
                                !hitCell.isClaimed())
                                addWaypoint(hitCell);
                        }
                        else if(hitCell != activeCharacter.MyGridCell)
                        {
                            // Pressing an existing waypoint only continues while waiting for the
                            // mid-path facing with that waypoint on the mid cell. The drag is then
                            // recorded as starting from the pressed cell.
                            if(!waitingForMidRotation || waypointPath.selectedWaypoint.placement.cell != tps.midLineRotations[0].cell)
                                return;
                            undoManager.startedMoving(selectedWaypoint, hitCell);
						 	GameManager.m.gameCamera.movementClaimed = true;
                            resetAllowedCells();
                            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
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

        // Release handling. A tap (the finger never moved) on the grid is handled first, then the
        // end of any claimed drag or rotation.
        if(GarnotixInput.GetMouseButtonUp())
        {
            RaycastHit hit;        
            Ray ray = gameCam.ScreenPointToRay(GarnotixInput.lastPosition);		    
            if(!GarnotixInput.FingerMovedSinceFirstDown() && !UICamera.hoveredObject && Physics.Raycast(ray, out hit, 1000.0f, LayerMasks.onlyPassableGrid))
            {
                GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
                if(hitCell != null)
                {
                    if(waypointPath.isWaypointSelected)
                    {
                        // A tap on the selected waypoint starts rotation and places the ghost and
                        // radius markers at the last cell, facing the goal. The ghost's x angle of
                        // 270 is the fixed tilt used for every ghost placement.
                        if(!rotatingCharacter && !tps.autoRotate)
                        {
                            if(!waitingForMidRotation && !droppingMidRotation)
                            {
                                startRotation();
                                NGUI_TacOverlay.tacOverlay.verticalFinger.movementType = OverlayElement.OverlayMovement.Orbit;

                                // Tutorial text for one specific soldier and turn.
                                if(TutorialManager.i.currentSoldierMan == 3 && TutorialManager.i.tutorialTurn == 3)
                                    TutorialManager.i.SetText("tVisionCone");

                                if(!tps.autoRotate)
                                {
                                    TutorialManager.i.ghostRotation.transform.position = waypointPath.lastCell().position + new Vector3(0, 0.15f, 0);
                                    TutorialManager.i.ghostRotation.transform.eulerAngles = new Vector3(270, tps.goalCellRotation, 0);
                                    TutorialManager.i.cellRadius.position = TutorialManager.i.ghostRotation.transform.position;
                                }
                            }
                            else if(waitingForMidRotation)
                            {
                                startRotation();
                            }
                            return;
                        }
                    }
                    else
                    {
                        //has an intermediary rotation been set? Dragging here snaps to the intermediary rotation location
                        if(waitingForMidRotation && hitCell != tps.midLineRotations[0].cell)
                        {
                            if(DrawnPath.distanceFromGridCell(hit.point, tps.midLineRotations[0].cell) < 2f)
                            {
                                hitCell = tps.midLineRotations[0].cell;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if(!allowedCells.Contains(hitCell))
                        {
                            GridCell gc = DrawnPath.closestCell(hit.point, allowedCells);

                            if(gc != null && DrawnPath.distanceFromGridCell(hit.point, gc) < 2f)
                                hitCell = gc;
                        }

                        // Tapping the mid cell adds a waypoint there and records it.
                        // affectedWaypoint is cleared so startRotation does not treat the add as a
                        // pending move before opening the rotation.
                        if(waitingForMidRotation && hitCell == tps.midLineRotations[0].cell)
                        {
                            NGUI_TacOverlay.tacOverlay.verticalFinger.movementType = OverlayElement.OverlayMovement.Orbit;

                            waypointPath.addWaypoint(hitCell);
                            undoManager.addedWaypoint(waypointPath.selectedWaypoint);
                            resetAllowedCells();
                            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
                            WaypointPath.Waypoint selectedWaypoint = waypointPath.selectWaypoint(hitCell);
                            if(selectedWaypoint != null)
                            {
                                undoManager.affectedWaypoint = null;
                                startRotation();
                                NGUI_TacOverlay.tacOverlay.slideInChoices();
                            }
                            return;
                        }
                        else if(allowedCells.Contains(hitCell))
                        {
                            WaypointPath.Waypoint selectedWaypoint = waypointPath.selectWaypoint(hitCell);
                            if(selectedWaypoint == null)
                                addWaypoint(hitCell);
                        }
                    }
                }
            }
            
            // Runs after a claimed drag, rotation or add, then checks the facing against the
            // tutorial goal.
            if(GameManager.m.gameCamera.movementClaimed)
            {
                GameManager.m.gameCamera.movementClaimed = false;
                if(waypointPath.isWaypointSelected)
                {
                    if(rotatingCharacter || tps.autoRotate)
                    {
                        // autoRotate skips the player's turn: the goal facing is forced and
                        // choosing finishes at once.
                        if(tps.autoRotate)
                        {
                            startRotation();
                            waypointPath.setSelectedRotation(tps.goalCellRotation);//force rotation to right direction
                            TutorialManager.i.DoneChoosing();
                            TutorialManager.i.cellRadius.position = new Vector3(0, 500, 0);
                            doneChoosing = true;
                        }
                        else if(waitingForMidRotation)
                        {
                            // DeltaAngle wraps around, so 350 against 10 gives 20 and is accepted.
                            // Any difference of 30 degrees or more shows the retry text.
                            if(Mathf.Abs(Mathf.DeltaAngle(waypointPath.selectedWaypoint.placement.rot, tps.midLineRotations[0].rot)) < 30)
                            {
                                TutorialManager.i.DoneChoosing();
                                doneChoosing = true;
                                TutorialManager.i.ghostRotation.transform.position = new Vector3(0, 500, 0);
                                TutorialManager.i.cellRadius.position = new Vector3(0, 500, 0);

                            }
                            else
                            {
                                TutorialManager.i.SetText("tMessedUpRotation");
                            }
                        }
                        else if(Mathf.Abs(Mathf.DeltaAngle(waypointPath.lastWaypoint().placement.rot, tps.goalCellRotation)) < 30)
                        {
                            waypointPath.setSelectedRotation(tps.goalCellRotation);//force rotation to right direction

                            // Without mid-line rotations choosing ends here. Otherwise the ghost,
                            // radius marker and finger hint move to the mid cell, and
                            // waitingForMidRotation is set.
                            if(tps.midLineRotations == null)
                            {
                                TutorialManager.i.DoneChoosing();
                                doneChoosing = true;
                                TutorialManager.i.ghostRotation.transform.position = new Vector3(0, 500, 0);
                                TutorialManager.i.cellRadius.position = new Vector3(0, 500, 0);
                            }
                            else
                            {
                                if(TutorialManager.i.currentSoldierMan == 3)
                                    TutorialManager.i.SetText("tPlaceAdditional");
    
                                TutorialManager.i.ghostRotation.transform.position = tps.midLineRotations[0].cell.position + new Vector3(0, 0.15f, 0);
                                TutorialManager.i.ghostRotation.transform.eulerAngles = new Vector3(270, tps.midLineRotations[0].rot, 0);
                                TutorialManager.i.cellRadius.position = TutorialManager.i.ghostRotation.transform.position;
                                NGUI_TacOverlay.tacOverlay.verticalFinger.movementType = OverlayElement.OverlayMovement.Hover;
                                NGUI_TacOverlay.tacOverlay.verticalFinger.worldPosition = new Vector3(tps.midLineRotations[0].cell.xCoordinate, 0, tps.midLineRotations[0].cell.zCoordinate);
                                waitingForMidRotation = true;
                            }
                            
                        }
                        else
                        {
                            TutorialManager.i.SetText("tMessedUpRotation");
                        }
                        // Every evaluated rotation ends here, pass or fail. endRotation unselects
                        // the waypoint and rebuilds allowed cells.
                        endRotation();
                    }
                    else if(!waitingForMidRotation && !droppingMidRotation)
                    {
                        startRotation();
                        NGUI_TacOverlay.tacOverlay.verticalFinger.movementType = OverlayElement.OverlayMovement.Orbit;

                        if(TutorialManager.i.currentSoldierMan == 3 && TutorialManager.i.tutorialTurn == 3)
                            TutorialManager.i.SetText("tVisionCone");

                        if(!tps.autoRotate)
                        {
                            TutorialManager.i.ghostRotation.transform.position = waypointPath.lastCell().position + new Vector3(0, 0.15f, 0);
                            TutorialManager.i.ghostRotation.transform.eulerAngles = new Vector3(270, tps.goalCellRotation, 0);
                            TutorialManager.i.cellRadius.position = TutorialManager.i.ghostRotation.transform.position;
                        }
                    }
                    else if(waitingForMidRotation)
                    {
                        startRotation();
                    }
                    NGUI_TacOverlay.tacOverlay.slideInChoices();
                }
            }
        }
    }

    /// <summary>
    /// Confirmation is never refused, so the check in choiceConfirmed always passes.
    /// </summary>
    public override bool legalToConfirm()
    {
        return true;
    }

	/// <summary>
	/// Commits the path. It freezes the visuals, hands a single path, curve and target character to
	/// parentTactic, claims the final cell, and assigns AI.
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true)
 	{
		if(!legalToConfirm())
		{
            ScDebug.Log("not legal to confirm");
			return;
		}
		
        if(confirmAudio)
        {
            NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        }

        if(holdingPosition)
            AudioController.Play(activeCharacter.voiceType + "Confirm", 0.7f, 0.1f);
        else
            AudioController.Play(activeCharacter.voiceType + "Confirm", 0.7f, 0.1f);
		
        // Rotation is ended before the backup so the saved waypoints include the final facing.
        if(rotatingCharacter)
			endRotation();

		backupPath = waypointPath.backupWaypoints();
        waypointPath.generatePath();
        waypointPath.generateCurvedPath();
        waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
        waypointPath.setInactive();
        foreach(int a in allowedMoveIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }

		// Waypoint graphics are appended to any graphics parentTactic already holds.
		if(parentTactic.graphics == null)
			parentTactic.graphics = new List<PathNodeGraphic>();
		
		foreach(WaypointPath.Waypoint w in waypointPath.waypoints)
		{
			parentTactic.graphics.Add(w.graphic);
		}

        fullCoverIconGraphic.enabled = false;
        halfCoverIconGraphic.enabled = false;
        bombIconGraphic.enabled = false;

		choiceMade = true;

        // Each of the three arrays holds exactly one element, for this character.
        parentTactic.curvedPaths = new CurvedPath[1];
		parentTactic.curvedPaths[0] = waypointPath.curvedPath;

		parentTactic.paths = new CharacterPlacementPath[1];
		parentTactic.paths[0] = waypointPath.path;

		parentTactic.targetFriendlies = new PlayerCharacter[1];
		parentTactic.targetFriendlies[0] = activeCharacter;

		// Claims the destination cell, which later trimming of other paths checks with isClaimed.
		waypointPath.path.claimLastCell();

		GameManager.m.gameCamera.allowCameraMovement = true;

		// Paths of length 1 or less are not a move, so the other soldiers' paths are made legal
		// again.
		if(waypointPath.pathLength() <= 1)
			GameManager.m.makeCurrSoldierPathsLegal();

        parentTactic.assignAI();
    }
    
    /// <summary>
    /// Shows the cover icons 2 units above the last path cell. In bomb defusal, a visible bomb icon
    /// hides both cover icons.
    /// </summary>
    void updateCoverIcons()
    {
        GridCell hitCell = waypointPath.lastCell();

        fullCoverIcon.worldPosition = hitCell.position + new Vector3(0, 2, 0);
        fullCoverIconGraphic.enabled = hitCell.hasFullCover;

        halfCoverIcon.worldPosition = fullCoverIcon.worldPosition;
        halfCoverIconGraphic.enabled = hitCell.hasHalfCover;

        if(GameManager.m.doingBombDefusal())
        {
            bombIcon.worldPosition = hitCell.position + new Vector3(0, 2, 0);
            bombIconGraphic.enabled = hitCell.isAdjacentToVisibleBomb;

            if(bombIconGraphic.enabled)
            {
                halfCoverIconGraphic.enabled = false;
                fullCoverIconGraphic.enabled = false;
            }
        }
    }

    /// <summary>
    /// Turns the finger's screen position into a world yaw around the selected cell. Vector3.Angle
    /// to screen-up gives 0 to 180, the left half is mirrored to make a full 0 to 360 turn, and the
    /// camera yaw is added. Example: finger 50 pixels right gives 90, and camera yaw 300 gives 390,
    /// wrapped to 30.
    /// </summary>
    void updateRotation()
    {
        GridCell selectCell = waypointPath.firstWaypoint().placement.cell;
		if(!holdPositionMode)
			selectCell = waypointPath.getSelectedCell();

		// The z of WorldToScreenPoint is depth, so it is zeroed to leave a 2D screen vector.
		Vector3 posDiff = GarnotixInput.lastPosition - gameCam.WorldToScreenPoint(selectCell.position);
		posDiff.z = 0;

		// A zero vector has no angle, so the facing is left unchanged.
		if(posDiff == Vector3.zero)
            return;

		float rotationAngle = Vector3.Angle(Vector3.up, posDiff);
		float cameraAngle = GameManager.m.gameCamera.transform.eulerAngles.y;
        
        if(posDiff.x < 0)
			rotationAngle = 360 - rotationAngle;

		rotationAngle = rotationAngle + cameraAngle;

		while(rotationAngle >= 360)
			rotationAngle -= 360;
		
        if(!holdPositionMode)
        {
            waypointPath.setSelectedRotation(rotationAngle);
        }
        else
        {
            // In hold position the first waypoint turns, and the path's placement rotations are
            // recomputed from it.
            waypointPath.firstWaypoint().changeRotation(rotationAngle);
            waypointPath.path.recalculateRotations();
        }

        

        // The view cells are redrawn only when the finger moved and the angle changed by more than
        // the threshold since the last redraw. Crossing 0 degrees, such as 359 to 0.5, also
        // counts.
        if(GarnotixInput.fingerOneDelta != Vector3.zero)
        {
            if(Mathf.Abs(rotationAngle - lastRotation) > rotChangeThreshold)
            {
                DisplayViewableCells();
            }
        }
    }

    /// <summary>
    /// Closes a pending waypoint move before opening a rotation. The index is read before
    /// handleMerging because a merge may remove the waypoint, and undo needs its old slot.
    /// </summary>
    void startRotation()
    {
        if(!holdPositionMode && undoManager.affectedWaypoint != null)
        {
            WaypointPath.Waypoint removedWaypoint = null;
            int removedWaypointIndex = waypointPath.getIndex(undoManager.affectedWaypoint);

            if(waypointPath.handleMerging(out removedWaypoint))
            {
                waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
                undoManager.moveMerged(removedWaypoint, removedWaypointIndex);
            }
            else
            {
                undoManager.moveDone();
            }
        }

        GridCell selectCell = waypointPath.firstWaypoint().placement.cell;
        float selectRot = waypointPath.firstWaypoint().placement.rot;
        
        if(waypointPath.isWaypointSelected)
        {
            selectCell = waypointPath.getSelectedCell();
            selectRot = waypointPath.getSelectedRotation();

            // Shows the rotation compass of the selected waypoint, if it has one.
            if(waypointPath.selectedWaypoint != null && waypointPath.selectedWaypoint.graphic.rotationCompass != null)
                waypointPath.selectedWaypoint.graphic.rotationCompass.ToggleMeshes(true);
        }
        
        lastRotation = selectRot;

        if(!holdPositionMode)
        {
            // In path mode the rotation is recorded from the starting facing. Hold position does
            // not record rotations.
            undoManager.startedRotating(waypointPath.selectedWaypoint, selectRot);
        }


        rotatingCharacter = true;
		// Locks camera movement while turning. endRotation unlocks it.
		GameManager.m.gameCamera.allowCameraMovement = false;
        
        DisplayViewableCells();
    }
    
    /// <summary>
    /// Records the rotation in path mode and unlocks the camera. In path mode it also deselects the
    /// waypoint and rebuilds allowed cells, so the next tap works on the whole path. Finally it
    /// hides the view cone.
    /// </summary>
    void endRotation()
    {
        if(!holdPositionMode)
            undoManager.rotationDone();
        
        
        GameManager.m.gameCamera.allowCameraMovement = true;
        rotatingCharacter = false;
        
        if(!holdPositionMode)
        {
            waypointPath.unselectWaypoint();
            resetAllowedCells();
        }

        stopShowingVisibleCells();
    }

    /// <summary>
    /// Fires at most one tracer every 0.2 seconds of real time, from 1.4 units above the cell along
    /// its yaw, with up to 0.2 random spread. The temporary GameObject only converts the yaw to a
    /// forward vector and is destroyed right away.
    /// </summary>
    void spawnFakeTracers()
    {
        if(Time.realtimeSinceStartup - lastTracerTime >= 0.2f)
        {
            GridCell selectCell = waypointPath.firstWaypoint().placement.cell;
            float selectRot = waypointPath.firstWaypoint().placement.rot;
            if(!holdPositionMode)
            {
                selectCell = waypointPath.getSelectedCell();
                selectRot = waypointPath.getSelectedRotation();  
            }

            

            lastTracerTime = Time.realtimeSinceStartup;

            TracerBullet tracerBullet = PoolManager.p.SpawnPooledObject("tracerBullet") as TracerBullet;
            GameObject tempObj = new GameObject();
            tempObj.transform.eulerAngles = new Vector3(0, selectRot, 0);

            tracerBullet.InitializeBullet(selectCell.position + new Vector3(0f, 1.4f, 0f), tempObj.transform.forward + Random.insideUnitSphere * 0.2f, 2.0f, false);

            GameObject.Destroy(tempObj);
        }
    }

    /// <summary>
    /// Backs up the waypoints for a later restore, ends rotation, releases any claimed cell, and
    /// hides icons and move indicators.
    /// </summary>
    public override void choiceCanceled()
    {       
        base.choiceCanceled();

        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);

        backupPath = waypointPath.backupWaypoints();

        if(rotatingCharacter)
			endRotation();

        CharacterPlacementPath path = waypointPath.path;
        
        if (path != null)
        {
            if(path.claimedCell != null)
                path.claimedCell.unclaim();
            waypointPath.clearVisuals();
        }

        fullCoverIconGraphic.enabled = false;
        halfCoverIconGraphic.enabled = false;
        bombIconGraphic.enabled = false;

        foreach(int a in allowedMoveIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }
    }

    public void stopShowingVisibleCells()
    {
        foreach(int a in allowedViewIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }
        
        allowedViewIndicators.Clear();
    }
    
    /// <summary>
    /// Rebuilds the view-cone indicators from the selected cell (or the first cell in hold
    /// position) and its facing.
    /// </summary>
    public void DisplayViewableCells()
    {
        foreach(int a in allowedViewIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }
        
        allowedViewIndicators.Clear();

        GridCell adjacentLeanCell = null;

        GridCell startCell = (holdPositionMode? waypointPath.firstWaypoint().placement.cell : waypointPath.getSelectedCell());
        float startRotation = waypointPath.firstWaypoint().placement.rot;
        if(!holdPositionMode)
            startRotation = waypointPath.getSelectedRotation();

        lastRotation = startRotation;

        // Closed doors on the path are opened only while visibility is computed and restored
        // afterwards. wasWedged keeps the difference between a wedged door and a closed one.
        List<GridCell> tempCloseDoors = new List<GridCell>();
        
        foreach(CharacterPlacement place in waypointPath.path.placements)
        {
            if(place.cell.isDoorClosed())
            {
                tempCloseDoors.Add(place.cell);
                place.cell.wasWedged = (place.cell.myDoorState == GridCell.doorState.Wedged);
                place.cell.myDoorState = GridCell.doorState.Open;
            }
        }
        
        //determine if we're currently leaning out of cover. If so, we see out a bit more than the cell right next to us
        if(waypointPath.isLastWaypointSelected() || holdPositionMode)
        {
            // At the end of the path, the first closed adjacent door within 22.5 degrees of the
            // facing is also opened. The break limits this to one door.
            List<GridCell> adjacentCells = startCell.GetAdjacentCells(false);
            
            foreach(GridCell adjacentCell in adjacentCells)
            {
                if(adjacentCell.isDoorClosed())
                {
                    float rot = startCell.angleToFaceCell(adjacentCell);
                    if(!activeCharacter.isAngleOutOfView(rot, startRotation, 22.5f))
                    {
                        tempCloseDoors.Add(adjacentCell);
                        adjacentCell.wasWedged = (adjacentCell.myDoorState == GridCell.doorState.Wedged);
                        adjacentCell.myDoorState = GridCell.doorState.Open;
                        break;
                    }
                }
            }

            // A standing lean cell is tried first, then a crouching one. Null means the view
            // starts from startCell alone.
            adjacentLeanCell = startCell.cellLeaningIntoForCover(startRotation);
            
            if(adjacentLeanCell == null)
            {
                adjacentLeanCell = startCell.cellLeaningIntoForCoverCrouching(startRotation);
            }
        }
        
        if(!isSuppressing)
        {
            viewableCells = FieldOfViewHelper.visibleCells(startCell, adjacentLeanCell, activeCharacter.angleOfView, startRotation, activeCharacter.maxVisionDistance);
        }
        else
        {
            // Suppressing shows a 10-degree cone instead of the character's angleOfView.
            viewableCells = FieldOfViewHelper.visibleCells(startCell, adjacentLeanCell, 10, startRotation, activeCharacter.maxVisionDistance);
        }


        foreach(GridCell viewableCell in viewableCells)
        {
            allowedViewIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedViewCell, viewableCell.position + new Vector3(0f, allowedCellYOffset, 0f)));
        }

        // Restores every temporarily opened door and clears wasWedged for the next pass.
        foreach(GridCell closedDoor in tempCloseDoors)
        {
            if(closedDoor.wasWedged)
                closedDoor.myDoorState = GridCell.doorState.Wedged;
            else
                closedDoor.myDoorState = GridCell.doorState.Closed;
            closedDoor.wasWedged = false;
        }
    }  
    
    /// <summary>
    /// Clears both indicator sets, then, outside hold position, rebuilds allowedCells for the
    /// current selection and shows move indicators for each cell.
    /// </summary>
    private void resetAllowedCells()
    {
        foreach(int a in allowedMoveIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }
        allowedMoveIndicators.Clear();
        
        foreach(int a in allowedViewIndicators)
        {
            UIGridParticles.Instance.Hide(a);
        }
        allowedViewIndicators.Clear();
        if(holdPositionMode)
        {
            return;
        }

        //determine cells:
        if(tps.goalCell != Vector2.zero) //forcefully select a cell
        {
            // A forced goal cell overrides every selection case below.
            allowedCells = TutorialAllowedCells();
        }
        else if(waypointPath.isWaypointSelected)
        {
            if(waypointPath.isFirstWaypointSelected())
            {
                // The first waypoint is the character's cell and cannot move.
                allowedCells = new List<GridCell>();
            }
            else if(waypointPath.isLastWaypointSelected())
            {
                // The last waypoint may go as far as the budget left after the path up to the
                // previous waypoint. Example: limit 12 with 7 used gives cells within 5 of the
                // second-last cell.
                float remainingPathDist = waypointPath.pathLengthUpToPreviousWaypoint();
                allowedCells = waypointPath.secondLastCell().reachableCells(pathLengthLimit - remainingPathDist, false, true);
                clearClaimedFromAllowedCells();
            }
            else
            {
                // A middle waypoint must be reachable from both neighbours within the unused
                // budget. Example: limit 12 with 6 used elsewhere gives radius 6: a cell 2 from
                // before and 3 from after totals 5 and is allowed, while 4 plus 4 is rejected.
                allowedCells = new List<GridCell>();
                float pathDistInTheMiddle = waypointPath.pathLengthInUnselectedSections();

                GridCell selectedCell = waypointPath.beforeWaypoint.placement.cell;
                // If the previous waypoint's cell has no room, the search starts from the earliest
                // allowed cell, and its distance is counted as used.
                if(selectedCell.MyRoom() == null)
                {    
                    selectedCell = waypointPath.earliestAllowedCell();
                    pathDistInTheMiddle += waypointPath.lengthToEarliestAllowedCell();
                }
                float middleMostSegmentLengthLimit = pathLengthLimit - pathDistInTheMiddle;
                
                List<GridCell> betweenCells = selectedCell.reachableCells(pathLengthLimit - pathDistInTheMiddle, false, true);
                // The second search overwrites pathfindingDistanceSoFar, so the first search's
                // distances are copied to pathfindingEstimatedDistance before it runs.
                foreach(GridCell cell in betweenCells)
                {
                    cell.pathfindingEstimatedDistance = cell.pathfindingDistanceSoFar;
                }

                List<GridCell> afterCells = waypointPath.afterWaypoint.placement.cell.reachableCells(pathLengthLimit - pathDistInTheMiddle, false, true);
                
                foreach(GridCell cell in afterCells)
                {
                    if(betweenCells.Contains(cell))
                    {
                        float totalPathCost = cell.pathfindingEstimatedDistance + cell.pathfindingDistanceSoFar;
                        
                        if(totalPathCost <= middleMostSegmentLengthLimit)
                        {
                            allowedCells.Add(cell);
                        }
                    }
                }

                // Starts a new closed/open pair of values and marks every allowed cell as closed
                // under it.
                PathHelper.newClosedOpenValues();
                foreach(GridCell cell in allowedCells)
                {
                    cell.pathfindingStatus = PathHelper.closedStatus;
                }
            }
        }
        else
        {
            // With nothing selected, the next waypoint may go as far as the remaining budget from
            // the last cell.
            allowedCells = waypointPath.lastCell().reachableCells(pathLengthLimit - waypointPath.pathLength(), false, true);
            clearClaimedFromAllowedCells();
        }
        
        List<GridCell> takenCells = waypointPath.cellsOnPath();
        showAllowedCellBorders();
        foreach(GridCell cell in allowedCells)
        {
            allowedMoveIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedMoveCell, cell.position + new Vector3(0f, allowedCellYOffset, 0f)));
        }
    } 
    
    /// <summary>
    /// Returns one cell from grid 0 at the goal coordinates, cut to ints. The radius marker moves
    /// onto it unless choosing is done or the mid facing is pending.
    /// </summary>
    public List<GridCell> TutorialAllowedCells()
    {
        List<GridCell> rCells = new List<GridCell>();
        
        rCells.Add(GridManager.gridManager.grids[0][(int)tps.goalCell.x,(int)tps.goalCell.y]);
        
        if(!doneChoosing && !waitingForMidRotation)
            TutorialManager.i.cellRadius.position = rCells[0].position + new Vector3(0, 0.2f, 0);
        return rCells;
    }
	
	public void showAllowedCellBorders()
    {
    }
    
    /// <summary>
    /// Outside hold position, trims trailing waypoints that end where another character stands or
    /// is headed, or on a visible living enemy. The undo stack is cleared because these removals
    /// are not recorded.
    /// </summary>
    public void makeWaypointPathLegal()
    {
        if(!holdingPosition)
        {
            waypointPath.lastCell().unclaim();
        
            List<GridCell> lastWayCells = new List<GridCell>();
            
            // Another player character counts by its current cell unless it has a Move or Sprint
            // tactic, in which case the end of that tactic's path is used.
            foreach(PlayerCharacter otherCharacter in GameManager.m.playerCharacters)
            {
                if(otherCharacter == activeCharacter)
                    continue;
                else
                {
                    if(otherCharacter.personalTactic == null)
                        lastWayCells.Add(otherCharacter.MyGridCell);
                    else if(otherCharacter.tacticVariation == Character.TacticVariation.Move)
                    {
                        MoveIndividual tactic = otherCharacter.personalTactic as MoveIndividual;
                        lastWayCells.Add(tactic.cwp.waypointPath.lastCell());
                    }
                    else if(otherCharacter.tacticVariation == Character.TacticVariation.Sprint)
                    {
                        Sprint tactic = otherCharacter.personalTactic as Sprint;
                        lastWayCells.Add(tactic.csp.waypointPath.lastCell());
                    }
                    else
                        lastWayCells.Add(otherCharacter.MyGridCell);
                }
            }

            foreach(EnemyCharacter otherEnemy in GameManager.m.enemyCharacters)
            {
                if(otherEnemy.isDead())
                    continue;
                if(otherEnemy.isHidden)
                    continue;

                lastWayCells.Add(otherEnemy.MyGridCell);
            }
            //ignore anything after		
            float oldLastWayLastPlacementRot = waypointPath.lastWaypoint().placement.rot;        
            // At least one waypoint always remains. The facing of the last removed waypoint
            // carries over to a re-added second waypoint.
            while(waypointPath.waypoints.Count > 1 && lastWayCells.Contains(waypointPath.lastCell()))
            {
                undoManager.actions.Clear();//need to do this since we aren't accounting for modified moves
                oldLastWayLastPlacementRot = waypointPath.lastWaypoint().placement.rot;
                waypointPath.removeLastWaypoint();
            }

            if(waypointPath.waypoints.Count < 2 && requiredSecondCell != null)
            {
                WaypointPath.Waypoint newWaypoint2 = new WaypointPath.Waypoint(requiredSecondCell.nearestUnclaimedCell(), oldLastWayLastPlacementRot);
                waypointPath.waypoints.Add(newWaypoint2);
            }

            GridCell finalCell = waypointPath.lastCell();
            // A confirmed choice re-claims the trimmed final cell, since it was unclaimed on
            // entry.
            if(choiceMade)
            {
                waypointPath.lastCell().claim();
            }

            backupPath = waypointPath.backupWaypoints();
            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
        }
    }
    
    /// <summary>
    /// Removes claimed cells and cells holding a visible enemy. On the first turn, a cell with
    /// occupants is removed only if its first occupant is an EnemyCharacter without an active
    /// patrol (null info, doesPatrol false, or no patrol points).
    /// </summary>
    public void clearClaimedFromAllowedCells()
    {
        List<GridCell> cellsToRemove = new List<GridCell>();
        foreach(GridCell cell in allowedCells)
        {
            if(cell.isClaimed() || (cell.occupants.Count > 0 && cell.occupants[0].isEnemy() && !cell.occupants[0].isHidden))
            {
                
                if(GameManager.m.isFirstTurn && cell.occupants.Count > 0)
                {
                    EnemyCharacter enemyOnCell = cell.occupants[0] as EnemyCharacter;
                    if(enemyOnCell != null)
                    {
                        if(enemyOnCell.myPatrolInfo == null || !enemyOnCell.myPatrolInfo.doesPatrol || enemyOnCell.myPatrolInfo.patrolPoints.Length <= 0)
                        {
                            cellsToRemove.Add(cell);
                        }
                    }
                }
                else
                {
                    cellsToRemove.Add(cell);
                }
            }
            else if(cell.occupants.Count > 0 && ! cell.occupants[0].isEnemy())
            {
                // A cell with a friendly occupant is removed unless that occupant's AI has an
                // endPlace on a different cell.
                if(cell.occupants[0].myAI == null || cell.occupants[0].myAI.endPlace == null || cell.occupants[0].myAI.endPlace.cell == cell)
                    cellsToRemove.Add(cell);
            }
        }
        
        // Removals are collected first because allowedCells cannot change while it is being
        // enumerated.
        foreach(GridCell removedCell in cellsToRemove)
        {
            removedCell.pathfindingStatus--; //for some reason claiming a cell makes it harder to comeback to the cell (it gets to the element on the closed list instead of updates the element). So we remove the claimed status of the cell after we reset the cell list
            allowedCells.Remove(removedCell);
        }
    }
    
    /// <summary>
    /// Recomputes the limit and unclaims the last cell, then drops waypoints from the end until the
    /// path fits. makeWaypointPathLegal then trims cells taken by others.
    /// </summary>
    public void updatePathLengthLimit()
    {
        pathLengthLimit = activeCharacter.currentMaxPathDistance(timeToMove) * speedMult;
        waypointPath.lastCell().unclaim();
        while(waypointPath.pathLength() > pathLengthLimit && waypointPath.waypoints.Count > 0)
        {
            waypointPath.removeLastWaypoint();
        }
        makeWaypointPathLegal();
        // Before confirmation the allowed cells are rebuilt. After it the path only goes inactive
        // again.
        if(!choiceMade) 
        {
            resetAllowedCells();
        }
        else
        {
            waypointPath.setInactive();
        }
    }

    /// <summary>
    /// Pops one edit and reverses it. A redirect also reverses the entry below it when that entry
    /// is for the same waypoint, so add then rotate is undone in one press. Example: stack [add A,
    /// redirect A] restores the facing, then removes A.
    /// </summary>
    public void undoLastAction()
    {
        if(undoManager.actions.Count > 0)
        {
            if(rotatingCharacter)
            {
                endRotation();
            }

            WaypointAction action = undoManager.actions.Pop();
            switch(action.action)
            {
                case WaypointAction.actionType.add:
                {
                    waypointPath.removeWaypoint(action.modifiedWaypoint);
                    resetAllowedCells();
                }
                    break;
                case WaypointAction.actionType.remove:
                {
                    waypointPath.bringBackWaypoint(action.modifiedWaypoint, action.oldCell, action.oldIndex);
                    resetAllowedCells();
                }
                    break;
                case WaypointAction.actionType.redirect:
                {
                    waypointPath.changeRotation(action.modifiedWaypoint, action.oldDirection);

                    // The character's own cell has no earlier move or add to pair with, so only
                    // the facing is restored.
                    if(action.modifiedWaypoint.placement.cell == activeCharacter.MyGridCell || undoManager.actions.Count <= 0)
                        break;
                    
                    WaypointAction nextAction = undoManager.actions.Peek();
                    if(nextAction.modifiedWaypoint == action.modifiedWaypoint)
                    {
                        nextAction = undoManager.actions.Pop();
                        switch(nextAction.action)
                        {
                            case WaypointAction.actionType.add:
                                {
                                    waypointPath.removeWaypoint(nextAction.modifiedWaypoint);
                                    resetAllowedCells();
                                }
                                break;
                            case WaypointAction.actionType.remove:
                                {
                                    waypointPath.bringBackWaypoint(nextAction.modifiedWaypoint, nextAction.oldCell, nextAction.oldIndex);
                                    resetAllowedCells();
                                }
                                break;
                            case WaypointAction.actionType.reposition:
                                {
                                    waypointPath.moveWaypoint(nextAction.modifiedWaypoint, nextAction.oldCell);
                                    resetAllowedCells();
                                }
                                break;
                        }
                    }
                }
                    break;
                case WaypointAction.actionType.reposition:
                {
                    // Deselects first so the restored position is not left as the active drag
                    // target.
                    waypointPath.unselectWaypoint();
                    waypointPath.moveWaypoint(action.modifiedWaypoint, action.oldCell);
                    resetAllowedCells();
                }
                    break;
                case WaypointAction.actionType.repositionAndRedirect:
                {
                    waypointPath.moveWaypoint(action.modifiedWaypoint, action.oldCell);
                    waypointPath.changeRotation(action.modifiedWaypoint, action.oldDirection);
                    resetAllowedCells();
                }
                    break;
            }
        }
    }
    
    /// <summary>
    /// Adds a waypoint on an allowed, unclaimed cell or on a cell already on the path. Cells held
    /// by another in-game character with no personalTactic are refused. The camera claim makes the
    /// following release start rotation of the new waypoint.
    /// </summary>
    private void addWaypoint(GridCell hitCell)
    {
        if((allowedCells.Contains(hitCell) && !hitCell.isClaimed()) || waypointPath.isOnPath(hitCell))
        {
            foreach(PlayerCharacter otherCharacter in GameManager.m.playerCharacters)
            {
                if(otherCharacter == activeCharacter || otherCharacter.isOutOfTheGame())
                    continue;
                else if(otherCharacter.personalTactic == null && hitCell == otherCharacter.MyGridCell)
                {
                    return;
                }
            }
            waypointPath.addWaypoint(hitCell);
            undoManager.addedWaypoint(waypointPath.selectedWaypoint);
            resetAllowedCells();
            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
            GameManager.m.gameCamera.movementClaimed = true;
            NGUI_TacOverlay.tacOverlay.slideInChoices();
        }
    }	
}

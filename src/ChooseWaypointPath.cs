/*
 * Lets the player build a movement path for one character by tapping grid cells to add waypoints,
 * dragging them to new cells and dragging around them to set facing, and then hands the finished
 * path to the parent tactic. The constructors seed a path from the character's cell and facing.
 * initialize computes the length budget and the allowed cells. checkChoice then reads input and
 * routes it through addWaypoint, startRotation, updateRotation and endRotation, and each edit
 * calls resetAllowedCells to redraw the reachable cells. Hold-position mode keeps the character in
 * place and only turns the first waypoint; setMove rebuilds the path from the snapshot kept in
 * backupPath. Edits go on the nested undo stack, and the camera's movementClaimed flag stops the
 * camera from panning while a gesture is in progress.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChooseWaypointPath : Choice
{
    /// <summary>
    /// Keeps the edit history as a stack of WaypointAction records. Moves and rotations are
    /// recorded in two steps: a start call remembers the waypoint and its old cell or rotation, and
    /// the matching done call pushes an action only if that value actually changed.
    /// </summary>
    public class UndoManager
    {
        public UndoManager()
        {
            // Stack order means undoLastAction always reverts the most recent edit first.
            actions = new Stack<WaypointAction>();
        }
        /// <summary>
        /// Opens a move: nothing is pushed yet. checkChoice passes the cell that was just tapped,
        /// which is the waypoint's current cell, so a later moveDone can tell whether the waypoint
        /// was really dragged.
        /// </summary>
        public void startedMoving(WaypointPath.Waypoint waypointMoving, GridCell cellFrom)
        {
            affectedWaypoint = waypointMoving;
            prevCell = cellFrom;
        }

        /// <summary>
        /// Pushes a reposition only when the waypoint ended on a different cell, so a tap without a
        /// drag leaves no undo entry. Clearing affectedWaypoint closes the move so a second done
        /// call cannot record it twice.
        /// </summary>
        public void moveDone()
        {
            if (affectedWaypoint != null &&
                affectedWaypoint.placement.cell != prevCell)
            {
                movedWaypoint(affectedWaypoint, prevCell);
            }
            affectedWaypoint = null;
        }

        /// <summary>
        /// Used instead of moveDone when the moved waypoint was merged into another one. The merge
        /// is recorded as the removal of the waypoint that disappeared, with the old cell and
        /// index, so undo can put it back. If nothing moved, affectedWaypoint is left as it is.
        /// </summary>
        public void moveMerged(WaypointPath.Waypoint goneWaypoint, int index)
        {
            if(affectedWaypoint != null && affectedWaypoint.placement.cell != prevCell)
            {
                //You can only have one action
                removedWaypoint(goneWaypoint, prevCell,index);

                affectedWaypoint = null;
            }
        }

        /// <summary>
        /// Shares affectedWaypoint with the move tracking, so any open move has to be closed first;
        /// startRotation does that before calling this.
        /// </summary>
        public void startedRotating(WaypointPath.Waypoint waypointMoving, float startRot)
        {
            affectedWaypoint = waypointMoving;
            prevRot = startRot;
        }

        /// <summary>
        /// Pushes a redirect only if the facing changed. Example: the rotation started at 90 and
        /// the waypoint still faces 90, so nothing is pushed, but the rotation is still closed.
        /// </summary>
        public void rotationDone()
        {
            if (affectedWaypoint != null)
            {
                if (affectedWaypoint.placement.rot != prevRot)
                {
                    rotatedWaypoint(affectedWaypoint, prevRot);
                }
                affectedWaypoint = null;
            }
        }

        /// <summary>
        /// Besides recording the add, this opens a move from the new cell, so dragging straight
        /// after the tap records a separate reposition that undo can revert on its own.
        /// </summary>
        public void addedWaypoint(WaypointPath.Waypoint newWaypoint)
        {
            actions.Push(new WaypointAction(WaypointAction.actionType.add, newWaypoint));
            affectedWaypoint = newWaypoint;
            startedMoving(newWaypoint, newWaypoint.placement.cell);
            debugStack();
        }

        /// <summary>
        /// The index is stored so that bringBackWaypoint can reinsert the waypoint at its old
        /// position in the list.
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

        /// <summary>
        /// Records a move and a turn as a single action; undoing it restores both the cell and the
        /// facing in one step.
        /// </summary>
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

        void debugStack()
        {
        }

        public Stack<WaypointAction> actions;
        /// <summary>
        /// The waypoint whose move or rotation is currently open, or null when none is open.
        /// checkChoice also sets it to null directly to drop an open move without recording it.
        /// </summary>
        public WaypointPath.Waypoint affectedWaypoint;
        private GridCell prevCell;
        private float prevRot;
    }

    /// <summary>
    /// One entry in the undo history. Which old-state fields matter depends on the action:
    /// reposition uses oldCell, redirect uses oldDirection, repositionAndRedirect uses both, remove
    /// uses oldCell and oldIndex, and add needs only the waypoint. Fields that are not set keep
    /// their default value (null or 0).
    /// </summary>
    public class WaypointAction
    {
        public enum actionType
        {
            reposition = 0,
            redirect = 1,
            repositionAndRedirect = 2,
            add = 3,
            remove = 4
        }

        /// <summary>
        /// The constructor overloads differ only in which old-state fields they fill; pick the one
        /// that matches the action type.
        /// </summary>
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
        public WaypointAction(actionType _action, WaypointPath.Waypoint _modifiedWaypoint, GridCell _oldCell,int _oldIndex)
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

        public actionType action;
        public WaypointPath.Waypoint modifiedWaypoint;
        public GridCell oldCell;
        public float oldDirection;
        public int oldIndex;
    }

    /// <summary>
    /// Copies made by the copy constructor take the same instance, so the undo history carries over
    /// to the new choice.
    /// </summary>
    public UndoManager              undoManager;
    /// <summary>
    /// Time budget passed to currentMaxPathDistance. It is reset to 5 in setupCommonInitialStuff
    /// and in the copy constructor.
    /// </summary>
    public float                    timeToMove = 5f;
    /// <summary>
    /// Scales both the path length budget and the tick-mark spacing (moveSpeed times speedMult).
    /// </summary>
    public float                    speedMult = 1;
    /// <summary>
    /// Recomputed at the start of each checkChoice call: true when the path has length 1, that is,
    /// only the starting placement.
    /// </summary>
    public bool                     holdingPosition = false;
    /// <summary>
    /// When true the character stays in place: input turns the first waypoint instead of editing
    /// the path, and resetAllowedCells shows no move cells.
    /// </summary>
    public bool                     holdPositionMode = false;
    /// <summary>
    /// While true, the view cone is narrowed to 10 and tracers are spawned while the player drags
    /// to rotate.
    /// </summary>
    public bool                     isSuppressing = false;
    /// <summary>
    /// realtimeSinceStartup value of the last tracer, used to allow at most one tracer every 0.2
    /// seconds.
    /// </summary>
    public float                    lastTracerTime = 0;
    public WaypointPath             waypointPath;
    /// <summary>
    /// Waypoint snapshot taken on entering hold position, on confirm, on cancel and when the path
    /// is made legal; setMove rebuilds the path from it.
    /// </summary>
    public List<WaypointPath.Waypoint> backupPath;
    /// <summary>
    /// When set, the path must keep a second waypoint: if trimming leaves fewer than two, one is
    /// added again at the nearest unclaimed cell.
    /// </summary>
    public GridCell                 requiredSecondCell = null;
    public PlayerCharacter          activeCharacter;

    /// <summary>
    /// Maximum total path length: currentMaxPathDistance(timeToMove) multiplied by speedMult.
    /// </summary>
    public float                     pathLengthLimit;
    /// <summary>
    /// Cells the selected waypoint, or a new waypoint, may be placed on. It stays null until
    /// resetAllowedCells first runs, which initialize does, so checkChoice and closestLegalCell
    /// need initialize to have run first.
    /// </summary>
    public List<GridCell>            allowedCells;
	                                
    /// <summary>
    /// True between startRotation and endRotation; resetAllowedCells and the input handling branch
    /// on it.
    /// </summary>
    private bool                    rotatingCharacter = false;
    private bool                    waitingToRotateGuy = false;
    public float                    keyframeTimer = 0f;
    /// <summary>
    /// Indicators are drawn 0.1 above the cell position so they sit just over the grid.
    /// </summary>
    public const float              allowedCellYOffset = 0.1f;
    public const float              timeForKeyFrame = 0.6f;
    /// <summary>
    /// Ids returned by UIGridParticles.Set. Hide needs these ids, so each list must be hidden and
    /// cleared before it is refilled, or the old indicators stay on screen.
    /// </summary>
    private List<int>               allowedMoveIndicators;
    private List<int>               allowedViewIndicators;
    
	public Camera					gameCam;
	private PlayerCharacter			guySelecting;
    
    
    /// <summary>
    /// Overlay icons shared through GameManager and placed over the last cell of the path; only
    /// their sprites are switched on and off here.
    /// </summary>
    private OverlayElement          fullCoverIcon;
    private UISprite                fullCoverIconGraphic;
    private OverlayElement          halfCoverIcon;
    private UISprite                halfCoverIconGraphic;
    
    private OverlayElement          bombIcon;
    private OverlayElement          extractionIcon;
    private UISprite                 bombIconGraphic;
    private UISprite                 extractionIconGraphic;
    
    /// <summary>
    /// View cells are redrawn only after the facing has drifted more than 1 degree from
    /// lastRotation.
    /// </summary>
    private const float             rotChangeThreshold = 1f;
    public List<GridCell>           viewableCells;
    /// <summary>
    /// The facing for which the view cells were last computed.
    /// </summary>
    float lastRotation;


    /// <summary>
    /// Starts the path at the character's cell. If the character is leaning, it uses the direction
    /// the character faced when the lean began rather than the current view direction.
    /// </summary>
    public ChooseWaypointPath(PlayerCharacter _activeCharacter)
    {
        setupCommonInitialStuff();
        float startingRotation = _activeCharacter.directionOfView;
        
        if(_activeCharacter.isLeaning)
        {
            startingRotation = _activeCharacter.directionWhenStartedLeaning;
        }
        
        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, startingRotation);
        activeCharacter = _activeCharacter;
    }

    /// <summary>
    /// Same as the constructor above, but speedMult is set after setupCommonInitialStuff so the
    /// reset to 1 does not overwrite it.
    /// </summary>
    public ChooseWaypointPath(PlayerCharacter _activeCharacter,float _speedMult)
    {
        setupCommonInitialStuff();
        float startingRotation = _activeCharacter.directionOfView;

        if (_activeCharacter.isLeaning)
        {
            startingRotation = _activeCharacter.directionWhenStartedLeaning;
        }

        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, startingRotation);
        activeCharacter = _activeCharacter;
        speedMult = _speedMult;
    }

    /// <summary>
    /// Seeds the path with a second waypoint and remembers its cell, so later trimming adds a
    /// second waypoint back near that cell.
    /// </summary>
    public ChooseWaypointPath(PlayerCharacter _activeCharacter,GridCell secondWaypointCell, float secondRotation)
    {
        setupCommonInitialStuff();
        float startingRotation = _activeCharacter.directionOfView;

        if (_activeCharacter.isLeaning)
        {
            startingRotation = _activeCharacter.directionWhenStartedLeaning;
        }

        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, startingRotation,secondWaypointCell, secondRotation);
        requiredSecondCell = secondWaypointCell;
        activeCharacter = _activeCharacter;
    }

    public ChooseWaypointPath(PlayerCharacter _activeCharacter, GridCell secondWaypointCell, float secondRotation,float _speedMult)
    {
        setupCommonInitialStuff();
        float startingRotation = _activeCharacter.directionOfView;

        if (_activeCharacter.isLeaning)
        {
            startingRotation = _activeCharacter.directionWhenStartedLeaning;
        }

        waypointPath = new WaypointPath(_activeCharacter.MyGridCell, startingRotation, secondWaypointCell, secondRotation);
        requiredSecondCell = secondWaypointCell;
        activeCharacter = _activeCharacter;
        speedMult = _speedMult;
    }
    
    
    /// <summary>
    /// Continues an earlier choice. The undo history and backupPath are taken over by reference,
    /// the claim on the old path's end cell is released, and the waypoint path is rebuilt through
    /// WaypointPath's copy constructor.
    /// </summary>
    public ChooseWaypointPath(ChooseWaypointPath oldChoice)
    {
        setupCommonInitialStuff();
        // Replaces the fresh UndoManager created by setupCommonInitialStuff, so this line must
        // come after that call.
        undoManager = oldChoice.undoManager;

        timeToMove = 5;
        oldChoice.waypointPath.lastCell().unclaim();
        waypointPath = new WaypointPath(oldChoice.waypointPath);

        requiredSecondCell = oldChoice.requiredSecondCell;
        holdPositionMode = oldChoice.holdPositionMode;
        isSuppressing = oldChoice.isSuppressing;
        
        backupPath = oldChoice.backupPath;

        speedMult = oldChoice.speedMult;
        activeCharacter = oldChoice.activeCharacter;
        
        // While suppressing, the 10-degree cone is computed right away. It is centred on the first
        // waypoint in hold mode or on the selected cell otherwise, but it always uses the first
        // waypoint's rotation.
        if(isSuppressing)
        {
            GridCell waypointEndOfRotationRangeCell = null; 
            GridCell middleLoopyCell = holdPositionMode ? waypointPath.firstWaypoint().placement.cell : waypointPath.getSelectedCell();
            float rot = waypointPath.firstWaypoint().placement.rot;
            lastRotation = rot;
            
            if(waypointPath.isLastWaypointSelected() || holdPositionMode)
            {
                // A lean cell is looked for only at the end of the path or when holding position:
                // standing lean first, then the crouching lean.
                waypointEndOfRotationRangeCell = middleLoopyCell.cellLeaningIntoForCover(rot);
                if(waypointEndOfRotationRangeCell == null)
                {
                    waypointEndOfRotationRangeCell = middleLoopyCell.cellLeaningIntoForCoverCrouching(rot);       
                }
            }
            
            viewableCells = FieldOfViewHelper.visibleCells(middleLoopyCell,waypointEndOfRotationRangeCell,10,rot,activeCharacter.maxVisionDistance);
        }
    }

    /// <summary>
    /// Shared setup for every constructor: a new undo history, default timing and speed, empty
    /// indicator lists, and the camera and overlay icons cached from GameManager.
    /// </summary>
    public void setupCommonInitialStuff()
    {
        
        undoManager = new UndoManager();
        timeToMove = 5;
        speedMult = 1;
        allowedViewIndicators = new List<int>();
        allowedMoveIndicators = new List<int>();

        
        gameCam = GameManager.m.gameCamera.camera;
        fullCoverIcon = GameManager.m.fullCoverIcon;
        fullCoverIconGraphic = fullCoverIcon.GetComponent<UISprite>();
        halfCoverIcon = GameManager.m.halfCoverIcon;
        halfCoverIconGraphic = halfCoverIcon.GetComponent<UISprite>();
        bombIcon = GameManager.m.bombIcon;
        extractionIcon = GameManager.m.extractionIcon;
        bombIconGraphic = bombIcon.GetComponent<UISprite>();
        extractionIconGraphic = extractionIcon.GetComponent<UISprite>();
    }

    /// <summary>
    /// In hold mode the undo button stays hidden, and rotation starts at once so that the first
    /// drag turns the character.
    /// </summary>
    public override void initialize()
    {
		if (!holdPositionMode) 
		{
			NGUI_TacOverlay.tacOverlay.undoButton.SetActive (true);
		}
		waypointPath.initialize ();
		// The budget is computed before resetAllowedCells, which subtracts the current path length
		// from it.
		pathLengthLimit = activeCharacter.currentMaxPathDistance (timeToMove) * speedMult; 
		resetAllowedCells (); 

		if (holdPositionMode && !rotatingCharacter) 
		{
			startRotation();
		}
    }
    
    /// <summary>
    /// Switches to holding position. Any open rotation is ended first, while holdPositionMode is
    /// still false, so it is recorded and the waypoint is deselected. The waypoints are saved to
    /// backupPath before reset so that setMove can restore them. Move indicators are hidden because
    /// hold mode shows none.
    /// </summary>
    public void setHoldPosition(bool _isSuppress)
    {
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        if(rotatingCharacter)
        {
            endRotation();
        }
        waypointPath.clearTickMarks();
        backupPath = waypointPath.backupWaypoints();
        GameManager.m.makeCurrSoldierPathsLegal();
        
        waypointPath.reset();
        holdPositionMode = true;
        
        for (int i = 0; i < allowedMoveIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
        }
        
        allowedMoveIndicators.Clear();
        isSuppressing = _isSuppress;

        if (waypointPath.path != null) // this is here 'cause we call setHoldPosition in the constructor now
        {
            startRotation();
        }
    }
    
    /// <summary>
    /// Leaves hold position by rebuilding the path from backupPath, then trimming it so it is legal
    /// again. holdPositionMode is cleared only after updatePathLengthLimit, whose resetAllowedCells
    /// call therefore stops early; the final resetAllowedCells is the one that draws the move
    /// cells.
    /// </summary>
    public void setMove()
    {
        if (rotatingCharacter)
        {
            endRotation();
        }
        
        waypointPath.clear();
        
        //Lets make some new tasty waypoints! NOM NOM NOM
        foreach(WaypointPath.Waypoint w in backupPath)
        {
            // A new Waypoint object is created for each saved one, and the undo actions are
            // pointed at the new object so that undo still finds the waypoint in the rebuilt path.
            WaypointPath.Waypoint newW = new WaypointPath.Waypoint(w.placement);
			waypointPath.waypoints.Add(newW); 
            
            //find the undo manager actions which concern this waypoint, and change! quickly!
            foreach(WaypointAction wmA in undoManager.actions)
            {
                if(wmA.modifiedWaypoint == w)
                {
                    wmA.modifiedWaypoint = newW;
                }
            }
        }

        // Removes waypoints from the end while their cells are claimed, always keeping at least
        // the start. Example: with start, A and B, where B and A are both claimed, B and then A
        // are removed and lastRot ends as A's rotation. That rotation is then used for the
        // required second waypoint.
        float lastRot = waypointPath.lastWaypoint().placement.rot;
        while (waypointPath.waypoints.Count > 1 && waypointPath.lastCell().isClaimed())
        {
            lastRot = waypointPath.lastWaypoint().placement.rot;
            waypointPath.removeLastWaypoint();
        }
        
        if (waypointPath.waypoints.Count < 2 && requiredSecondCell != null)
        {
            WaypointPath.Waypoint newSecondWaypoint = new WaypointPath.Waypoint(requiredSecondCell.nearestUnclaimedCell(),lastRot);
            waypointPath.waypoints.Add(newSecondWaypoint);
        }

        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(true);
        waypointPath.generatePath();
        waypointPath.generateCurvedPath();
        waypointPath.regenerateTickMarks(activeCharacter.moveSpeed()*speedMult);
        updatePathLengthLimit();
        holdPositionMode = false;
        
        
        resetAllowedCells();
        isSuppressing = false;
    }
    
    /// <summary>
    /// setHoldPosition(true) also sets isSuppressing, so the flag is true either way.
    /// </summary>
    public void setSuppress()
    {
        if (rotatingCharacter)
        {
            endRotation();
        }
        isSuppressing = true;
        
        setHoldPosition(true);
    }
    
    /// <summary>
    /// Per-call input handling. The early exits come in this order: camera disabled with no UI
    /// under the pointer, choice already made, camera moving, then more than one touch.
    /// updateCoverIcons runs before the touch check, so the icons keep following the path end
    /// during a multi-touch gesture.
    /// </summary>
    public override void checkChoice()
    {       
        GarnotixInput.Tick();
        
        holdingPosition = (waypointPath.path.Length() == 1);
    	
        // If the screen isn't active, don't respond to clicks
        if (!gameCam.enabled && UICamera.hoveredObject == null) 
    	{
            return;
    	}
    	
    	if(choiceMade)
        {
            return;
        }

        if (GameManager.m.gameCamera.isCameraMoving())
        {
            return;
        }
        
        updateCoverIcons();
        if (Input.touchCount > 1)
        {
            return;
        }
        
    	// Hold-mode input. A press that is not on UI starts rotation unless the finger was already
    	// moving on the first down, which is left to the camera, or view indicators are already
    	// showing. Dragging turns the character and fires tracers, and release ends the rotation.
    	// The branch always returns, so path editing never runs in hold mode.
    	if (holdPositionMode)
        {
            if (GarnotixInput.GetMouseButtonDown() && !GarnotixInput.wasHoveredObject)
            {
                if (!GarnotixInput.FingerMovedOnFirstDown() || allowedViewIndicators.Count != 0)
                {

                    GameManager.m.gameCamera.movementClaimed = true;

                    startRotation();

                    NGUI_TacOverlay.tacOverlay.slideInChoices();
                    return;
                }
            }
            
            if (GarnotixInput.GetMouseButton() && rotatingCharacter && GameManager.m.gameCamera.movementClaimed)
            {
                updateRotation();
                if (isSuppressing)
                {
                    spawnFakeTracers();
                }
            }
            else if (GarnotixInput.GetMouseButtonUp() && GameManager.m.gameCamera.movementClaimed)
            {
                GameManager.m.gameCamera.movementClaimed = false;
                endRotation();
                NGUI_TacOverlay.tacOverlay.slideInChoices();
                
                for (int i = 0; i < allowedMoveIndicators.Count; i++)
                {
                    UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
                }
               
                allowedMoveIndicators.Clear();
            }
        
            return;
        }
    
    	
        // Allow rotation input to go off screen
        if (rotatingCharacter && GarnotixInput.GetMouseButton() && UICamera.hoveredObject == null)
        {
            GameManager.m.gameCamera.movementClaimed = true;

            updateRotation();
        }
        else
        {
            RaycastHit hit;
            // If the finger was lifted this frame, and is still on the current character, set the bool on
            if (GarnotixInput.GetMouseButton() && UICamera.hoveredObject == null && 
                !GarnotixInput.FingerMovedOnFirstDown() && 
                Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000, LayerMasks.onlyPassableGrid))
            {
                GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
                hitCell = closestLegalCell(hitCell, hit.point);

                if(hitCell != null)
                {
                    //special case extraction, we need to make sure we're dealing with legal cells before continuing
                    if (hitCell.MyRoom() == null)
                    {
                        if(!GameManager.m.doingExtraction() || !GameManager.m.extractionZone.IsCellWithinZone(hitCell))
                        {
                            return;
                        }
                    }
                    
                    // Dragging a selected waypoint: the target must be in allowedCells. The last
                    // waypoint also may not go onto a claimed cell or onto the cell of another
                    // active character that has no personal tactic. Tick marks and the choice
                    // panel are refreshed only when setSelectedCell returns true.
                    if(waypointPath.isWaypointSelected)
                    {
                        if (allowedCells.Contains(hitCell))
                        {
                            GameManager.m.gameCamera.movementClaimed = true;
                            if (waypointPath.isLastWaypointSelected())
                            {  
                                if (hitCell.isClaimed())
                                {
                                    return;
                                }
                                PlayerCharacter[] foundCharacters = GameManager.m.playerCharacters;
                                foreach (PlayerCharacter p in foundCharacters)
                                {
                                    if (p == activeCharacter || p.isOutOfTheGame())
                                    {
                                        continue;
                                    }
                                    if (p.personalTactic == null && hitCell == p.MyGridCell)
                                    {
                                        return;
                                    }
                                }
                            }
                            if (waypointPath.setSelectedCell(hitCell))
                            {
                                waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
                                NGUI_TacOverlay.tacOverlay.slideInChoices();
                            }
                        }
                    }
                    else
                    {
                        // With no waypoint selected, the press either lands on an existing
                        // waypoint or adds a new one. Pressing an existing waypoint opens a move
                        // from its own cell. Pressing the character's own cell deselects instead,
                        // so the start of the path cannot be dragged.
                        WaypointPath.Waypoint wp = waypointPath.selectWaypoint(hitCell);
                        
                        if(wp == null)
                        {
                            addWaypoint(hitCell);
                        }
                        else if (hitCell != activeCharacter.MyGridCell)
                        {
                            undoManager.startedMoving(wp, hitCell);
                            
                            GameManager.m.gameCamera.movementClaimed = true;
                            resetAllowedCells();
                            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed()*speedMult);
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

            // Release handling in move mode. After a gesture on a selected waypoint, the release
            // switches rotation on or off: releasing after a drag calls startRotation, which also
            // closes the move, and releasing while rotating ends the rotation.
            if (GarnotixInput.GetMouseButtonUp())
            {
                if (GameManager.m.gameCamera.movementClaimed)
                {
                    GameManager.m.gameCamera.movementClaimed = false;
                    if(waypointPath.isWaypointSelected)
                    {
                        if (rotatingCharacter)
                        {
                            endRotation();
                        }
                        else
                        {
                            startRotation();
                        }
                        NGUI_TacOverlay.tacOverlay.slideInChoices();
                        return;
                    }
                }
                
                // A clean tap with no selection. Tapping an existing waypoint drops any open move
                // and starts rotating it. Tapping anywhere else tries to add a waypoint;
                // selectedWaypoint is set to null first so that a non-null value afterwards means
                // addWaypoint really added one.
                RaycastHit hit;
                if (!waypointPath.isWaypointSelected &&
                    !GarnotixInput.FingerMovedSinceFirstDown() && 
                    UICamera.hoveredObject == null && 
                    Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000, LayerMasks.onlyPassableGrid))
                {
                    GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
                    hitCell = closestLegalCell(hitCell, hit.point);
                    if(hitCell != null)
                    {
                        WaypointPath.Waypoint wp = waypointPath.selectWaypoint(hitCell);
                        
                        if(wp != null)
                        {
                            undoManager.affectedWaypoint = null; 
                            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed() * speedMult);
                            
                            startRotation();
                            
                            NGUI_TacOverlay.tacOverlay.slideInChoices();
                        }
                        else
                        {
                            waypointPath.selectedWaypoint = null;
                            addWaypoint(hitCell);
                            
                            if(waypointPath.selectedWaypoint != null)
                            {
                                // addWaypoint opened a move for the new waypoint; clearing it
                                // stops startRotation from running the merge check and moveDone on
                                // it.
                                undoManager.affectedWaypoint = null;
                                startRotation();
                                NGUI_TacOverlay.tacOverlay.slideInChoices();
                            }
                        }
                    }
                }
            }


    }
    
    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a cell is accepted when it is allowed and
    /// unclaimed, or when it is already on the path. It is still refused if another active
    /// character with no personal tactic stands on it.
    /// </summary>
    private void addWaypoint (GridCell hitCell)
    {
        if (allowedCells.Contains(hitCell) && !hitCell.isClaimed() ||
            waypointPath.isOnPath(hitCell))
        {
            PlayerCharacter[] foundCharacters = GameManager.m.playerCharacters;
            foreach (PlayerCharacter p in foundCharacters)
            {
                if (p == activeCharacter || p.isOutOfTheGame())
                {
                    continue;
                }
                if (p.personalTactic == null && hitCell == p.MyGridCell)
                {
                    return;
                }
            }
            
            waypointPath.addWaypoint(hitCell);
            // addedWaypoint reads selectedWaypoint, so this relies on addWaypoint having selected
            // the new waypoint.
            undoManager.addedWaypoint(waypointPath.selectedWaypoint);

            resetAllowedCells();
            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed()*speedMult);
            GameManager.m.gameCamera.movementClaimed = true;

            NGUI_TacOverlay.tacOverlay.slideInChoices();
        }
    }
    
    /// <summary>
    /// Returns true unconditionally, so the guard in choiceConfirmed always passes for this class.
    /// </summary>
    public override bool legalToConfirm()
    {
        return true;
    }
    
    /// <summary>
    /// Finishes the choice. Rotation is ended and recorded, the path is rebuilt and made inactive,
    /// and its graphics, curved path, path and character are handed to parentTactic as one-element
    /// arrays. The path's last cell is claimed and the camera is freed. choiceMade is set, which
    /// makes checkChoice return early from then on.
    /// </summary>
    public override void choiceConfirmed(bool confirmAudio = true)
    {
        if (!legalToConfirm())
        {
            ScDebug.Log("not legal to confirm");
            return;
        }
        
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        if(confirmAudio)
        {
            if (holdingPosition)
            {
                AudioController.Play(activeCharacter.voiceType + "Confirm", 0.7f, 0.1f);
            } 
            else
            {
                AudioController.Play(activeCharacter.voiceType + "Confirm", 0.7f, 0.1f);
            }
        }
        
        if (rotatingCharacter)
        {
            endRotation();
        }
        
        backupPath = waypointPath.backupWaypoints();
        
        waypointPath.generatePath();
        waypointPath.generateCurvedPath();
        waypointPath.regenerateTickMarks(activeCharacter.moveSpeed()*speedMult);
        waypointPath.setInactive();

        for (int i = 0; i < allowedMoveIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
        }
 
 
        // Existing graphics are kept and this path's waypoint graphics are appended to the list.
        if (parentTactic.graphics == null)
        {
            parentTactic.graphics = new List<PathNodeGraphic>();
        }
        
        foreach(WaypointPath.Waypoint w in waypointPath.waypoints)
        {
            parentTactic.graphics.Add(w.graphic);
        }

        fullCoverIconGraphic.enabled = false;
        halfCoverIconGraphic.enabled = false;
        bombIconGraphic.enabled = false;
        extractionIconGraphic.enabled = false;
        
        choiceMade = true;
        
        parentTactic.curvedPaths = new CurvedPath[1];
        parentTactic.curvedPaths[0] = waypointPath.curvedPath;
        
        parentTactic.paths = new CharacterPlacementPath[1];
        parentTactic.paths[0] = waypointPath.path;

        parentTactic.targetFriendlies = new PlayerCharacter[1];
        parentTactic.targetFriendlies[0] = activeCharacter;
        
        waypointPath.path.claimLastCell();
		GameManager.m.gameCamera.allowCameraMovement = true;
        
        //If we haven't added any waypoints yet, and there are bad guys that have done the same, make 'em legal!
        if (waypointPath.pathLength() <= 1)
        {
            GameManager.m.makeCurrSoldierPathsLegal();
        }
        
        parentTactic.assignAI();
    }
    
    /// <summary>
    /// Moves the icons 2 units above the path's last cell. During bomb defusal or extraction, the
    /// objective icon takes priority: when it shows, both cover icons are hidden.
    /// </summary>
    void updateCoverIcons()
    {
        GridCell lastCell = waypointPath.lastCell();
        fullCoverIcon.worldPosition = lastCell.position + new Vector3(0f, 2f, 0f);
        fullCoverIconGraphic.enabled = lastCell.hasFullCover;
        halfCoverIcon.worldPosition = fullCoverIcon.worldPosition;
        halfCoverIconGraphic.enabled = lastCell.hasHalfCover;
        
        if (GameManager.m.doingBombDefusal())
        {
            bombIcon.worldPosition = lastCell.position + new Vector3(0f, 2f, 0f);
            
            bombIconGraphic.enabled = lastCell.isAdjacentToVisibleBomb;
            if (bombIconGraphic.enabled)
            {
                halfCoverIconGraphic.enabled = false;
                fullCoverIconGraphic.enabled = false;
            }
        }
        else if (GameManager.m.doingExtraction())
        {
            extractionIcon.worldPosition = lastCell.position + new Vector3(0f, 2f, 0f);
            
            extractionIconGraphic.enabled = GameManager.m.extractionZone.IsCellWithinZone(lastCell);
            if (extractionIconGraphic.enabled)
            {
                halfCoverIconGraphic.enabled = false;
                fullCoverIconGraphic.enabled = false;
            }
        }
    }

    
    /// <summary>
    /// Turns the finger's screen position into a world heading around the pivot cell. Vector3.Angle
    /// from screen up gives 0 to 180, and values left of centre are mirrored to 360 minus the
    /// angle. Adding the camera yaw then gives a world angle. Example: finger to the left, angle
    /// 90, gives 270; with camera yaw 300 that is 570, which wraps to 210.
    /// </summary>
    void updateRotation()
    {
        GridCell centerCell = waypointPath.firstWaypoint().placement.cell;
        if (!holdPositionMode)
        {
            centerCell = waypointPath.getSelectedCell();
        }
        
        Vector3 screenSpaceXZ = GarnotixInput.lastPosition - gameCam.WorldToScreenPoint(centerCell.position);
        screenSpaceXZ.z = 0f;
        // With the finger exactly on the pivot there is no direction, so the facing is left
        // unchanged.
        if (screenSpaceXZ == Vector3.zero)
            return;
        float turnto = Vector3.Angle(Vector3.up, screenSpaceXZ);
        
        float directionToTurn = GameManager.m.gameCamera.transform.eulerAngles.y;
        
        if (screenSpaceXZ.x < 0)
        {
            turnto = 360 - turnto;
        }
        
        turnto += directionToTurn;
        
        // The result is always below 720, because the screen angle is below 360 and the yaw is
        // below 360, so at most one subtraction happens.
        while (turnto >= 360)
        {
            turnto -= 360;
        }

        // In move mode the selected waypoint turns. In hold mode the first waypoint turns and the
        // path's rotations are recalculated from it.
        if(!holdPositionMode)
        {
            waypointPath.setSelectedRotation(turnto); 
        }
        else
        {
            waypointPath.firstWaypoint().changeRotation(turnto);
            waypointPath.path.recalculateRotations();
        }
        
        // Handle updates visible cell rendering
        if(GarnotixInput.fingerOneDelta != Vector3.zero && (Mathf.Abs(turnto - lastRotation) > rotChangeThreshold))
        {
            DisplayViewableCells();
        }
    }
    
    /// <summary>
    /// In move mode, first closes any open move: if handleMerging merged the moved waypoint, the
    /// merge is recorded as a removal, otherwise moveDone records the move. The index is read
    /// before merging can change the list. Then rotation is opened on the selected waypoint, or on
    /// the first waypoint, and the camera is locked.
    /// </summary>
    void startRotation()
    {
        if(!holdPositionMode)
        {
            if (undoManager.affectedWaypoint != null)
            {
                WaypointPath.Waypoint merged = null;
                int oldIndex = waypointPath.getIndex(undoManager.affectedWaypoint);
                if(waypointPath.handleMerging(out merged))
                {
                    waypointPath.regenerateTickMarks(activeCharacter.moveSpeed()*speedMult);
                    undoManager.moveMerged(merged,oldIndex);
                }
                else
                {
                    undoManager.moveDone();
                }
            }
        }
        
        GridCell startingPathCell = waypointPath.firstWaypoint().placement.cell;
        float startingRotation = waypointPath.firstWaypoint().placement.rot;
        if (waypointPath.isWaypointSelected)
        {
            startingPathCell = waypointPath.getSelectedCell();
            startingRotation = waypointPath.getSelectedRotation();
            if(waypointPath.selectedWaypoint != null && waypointPath.selectedWaypoint.graphic.rotationCompass != null)
            {
                waypointPath.selectedWaypoint.graphic.rotationCompass.ToggleMeshes(true);
            }
        }

        lastRotation = startingRotation;
        if(!holdPositionMode)
        {
            undoManager.startedRotating(waypointPath.selectedWaypoint,startingRotation);
        }
        
        GameManager.m.gameCamera.movementClaimed = true;
        rotatingCharacter = true;
        
        GameManager.m.gameCamera.allowCameraMovement = false;
        // rotatingCharacter is already true, so resetAllowedCells measures reachable cells from
        // the path's end rather than around the selected waypoint.
        resetAllowedCells();
        DisplayViewableCells();
        
        // During extraction, a pivot outside any room cannot be rotated, so the rotation that was
        // just opened is closed again at once.
        if(GameManager.m.doingExtraction() && startingPathCell.MyRoom() == null)
        {
            endRotation();
        }
    }
    
    /// <summary>
    /// rotationDone must run before unselectWaypoint so the facing change is recorded while the
    /// waypoint is still known. In hold mode nothing is recorded and the selection is kept.
    /// </summary>
    void endRotation()
    {
        if(!holdPositionMode)
        {
            undoManager.rotationDone();
        }
        
        GameManager.m.gameCamera.allowCameraMovement = true;
        rotatingCharacter = false;

        if (!holdPositionMode)
        {
            waypointPath.unselectWaypoint();
            resetAllowedCells();
        }
        
        stopShowingVisibleCells(); // Also remove cell indicators
    }
    
    /// <summary>
    /// Fires at most one tracer every 0.2 seconds of real time, so time scaling does not affect the
    /// rate. A temporary GameObject turns the yaw into a forward vector; yaw 90 gives (1, 0, 0).
    /// The tracer starts 1.4 above the cell and is jittered by a random offset of up to 0.2.
    /// </summary>
    void spawnFakeTracers()
    {
        if (Time.realtimeSinceStartup - lastTracerTime >= 0.2f)
        {
            GridCell startingPathCell = waypointPath.firstWaypoint().placement.cell;
            float startingRotation = waypointPath.firstWaypoint().placement.rot;
            if (!holdPositionMode)
            {
                startingPathCell = waypointPath.getSelectedCell();
                startingRotation = waypointPath.getSelectedRotation();
            }
            
            lastTracerTime = Time.realtimeSinceStartup;
            TracerBullet bullet = PoolManager.p.SpawnPooledObject("tracerBullet") as TracerBullet;
            GameObject dir = new GameObject();
            dir.transform.eulerAngles = new Vector3(0f, startingRotation,0f);
            bullet.InitializeBullet(startingPathCell.position + new Vector3(0f, 1.4f, 0f), dir.transform.forward + UnityEngine.Random.insideUnitSphere * 0.2f, 2f, false);
            GameObject.Destroy(dir);
        }
    }
    
    /// <summary>
    /// Saves the waypoints to backupPath before closing the rotation and the visuals, then releases
    /// the path's claimed end cell and hides all icons and move indicators.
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
        
        if (waypointPath.path != null)
        {
            if (waypointPath.path.claimedCell != null)
            {
                waypointPath.path.claimedCell.unclaim();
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

	public void stopShowingVisibleCells() // Cell indicators
	{
		for (int i = 0; i < allowedViewIndicators.Count; i++) 
		{
			UIGridParticles.Instance.Hide(allowedViewIndicators[i]);
		}	
		allowedViewIndicators.Clear();
	}
    
    /// <summary>
    /// Computes and draws the cells visible from the pivot at the current facing. Closed doors are
    /// opened for the duration of the field-of-view query, and every opened door is returned
    /// afterwards to closed or wedged, using wasWedged to remember which. The cone uses angleOfView
    /// normally and 10 while suppressing.
    /// </summary>
    public void DisplayViewableCells()
    {
        // Remove old cell view indicators
        for (int i = 0; i < allowedViewIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedViewIndicators[i]);
        }
        allowedViewIndicators.Clear();
        
        GridCell specialCell = null;
        GridCell cellToLoopAround = holdPositionMode ? waypointPath.firstWaypoint().placement.cell : waypointPath.getSelectedCell();
        
        float finalRotCell = waypointPath.firstWaypoint().placement.rot;
        
        if (!holdPositionMode)
        {
            finalRotCell = waypointPath.getSelectedRotation();
        }
        
        lastRotation = finalRotCell;
        
        List<GridCell> cellsToFixDoors = new List<GridCell>(); // Keep track of doors that need to be fixed
        
        // Doors on the path's own cells are treated as open, since the character passes through
        // them.
        foreach(CharacterPlacement cp in waypointPath.path.placements)
        {
            if(cp.cell.isDoorClosed())
            {  
                cellsToFixDoors.Add(cp.cell); // Add them to a list to fix later
                cp.cell.wasWedged = (cp.cell.myDoorState == GridCell.doorState.Wedged);
                cp.cell.myDoorState = GridCell.doorState.Open; //remember to set back if it was a wedged door!
            }
        }   
        
        // Only at the path's end or when holding position: at most one adjacent closed door inside
        // the view angle is also opened, because of the break, and a standing or crouching lean
        // cell is looked up.
        if(waypointPath.isLastWaypointSelected() || holdPositionMode) 
        {  
            List<GridCell> options = cellToLoopAround.GetAdjacentCells(false);
            foreach(GridCell gc in options)
            {
                if(gc.isDoorClosed())
                {                     
                    float angleOfDeath = cellToLoopAround.angleToFaceCell(gc);
                    if(!activeCharacter.isAngleOutOfView(angleOfDeath,finalRotCell))
                    {
                        cellsToFixDoors.Add(gc); // Add them to a list to fix later
                        gc.wasWedged = (gc.myDoorState == GridCell.doorState.Wedged);
                        gc.myDoorState = GridCell.doorState.Open; //remember to set back if it was a wedged door!
                    
                        break;
                    }
                }
            }
            specialCell = cellToLoopAround.cellLeaningIntoForCover(finalRotCell);
            
            if (specialCell == null)
            {
                specialCell = cellToLoopAround.cellLeaningIntoForCoverCrouching(finalRotCell);
            }
        }

        if(!isSuppressing)
        {	
            viewableCells = FieldOfViewHelper.visibleCells(cellToLoopAround,specialCell,activeCharacter.angleOfView,finalRotCell,activeCharacter.maxVisionDistance);
		}
        else
        {
            viewableCells = FieldOfViewHelper.visibleCells(cellToLoopAround,specialCell,10,finalRotCell,activeCharacter.maxVisionDistance);
        }

        // Show cell view indicators
        foreach (GridCell gc in viewableCells)
		{
            allowedViewIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedViewCell, gc.position + new Vector3(0f,allowedCellYOffset,0f)));
		}
        
        // Remember to fix door states!
        foreach(GridCell gc in cellsToFixDoors)
        {
            if (gc.wasWedged)
            {
                gc.myDoorState = GridCell.doorState.Wedged;
            } 
            else 
            {
                gc.myDoorState = GridCell.doorState.Closed;
            }
            gc.wasWedged = false;
        }
    }
    
    /// <summary>
    /// Hides both indicator sets, then rebuilds allowedCells, except in hold mode where no move
    /// cells exist. For a selected waypoint that is not rotating: the first waypoint gets none, the
    /// last waypoint gets the cells reachable from the cell before it, and a middle waypoint gets
    /// cells that fit between its neighbours. In any other state, the cells reachable from the
    /// path's end are used.
    /// </summary>
    private void resetAllowedCells()
    {
        for (int i = 0; i < allowedMoveIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedMoveIndicators[i]);
        }
        allowedMoveIndicators.Clear();
        
        for (int i = 0; i < allowedViewIndicators.Count; i++)
        {
            UIGridParticles.Instance.Hide(allowedViewIndicators[i]);
        }
        allowedViewIndicators.Clear();
        
        if (holdPositionMode)
        {
            return;
        }
        
        if (waypointPath.isWaypointSelected && !rotatingCharacter)
        {
            if(waypointPath.isFirstWaypointSelected())
            {
                allowedCells = new List<GridCell>();
            }
            else if(waypointPath.isLastWaypointSelected())
            {
                // Only the length up to the waypoint before the selected one counts, because the
                // last leg is the part being moved.
                float earlierLength = waypointPath.pathLengthUpToPreviousWaypoint();
                allowedCells =  waypointPath.secondLastCell().reachableCells(pathLengthLimit - earlierLength);
                clearClaimedFromAllowedCells();
            }
            else
            {
                allowedCells = new List<GridCell>();

                // Middle waypoint: a cell c is allowed when its distance from the before cell plus
                // its distance to the after cell fits the spare length. Example: limit 20 and 12
                // used elsewhere leaves 8; distances 3 and 4 (7) pass, 3 and 6 (9) fail.
                float remainingLength = waypointPath.pathLengthInUnselectedSections();

                //IF we're indoors, move from the earliest allowed cell
                GridCell earlierCell = waypointPath.beforeWaypoint.placement.cell;
                // When the earlier cell is outside any room and no extraction is running, the
                // search starts from earliestAllowedCell, and the length up to that cell is added
                // to the used length.
                if (earlierCell.MyRoom() == null && !GameManager.m.doingExtraction())
                {
                    earlierCell = waypointPath.earliestAllowedCell();
                    remainingLength+= waypointPath.lengthToEarliestAllowedCell();
                }

                float myPathLength = pathLengthLimit - remainingLength;

                List<GridCell> reachableBeforeCells = earlierCell.reachableCells(pathLengthLimit - remainingLength);
                foreach(GridCell c in reachableBeforeCells)
                {
                    // The distance from the before cell is copied into
                    // pathfindingEstimatedDistance so it survives the second search, whose
                    // pathfindingDistanceSoFar values are then added to it.
                    c.pathfindingEstimatedDistance = c.pathfindingDistanceSoFar;
                }
                List<GridCell> reachableAfterCells = waypointPath.afterWaypoint.placement.cell.reachableCells(pathLengthLimit - remainingLength);
                foreach (GridCell c in reachableAfterCells)
                {
                    if (reachableBeforeCells.Contains(c))
                    {
                         float wholeDistance = (c.pathfindingEstimatedDistance + c.pathfindingDistanceSoFar);
                        if ( wholeDistance <= myPathLength)
                        {
                            allowedCells.Add(c);
                        }
                    }
                }
                PathHelper.newClosedOpenValues();
                foreach (GridCell c in allowedCells)
                {
                    c.pathfindingStatus = PathHelper.closedStatus;
                }    
            }   
        }
        else
        {
            // Example: limit 20 and current path length 14 gives cells reachable within 6 of the
            // last cell, minus claimed or occupied ones.
            allowedCells = waypointPath.lastCell().reachableCells(pathLengthLimit - waypointPath.pathLength());
            clearClaimedFromAllowedCells();
        }

        List<GridCell> pathCells = waypointPath.cellsOnPath();

        showAllowedCellBorders();
        
            foreach (GridCell gc in allowedCells)
            {
                allowedMoveIndicators.Add(UIGridParticles.Instance.Set(UICellType.AllowedMoveCell, gc.position + new Vector3(0f,allowedCellYOffset,0f)));
            }
    }
    
    public void showAllowedCellBorders()
    {
    }
    
    // Undo functionality ******
    
    public void undoLastAction()
    {
        // A rotation that is still open is ended first, so that any facing change is pushed and
        // becomes the action that is popped here.
        if (undoManager.actions.Count > 0)
        {
            if(rotatingCharacter)
            {
                endRotation();
            }
            
            WaypointAction actionToUndo = undoManager.actions.Pop();
            switch (actionToUndo.action)
            {
                case WaypointAction.actionType.add:
                    waypointPath.removeWaypoint(actionToUndo.modifiedWaypoint);
                    
                    resetAllowedCells();
                    break;
                    
                case WaypointAction.actionType.remove:
                
                    waypointPath.bringBackWaypoint(actionToUndo.modifiedWaypoint,actionToUndo.oldCell,actionToUndo.oldIndex);
                    
                    resetAllowedCells();

                    break;
                    
                    
                // Moving a waypoint and then turning it is one gesture, so after restoring the
                // facing, an entry directly below it for the same waypoint is undone as well. This
                // is skipped for a waypoint on the character's own cell.
                case WaypointAction.actionType.redirect:
                    waypointPath.changeRotation(
                                                    actionToUndo.modifiedWaypoint, 
                                                    actionToUndo.oldDirection);
                    // You might have moved? If so revert the movement too... 
                    if(actionToUndo.modifiedWaypoint.placement.cell != activeCharacter.MyGridCell)
                    {                                            
                        if(undoManager.actions.Count > 0)
                        {
                            WaypointAction peek = undoManager.actions.Peek();

                            if(peek.modifiedWaypoint == actionToUndo.modifiedWaypoint)
                            {
                                // Get rid of the move
                                peek = undoManager.actions.Pop();

                                switch(peek.action)
                                {
                                    case WaypointAction.actionType.add:
                                    
                                    waypointPath.removeWaypoint(peek.modifiedWaypoint);
                                    
                                    resetAllowedCells();
                                    break;
                    
                                    case WaypointAction.actionType.remove:
                                    
                                    waypointPath.bringBackWaypoint(peek.modifiedWaypoint,peek.oldCell,actionToUndo.oldIndex);

                                    
                                    resetAllowedCells();

                                    break;
                                    
                                    case WaypointAction.actionType.reposition:
                                    
                                    waypointPath.moveWaypoint(peek.modifiedWaypoint, peek.oldCell);
                                    resetAllowedCells();
                                    break;
                                }
                            }
                        }
                    }
                    break;
                    
                    
                case WaypointAction.actionType.reposition:
                    
                    // The waypoint is deselected before it is moved back, so no drag state stays
                    // attached to it.
                    waypointPath.unselectWaypoint();
                    
                    waypointPath.moveWaypoint(actionToUndo.modifiedWaypoint, actionToUndo.oldCell);                    
                    resetAllowedCells();
                                     

                    break;
                    
                    
                case WaypointAction.actionType.repositionAndRedirect:
                    waypointPath.moveWaypoint(actionToUndo.modifiedWaypoint, actionToUndo.oldCell);
                    waypointPath.changeRotation(
                                                    actionToUndo.modifiedWaypoint, 
                                                    actionToUndo.oldDirection);
                    resetAllowedCells();
                    break;
            }
        }
    }
    
    /// <summary>
    /// Snaps a raycast hit to a usable cell. A hit on the path is kept. Otherwise it moves to the
    /// nearest allowed cell within 1.5, or failing that the nearest path cell within 1.5. Example:
    /// 1.2 from an allowed cell snaps; 2.0 away tries path cells. If none is close, the original
    /// cell is returned and may still be illegal.
    /// </summary>
    private GridCell closestLegalCell(GridCell hitCell, Vector3 hitPoint)
    {
        if(hitCell == null || !allowedCells.Contains(hitCell))
        {
            //check if we've hit the path, then return th path
            if(waypointPath.isOnPath(hitCell))
            {
                return hitCell;
            }
            
            GridCell closestLegalCell = DrawnPath.closestCell(hitPoint, allowedCells);
            if(closestLegalCell != null)
            {
                if(DrawnPath.distanceFromGridCell(hitPoint, closestLegalCell) < 1.5f)
                {
                    hitCell = closestLegalCell;
                }
                else
                {
                    List<GridCell> cellsOnPath = waypointPath.cellsOnPath();
                    if(cellsOnPath != null)
                    {
                        closestLegalCell = DrawnPath.closestCell(hitPoint, cellsOnPath);
                        if(closestLegalCell != null && DrawnPath.distanceFromGridCell(hitPoint, closestLegalCell) < 1.5f)
                        {
                            hitCell = closestLegalCell;
                        }
                    }
                }
            }
        }
        return hitCell;
    }
       
    /// <summary>
    /// Trims the path so it does not end where others are or will be. Those cells are: idle
    /// friendlies' cells, the path ends of friendlies with a Move or Sprint tactic, other
    /// friendlies' current cells, and the cells of living, visible enemies. Skipped entirely while
    /// holding position.
    /// </summary>
    public void makeWaypointPathLegal()
    {
        if(!holdingPosition)
        {  
            waypointPath.lastCell().unclaim();
			List<GridCell> claimedCells = new List<GridCell>();
            foreach(PlayerCharacter p in GameManager.m.playerCharacters)
            {
                if(p.isOutOfTheGame())
                {
                    continue;
                }
                if(p == activeCharacter)
                {
                    continue;
                }
                
              	if (p.personalTactic == null)
                {
                    claimedCells.Add(p.MyGridCell);
                }
                else if(p.tacticVariation == Character.TacticVariation.Move)
                {
                    MoveIndividual mi = p.personalTactic as MoveIndividual;
                    claimedCells.Add(mi.cwp.waypointPath.lastCell());
                }
                else if (p.tacticVariation == Character.TacticVariation.Sprint)
                {
                    Sprint s = p.personalTactic as Sprint;
                    claimedCells.Add(s.csp.waypointPath.lastCell());
                }
                else
                {
                    claimedCells.Add(p.MyGridCell);
                }
            }
            
            foreach(EnemyCharacter ec in GameManager.m.enemyCharacters)
            {
                if(ec.isDead())
                {
                    continue;
                }
                if(ec.isHidden)
                {
                    continue;
                }
                claimedCells.Add(ec.MyGridCell);
            }
		
		
			
            // Every waypoint removed here clears the whole undo history. The rotation of the last
            // waypoint removed is used for a required second waypoint added back near
            // requiredSecondCell.
            float lastRot = waypointPath.lastWaypoint().placement.rot;
            while (waypointPath.waypoints.Count > 1 && claimedCells.Contains(waypointPath.lastCell()))
            {
                undoManager.actions.Clear();
                lastRot = waypointPath.lastWaypoint().placement.rot;
                waypointPath.removeLastWaypoint();
            }

            if (waypointPath.waypoints.Count < 2 && requiredSecondCell != null)
            {
                WaypointPath.Waypoint newSecondWaypoint = new WaypointPath.Waypoint(requiredSecondCell.nearestUnclaimedCell(),lastRot);
                waypointPath.waypoints.Add(newSecondWaypoint);
            }
            
            GridCell lastCell = waypointPath.lastCell();
            // The end cell is claimed again only after confirmation, matching choiceConfirmed,
            // which claims it through the path.
            if (choiceMade)
            {
                waypointPath.lastCell().claim();
            }
            
            backupPath = waypointPath.backupWaypoints();
            
            waypointPath.regenerateTickMarks(activeCharacter.moveSpeed()*speedMult);
        }
    }
    
    /// <summary>
    /// Removes cells that are claimed or hold a visible enemy. On the first turn, such a cell with
    /// occupants is removed only when its first occupant is an EnemyCharacter without a patrol, so
    /// a patrolling enemy's cell stays allowed. Cells with a friendly that has no AI, no
    /// destination, or a destination on that cell are removed too.
    /// </summary>
    public void clearClaimedFromAllowedCells()
    {
        List<GridCell> cellsToRemove = new List<GridCell>();
        
        foreach (GridCell cell in allowedCells)
        {
            //is it claimed by someone else?
            if (cell.isClaimed() 
            || (cell.occupants.Count > 0 && cell.occupants[0].isEnemy() && !cell.occupants[0].isHidden))
            {
                if(GameManager.m.isFirstTurn && cell.occupants.Count > 0)
                {
                    EnemyCharacter tempEC = cell.occupants[0] as EnemyCharacter;
                    
                    if(tempEC != null)
                    {
                        if(tempEC.myPatrolInfo == null || !tempEC.myPatrolInfo.doesPatrol || tempEC.myPatrolInfo.patrolPoints.Length <= 0)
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
            //is the guy's destination on here?
            else if ((cell.occupants.Count > 0 && !cell.occupants[0].isEnemy()) &&
                ((cell.occupants[0].myAI == null
                ) ||
                (
                    cell.occupants[0].myAI.endPlace == null
                    ||
                    cell.occupants[0].myAI.endPlace.cell == cell)))
            {  

                cellsToRemove.Add(cell);
                
            }
        }
        
        foreach(GridCell cell in cellsToRemove)
        {
            --cell.pathfindingStatus;
            
            allowedCells.Remove(cell);
        }
    }
    
    /// <summary>
    /// Recomputes the budget and removes waypoints from the end until the path fits. Example: limit
    /// drops to 12 and the path is 16 long, with the last leg 6; that waypoint goes and 10 fits.
    /// The path is then made legal and the allowed cells are redrawn, or, after confirmation, the
    /// path is made inactive.
    /// </summary>
    public void updatePathLengthLimit()
    {
        pathLengthLimit = activeCharacter.currentMaxPathDistance(timeToMove)*speedMult; 
        waypointPath.lastCell().unclaim();
        while(waypointPath.pathLength() > pathLengthLimit && waypointPath.waypoints.Count > 0)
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
}

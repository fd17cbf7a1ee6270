using UnityEngine;
using System.Collections.Generic;

//This is for when you need to select two fixed grenade throw locations (for Arty)
public class ChooseThrowTwoGrenades : Choice
{
	public const float timeForKeyFrame = 0.6f;
    public PlayerCharacter activeCharacter;             //at start it should be expected that the soldier is already aimed the way the player is expecting
    public float maxThrowDistance;

    public List<GridCell> allowedCells;
    public List<GridCell> doorsOpened;

    public GridManager.Grid grid;

    public float defaultGuyRotation;

    bool waitingToRotateGuy = false;

    public float keyframeTimer = 0;

    private List<PooledObject> allowedMoveIndicators;

	private string grenadeModelPrefabName;
    private PooledObject grenadeModel;
    private OverlayElement grenadeTimer;

    private PooledObject grenadeModel2;
    private OverlayElement grenadeTimer2;

	public Camera gameCam;
	
	#region selected Things
	public GridCell cellToThrowTo; //the location of the first grenade throw
	public GridCell doorNeedToOpen; //if we need to open any door for this first grenade throw
	public GridCell cellToLeanTo; //if we need to lean to throw at that location
	public float angleToThrow; //angle to face cell for the throw
    //Second Grenade
    public GridCell cellToThrowTo2; //the location of the second grenade throw
    public GridCell doorNeedToOpen2; //if we need to open any door for this second grenade throw
    public GridCell cellToLeanTo2; //if we need to lean to throw at that location
    public float angleToThrow2; //angle to face cell for the throw
	
	public bool isFlash;
	#endregion

	/// <summary>
	/// True from the press that places the first target until its release.
	/// </summary>
	private bool placingFirst;
	

    public ChooseThrowTwoGrenades (PlayerCharacter _activeCharacter, float throwDistance, bool _isFlash)
    {
		isFlash = _isFlash;
        maxThrowDistance = throwDistance;
        //First we will open any doors to be opened
        doorsOpened = new List<GridCell>();

        List<GridCell> adjCells = _activeCharacter.adjacentCells();

        foreach (GridCell x in adjCells)
        {
            if (x.isDoor && x.isDoorClosed())
            {
                doorsOpened.Add(x);
            }
        }
        // Adjacent closed doors stay open for the whole choice so allowedCells includes cells seen
        // through them. wasWedged records the prior state so confirm or cancel can restore it.
        foreach (GridCell x in doorsOpened)
        {
            x.wasWedged = (x.myDoorState == GridCell.doorState.Wedged);
            x.myDoorState = GridCell.doorState.Open;
        }

        grid = GridManager.gridManager.grids[0];
        activeCharacter = _activeCharacter;
        allowedMoveIndicators = new List<PooledObject>();
        cellToThrowTo = null;
        
        // This must run after the doors are opened, or cells behind them would be left out.
        allowedCells = FieldOfViewHelper.cellsCanThrowTo(activeCharacter.MyGridCell, throwDistance);
		gameCam = GameManager.m.gameCamera.camera;
    }
	
	/// <summary>
	/// Both targets are preset, and initialize then shows both models without any input.
	/// </summary>
	public ChooseThrowTwoGrenades (PlayerCharacter _activeCharacter, float throwDistance, GridCell _cellToThrowTo, GridCell _cellToThrowTo2, bool _isFlash)
    {
		isFlash = _isFlash;
		maxThrowDistance = throwDistance;
        //First we will open any doors to be opened
        doorsOpened = new List<GridCell>();

        List<GridCell> adjCells = _activeCharacter.adjacentCells();

        foreach (GridCell x in adjCells)
        {
            if (x.isDoor && x.isDoorClosed())
            {
                doorsOpened.Add(x);
            }
        }
        foreach (GridCell x in doorsOpened)
        {
            x.wasWedged = (x.myDoorState == GridCell.doorState.Wedged);
            x.myDoorState = GridCell.doorState.Open;
        }

        grid = GridManager.gridManager.grids[0];
        activeCharacter = _activeCharacter;
        allowedCells = FieldOfViewHelper.cellsCanThrowTo(activeCharacter.MyGridCell, throwDistance);
        allowedMoveIndicators = new List<PooledObject>();
        cellToThrowTo = _cellToThrowTo;
		cellToThrowTo2 = _cellToThrowTo2;
		gameCam = GameManager.m.gameCamera.camera;
    }

    public override void initialize()
    {
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(true);
        foreach (GridCell x in allowedCells)
        {
            CellVisual cv = PoolManager.p.SpawnPooledObject("AllowedGrenadeCell", x.position + new Vector3(0, 0.1f, 0), Quaternion.identity) as CellVisual;
            allowedMoveIndicators.Add(cv);
        }

		// Models are spawned only when absent. Confirm and cancel return them to the pool and null
		// them, so a later initialize spawns fresh ones.
		if (!grenadeModel) {
			grenadeModelPrefabName = isFlash ? "GlowyFlashG" : "GlowyFragG";
			grenadeModel = PoolManager.p.SpawnPooledObject(grenadeModelPrefabName);
			grenadeModel.renderer.enabled = false;
			if (grenadeModelPrefabName == "GlowyFragG") {
				grenadeModel.transform.eulerAngles = new Vector3(285, 0, 0);
			} else {
				grenadeModel.transform.eulerAngles = new Vector3(285, 0, 270);
			}
			// The timer is attached to the model's transform, so it follows the model.
			grenadeTimer = OverlayManager.m.SpawnGrenadeTimer(2, grenadeModel.transform);
			grenadeTimer.renderer.enabled = false;
		}
		
		if (!grenadeModel2) {
			grenadeModelPrefabName = isFlash ? "GlowyFlashG" : "GlowyFragG";
			grenadeModel2 = PoolManager.p.SpawnPooledObject(grenadeModelPrefabName);
			grenadeTimer2 = OverlayManager.m.SpawnGrenadeTimer(4, grenadeModel2.transform);
			grenadeModel2.renderer.enabled = false;
			grenadeTimer2.renderer.enabled = false;
			if (grenadeModelPrefabName == "GlowyFragG") {
				grenadeModel2.transform.eulerAngles = new Vector3(285, 0, 0);
			} else {
				grenadeModel2.transform.eulerAngles = new Vector3(285, 0, 270);
			}
		}
		
		if (cellToThrowTo != null) {
			grenadeModel.renderer.enabled = true;
            grenadeTimer.renderer.enabled = true;
			grenadeModel.transform.position = new Vector3(cellToThrowTo.position.x, 1, cellToThrowTo.position.z);
			
			// SelectedItem must be a Grenade here. The size rule is the same as in mouseUp.
			GameManager.m.grenadeRadius.startSize = Mathf.Clamp((activeCharacter.SelectedItem as Grenade).outerEffectRadius * 2,2,12);
			GameManager.m.grenadeRadius.GetComponent<RealTimeParticle>().PreWarm();
			GameManager.m.grenadeRadius.gameObject.SetActive(true);
			GameManager.m.grenadeRadius.transform.position = cellToThrowTo.position + new Vector3(0,0.2f,0);
		}
		// This runs after the first block, so with both targets set the single ring ends on the
		// second.
		if (cellToThrowTo2 != null) {
			grenadeModel2.renderer.enabled = true;
			grenadeTimer2.renderer.enabled = true;
			grenadeModel2.transform.position = new Vector3(cellToThrowTo2.position.x, 1, cellToThrowTo2.position.z);
			
			GameManager.m.grenadeRadius.startSize = Mathf.Clamp((activeCharacter.SelectedItem as Grenade).outerEffectRadius * 2,2,12);
			GameManager.m.grenadeRadius.GetComponent<RealTimeParticle>().PreWarm();
			GameManager.m.grenadeRadius.gameObject.SetActive(true);
			GameManager.m.grenadeRadius.transform.position = cellToThrowTo2.position + new Vector3(0,0.2f,0);

		}
    }

    public override void checkChoice()
    {
		//GarnotixInput passes through all mouse events, so you can just use it inplace of the normal checks
		GarnotixInput.Tick();
		
		if (grenadeModel) {
			// Only the first model spins, at 150 degrees per second of GarnotixTimer time.
			grenadeModel.transform.Rotate(0,GarnotixTimer.deltaTime * 150,0, Space.World);
		}
		
		// Input is ignored while the game camera is disabled, unless the pointer is over a UI
		// object.
		if(!gameCam.enabled && !UICamera.hoveredObject){
			return;
		}
		
		if (choiceMade) {
			return;
		}
        if (GameManager.m.gameCamera.isCameraMoving())
        {
            return;
        }
		//if there are 2 touches cancel this operation
        if (Input.touchCount > 1) {
            return;
        }
		
		//func use legacy Input - GetMouseButtonDown
		if(!GarnotixInput.wasHoveredObject && !GarnotixInput.FingerMovedOnFirstDown()){
			//func use legacy Input - GetMouseButtonUp	
			if(GarnotixInput.GetMouseButtonUp()){
				// mouseUp clears placingFirst, so the flag is read first. If this release finished
				// the first target, returning stops the tap branch below from running settingCell
				// on the same point, which would also set it as the second target.
				bool placedFirst = placingFirst;
				mouseUp();
				if (placedFirst) return;
				//Other Activity - Fingers up, moved off, or left off the screen
			//func use legacy Input - FingerMovedSinceMouseDown
			}else if(GarnotixInput.GetMouseButton()){
				//point is with out the path
				GameManager.m.grenadeRadius.gameObject.SetActive(false);
				RaycastHit hit;
				// Only the passable grid layer is hit, up to 1000 units.
				if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.onlyPassableGrid)) {
					GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
					Vector3 hitPosition = hit.point;
					//func extract to method
					settingCell(hitCell,hitPosition);
				}
			}
		}
		
		//func use legacy Input - GetMouseButtonUp
		if(GarnotixInput.GetMouseButtonUp()){
			
			//func use legacy Input - FingerMovedSinceMouseDown
			if(!GarnotixInput.FingerMovedSinceFirstDown()){
				
				//different item clicked on, looking for path
				if(!UICamera.hoveredObject){
                    RaycastHit hit;
                    if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.onlyPassableGrid)){
						
                        GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);
						Vector3 hitPosition = hit.point;
						GameManager.m.grenadeRadius.gameObject.SetActive(false);
						//func extract to method
						settingCell(hitCell,hitPosition);
						mouseUp();
                    }
				}
			}
		}
		
		
    }
	
	void mouseUp(){
		placingFirst = false;
		// Releases the camera movement claim taken in settingCell.
		GameManager.m.gameCamera.movementClaimed = false;
		//Show a visual stating how far the grenade will go when it lands
		if (cellToThrowTo != null) {
			// itemOne is used unless this soldier's current inventory slot is 1, in which case
			// itemTwo is used. The selected item must be a Grenade, or the as-cast gives null.
			Grenade whichGrenade = activeCharacter.itemOne as Grenade;
			if(NGUI_TacOverlay.tacOverlay.soldierCurrInv[NGUI_TacOverlay.tacOverlay.currentMan] == 1){
				whichGrenade = activeCharacter.itemTwo as Grenade;
			}
			// Ring size is twice the outer radius, clamped to 2 to 12. A radius of 3 gives 6, and
			// a radius of 8 gives 16, which is clamped to 12.
			GameManager.m.grenadeRadius.startSize = Mathf.Clamp(whichGrenade.outerEffectRadius * 2,2,12);
			GameManager.m.grenadeRadius.GetComponent<RealTimeParticle>().PreWarm();
			GameManager.m.grenadeRadius.gameObject.SetActive(true);
			
			// The ring marks the most recently placed target: the second if set, otherwise the
			// first.
			if(null == cellToThrowTo2){
				GameManager.m.grenadeRadius.transform.position = cellToThrowTo.position + new Vector3(0,0.2f,0);
			} else {
				GameManager.m.grenadeRadius.transform.position = cellToThrowTo2.position + new Vector3(0,0.2f,0);
			}
		}
	}
	
	public void settingCell(GridCell hitCell, Vector3 hitPoint){
		
        // A hit just outside the allowed area snaps to the nearest allowed cell, but only if that
        // cell is within 1.5 units of the hit point. Otherwise the hit is ignored.
        if (hitCell != null && !allowedCells.Contains(hitCell))
        {
            GridCell contains = DrawnPath.closestCell(hitPoint, allowedCells);
            if (contains != null && DrawnPath.distanceFromGridCell(hitPoint, contains) < 1.5f)
            {
                hitCell = contains;
            }
        }

        if (hitCell != null && allowedCells.Contains(hitCell))
        {
			// If using the first one, set a flag that we are placing first and position the grenade visual over the cell (but don't allow confirming yet)
            if (cellToThrowTo == null) {
            	placingFirst = true;
				GameManager.m.gameCamera.movementClaimed = true;
			} else {
				GameManager.m.gameCamera.movementClaimed = true;
			}
        	
			//Show the grenade visual
			grenadeModel.renderer.enabled = true;
			grenadeTimer.renderer.enabled = true;
			
			// While the press that placed the first target is still held, dragging keeps moving
			// the first target until mouseUp clears the flag.
			if(placingFirst){
				//Set the first grenade throw - to be potentially locked in later
				cellToThrowTo = hitCell;
				grenadeModel.transform.position = new Vector3(cellToThrowTo.position.x, 1, cellToThrowTo.position.z);
			}else{
				grenadeModel2.renderer.enabled = true;
				grenadeTimer2.renderer.enabled = true;
				cellToThrowTo2 = hitCell;
				grenadeModel2.transform.position = new Vector3(cellToThrowTo2.position.x, 1, cellToThrowTo2.position.z);
			}
			//Remove the two choices
			NGUI_TacOverlay.tacOverlay.slideInChoices();
		}
		
	}

    public override bool legalToConfirm()
    {
        // Confirm requires both targets to be set.
        return cellToThrowTo != null && cellToThrowTo2 != null;
    }

    public void unselectLocation()
    {
        cellToThrowTo = null;
		if (grenadeModel) {
			grenadeModel.renderer.enabled = false;
			grenadeTimer.renderer.enabled = false;
		}
        GameManager.m.grenadeRadius.gameObject.SetActive(false);
    }
	
	public void unselectLocation2()
    {
        cellToThrowTo2 = null;
		if (grenadeModel2) {
			grenadeModel2.renderer.enabled = false;
			grenadeTimer2.renderer.enabled = false;
		}
		// This moves the ring back to the first target, so cellToThrowTo must be set when this
		// runs.
		GameManager.m.grenadeRadius.transform.position = cellToThrowTo.position + new Vector3(0,0.2f,0);
    }

    public override void choiceConfirmed(bool confirmAudio = true)
    {
        if (!legalToConfirm())
        {
            ScDebug.Log("not legal to confirm");
            return; //Shouldn't be legal to confirm, but this is a safeguard
        }

		if(confirmAudio){
        	NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
		}
        AudioController.Play(activeCharacter.voiceType + "Confirm", 0.7f, 0.1f);
		
		#region Turn Choice into Data
		
		GridCell originalFacing = activeCharacter.MyGridCell; //go back to original facing when done
        
		// The doors opened in the constructor are still open here, so targets seen through them
		// count as directly visible.
		List<GridCell> cellsResults = FieldOfViewHelper.visibleCells(activeCharacter.MyGridCell, null, 180, 0, maxThrowDistance);

        bool needToBreakLoop = false;
        bool needToBreakLoop2 = false;
		
		//determine cell to lean to, angle to throw for the First cell
        if (cellsResults.Contains(cellToThrowTo))
        {
            cellToLeanTo = null;
            angleToThrow = activeCharacter.MyGridCell.angleToFaceCell(cellToThrowTo);
            
            // Doors are closed one at a time and are not reopened inside the loop. The recorded
            // door is the first whose closing, together with those closed before it, hides the
            // target. If the target stays visible with every door closed, doorNeedToOpen stays
            // null.
            foreach (GridCell x in doorsOpened) //checked to see which doors need to be opened to succesfully get a throw at this point
            {
                if (x.wasWedged)
                {
                    x.myDoorState = GridCell.doorState.Wedged;
                }
                else
                {
                    x.myDoorState = GridCell.doorState.Closed;
                }
                List<GridCell> cellsResults2 = FieldOfViewHelper.visibleCells(activeCharacter.MyGridCell, null, 180, 0, maxThrowDistance);

                if (!cellsResults2.Contains(cellToThrowTo))
                {	
                    doorNeedToOpen = x;
                    break;
                }
            }
            // Marks the first target as reachable without leaning. The lean search below only runs
            // for a target that is still unresolved.
            needToBreakLoop = true;
        }
		
		//determine cell to lean to, angle to throw for the second cell (could be the same determination as the first)
		if (cellsResults.Contains(cellToThrowTo2))
        {
            cellToLeanTo2 = null;
            angleToThrow2 = activeCharacter.MyGridCell.angleToFaceCell(cellToThrowTo2);


            foreach (GridCell x in doorsOpened) //checked to see which doors need to be opened to succesfully get a throw at this point
            {
                if (x.wasWedged)
                {
                    x.myDoorState = GridCell.doorState.Wedged;
                }
                else
                {
                    x.myDoorState = GridCell.doorState.Closed;
                }
                List<GridCell> cellsResults2 = FieldOfViewHelper.visibleCells(activeCharacter.MyGridCell, null, 180, 0, maxThrowDistance);

                if (!cellsResults2.Contains(cellToThrowTo2))
                {
                    doorNeedToOpen2 = x;
                    break;
                }
            }

            needToBreakLoop2 = true;
        }

        //if any of the grenade throws require leaning
        if (!needToBreakLoop || !needToBreakLoop2)
        {
            // x takes the four diagonals 45, 135, 225 and 315. A standing lean is tried first,
            // then a crouching one, and a diagonal with neither is skipped.
            for (int x = 45; x < 360; x += 90)
            {
                GridCell leanToCell = activeCharacter.MyGridCell.cellLeaningIntoForCover(x);
                if (leanToCell == null)
                {
                    leanToCell = activeCharacter.MyGridCell.cellLeaningIntoForCoverCrouching(x);
                    if (leanToCell == null) continue;
                }
				GridCell firstCellLeaningTo = leanToCell;
				GridCell secondCellLeaningTo = leanToCell;
				List<GridCell> leaningCellsResults = FieldOfViewHelper.visibleCells(leanToCell, null, 90, x, maxThrowDistance);
			
				// determine the leaning number needed for the First cell
                if (!needToBreakLoop && leaningCellsResults.Contains(cellToThrowTo) )
                {
                    needToBreakLoop = true;
                    cellToLeanTo = firstCellLeaningTo;
                    angleToThrow = firstCellLeaningTo.angleToFaceCell(cellToThrowTo);

                    float newExpectedAngle = x;
                    // Worked example: x = 315 with the lean cell at angle 0 gives turnAngle 0.
                    // This is lifted to 360 so it counts as the clockwise side, which gives
                    // newExpectedAngle 270, so any throw angle below 270 is raised to 270.
                    float turnAngle = activeCharacter.MyGridCell.angleToFaceCell(firstCellLeaningTo); //expected angle should be x, but it may be 315 =, thats good for western people but below doesnt see that
                    if (x == 315 && turnAngle < 90) turnAngle = 360; //if expected angle is 315 and leaning angle is 0
                    // The throw angle is clamped to the side of the diagonal the lean cell is on.
                    // For x = 135 with the lean cell at 180, the floor is 90. With the lean cell
                    // at 90, the ceiling is 180.
                    if (turnAngle > x)
                    { //Clockwise
                        newExpectedAngle = x - 45;
                        if (angleToThrow < newExpectedAngle)
                        {
                            angleToThrow = newExpectedAngle;
                        }
                    } else { //counter
                        newExpectedAngle = x + 45;
                        // For x = 315 on the counter side, x + 45 is 360. A throw angle under 90
                        // is taken as having wrapped past 360 and is set to 0 instead of being
                        // capped.
                        if (newExpectedAngle == 360)
                        {
                            //special case right
                            if (angleToThrow < 90)
                            {
                                newExpectedAngle = 0;
                                angleToThrow = 0;
                            }
                        }
                        else if (angleToThrow > newExpectedAngle)
                        {
                            angleToThrow = newExpectedAngle;
                        }
                    }


                    foreach(GridCell y in doorsOpened)
                    {
                        if (y.wasWedged)
                        {
                            y.myDoorState = GridCell.doorState.Wedged;
                        }
                        else
                        {
                            y.myDoorState = GridCell.doorState.Closed;
                        }
                        // Visibility from the lean cell is re-checked over a 90 degree arc at the
                        // clamped angle, so the door found matches the throw actually made.
                        List<GridCell> cellsResults2 = FieldOfViewHelper.visibleCells(firstCellLeaningTo, null, 90, newExpectedAngle, maxThrowDistance);

                        if (!cellsResults2.Contains(cellToThrowTo))
                        {	
                            doorNeedToOpen = y;
                            break;
                        }
                    }
                }
			
				// determine the leaning number needed for the Second cell
                if (!needToBreakLoop2 && leaningCellsResults.Contains(cellToThrowTo2) )
                {
                    needToBreakLoop2 = true;
                    cellToLeanTo2 = secondCellLeaningTo;
                    angleToThrow2 = secondCellLeaningTo.angleToFaceCell(cellToThrowTo2);

                    float newExpectedAngle = x;
                    float turnAngle = activeCharacter.MyGridCell.angleToFaceCell(secondCellLeaningTo); //expected angle should be x, but it may be 315 =, thats good for western people but below doesnt see that
                    if (x == 315 && turnAngle < 90) turnAngle = 360; //if expected angle is 315 and leaning angle is 0
                    if (turnAngle > x)
                    { //Clockwise
                        newExpectedAngle = x - 45;
                        if (angleToThrow2 < newExpectedAngle)
                        {
                            angleToThrow2 = newExpectedAngle;
                        }
                    } else { //counter
                        newExpectedAngle = x + 45;
                        if (newExpectedAngle == 360)
                        {
                            //special case right
                            if (angleToThrow2 < 90)
                            {
                                newExpectedAngle = 0;
                                angleToThrow2 = 0;
                            }
                        }
                        else if (angleToThrow2 > newExpectedAngle)
                        {
                            angleToThrow2 = newExpectedAngle;
                        }
                    }

                    foreach(GridCell y in doorsOpened) //checked to see which doors need to be opened to succesfully get a throw at this point
                    {
                        if (y.wasWedged)
                        {
                            y.myDoorState = GridCell.doorState.Wedged;
                        }
                        else
                        {
                            y.myDoorState = GridCell.doorState.Closed;
                        }
                        leaningCellsResults = FieldOfViewHelper.visibleCells(secondCellLeaningTo, null, 90, newExpectedAngle, maxThrowDistance);

                        if (!leaningCellsResults.Contains(cellToThrowTo2))
                        {	
                            doorNeedToOpen2 = y;
                            break;
                        }
                    }
					
                    // The direction scan stops once both targets are resolved.
                    if (needToBreakLoop) break;
                }


            }
        }

        // Every door opened by the constructor goes back to its prior state, Wedged or Closed,
        // whether or not a throw needs it. wasWedged is reset so a later choice records it afresh.
        foreach (GridCell x in doorsOpened) //checked to see which doors need to be opened to succesfully get a throw at this point
        {
            if (x.wasWedged)
            {
                x.myDoorState = GridCell.doorState.Wedged;
            }
            else
            {
                x.myDoorState = GridCell.doorState.Closed;
            }
            x.wasWedged = false;
        }
		#endregion
		#region Graphics Cleanup
        foreach (PooledObject po in allowedMoveIndicators)
        {
            po.ReturnToPool();
        }
		
		//Remove the grenade visual if it is still visualizing it
		if(grenadeModel){
			// Nulled after returning to the pool so the checks in initialize spawn fresh models.
			grenadeModel.ReturnToPool();
			grenadeModel = null;
			grenadeTimer.isActive =false;
		}
		
		if(grenadeModel2){
			grenadeModel2.ReturnToPool();
			grenadeModel2 = null;
			grenadeTimer2.isActive =false;
		}
		GameManager.m.grenadeRadius.gameObject.SetActive(false);
		#endregion
		

        if (parentTactic.graphics == null)
            parentTactic.graphics = new List<PathNodeGraphic>();

        // From here on, checkChoice ignores input.
        choiceMade = true; //Now finalize this selection so the curve can be drawn
		
		//Make sure that if the tactic is somehow removed after planned, that this soldier is not considered unplanned
        activeCharacter.MyGridCell.claim(); 
        GameManager.m.makeCurrSoldierPathsLegal();
        GameManager.m.gameCamera.allowCameraMovement = true;
        parentTactic.assignAI();
        clearOutAllowedCells();
        ScDebug.Log("choice successfully confirmed");
    }

    public override void choiceCanceled()
    { //Undo all visuals

        base.choiceCanceled();
        activeCharacter.MyGridCell.unclaim(); //Make sure their current grid cell is no longer claimed
        NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
        // Restores the doors opened by the constructor, as choiceConfirmed does.
        foreach (GridCell x in doorsOpened) //checked to see which doors need to be opened to succesfully get a throw at this point
        {
            if (x.wasWedged)
            {
                x.myDoorState = GridCell.doorState.Wedged;
            }
            else
            {
                x.myDoorState = GridCell.doorState.Closed;
            }
            x.wasWedged = false;
        }
		
        clearOutAllowedCells();
		
		//Remove this from the scene
		if(grenadeModel){
			grenadeModel.ReturnToPool();
			grenadeModel = null;
			grenadeTimer.isActive = false;
		}
		
		if(grenadeModel2){
			grenadeModel2.ReturnToPool();
			grenadeModel2 = null;
			grenadeTimer2.isActive = false;
		}
		GameManager.m.grenadeRadius.gameObject.SetActive(false);
    }


    public void clearOutAllowedCells()
    {
        foreach (PooledObject po in allowedMoveIndicators)
        {
            po.ReturnToPool();
        }
        allowedMoveIndicators.Clear();
    }
	
	/// <summary>
	/// The second target is removed before the first, undoing the most recent placement.
	/// </summary>
	public void undo(){
		if(null != cellToThrowTo2){
			unselectLocation2();
		}else if(null != cellToThrowTo){
			unselectLocation();
		}
	}
}

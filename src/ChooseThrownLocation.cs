/*
 * Lets the player pick a grid cell to throw a grenade at, then works out whether the throw goes
 * straight from the character's cell or from a neighbouring lean-out cell, and at what angle. Both
 * constructors open every closed door next to the character and note in each door's wasWedged flag
 * whether it was wedged, so that the reachable cells found by cellsCanThrowTo include cells beyond
 * those doors. initialize spawns pooled cell markers and a spinning grenade preview. checkChoice
 * reads drags and taps each tick to move the selection. choiceConfirmed or choiceCanceled then
 * restores the doors and returns the pooled objects, while unselectLocation only hides the
 * preview.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class ChooseThrownLocation : Choice {
    #region instance variables
    public PlayerCharacter activeCharacter;
    public float maxThrowDistance;
    public List<GridCell> allowedCells;
    /// <summary>
    /// Closed doors next to the character that this choice has forced open; the confirm and cancel
    /// paths both put them back to Wedged or Closed.
    /// </summary>
    public List<GridCell> doorsOpened;
    public GridManager.Grid grid;
    
    
    public float defaultGuyRotation;
    bool waitingToRotateGuy;
    /// <summary>
    /// One pooled marker for each allowed cell; initialize fills it and clearOutAllowedCells
    /// empties it.
    /// </summary>
    List<PooledObject> allowedMoveIndicators;
    string grenadeModelPrefabName;
    PooledObject grenadeModel;
    OverlayElement grenadeTimer;
    public Camera gameCam;
    /// <summary>
    /// Stays null until a cell is picked, and legalToConfirm depends only on whether it is set.
    /// </summary>
    public GridCell cellToThrowTo;
    /// <summary>
    /// Set by choiceConfirmed to the first adjacent door whose closing hides the target; it is not
    /// reset when no door does.
    /// </summary>
    public GridCell doorNeedToOpen;
    /// <summary>
    /// Stays null when the target can be seen from the character's own cell, and is set to the
    /// chosen lean cell otherwise.
    /// </summary>
    public GridCell cellToLeanTo;
    public float angleToThrow;
    public bool isFlash;
    
    #endregion
    #region constructors
    /// <summary>
    /// Opens the adjacent doors before computing allowedCells, so the allowed area depends on that
    /// order.
    /// </summary>
    public ChooseThrownLocation(PlayerCharacter _activeCharacter, float throwDistance, bool _isFlash) {
        isFlash = _isFlash;
        maxThrowDistance = throwDistance;
        doorsOpened = new List<GridCell>();
        List<GridCell> temp = _activeCharacter.adjacentCells();
        foreach (GridCell gc in temp) {
            if (gc.isDoor && gc.isDoorClosed()) {
                doorsOpened.Add(gc);
            }
        }
        foreach (GridCell gc in doorsOpened) {
            // The wedged state is recorded before the door is forced Open, because otherwise a
            // wedged door could only be restored as Closed.
            gc.wasWedged = gc.myDoorState==GridCell.doorState.Wedged;
            gc.myDoorState = GridCell.doorState.Open;
        }
        grid = GridManager.gridManager.grids[0];
        activeCharacter = _activeCharacter;
        allowedMoveIndicators = new List<PooledObject>();
        cellToThrowTo = null;
        allowedCells = FieldOfViewHelper.cellsCanThrowTo(activeCharacter.MyGridCell, throwDistance);
        gameCam = GameManager.m.gameCamera.camera;
    }
    /// <summary>
    /// Same setup as the first constructor, but with a target already chosen, so initialize shows
    /// the preview at once.
    /// </summary>
    public ChooseThrownLocation(PlayerCharacter _activeCharacter, float throwDistance, GridCell _cellToThrowTo, bool _isFlash) {
        isFlash = _isFlash;
        maxThrowDistance = throwDistance;

        doorsOpened = new List<GridCell>();
        List<GridCell> temp = _activeCharacter.adjacentCells();
        foreach (GridCell gc in temp) {
            if (gc.isDoor && gc.isDoorClosed()) {
                doorsOpened.Add(gc);
            }
        }
        foreach (GridCell gc in doorsOpened) {
            gc.wasWedged = gc.myDoorState == GridCell.doorState.Wedged;
            gc.myDoorState = GridCell.doorState.Open;
        }
        this.grid = GridManager.gridManager.grids[0];
        this.activeCharacter = _activeCharacter;
        allowedCells = FieldOfViewHelper.cellsCanThrowTo(activeCharacter.MyGridCell, throwDistance);
        allowedMoveIndicators = new List<PooledObject>();
        cellToThrowTo = _cellToThrowTo;
        gameCam = GameManager.m.gameCamera.camera;
    }
    #endregion

    public override void initialize() {

        foreach (GridCell gc in allowedCells) {
            // Each marker is raised 0.1 above its cell.
            allowedMoveIndicators.Add(PoolManager.p.SpawnPooledObject("AllowedGrenadeCell", gc.position+new Vector3(0,0.1f,0), Quaternion.identity) as CellVisual);
        }
        // The preview model is spawned only once, and it stays hidden until a target exists.
        if (!grenadeModel) {
            if (isFlash) {
                grenadeModelPrefabName = "GlowyFlashG";
            }
            else {
                grenadeModelPrefabName = "GlowyFragG";
            }
            grenadeModel = PoolManager.p.SpawnPooledObject(grenadeModelPrefabName);
            grenadeModel.renderer.enabled = false;
            if (grenadeModelPrefabName == "GlowyFragG") {
                grenadeModel.transform.eulerAngles = new Vector3(285, 0, 0);                
            }
            else {
                grenadeModel.transform.eulerAngles = new Vector3(285, 0, 270);
            }
            // The timer is attached to the model's transform and is shown or hidden together with
            // it.
            grenadeTimer = OverlayManager.m.SpawnGrenadeTimer(2, grenadeModel.transform);
            grenadeTimer.renderer.enabled = false;
        }
        if (cellToThrowTo!=null) {
            grenadeModel.renderer.enabled = true;
            grenadeTimer.renderer.enabled = true;
            grenadeModel.transform.position = new Vector3(cellToThrowTo.position.x, 1, cellToThrowTo.position.z);
            // The ring diameter is twice outerEffectRadius, clamped to 2..12: a radius of 4 gives
            // 8, a radius of 7 gives 14 clamped to 12, and 0.5 gives 1 raised to 2.
            GameManager.m.grenadeRadius.startSize = Mathf.Clamp((activeCharacter.SelectedItem as Grenade).outerEffectRadius * 2, 2, 12);
            GameManager.m.grenadeRadius.GetComponent<RealTimeParticle>().PreWarm();
            GameManager.m.grenadeRadius.gameObject.SetActive(true);
            GameManager.m.grenadeRadius.transform.position = cellToThrowTo.position + new Vector3(0, 0.2f, 0);

        }
    }

    public override void checkChoice() {
        // Input is ticked and the model spun before any early return, so the preview keeps turning
        // at 150 degrees per second of GarnotixTimer time even while input is ignored.
        GarnotixInput.Tick();
        if (grenadeModel) {
            grenadeModel.transform.Rotate(0,GarnotixTimer.deltaTime*150f,0);
        }
        // Input is processed only while the game camera is enabled or a UI object is hovered.
        if (!gameCam.enabled && !UICamera.hoveredObject)
            return;
        if (choiceMade) {
            return;
        }
        if (GameManager.m.gameCamera.isCameraMoving()) {
            return;
        }
        // With two or more touches the selection is left unchanged.
        if (Input.touchCount > 1) {
            return;
        }
        // This block covers presses that did not start over UI and where the finger did not move
        // on first down.
        if (!GarnotixInput.wasHoveredObject && !GarnotixInput.FingerMovedOnFirstDown()) {
            // On release the camera claim is dropped and the radius ring is redrawn at the
            // selected cell.
            if (GarnotixInput.GetMouseButtonUp()) {
                GameManager.m.gameCamera.movementClaimed = false;
                if (cellToThrowTo != null) {
                    // Uses itemOne unless it is not a Grenade or the overlay's inventory entry for
                    // the current man is 1; in either case itemTwo is used.
                    Grenade toDisplay = activeCharacter.itemOne as Grenade;
                    if (toDisplay == null || NGUI_TacOverlay.tacOverlay.soldierCurrInv[NGUI_TacOverlay.tacOverlay.currentMan]==1) {
                        toDisplay = activeCharacter.itemTwo as Grenade;
                    }
                    GameManager.m.grenadeRadius.startSize = Mathf.Clamp(toDisplay.outerEffectRadius * 2, 2, 12);
                    GameManager.m.grenadeRadius.GetComponent<RealTimeParticle>().PreWarm();
                    GameManager.m.grenadeRadius.gameObject.SetActive(true);
                    GameManager.m.grenadeRadius.transform.position = cellToThrowTo.position + new Vector3(0, 0.2f, 0);
                }
            }
            else if (GarnotixInput.GetMouseButton()) {
                // While the button is held, the ring is hidden and the selection follows the cell
                // under the pointer.
                GameManager.m.grenadeRadius.gameObject.SetActive(false);
                RaycastHit hit;
                if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.onlyPassableGrid)) {
                    GridCell hitCell = DrawnPath.Vec3ToGridCell(hit.point);


                    // A hit outside the allowed set snaps to the closest allowed cell if that cell
                    // is under 1.5 from the hit point, so a point just past the edge of the range
                    // still selects the edge cell.
                    if (hitCell != null && !allowedCells.Contains(hitCell)) {
                        GridCell cell = DrawnPath.closestCell(hit.point, allowedCells);
                        if (cell != null && DrawnPath.distanceFromGridCell(hit.point, cell) < 1.5f) {
                            hitCell = cell;
                        }
                    }
                    if (hitCell != null && allowedCells.Contains(hitCell)) {
                        // Claiming camera movement here makes a drag move the selection rather
                        // than the camera.
                        GameManager.m.gameCamera.movementClaimed = true;
                        cellToThrowTo = hitCell;
                        grenadeModel.renderer.enabled = true;
                        grenadeTimer.renderer.enabled = true;
                        grenadeModel.transform.position = new Vector3(cellToThrowTo.position.x, 1, cellToThrowTo.position.z);
                        NGUI_TacOverlay.tacOverlay.slideInChoices();
                    }
                }         
            }
        }
        


        RaycastHit hitData;
        // A tap is a release with no finger movement since first down and no UI under the pointer;
        // it selects the cell and shows the ring in one step. This block can run in the same tick
        // as the block above.
        if (GarnotixInput.GetMouseButtonUp() && !GarnotixInput.FingerMovedSinceFirstDown() && !UICamera.hoveredObject && Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hitData, 1000f, LayerMasks.onlyPassableGrid)) {
            GridCell hitCell = DrawnPath.Vec3ToGridCell(hitData.point);


            if (hitCell != null && !allowedCells.Contains(hitCell)) {
                GridCell cell = DrawnPath.closestCell(hitData.point, allowedCells);
                if (cell != null && DrawnPath.distanceFromGridCell(hitData.point, cell) < 1.5f) {
                    hitCell = cell;
                }
            }
            if (hitCell != null && allowedCells.Contains(hitCell)) {
                cellToThrowTo = hitCell;
                grenadeModel.renderer.enabled = true;
                grenadeTimer.renderer.enabled = true;
                grenadeModel.transform.position = new Vector3(cellToThrowTo.position.x, 1, cellToThrowTo.position.z);
                NGUI_TacOverlay.tacOverlay.slideInChoices();
                // The claim is dropped here because a tap never needs to hold the camera.
                GameManager.m.gameCamera.movementClaimed = false;
                Grenade toDisplay = activeCharacter.itemOne as Grenade;
                if (toDisplay == null || NGUI_TacOverlay.tacOverlay.soldierCurrInv[NGUI_TacOverlay.tacOverlay.currentMan]==1) {
                    toDisplay = activeCharacter.itemTwo as Grenade;
                }
                GameManager.m.grenadeRadius.startSize = Mathf.Clamp(toDisplay.outerEffectRadius * 2, 2, 12);
                GameManager.m.grenadeRadius.GetComponent<RealTimeParticle>().PreWarm();
                GameManager.m.grenadeRadius.gameObject.SetActive(true);
                GameManager.m.grenadeRadius.transform.position = cellToThrowTo.position + new Vector3(0, 0.2f, 0);


            }
        }
    }

    public override bool legalToConfirm() {
        return cellToThrowTo != null;
    }

    /// <summary>
    /// Clears only the selection and preview; the markers and opened doors stay, so the choice
    /// remains open.
    /// </summary>
    public void unselectLocation () {
        cellToThrowTo = null;
        if (grenadeModel) {
            grenadeModel.renderer.enabled = false;
            grenadeTimer.renderer.enabled = false;
        }

            GameManager.m.grenadeRadius.gameObject.SetActive(false);
    }

    public override void choiceConfirmed(bool confirmAudio = true) {
        // Confirming without a target only logs a message and changes no state.
        if (!legalToConfirm()) {
            ScDebug.Log("not legal to confirm");
            return;
        }
        if (confirmAudio) {
            AudioController.Play(activeCharacter.voiceType + "Confirm", 0.7f, 0.1f);
        }

        GridCell activeCell = activeCharacter.MyGridCell;
        // Visibility is computed with the adjacent doors still open, from the character's own
        // cell, within maxThrowDistance.
        List<GridCell> visibleAroundMe = FieldOfViewHelper.visibleCells(activeCharacter.MyGridCell, null, 180, 0, maxThrowDistance);
        // just throw it straight forward
        if (visibleAroundMe.Contains(cellToThrowTo)) {
            cellToLeanTo = null;
            angleToThrow = activeCharacter.MyGridCell.angleToFaceCell(cellToThrowTo);
            // Doors are re-closed one at a time, with visibility recomputed after each; the first
            // door whose closing hides the target becomes doorNeedToOpen and the loop stops,
            // leaving later doors for the restore loop below.
            foreach (GridCell gc in doorsOpened) {
                if (gc.wasWedged) {
                    gc.myDoorState = GridCell.doorState.Wedged;
                }
                else {
                    gc.myDoorState = GridCell.doorState.Closed;
                }
                visibleAroundMe = FieldOfViewHelper.visibleCells(activeCharacter.MyGridCell, null, 180, 0, maxThrowDistance);
                if (!visibleAroundMe.Contains(cellToThrowTo)) {
                    doorNeedToOpen = gc;
                    break;
                }
            }
        }
        // nope, have to find a cell to lean into
        else {
            // Tries bearings 45, 135, 225 and 315 in that order, first with a standing lean cell
            // and then with a crouching one; the first lean cell whose 90-degree view at that
            // bearing contains the target is used.
            for (int bearing = 45; bearing < 360; bearing += 90) {
                GridCell leanCell = activeCharacter.MyGridCell.cellLeaningIntoForCover(bearing);
                if (leanCell==null) {
                    leanCell = activeCharacter.MyGridCell.cellLeaningIntoForCoverCrouching(bearing);
                    if (leanCell==null) {
                        continue;
                    }
                }
                visibleAroundMe = FieldOfViewHelper.visibleCells(leanCell, null, 90, bearing, maxThrowDistance);
                if (visibleAroundMe.Contains(cellToThrowTo)) {
                    cellToLeanTo = leanCell;
                    angleToThrow = leanCell.angleToFaceCell(cellToThrowTo);

                    // Clamps the throw angle to one edge of the 90-degree cone around the bearing.
                    // For example, with bearing 135 and the lean cell at 180 from the character,
                    // 180 > 135 gives rightBound 90, so an angle of 70 becomes 90.
                    float rightBound = bearing; // bearing that is all the way on the right of our shimmy
                    float myBearingToCell = activeCharacter.MyGridCell.angleToFaceCell(leanCell);
                    // At bearing 315, a lean cell at a small angle such as 0 is treated as 360, so
                    // it counts as lying past the bearing and gives rightBound 270.
                    if (bearing == 315 && myBearingToCell < 90) {
                        myBearingToCell = 360;
                    }
                    if (myBearingToCell > bearing) {
                        rightBound = bearing - 45;
                        if (angleToThrow < rightBound) {
                            angleToThrow = rightBound;
                        }
                    }
                    else {
                        rightBound = bearing + 45;
                        // If bearing 315 gives rightBound 360, an angle under 90 is taken as
                        // wrapped past 0 and set to 0; other angles are left unchanged.
                        if (rightBound == 360) {
                            if (angleToThrow < 90) {
                                rightBound = 0;
                                angleToThrow = 0;
                            }
                        }
                        else if (angleToThrow > rightBound) {
                            angleToThrow = rightBound;
                        }
                    }
                    foreach (GridCell gc in doorsOpened) {
                        if (gc.wasWedged) {
                            gc.myDoorState = GridCell.doorState.Wedged;
                        }
                        else {
                            gc.myDoorState = GridCell.doorState.Closed;
                        }
                        // Unlike the straight-throw check, this door check centres the 90-degree
                        // view on rightBound rather than on the bearing.
                        visibleAroundMe = FieldOfViewHelper.visibleCells(leanCell, null, 90, rightBound, maxThrowDistance);
                        if (!visibleAroundMe.Contains(cellToThrowTo)) {
                            doorNeedToOpen = gc;
                            break;
                        }
                    }
                    // Only the first lean cell that sees the target is used. If none does,
                    // cellToLeanTo and angleToThrow keep whatever values they had before.
                    break;
                }
            }
        }
        // Final restore of every opened door, needed because the loops above may have stopped
        // early; wasWedged is cleared afterwards.
        foreach (GridCell gc in doorsOpened) {
            if (gc.wasWedged) {
                gc.myDoorState = GridCell.doorState.Wedged;
            }
            else {
                gc.myDoorState = GridCell.doorState.Closed;
            }
            gc.wasWedged = false;
        }
        foreach (PooledObject p in allowedMoveIndicators) {
            p.ReturnToPool();
        }
        // The model is returned to the pool and nulled, so checkChoice stops spinning it; the
        // timer is deactivated.
        if (grenadeModel) {
            grenadeModel.ReturnToPool();
            grenadeModel = null;
            grenadeTimer.isActive = false;
        }
        GameManager.m.grenadeRadius.gameObject.SetActive(false);
        if (parentTactic.graphics == null) {
            parentTactic.graphics = new List<PathNodeGraphic>();
        }
        choiceMade = true;

        // When the parent tactic is a ThrowAndGo, claiming the cell, legalising paths, freeing the
        // camera and assigning AI are all skipped here.
        ThrowAndGo tag = parentTactic as ThrowAndGo;
        if (tag == null) {
            activeCharacter.MyGridCell.claim();
            GameManager.m.makeCurrSoldierPathsLegal();
            GameManager.m.gameCamera.allowCameraMovement = true;
            parentTactic.assignAI();
        }
        clearOutAllowedCells();
        ScDebug.Log("choice successfully confirmed");
    }

    public override void choiceCanceled() {
        // Undoes what confirmation would have done: it unclaims the cell, restores the doors, and
        // returns the markers and the model.
        base.choiceCanceled();
        activeCharacter.MyGridCell.unclaim();
        foreach (GridCell gc in doorsOpened) {
            if (gc.wasWedged) {
                gc.myDoorState = GridCell.doorState.Wedged;
            }
            else {
                gc.myDoorState = GridCell.doorState.Closed;
            }
            gc.wasWedged = false;
        }
        clearOutAllowedCells();        
        if (grenadeModel) {
            grenadeModel.ReturnToPool();
            grenadeModel = null;
            grenadeTimer.isActive = false;
        }
        GameManager.m.grenadeRadius.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns every marker to the pool and empties the list, so a later call has nothing left to
    /// return.
    /// </summary>
    public void clearOutAllowedCells() {
        foreach (PooledObject p in allowedMoveIndicators) {
            p.ReturnToPool();
        }
        allowedMoveIndicators.Clear();
    }
}

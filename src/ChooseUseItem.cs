/*
 * Lets a player character pick a target for the selected consumable: medpacks target living,
 * non-extracted friendly characters within a linear grid distance, and sniper items target living,
 * non-hidden enemies. Each frame checkChoice hands off to a per-item chooser, which on its first
 * call builds allowedCells and spawns pooled highlight markers on them. It then turns a press,
 * drag or tap into a selectTarget call that records the cell and its first occupant and moves the
 * overlay icon there. Cancel and confirm both hide the icons and return the markers to the pool;
 * confirm then commits through the parent tactic when legal.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChooseUseItem : Choice {
	/// <summary>
	/// Inclusive limit on LinearDistanceBetweenCells from the user's cell, so an ally exactly 6
	/// away can still be healed.
	/// </summary>
	private static int maxDistanceToHeal = 6;
	public PlayerCharacter character;
	public EquipmentPiece itemToUse;
	
	public Camera gameCam;
	public List<GridCell> allowedCells;
	public GridCell cellToTarget;
	
	private List<PooledObject> allowedMoveIndicators;
	
	public OverlayElement overlayIcon;
	private UISprite overlayIconGraphic;
	
	private List<OverlayElement> multiMedpacks;
	
	public bool hasMedpackPlus;
	
	public List<Character> targetCharacters;
		
	public ChooseUseItem(PlayerCharacter _character) {
		character = _character;
		// True only for a medic of level 5 or above; a level 4 medic gets the single-target
		// medpack, a level 5 medic the multi-target one.
		hasMedpackPlus = character.isMedic() && !(character.myInfo.level < 5);
        itemToUse = character.SelectedItem;
		gameCam = GameManager.m.gameCamera.camera;
		allowedMoveIndicators = new List<PooledObject>();		
        // A sniper item uses the target icon and a plain medpack uses the first health icon.
        // Medpack plus gathers health icons 0 to 3 into multiMedpacks instead and leaves
        // overlayIcon null, so selectTarget moves no icon for it.
        if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Sniper) {
            overlayIcon = GameManager.m.targetIcon;
            overlayIconGraphic = overlayIcon.GetComponent<UISprite>();
        } else if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Medpack || itemToUse.consumableType == EquipmentPiece.ConsumableType.LargeMedpack) {
			if (!hasMedpackPlus) {
				overlayIcon = GameManager.m.healthIcons[0];
				overlayIconGraphic = overlayIcon.GetComponent<UISprite>();
			}
			else {
				
				multiMedpacks = new List<OverlayElement>();
				for (int i = 0; i < 4; i++) {
					multiMedpacks.Add(GameManager.m.healthIcons[i]);
				}
			}
		}
		targetCharacters = new List<Character>();
	}
	
	/// <summary>
	/// Rebuilds the icon state from the character's currently selected item but keeps the previous
	/// target cell. It also assigns the old targetCharacters list by reference, so both choices
	/// share one list.
	/// </summary>
	public ChooseUseItem(ChooseUseItem oldChoice) {
		character = oldChoice.character;
		hasMedpackPlus = character.isMedic() && !(character.myInfo.level < 5);
		itemToUse = oldChoice.character.SelectedItem;
		gameCam = GameManager.m.gameCamera.camera;
		allowedMoveIndicators = new List<PooledObject>();		
        if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Sniper) {
            overlayIcon = GameManager.m.targetIcon;
            overlayIconGraphic = overlayIcon.GetComponent<UISprite>();
        } else if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Medpack || itemToUse.consumableType == EquipmentPiece.ConsumableType.LargeMedpack) {
			if (!hasMedpackPlus) {
				overlayIcon = GameManager.m.healthIcons[0];
				overlayIconGraphic = overlayIcon.GetComponent<UISprite>();
			}
			else {
				
				multiMedpacks = new List<OverlayElement>();
				for (int i = 0; i < 4; i++) {
					multiMedpacks.Add(GameManager.m.healthIcons[i]);
				}
			}
		}

		cellToTarget = oldChoice.cellToTarget;
		targetCharacters = oldChoice.targetCharacters;
	}
	
	public override bool legalToConfirm() {
		if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Medpack || itemToUse.consumableType == EquipmentPiece.ConsumableType.LargeMedpack || itemToUse.consumableType == EquipmentPiece.ConsumableType.Sniper) {
			// For targeting items this only checks that the list object exists, not that it holds
			// a target.
			return targetCharacters != null;
		}
		return true;
	}
	
	public override void checkChoice() {
		base.checkChoice();
		GarnotixInput.Tick();
		if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Medpack || itemToUse.consumableType == EquipmentPiece.ConsumableType.LargeMedpack) {
			chooseForMedpack();
		}
		else if (itemToUse.consumableType == EquipmentPiece.ConsumableType.Sniper) {
			chooseForSniper();	
		}
	}
	
	/// <summary>
	/// Does nothing once a choice is made, while the camera moves, or during multi-touch. With
	/// medpack plus, every allowed cell's first occupant becomes a target on the first call. After
	/// that, icons are placed each frame and the method returns before any input handling.
	/// </summary>
	public void chooseForMedpack() {
		if (choiceMade) { return; }
		if (GameManager.m.gameCamera.isCameraMoving()) {
			return;
		}		
		if (Input.touchCount > 1) { return; }
		if (allowedCells == null) {
			findAllowedMedpackCells();
			if (hasMedpackPlus) {
				foreach(GridCell cell in allowedCells) {
						targetCharacters.Add(cell.occupants[0]);
				}
			}
		}
		if (hasMedpackPlus) {
			for (int i = 0; i < allowedCells.Count; i++) {
				
				multiMedpacks[i].enabled = true;
				multiMedpacks[i].GetComponent<UISprite>().enabled = true;
				// Height is fixed at 1 so the icon sits just above the cell, matching
				// selectTarget.
				multiMedpacks[i].worldPosition = new Vector3(allowedCells[i].position.x, 1f, allowedCells[i].position.z);
			}
			return;
			
		}
		// Press-and-drag path, skipped when the press began on UI or the finger moved on first
		// down. movementClaimed is set while a target is being picked and cleared on release.
		if(!GarnotixInput.wasHoveredObject && !GarnotixInput.FingerMovedOnFirstDown()) {
			if(GarnotixInput.GetMouseButtonUp()) {
				GameManager.m.gameCamera.movementClaimed = false;
			}
			else if(GarnotixInput.GetMouseButton() ) {
				RaycastHit hit = new RaycastHit();
				if(Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.friendlyOrPassableGrid)) {
					// Hitting a friendly collider selects that character's cell only if it is
					// allowed. Either way the method returns, so the ground lookup below never
					// overrides a character hit.
					PlayerCharacter a = hit.collider.GetComponent<PlayerCharacter>();
					if (a != null) {
						GridCell cell = a.MyGridCell;
						if(allowedCells.Contains(cell)) {
							GameManager.m.gameCamera.movementClaimed = true;
							selectTarget(cell);
							NGUI_TacOverlay.tacOverlay.slideInChoices();
						}
						return;
					}
					GridCell hoverCell = DrawnPath.Vec3ToGridCell(hit.point);
					if (hoverCell != null && !allowedCells.Contains(hoverCell)) {
						// Snaps to the nearest allowed cell when the ground point is within 1.5 of
						// it. A point 1.2 from an ally's cell selects that ally; one 1.6 away
						// selects nothing.
						GridCell closest = DrawnPath.closestCell(hit.point, allowedCells);
						if (closest != null && DrawnPath.distanceFromGridCell(hit.point, closest) < 1.5f) {
							hoverCell = closest;
						}
					}
					if (hoverCell != null && allowedCells.Contains(hoverCell)) {
						GameManager.m.gameCamera.movementClaimed = true;
						selectTarget(hoverCell);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
				}
			}
		}
		// Tap path: on a release without finger movement and not over UI, it repeats the same
		// raycast, character check and snapping.
		if(GarnotixInput.GetMouseButtonUp() && !GarnotixInput.FingerMovedSinceFirstDown()) {
			if (UICamera.hoveredObject) {
				return;
			}
			GameManager.m.gameCamera.movementClaimed = false;
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.friendlyOrPassableGrid)) {
				PlayerCharacter a = hit.collider.GetComponent<PlayerCharacter>();
				if (a != null) {
					GridCell cell = a.MyGridCell;
					if(allowedCells.Contains(cell)) {
						selectTarget(cell);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
					return;
				}
				GridCell hoverCell = DrawnPath.Vec3ToGridCell(hit.point);

				if (hoverCell != null && !allowedCells.Contains(hoverCell)) {

					GridCell closest = DrawnPath.closestCell(hit.point, allowedCells);
					if (closest != null && DrawnPath.distanceFromGridCell(hit.point, closest) < 1.5f) {
						hoverCell = closest;
					}
				}

				if(hoverCell != null && allowedCells.Contains(hoverCell)) {
					selectTarget(hoverCell);
					NGUI_TacOverlay.tacOverlay.slideInChoices();
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors the medpack drag path, but uses the enemy layer mask and EnemyCharacter. It has no
	/// nearest-cell snapping and no separate tap-release path.
	/// </summary>
	public void chooseForSniper() {
		GarnotixInput.Tick();
		// Returns when the game camera is disabled and no UI element is hovered.
		if (!gameCam.enabled  && !UICamera.hoveredObject) { return; }


		if (choiceMade) { return; }
		if (GameManager.m.gameCamera.isCameraMoving()) {
			return;
		}		
		if (Input.touchCount > 1) { return; }
		if (allowedCells == null) {
			findAllowedSniperCells();
		}
		if(!GarnotixInput.wasHoveredObject && !GarnotixInput.FingerMovedOnFirstDown()) {
			if(GarnotixInput.GetMouseButtonUp()) {
				GameManager.m.gameCamera.movementClaimed = false;
			}
			else if(GarnotixInput.GetMouseButton()) {
				RaycastHit hit = new RaycastHit();
				if(Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.enemyOrPassableGrid)) {
					EnemyCharacter a = hit.collider.GetComponent<EnemyCharacter>();
					if (a != null) {
						GridCell cell = a.MyGridCell;
						if(allowedCells.Contains(cell)) {
							GameManager.m.gameCamera.movementClaimed = true;
							selectTarget(cell);
							NGUI_TacOverlay.tacOverlay.slideInChoices();
						}
						return;
					}
					GridCell hoverCell = DrawnPath.Vec3ToGridCell(hit.point);
					if (hoverCell != null && allowedCells.Contains(hoverCell)) {
						GameManager.m.gameCamera.movementClaimed = true;
						selectTarget(hoverCell);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Replaces any earlier target with the cell's first occupant, so the cell must have at least
	/// one occupant.
	/// </summary>
	public void selectTarget(GridCell cell) {
		cellToTarget = cell;
		targetCharacters.Clear();
		targetCharacters.Add(cell.occupants[0]);
		if (overlayIcon != null) { 
			overlayIcon.worldPosition = new Vector3(cellToTarget.position.x, 1f, cellToTarget.position.z);
			overlayIconGraphic.enabled = true;
		}
	}
	/// <summary>
	/// Same as the cell overload, but keyed on a character whose own grid cell becomes the target
	/// cell.
	/// </summary>
	public void selectTarget(Character guy) {
		cellToTarget = guy.MyGridCell;
		targetCharacters.Clear();
		targetCharacters.Add(guy);
		if (overlayIcon != null) { 
			overlayIcon.worldPosition = new Vector3(cellToTarget.position.x, 1f, cellToTarget.position.z);
			overlayIconGraphic.enabled = true;
		}
	}
	
	/// <summary>
	/// Scans all player characters, including the user, whose distance is 0. The dead and the
	/// extracted are skipped.
	/// </summary>
	public void findAllowedMedpackCells() {
		allowedCells = new List<GridCell>();
		foreach (PlayerCharacter pc in GameManager.m.playerCharacters) {
			if (!pc.isAlive()) { continue; }
			if (pc.isExtracted) { continue; }
			if (GridCell.LinearDistanceBetweenCells(character.MyGridCell, pc.MyGridCell) <= maxDistanceToHeal) {
				allowedCells.Add(pc.MyGridCell);
			}
		}
		// Without medpack plus, the user is preselected as the default target until a tap picks
		// another.
		if (!hasMedpackPlus) {
			selectTarget(character);
		}
		foreach (GridCell cell in allowedCells) {
			// One pooled marker per allowed cell; these are what the cancel and confirm steps
			// return to the pool.
			allowedMoveIndicators.Add(PoolManager.p.SpawnPooledObject("AllowedCell", cell.position, Quaternion.identity));	
		}
	}
	
	/// <summary>
	/// Unlike the medpack scan, this one applies no distance limit: every living enemy that is not
	/// hidden is allowed.
	/// </summary>
	public void findAllowedSniperCells() {
		allowedCells = new List<GridCell>();
		foreach (EnemyCharacter enemy in GameManager.m.enemyCharacters) {
			if (enemy.isDead()) { continue; }
			if (enemy.isHidden) { continue; }
			if (targetCharacters == null) { 
				selectTarget(enemy);
			}
			allowedCells.Add(enemy.MyGridCell);
		}
		
		foreach (GridCell cell in allowedCells) {
			allowedMoveIndicators.Add(PoolManager.p.SpawnPooledObject("AllowedCell", cell.position, Quaternion.identity));	
		}
	}
	
	public override void choiceCanceled() {
		if (overlayIconGraphic != null)
			overlayIconGraphic.enabled = false;
		if (multiMedpacks != null) {
			foreach(OverlayElement oE in multiMedpacks) {
				oE.GetComponent<UISprite>().enabled = false;	
			}
		}
		
		foreach (PooledObject poolObj in allowedMoveIndicators) {
			poolObj.ReturnToPool();
		}
		// allowedCells is cleared rather than set to null. The choosers rebuild it only when it is
		// null, so later calls on this object keep the empty list.
		if (allowedCells != null) {
			allowedCells.Clear();
		}
		base.choiceCanceled();
	}
	
	/// <summary>
	/// Teardown runs before the legality check, so icons and markers are removed even when nothing
	/// is committed.
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true) {
		if (confirmAudio) {
			AudioController.Play(character.voiceType+"Confirm", 0.7f, 0.1f);
		}
		if (overlayIconGraphic != null)
			overlayIconGraphic.enabled = false;
		if (multiMedpacks != null) {
			foreach(OverlayElement oE in multiMedpacks) {
				oE.GetComponent<UISprite>().enabled = false;	
			}
		}	
		foreach (PooledObject poolObj in allowedMoveIndicators) {
			poolObj.ReturnToPool();
		}
		if (allowedCells != null) {
			allowedCells.Clear();
		}
		if (legalToConfirm()) {
			// Claims the user's own grid cell, not the target's. The soldier paths are then made
			// legal and the parent tactic assigns AI.
			character.MyGridCell.claim();
			GameManager.m.makeCurrSoldierPathsLegal();
			parentTactic.assignAI();
		}
	}
}

/*
 * Lets the player pick a downed ally within reach for the selected character to revive, driven
 * once per frame through checkChoice. On the first input pass findAllowedReviveCells gathers the
 * reachable cells and the revivable soldiers standing in them, turns their name labels green,
 * spawns a pooled marker on each cell and preselects the first soldier. Holding on or tapping a
 * soldier or a grid cell moves the selection through selectTarget, which records both the cell and
 * the character and lifts the overlay icon above that cell. Cancel and confirm both reset name
 * labels, hide the icon and return the markers to the pool, while confirm also claims cells and
 * hands off to the parent tactic's AI when a target is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseStabilize : Choice
{
	public PlayerCharacter character;
	public EquipmentPiece itemToUse;
	public Camera gameCam;

	/// <summary>
	/// Filled by findAllowedReviveCells; allowedMans holds only soldiers that can be revived and
	/// stand in one of these cells, in playerCharacters order. A null allowedCells is what triggers
	/// the build.
	/// </summary>
	public List<GridCell> allowedCells;
	public List<Character> allowedMans;

	public GridCell cellToTarget;
	/// <summary>
	/// One pooled marker per allowed cell, returned to the pool on cancel or confirm.
	/// </summary>
	private List<PooledObject> allowedMoveIndicators;
	private string targetCellIndicatorName;
	private PooledObject targetCellIndicator;

	public OverlayElement overlayIcon;
	private UISprite overlayIconGraphic;

	public bool usingSpecialAbility;

	public Character targetCharacter;

	public CharacterInfo.EnumeratedSpec charSpec = CharacterInfo.EnumeratedSpec.Breacher;

	/// <summary>
	/// Copies the acting character, ability flag, target cell and target character, but takes
	/// itemToUse from the character's current SelectedItem. allowedCells starts null here, so the
	/// lists and markers are rebuilt on the first input pass.
	/// </summary>
	public ChooseStabilize(ChooseStabilize oldChoice)
	{
		character = oldChoice.character;
		itemToUse = oldChoice.character.SelectedItem;
		usingSpecialAbility = oldChoice.usingSpecialAbility;
		gameCam = GameManager.m.gameCamera.camera;

		allowedMoveIndicators = new List<PooledObject>();
		cellToTarget = oldChoice.cellToTarget;
		targetCharacter = oldChoice.targetCharacter;

		overlayIcon = GameManager.m.stabilizeIcon;
		overlayIconGraphic = overlayIcon.GetComponent<UISprite>();

		if (cellToTarget != null && targetCellIndicator != null)
		{
			targetCellIndicator.gameObject.SetActive(true);
			targetCellIndicator.transform.position = new Vector3(cellToTarget.position.x, 0f, cellToTarget.position.z);
		}
	}

	/// <summary>
	/// Starts with no target; chooseForStabilize builds the allowed lists and preselects the first
	/// revivable soldier.
	/// </summary>
	public ChooseStabilize(PlayerCharacter _character)
	{
		character = _character;
		itemToUse = character.SelectedItem;
		gameCam = GameManager.m.gameCamera.camera;

		overlayIcon = GameManager.m.stabilizeIcon;
		overlayIconGraphic = overlayIcon.GetComponent<UISprite>();

		allowedMoveIndicators = new List<PooledObject>();

		usingSpecialAbility = true;

	}

	private static int maxDistanceToHeal = 3;

	/// <summary>
	/// Only a target character is needed; cellToTarget is not checked.
	/// </summary>
	public override bool legalToConfirm()
	{
		return (targetCharacter != null);
	}

	/// <summary>
	/// GarnotixInput.Tick runs before chooseForStabilize reads any input state for this frame.
	/// </summary>
	public override void checkChoice()
	{
		base.checkChoice();
		GarnotixInput.Tick();
		chooseForStabilize();
	}

	/// <summary>
	/// Does nothing once the choice is made, while the camera moves, or with two or more touches.
	/// Otherwise a press held without a starting UI hover picks targets as the finger rests, and a
	/// release without finger movement or UI hover acts as a tap.
	/// </summary>
	public void chooseForStabilize()
	{
		if (choiceMade)
			return;

		if (GameManager.m.gameCamera.isCameraMoving())
			return;

		if (Input.touchCount > 1)
		{
			return;
		}

		if (allowedCells == null)
		{
			findAllowedReviveCells();
		}
		
		// Held-press phase: ray up to 1000 units against friendly and passable grid layers.
		if (!GarnotixInput.wasHoveredObject &&
			!GarnotixInput.FingerMovedOnFirstDown())
		{
			if (GarnotixInput.GetMouseButtonUp())
			{
				GameManager.m.gameCamera.movementClaimed = false;
			}
			else if (GarnotixInput.GetMouseButton())
			{
				RaycastHit Hit;
				if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out Hit, 1000, LayerMasks.friendlyOrPassableGrid))
				{
					PlayerCharacter playerCharacter = (PlayerCharacter)Hit.collider.GetComponent<PlayerCharacter>();

					if (playerCharacter != null)
					{
						// Hitting a soldier who is not revivable returns without looking at the
						// grid cell beneath.
						if (allowedMans.Contains(playerCharacter))
						{
							GameManager.m.gameCamera.movementClaimed = true;
							selectTarget(playerCharacter);
							NGUI_TacOverlay.tacOverlay.slideInChoices();
						}
						return;
					}

					// A hit on a cell that is not allowed snaps to the closest allowed cell if the
					// hit point lies under 1.5 units from it: 1.2 away snaps, 1.6 away selects
					// nothing.
					Vector3 targetLocal = Hit.point;
					GridCell targetCell = DrawnPath.Vec3ToGridCell(targetLocal);
					if (targetCell != null && !allowedCells.Contains(targetCell))
					{
						GridCell closeCell = DrawnPath.closestCell(Hit.point, allowedCells);

						if (closeCell != null && DrawnPath.distanceFromGridCell(Hit.point, closeCell) < 1.5f)
						{
							targetCell = closeCell;
						}
					}
					if (targetCell != null && allowedCells.Contains(targetCell))
					{
						GameManager.m.gameCamera.movementClaimed = true;
						// The soldier is taken at the same index in allowedMans as the cell's
						// index in allowedCells.
						selectTarget(allowedMans[allowedCells.IndexOf(targetCell)]);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
				}
			}
		}

		// Tap phase: release with no finger movement since the first touch and no UI under the
		// pointer.
		if (GarnotixInput.GetMouseButtonUp() &&
			!GarnotixInput.FingerMovedSinceFirstDown() &&
			!UICamera.hoveredObject)
		{
			GameManager.m.gameCamera.movementClaimed = false;

			RaycastHit Hit;
			if (Physics.Raycast(gameCam.ScreenPointToRay(GarnotixInput.lastPosition), out Hit, 1000, LayerMasks.friendlyOrPassableGrid))
			{
				PlayerCharacter playerCharacter = (PlayerCharacter)Hit.collider.GetComponent<PlayerCharacter>();

				if (playerCharacter != null)
				{
					if (allowedMans.Contains(playerCharacter))
					{
						selectTarget(playerCharacter);
						NGUI_TacOverlay.tacOverlay.slideInChoices();
					}
					else
					{
						// Tapping any other soldier presses that soldier's portrait button, named
						// with the playerCharacters index, e.g. the third soldier gives
						// "PortraitHolder,2"; soldiers out of the game are skipped.
						for (int i = 0; i < GameManager.m.playerCharacters.Length; i++)
						{
							if (GameManager.m.playerCharacters[i].isOutOfTheGame())
								continue;	

							if (GameManager.m.playerCharacters[i] == playerCharacter)
							{
								NGUI_TacOverlay.tacOverlay.ButtonPressed("PortraitHolder," + i);
								break;
							}
						}
					}
					return;
				}

				Vector3 targetLocal = Hit.point;
				GridCell targetCell = DrawnPath.Vec3ToGridCell(targetLocal);
				if (targetCell != null && !allowedCells.Contains(targetCell))
				{
					GridCell closeCell = DrawnPath.closestCell(Hit.point, allowedCells);

					if (closeCell != null && DrawnPath.distanceFromGridCell(Hit.point, closeCell) < 1.5f)
					{
						targetCell = closeCell;
					}
				}
				if (targetCell != null && allowedCells.Contains(targetCell))
				{
					selectTarget(allowedMans[allowedCells.IndexOf(targetCell)]);
					NGUI_TacOverlay.tacOverlay.slideInChoices();
				}
			}
		}
	}

	/// <summary>
	/// Takes the cell's first occupant, so the cell must hold at least one. The icon sits 1 unit
	/// above the cell centre.
	/// </summary>
	public void selectTarget(GridCell cell)
	{
		cellToTarget = cell;
		targetCharacter = cell.occupants[0];

		if (targetCellIndicator != null)
		{
			targetCellIndicator.gameObject.SetActive(true);
			targetCellIndicator.transform.position = new Vector3(cellToTarget.position.x, 0f, cellToTarget.position.z);
		}

		if (overlayIcon != null)
		{
			overlayIcon.worldPosition = new Vector3(cellToTarget.position.x, 1f, cellToTarget.position.z);
			overlayIconGraphic.enabled = true;
		}
	}

	/// <summary>
	/// Targets the character's current grid cell and places the indicator and icon over it.
	/// </summary>
	public void selectTarget(Character guy)
	{
		cellToTarget = guy.MyGridCell;
		targetCharacter = guy;
		
		if (targetCellIndicator != null)
		{
			targetCellIndicator.gameObject.SetActive(true);
			targetCellIndicator.transform.position = new Vector3(cellToTarget.position.x, 0f, cellToTarget.position.z);
		}
		
		if (overlayIcon != null)
		{
			overlayIcon.worldPosition = new Vector3(cellToTarget.position.x, 1f, cellToTarget.position.z);
			overlayIconGraphic.enabled = true;
		}
	}

	/// <summary>
	/// Reachable cells come from reachableGuysToRevive with the range from
	/// currentMaxPathDistance(5f).
	/// </summary>
	public void findAllowedReviveCells()
	{
		allowedCells = new List<GridCell>();
		allowedMans = new List<Character>();

		allowedCells = character.MyGridCell.reachableGuysToRevive(character.currentMaxPathDistance(5f));

		foreach (PlayerCharacter mysoldier in GameManager.m.playerCharacters)
		{
			if (mysoldier.canBeRevived() && allowedCells.Contains(mysoldier.MyGridCell))
			{
				allowedMans.Add(mysoldier);
				mysoldier.myName.isActive = true;
				mysoldier.myName.GetComponent<UILabel>().color = Color.green;
			}
		}

		// Preselecting the first eligible soldier lets the choice be confirmed without any input.
		if (allowedMans.Count > 0)
		{
			selectTarget(allowedMans[0]);
		}

		foreach (GridCell mycell in allowedCells)
		{
			// Markers are raised 0.1 units above each cell position.
			allowedMoveIndicators.Add(PoolManager.p.SpawnPooledObject("AllowedCell", mycell.position + new Vector3(0f, 0.1f, 0f), Quaternion.identity));
		}
	}

	/// <summary>
	/// Resets the label of every soldier that is not alive, not only the ones marked green, and
	/// unclaims the target cell if one was chosen.
	/// </summary>
	public override void choiceCanceled()
	{
		foreach (PlayerCharacter mysoldier in GameManager.m.playerCharacters)
		{
			if (!mysoldier.isAlive())
			{
				mysoldier.myName.isActive = false;
				mysoldier.myName.GetComponent<UILabel>().color = Color.white;
			}
		}

		if (overlayIconGraphic != null)
		{
			overlayIconGraphic.enabled = false;
		}

		foreach (PooledObject allowedMoveIndicator in allowedMoveIndicators)
		{
			allowedMoveIndicator.ReturnToPool();
		}
		if (targetCellIndicator != null)
		{
			targetCellIndicator.ReturnToPool();
		}
		if (allowedCells!= null)
		{
			allowedCells.Clear();
		}

		if (cellToTarget != null)
		{
			cellToTarget.unclaim();
		}

		base.choiceCanceled();
	}

	/// <summary>
	/// Runs the same label, icon and marker cleanup as cancel, then claims both the reviver's cell
	/// and the target cell only when legalToConfirm passes, before making paths legal and calling
	/// assignAI.
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true)
	{
		foreach (PlayerCharacter mysoldier in GameManager.m.playerCharacters)
		{
			if (!mysoldier.isAlive())
			{
				mysoldier.myName.isActive = false;
				mysoldier.myName.GetComponent<UILabel>().color = Color.white;
			}
		}

		if (confirmAudio)
		{
			AudioController.Play(character.voiceType + "Confirm", .7f, .1f);
		}
		if (overlayIconGraphic != null)
		{
			overlayIconGraphic.enabled = false;
		}
		
		foreach (PooledObject allowedMoveIndicator in allowedMoveIndicators)
		{
			allowedMoveIndicator.ReturnToPool();
		}
		if (targetCellIndicator != null)
		{
			targetCellIndicator.ReturnToPool();
		}
		if (allowedCells != null)
		{
			allowedCells.Clear();
		}

		if (legalToConfirm())
		{
			character.MyGridCell.claim();
			cellToTarget.claim();
			GameManager.m.makeCurrSoldierPathsLegal();

			parentTactic.assignAI();
		}
	}
}

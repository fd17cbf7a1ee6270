/*
 * Moves a character to a cell next to a target cell and, when revivingCharacter is set, heals
 * characterToRevive once it arrives. findNewPath picks the shortest A* path to any neighbour of
 * the target within the character's path limit and rebuilds the curved path. nextFrameTick follows
 * that path much like the curved-path mover, but re-runs findNewPath when the destination or a
 * waiting ally blocks it. endAction performs the revive, then settles leaning and crouching.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveNextToCellAI : CharacterAI {

	/// <summary>
	/// The cell to end up beside. nextFrameTick's local targetCell hides it, which is why the
	/// arrival check uses this.targetCell.
	/// </summary>
	private GridCell targetCell;
	
	public CharacterPlacementPath pathToFollow;
	public CurvedPath curvedPath;
	public Character character;
	public bool waitingToMove;
	bool onlyRotating;
	float angleRotatingTo;
	float curvedPathMoveSpeed;

	/// <summary>
	/// When true, endAction heals characterToRevive, and shooting is not re-enabled for characters
	/// of level 25 or below.
	/// </summary>
	public bool revivingCharacter;
	public Character characterToRevive;
	
	public float distFromCurrCell = 2.0f;
	
	/// <summary>
	/// The path is built immediately from the character's current cell. endPlace becomes its last
	/// placement, whose rot findNewPath turns to face the target.
	/// </summary>
	public MoveNextToCellAI(Character dude, GridCell _target)
	{
		if (revivingCharacter && dude.myInfo.level < 25)
		{
			ableToShoot = false;
		}
		character = dude;
		targetCell = _target;
		findNewPath();
		
		float speed = dude.moveSpeed();
		float distance = curvedPath.lengthAlongPath();
		
		curvedPathMoveSpeed = speed / curvedPath.lengthAlongPath();
		
		endPlace = pathToFollow.lastPlacement();
	}
	
	public static float lastMovingVoTime = -666;
	
	public override void nextFrameTick()
	{
		if (!takingAction) return;
		if (onlyRotating) // careful about performance on this one
		{
			float aDiff = Mathf.Abs(character.directionOfView - angleRotatingTo);
			if (aDiff > 180) aDiff = 360 - aDiff;
			// Unlike the curved-path mover, the desired heading here is set every frame, to
			// endPlace.rot.
			character.desiredDirectionOfView = endPlace.rot;
			if (aDiff < 1)
			{

 				character.directionOfView = endPlace.rot;
				character.moveDone();
				endAction();
			}
			else
			{
				character.directionOfView = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, GameRecording.recordingDeltaTime * 5);
			}
		}
		else if (!character.cannotMove()) // see if we're following a normal path
		{
			GridCell prevCell = character.MyGridCell;
			if (curvedPath != null)
			{
				float oldRotation = character.directionOfView;
				GridCell targetCell = curvedPath.cellWouldMoveTo(curvedPathMoveSpeed);

				bool inTheWay = false;
				// The destination counts as taken if its occupant has no AI or also ends there; a
				// new path is then sought. The move stops only if the character is still more than
				// 1.9 from characterToRevive and no neighbour is reachable. Other-alignment
				// occupants always block. Waiting allies trigger a repath and block only if no
				// neighbour is reachable.
				if (targetCell != null && targetCell.occupants.Count > 0) // enemy in the way?
				{
					foreach (Character c in targetCell.occupants)
					{
						if (targetCell == pathToFollow.lastCell())
						{
							if (c.myAI == null || c.myAI.endPlace.cell == targetCell)
							{
								findNewPath();
								if (GridCell.LinearDistanceBetweenCells(character.MyGridCell, characterToRevive.MyGridCell) > 1.9f && pathToFollow.Length() == 1)
								{
									inTheWay = true;
									character.markForCellRollback = true;
									break;
								}
							}
						}
						if (!c.isGhost)
						{
							if (c.myAlignment != character.myAlignment)
							{
								inTheWay = true;
								character.markForCellRollback = true;
								break;
							}
							else if (c.myAI != null)
							{
								MoveAlongCurvedPathAI other = c.myAI as MoveAlongCurvedPathAI;
								if (other != null && other.waitingToMove)
								{
									findNewPath();
									// A one-placement path is what findNewPath leaves when no
									// neighbour qualified: only the starting placement.
									if (pathToFollow.Length() == 1)
									{
										inTheWay = true;
										character.markForCellRollback = true;
										break;
									}
								}
								else if (c.myAI as MoveNextToCellAI != null)
								{
									MoveNextToCellAI other2 = c.myAI as MoveNextToCellAI;
									if (other2 != null && other2.waitingToMove)
									{
										findNewPath();
										if (pathToFollow.Length() == 1)
										{
											inTheWay = true;
											character.markForCellRollback = true;
											break;
										}
									}
								}
							}
						}
					}
				}
				
				// Ghosts get no exemption here. A blocked character keeps its sprint and
				// half-speed flags, which only suppression clears.
				if (inTheWay)
				{
					character.isMoving = false;
					waitingToMove = true;
					if (!revivingCharacter || character.myInfo.level > 25)
					{
						ableToShoot = true;
					}
				}
				else if (targetCell != null && targetCell.isSuppressed && !character.MyGridCell.isSuppressed)
				{
					character.isSprinting = false;
					character.isHalfSpeed = false;
					character.isMoving = false;
					waitingToMove = true;
					if (!revivingCharacter || character.myInfo.level > 25)
					{
						ableToShoot = true;
					}
				}
				else
				{
					character.isMoving = true;
					waitingToMove = false;
					
					bool moveResult = true;
					
					if (pathToFollow.Length() > 0)
					{
						CharacterPlacement lastPlace = pathToFollow.lastPlacement();
						if (prevCell == lastPlace.cell)
						{
							moveResult = curvedPath.Tick(curvedPathMoveSpeed, character, curvedPath.lastRotation);
						}
						else
						{
							moveResult = curvedPath.Tick(curvedPathMoveSpeed, character);
						}
					}
					else
					{
						moveResult = curvedPath.Tick(curvedPathMoveSpeed, character, curvedPath.lastRotation);
					}
					
					if (character.rotatingToFaceGuy)
					{
						character.directionOfView = oldRotation;
						character.desiredDirectionOfView = oldRotation;
					}

					if (!moveResult) // we're at the end
					{
						// When reviving, arrival waits while anyone still stands on the target
						// cell. This returns every frame without ending the action until the cell
						// is empty.
						if (revivingCharacter && this.targetCell.occupants.Count > 0)
						{
							return;
						}
						character.moveDone();
						character.placeOnCell(pathToFollow.lastCell());
						endAction();
						return;
					}
				}
			}
			
			GridCell cell = character.closestGridCell();
			if (cell != prevCell)
			{
				if (!character.isEnemy())
				{
					// Non-enemies always make normal move noise here; there is no sprint
					// multiplier.
					GameManager.m.propogateSound(cell, character.ModifiedMoveNoise());
				}
				character.cellRotatingToFace = null;
				if (pathToFollow.placements.Count == 0)
				{
					ScDebug.Log("out of nodes!");
				}
				pathToFollow.removeFirstCell();
			}
			
			character.onNewCell(cell);
		}
		
	}
	
	public override void endTurn() // meaning that the of the round came while we were still in the middle of moving!
	{
		base.endTurn();
	}
	
	public override void endAction()
	{
		// The revive runs first, before the path is cleared and leaning settled. reviveTarget
		// checks its own range and state.
		if (revivingCharacter)
		{
			reviveTarget();
		}
		character.rotateOverride = false;
		character.isMoving = false;
		waitingToMove = false;
		if (!revivingCharacter || character.myInfo.level > 25)
		{
			ableToShoot = true;
		}
		character.moveDone();
		pathToFollow.Clear();
		GridCell ourCell = character.MyGridCell;

		List<GridCell> adjacCells = character.adjacentCells();
		
		bool flipLeaning;
		// Same three lean outcomes as the curved-path mover, except that no doors are opened.
		GridCell cellLeaningIntoGeneral = character.MyGridCell.cellLeaningIntoForCover( character.directionOfView, out flipLeaning);
		character.isCrouchLeaning = false;
		character.observedDoorChange = true;
		
		if (cellLeaningIntoGeneral != null && cellLeaningIntoGeneral.isSuppressed)
		{
			character.stopLeaning();
			character.isCrouching = CheckCrouching(adjacCells);
		}
		else if (cellLeaningIntoGeneral == null)
		{
			character.stopLeaning();
			character.isCrouching = CheckCrouching(adjacCells);
            if (character.isCrouching)
            {
                GridCell cellLeaningIntoCrouch = character.MyGridCell.cellLeaningIntoForCoverCrouching(character.directionOfView, out flipLeaning);
                if (cellLeaningIntoCrouch != null)
                {
                    character.isLeaningLeft = flipLeaning;
                    character.startCrouchLeaning(cellLeaningIntoCrouch);
                }
            }
		}
		else
		{
			character.startLeaning(cellLeaningIntoGeneral);
			character.isLeaningLeft = flipLeaning;
		}

		ScDebug.Log(character + " " + character.MyGridCell + " " + character.cellLeaningInto + " " + Time.frameCount);

		base.endAction();
	}

	/// <summary>
	/// True if any adjacent cell is half cover; an empty list gives false.
	/// </summary>
	bool CheckCrouching(List<GridCell> adjacCells)
	{
		foreach (GridCell cell in adjacCells)
		{
			if (cell.isHalfCover)
			{
				return true;
			}
		}
		return false;
	}

	public override void beginRound()
	{
		base.beginRound();
		
		character.isDefusing = false;

		// Path length picks moving or turning in place. This lastMovingVoTime is separate from the
		// curved-path mover's, so both types can play the line in the same second.
		if (pathToFollow.Length() > 1)
		{
			character.stopLeaning();
			
			onlyRotating = false;
			character.isMoving = true;
			character.isCrouching = false;
			character.isCrouchLeaning = false;

			character.observedDoorChange = true;
			
			if (Time.time - lastMovingVoTime > 1)
			{
				lastMovingVoTime = Time.time;
				AudioController.Play(character.voiceType + "Moving", 0.7f, Random.Range(0.1f, 0.2f));
			}
		}
		else if (pathToFollow.Length() == 1)
		{
			// just do a rotation in place
			onlyRotating = true;
			character.rotateOverride = true;
			angleRotatingTo = pathToFollow.placements[0].rot;
			if (character.isLeaning)
			{
				GridCell testCell = character.MyGridCell.cellLeaningIntoForCover( angleRotatingTo);
				if (testCell != character.cellLeaningInto)
				{
					testCell = character.MyGridCell.cellLeaningIntoForCoverCrouching( angleRotatingTo);
					if (testCell != character.cellLeaningInto)
					{
						character.stopLeaning();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts from a one-placement path at the current cell and heading. It tries A* to each cell
	/// from GetAdjacentCells(true), keeping the shortest length below 1000 and within
	/// currentMaxPathDistance(5f). With lengths 3 and 2 and a limit of 2.5, the 2 path wins. With
	/// no candidate, the path stays at the current cell, which is then turned to face the target.
	/// </summary>
	public void findNewPath()
	{
		List<GridCell> cells = targetCell.GetAdjacentCells(true);
		
		CharacterPlacementPath shortestPath = new CharacterPlacementPath();
		
		float shortestDistance = 1000.0f;
		shortestPath.AddPlace(new CharacterPlacement(character.MyGridCell, character.directionOfView));
		
		foreach (GridCell cell in cells)
		{
			CharacterPlacementPath testPath = PathHelper.findPathAStar(character.MyGridCell, cell);
			
			if (testPath != null)
			{
				float pathDist = testPath.physicalLength();
				
				if (pathDist < shortestDistance && pathDist <= character.currentMaxPathDistance(5f))
				{
					shortestPath = testPath;
					shortestDistance = pathDist;
				}
			}
		}
		
		pathToFollow = shortestPath;
		shortestPath.lastPlacement().rot = shortestPath.lastCell().angleToFaceCell(targetCell);
		// Rebuilding the curved path keeps it in step with the new placements; nextFrameTick ticks
		// whichever is current.
		curvedPath = new CurvedPath(pathToFollow.placements, false, false);
	}
	
	/// <summary>
	/// Does nothing if the reviver is dead, the target cannot be revived, or it is farther than
	/// 1.9. Otherwise it consumes the selected item and heals 12.5% of max health, or 50% with a
	/// large medpack: a max of 80 gives 10 or 40.
	/// </summary>
	void reviveTarget()
	{
		if (character.isDead())
		{
			return;
		}
		if (!characterToRevive.canBeRevived())
		{
			return;
		}
		if (GridCell.LinearDistanceBetweenCells(character.MyGridCell, characterToRevive.MyGridCell) > 1.9f)
		{
			return;
		}
		
		bool isLargeMedpack = false;
		
		if (character.SelectedItem.consumableType == EquipmentPiece.ConsumableType.LargeMedpack)
		{
			isLargeMedpack = true;
		}
		
		// Cleared only after its consumable type has been read above.
		character.SelectedItem = null;
		
		int healAmount = Mathf.RoundToInt(.125f * characterToRevive.maxHealth);
		
		if (isLargeMedpack)
		{
			healAmount = Mathf.RoundToInt(.5f * characterToRevive.maxHealth);
		}
		
		characterToRevive.healDamage(healAmount);

		PlayerCharacter pc = character as PlayerCharacter;
		if (pc != null)
		{
			pc.specialActionsPerformed ++;
		}
		GameManager.m.gameRecording.AddEvent(new RecEventRevive(characterToRevive, healAmount));
	}
}

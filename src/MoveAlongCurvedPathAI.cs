/*
 * Moves a character along a precomputed curved path during a round, with ghost, draw-fire,
 * first-shot, morale-boost, sprint, half-speed and door-wedging variants. beginRound applies the
 * variant's effects, then either starts moving (two or more placements) or turns in place (one
 * placement). Each nextFrameTick checks whether the next cell is blocked or suppressed before
 * advancing the curved path, and consumes a placement whenever the nearest cell changes. Reaching
 * the end calls endAction, which settles defusing, door opening and leaning or crouching.
 * doneNextFrameTick may ease to the final heading, and endTurn undoes the per-round effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveAlongCurvedPathAI : CharacterAI {
	
	public CharacterPlacementPath pathToFollow;
	public CurvedPath curvedPath;
	public Character character;
	public bool waitingToMove;
	/// <summary>
	/// Set by beginRound when the path has exactly one placement; nextFrameTick then only turns
	/// toward angleRotatingTo.
	/// </summary>
	bool onlyRotating;
	float angleRotatingTo;
	/// <summary>
	/// Speed divided by path length: speed 4 on a path of length 10 gives 0.4. This is the value
	/// passed to cellWouldMoveTo and Tick.
	/// </summary>
	float curvedPathMoveSpeed;
	/// <summary>
	/// changeSpeedFactor divides by this before applying a new factor.
	/// </summary>
	public float moveSpeedFactor;
	bool isSprinting;
	bool isHalfSpeed;
	bool alsoMoraleBoost;
	
	bool useFinalRotation;
	
	public bool isGhost;
	public bool isDrawingFire;
	public bool isWedgeMan;
	public bool isFirstShot;
	/// <summary>
	/// Once set by startWedging, nextFrameTick hands every frame to updateWedging and no longer
	/// moves the character.
	/// </summary>
	bool isWedging;
	public GridCell doorToWedge;
	public GridCell cellToWedgeFrom;
	int oldAngleOfView;
	bool finishedWedging;
	
	/// <summary>
	/// Latch that lets doneNextFrameTick call endAction only once per arrival at endPlace.rot. Any
	/// later drift of more than 1 degree resets it.
	/// </summary>
	public bool doneRotatingToFinal;
	
	/// <summary>
	/// Distance from the previous cell's centre seen on the last wedge check. Its start value of 2
	/// keeps the first frame from passing the "distance grew" test; a later frame whose distance
	/// exceeds the stored one means the character is moving away from the centre.
	/// </summary>
	public float distFromCurrCell = 2.0f;
	/// <summary>
	/// Seconds spent facing the door before updateWedging turns the character to face away from it.
	/// </summary>
	float timeToWedge = 0.5f;

	public MoveAlongCurvedPathAI(Character dude, CharacterPlacementPath path, CurvedPath cPath)
	{
		moveSpeedFactor = 1.0f;
		ableToShoot = true;
		character = dude;
		pathToFollow = path;
		curvedPath = cPath;
		
		float speed = dude.moveSpeed();
		float distance = curvedPath.lengthAlongPath();
		
		// Recomputes the length rather than using distance. Each overload converts the character's
		// speed to the per-length rate the same way.
		curvedPathMoveSpeed = speed / curvedPath.lengthAlongPath();
		
		useFinalRotation = cPath.usingRotations;
		endPlace = path.lastPlacement();
	}
	
	public MoveAlongCurvedPathAI(Character dude, CharacterPlacementPath path, CurvedPath cPath, bool isMoraleBoost)
	{
		moveSpeedFactor = 1.0f;
		ableToShoot = true;
		character = dude;
		pathToFollow = path;
		curvedPath = cPath;
		alsoMoraleBoost = isMoraleBoost;
		
		float speed = dude.moveSpeed();
		float distance = curvedPath.lengthAlongPath();
		
		curvedPathMoveSpeed = speed / curvedPath.lengthAlongPath();
		
		useFinalRotation = cPath.usingRotations;
		endPlace = path.lastPlacement();
	}
	
	/// <summary>
	/// speedFactor scales speed only when _isHalfSpeed is true, but it is stored in moveSpeedFactor
	/// either way.
	/// </summary>
	public MoveAlongCurvedPathAI(Character dude, CharacterPlacementPath path, CurvedPath cPath, bool isMoraleBoost, bool _isHalfSpeed, float speedFactor)
	{
		moveSpeedFactor = speedFactor;
		ableToShoot = true;
		isHalfSpeed = _isHalfSpeed;
		character = dude;
		pathToFollow = path;
		curvedPath = cPath;
		alsoMoraleBoost = isMoraleBoost;
		
		float speed = dude.moveSpeed();
		if (isHalfSpeed)
		{
			speed *= speedFactor;
		}
		float distance = curvedPath.lengthAlongPath();
		
		curvedPathMoveSpeed = speed / curvedPath.lengthAlongPath();
		
		endPlace = path.lastPlacement();
		useFinalRotation = cPath.usingRotations;
	}
	
	/// <summary>
	/// Sprint overload. Shooting is off while sprinting, and the final rotation is always used,
	/// whatever cPath.usingRotations says.
	/// </summary>
	public MoveAlongCurvedPathAI(Character dude, CharacterPlacementPath path, CurvedPath cPath, bool _isSprinting, float speedFactor)
	{
		moveSpeedFactor = speedFactor;
		isSprinting = _isSprinting;
		ableToShoot = !isSprinting;
		character = dude;
		pathToFollow = path;
		curvedPath = cPath;
		
		float speed = dude.moveSpeed();
		if (isSprinting)
		{
			speed *= speedFactor;
		}
		float distance = curvedPath.lengthAlongPath();
		
		curvedPathMoveSpeed = speed / curvedPath.lengthAlongPath();
		
		endPlace = path.lastPlacement();
		useFinalRotation = true;
	}
	
	/// <summary>
	/// Shared by every instance, so the Moving voice line plays at most once per second of
	/// Time.time, whichever character moves. The large negative start lets the first call play.
	/// </summary>
	public static float lastMovingVoTime = -666;
	
	/// <summary>
	/// Records the ghost toggle off on death, the same event endTurn records.
	/// </summary>
	public override void onDeath()
	{
		isDrawingFire = false;
		if (isGhost)
		{
			GameManager.m.gameRecording.AddEvent(new RecEventToggleGhost(character as PlayerCharacter, false));
		}
	}

	public override void nextFrameTick()
	{
		// endAction clears takingAction, so once the move has ended this does nothing.
		if (!takingAction) return;

		if (isWedging)
		{
			updateWedging();
			return;
		}

		if (onlyRotating)
		{
			// Smallest angle between the two headings: 350 and 10 differ by 340, which folds to
			// 20.
			float aDiff = Mathf.Abs(character.directionOfView - angleRotatingTo);
			if (aDiff > 180) aDiff = 360 - aDiff;
			if (aDiff < 1)
			{
				// With a single placement, endPlace is that placement, so its rot equals
				// angleRotatingTo.
				character.directionOfView = endPlace.rot;
				character.desiredDirectionOfView = endPlace.rot;
				character.moveDone();
				endAction();
			}
			else
			{
				character.desiredDirectionOfView = angleRotatingTo;
				// LerpAngle with t = deltaTime*5 closes a fixed share of the remaining gap each
				// frame. The turn finishes once the gap is under 1 degree.
				character.directionOfView = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, GameRecording.recordingDeltaTime * 5);
			}
		}
		else if (!character.cannotMove()) // see if we're following a normal path
		{	
			GridCell prevCell = character.MyGridCell;
			if (curvedPath != null)
			{
				bool inTheWay = false;
				float oldRotation = character.directionOfView;
				// Looks ahead to the cell that a tick at this speed would reach, without moving,
				// so blocking can be decided before Tick runs.
				GridCell targetCell = curvedPath.cellWouldMoveTo(curvedPathMoveSpeed);

				Vector2 virtuaPos = new Vector2(character.virtuaMan.transform.position.x, character.virtuaMan.transform.position.z);
				Vector2 prevCellPos = new Vector2(prevCell.xCoordinate, prevCell.zCoordinate);
				// Ground-plane distance from the centre of the cell the character is on to
				// virtuaMan's position.
				float dist = Vector2.Distance(prevCellPos, virtuaPos);

				// In bomb defusal, only the placement matching the current cell is examined; the
				// outer break ends the loop after it. If the next placement is a bomb cell within
				// 0.95, the character is pulled back to its cell centre, marked defusingBomb, and
				// its action ends.
				if (GameManager.m.doingBombDefusal())
				{

					// jump runners to their bomb
					for (int i = 0; i < pathToFollow.placements.Count - 1; i++)
					{
						if (pathToFollow.placements[i].cell == character.MyGridCell)
						{
							GridCell targCell = pathToFollow.placements[i + 1].cell;
							if (pathToFollow.placements[i + 1].cell.isBomb)
							{
								Vector2 targCellPos = new Vector2(targCell.xCoordinate, targCell.zCoordinate);
								float dist2 = Vector2.Distance(targCellPos, virtuaPos);
								if (dist2 <= 0.95f)
								{
									inTheWay = true;
									defusingBomb = true;
									character.virtuaMan.position = new Vector3(prevCellPos.x, -0.5f, prevCellPos.y);
									character.moveDone();
									endAction();
									break;
								}
							}
							break;
						}
					}
				}


				// The wedge man on its wedging cell starts wedging in two cases. One is when the
				// next tick stays in this cell and it has either passed the centre (distance grew)
				// or sits on it (under 0.01). The other is when the next tick would enter the door
				// cell. Otherwise the distance is stored for the next frame's comparison.
				if (isWedgeMan && prevCell == cellToWedgeFrom)
				{
					if (prevCell == targetCell)
					{
						if (dist > distFromCurrCell || dist < 0.01f)
						{
							startWedging();
							return;
						}
					}
					else if (targetCell != null && targetCell != prevCell && targetCell == doorToWedge)
					{
						startWedging();
						return;
					}
					distFromCurrCell = dist;
				}
				else if (targetCell != null && targetCell != prevCell && character.myAlignment == Character.alignment.enemy && targetCell.isDoorWedged())
				{
					inTheWay = true;
					character.markForCellRollback = true;
				}
				else if (targetCell != null && targetCell.occupants.Count > 0) // enemy in the way?
				{
					inTheWay = false;
					foreach (Character c in targetCell.occupants)
					{
						if (c.myAI != null && c.myAI.defusingBomb)
						{
							inTheWay = true;
							character.markForCellRollback = true;
							break;
						}
						if (isWedgeMan && targetCell == cellToWedgeFrom)
						{
							if (c.myAI == null || c.myAI.endPlace.cell == targetCell)
							{
								inTheWay = true;
								character.markForCellRollback = true;
								break;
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
							// if another char in our way has already waitingToMove equal to true
							else if (c.myAI != null)
							{
								MoveAlongCurvedPathAI other = c.myAI as MoveAlongCurvedPathAI;
								if (other != null && other.waitingToMove)
								{
									inTheWay = true;
									character.markForCellRollback = true;
									break;
								}
								else if (c.myAI as MoveNextToCellAI != null)
								{
									MoveNextToCellAI other2 = c.myAI as MoveNextToCellAI;
									if (other2 != null && other2.waitingToMove)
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
				
				// Ghosts ignore every block and suppression. A blocked character stops where it
				// is, keeps its path with waitingToMove set, and may shoot again.
				if (inTheWay && !isGhost)
				{
					character.isSprinting = false;
					character.isHalfSpeed = false;
					character.isMoving = false;
					waitingToMove = true;
					ableToShoot = true;
				}
				else if (targetCell != null && targetCell.isSuppressed && !character.MyGridCell.isSuppressed && !isGhost)
				{
					character.isSprinting = false;
					character.isHalfSpeed = false;
					character.isMoving = false;
					waitingToMove = true;
					ableToShoot = true;
				}
				else
				{
					// Sprint and half-speed flags are set again each moving frame because a block
					// clears them.
					if (isSprinting)
					{
						character.isSprinting = true;
						ableToShoot = false;
					}
					character.isHalfSpeed = isHalfSpeed;
					character.isMoving = true;
					waitingToMove = false;

					bool moveResult = true;
					
					// On the last placement's cell, Tick is given the path's lastRotation so the
					// character turns to the final heading. An empty placement list is handled the
					// same way.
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

					// While the character turns to face a target, the heading Tick set is
					// discarded so its aim is kept.
					if (character.rotatingToFaceGuy) character.directionOfView = oldRotation;

					// Tick returns false once the path is used up. placeOnCell must come before
					// endAction, because endAction clears pathToFollow.
					if (!moveResult) // we're at the end
					{
						character.moveDone();
						character.placeOnCell(pathToFollow.lastCell());
						endAction();
						return;
					}
				}
			}
		
			// A cell change is judged by the nearest cell after the tick. Non-enemies make move
			// noise: 1.5 times the normal amount when sprinting, none for a non-sprinting ghost.
			// Each change consumes one placement.
			GridCell cell = character.closestGridCell();
			if (cell != prevCell)
			{
				if (!character.isEnemy())
				{
					if (isSprinting)
					{
						GameManager.m.propogateSound(cell, character.ModifiedMoveNoise() * 1.5f);
					}
					else if (!isGhost)
					{
						GameManager.m.propogateSound(cell, character.ModifiedMoveNoise());
					}
					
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
	
	/// <summary>
	/// While timeToWedge is positive the character turns toward the door. After that, fiddling
	/// stops and it turns along the door-to-self angle, facing away from the door. This method
	/// never calls endAction itself.
	/// </summary>
	void updateWedging()
	{
		timeToWedge -= GameRecording.recordingDeltaTime;
		if (timeToWedge >= 0)
		{
			float targetAngle = character.MyGridCell.angleToFaceCell(doorToWedge);
			character.desiredDirectionOfView = targetAngle;
			float aDiff = Mathf.Abs(character.directionOfView - targetAngle);
			if (aDiff > 180) aDiff = 360 - aDiff;
			if (aDiff > 1)
			{
				character.directionOfView = Mathf.LerpAngle(character.directionOfView, targetAngle, GameRecording.recordingDeltaTime * 5);
			}
		}
		else
		{
			character.isFiddling = false;
			float targetAngle = doorToWedge.angleToFaceCell(character.MyGridCell);
			character.desiredDirectionOfView = targetAngle;
			float aDiff = Mathf.Abs(character.directionOfView - targetAngle);
			if (aDiff > 180) aDiff = 360 - aDiff;
			if (aDiff > 1)
			{
				character.directionOfView = Mathf.LerpAngle(character.directionOfView, targetAngle, GameRecording.recordingDeltaTime * 5);
			}
		}
	}
	
	/// <summary>
	/// Skipped while defusing. When the final rotation is used and the character is neither
	/// shooting nor turning to a target, it eases toward endPlace.rot and calls endAction on the
	/// first frame it comes within 1 degree.
	/// </summary>
	public override void doneNextFrameTick()
	{
		base.doneNextFrameTick();
		
		if (character.isDefusing)
		{
			return;
		}
		
		if (useFinalRotation && character.personShootingAt == null && !character.rotatingToFaceGuy)
		{
			character.desiredDirectionOfView = endPlace.rot;
			float aDiff = Mathf.Abs(character.directionOfView - endPlace.rot);
			if (aDiff > 180) aDiff = 360 - aDiff;
			if (aDiff > 1)
			{
				doneRotatingToFinal = false;
				character.directionOfView = Mathf.LerpAngle(character.directionOfView, endPlace.rot, GameRecording.recordingDeltaTime * 5);
			}
			else
			{
				if (!doneRotatingToFinal)
				{
					character.directionOfView = endPlace.rot;
					doneRotatingToFinal = true;
					endAction();
					return;
				}
			}
		}
	}

	public override void endTurn()
	{
		base.endTurn();
		
		character.isGhost = false;
		character.isDrawingFire = false;
		
		character.isFiddling = false;
		
		// Restores the view angle saved in beginRound and removes the same 30 reaction added
		// there; the two must stay paired.
		if (isFirstShot)
		{
			character.angleOfView = oldAngleOfView;
			character.myInfo.reaction.rating -= 30;
			character.endFirstShot();
		}
		
		// Wedging leaves the character crouched; the crouch is dropped at turn end.
		if (isWedging)
		{
			character.isCrouching = false;
		}
		
		if (alsoMoraleBoost)
		{
			// One end event per player slot, matching the start events beginRound records.
			for (int i = 0; i < GameManager.m.playerCharacters.Length; i++)
			{
				GameManager.m.gameRecording.AddEvent(new RecEventMoraleBoostEnd(i));
			}
		}
		
		if (isGhost)
		{
			GameManager.m.gameRecording.AddEvent(new RecEventToggleGhost(character as PlayerCharacter, false));
		}
	}

	/// <summary>
	/// Clears movement state and the path, then settles what the character does where it stopped.
	/// </summary>
	public override void endAction()
	{
		character.rotateOverride = false;
		takingAction = false;
		ableToShoot = true;
		character.moveDone();
		pathToFollow.Clear();

		// A player in bomb defusal next to any bomb starts defusing and faces the first bomb cell
		// closer than 1.1. It returns before door opening and leaning are settled.
		if (GameManager.m.doingBombDefusal() && character.isPlayer())
		{
			foreach (Bomb it in GameManager.m.bombs)
			{
				if (it.isCellAdjacent(character.MyGridCell))
				{
					character.isDefusing = true;

					// Face a cell with the bomb on it
					foreach (GridCell cell in it.myGridCells)
					{
						if (GridCell.LinearDistanceBetweenCells(cell, character.MyGridCell) < 1.1f)
						{
							character.directionOfView = character.MyGridCell.angleToFaceCell(cell);
							character.desiredDirectionOfView = character.directionOfView;
							break;
						}
					}
					return;
				}
			}
		}




		GridCell ourCell = character.MyGridCell;
		List<GridCell> adjacCells = character.adjacentCells();

		
		// some slightly convoluted code to open doors
		
		foreach (GridCell cell in adjacCells) 
		{
			// Opens at most one closed adjacent door: the first within 22.5 degrees of the current
			// view. Wedge men never open doors. Negative angles are moved into 0..360 first, so
			// -90 becomes 270.
			if (cell.isDoorClosed() && !isWedgeMan)
			{
				float angleToFace = ourCell.angleToFaceCell(cell);
				if (angleToFace < 0)
				{
					angleToFace += 360;
				}

				if (!character.isAngleOutOfView(angleToFace, character.directionOfView, 22.5f))
				{
					cell.openDoor(LineHelper.isSecondaryDoorDirection(angleToFace), 5f, character);
					break;
				}
			}

		}
		
		bool flipLeaning;
		// Three outcomes follow. If the cover cell to lean into is suppressed, no lean. If there
		// is none, crouch next to half cover and try a crouching lean. Otherwise lean into it and
		// open a closed door seen through that lean.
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
			GridCell otherCell = FieldOfViewHelper.viewingGridCell(cellLeaningIntoGeneral, character.MyGridCell, character.directionOfView);
			if (otherCell != null && otherCell.isDoorClosed() && !isWedgeMan)
			{
				otherCell.openDoor(LineHelper.isSecondaryDoorDirection(character.directionOfView), 5f, character);
			}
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
		
		// Copies the ghost and draw-fire choices onto the character for this round; endTurn clears
		// them.
		character.isGhost = isGhost;
		character.isDrawingFire = isDrawingFire;

		// First shot widens the view to 180 and adds 30 reaction until endTurn, saving the old
		// angle for restoration. It uses up the final tactic and counts as a special action.
		if (isFirstShot)
		{
			oldAngleOfView = character.angleOfView;
			character.angleOfView = 180;
			character.myInfo.reaction.rating += 30;
			character.startFirstShot();
			
			PlayerCharacter pc = character as PlayerCharacter;
			if (pc != null)
			{
				pc.isFinalTacticAvailable = false;
				pc.specialActionsPerformed ++;
			}
		}
		
		if (isGhost)
		{
			PlayerCharacter pc = character as PlayerCharacter;
			if (pc != null)
			{
				pc.isFinalTacticAvailable = false;
			}
			GameManager.m.gameRecording.AddEvent(new RecEventToggleGhost(pc, true));
			pc.specialActionsPerformed ++;
		}
		
		if (alsoMoraleBoost)
		{
			PlayerCharacter pc = character as PlayerCharacter;
			if (pc != null)
			{
				pc.isFinalTacticAvailable = false;
				pc.specialActionsPerformed ++;
			}

			for (int i = 0; i < GameManager.m.playerCharacters.Length; i++)
			{
				PlayerCharacter it = GameManager.m.playerCharacters[i];
				if (it.isOutOfTheGame()) continue;

				// Every player gets the same amount, taken from the acting character's special
				// rating, and a start event recorded per player slot.
				int boostAmount = Statistics.moraleBoostAmount(character.myInfo.special.rating);

				it.addStatusEffect(new AccuracyModifier(it, boostAmount, 5));
				it.addStatusEffect(new ReactionModifier(it, boostAmount, 5));
				it.addStatusEffect(new EvasionModifier(it, boostAmount, 5));
				it.addStatusEffect(new SpecialModifier(it, boostAmount, 5));

				GameManager.m.gameRecording.AddEvent(new RecEventMoraleBoostStart(i));
			}
		}

		// Two or more placements mean real movement and one means turning in place. An empty path
		// does neither.
		if (pathToFollow.Length() > 1)
		{

			character.isDefusing = false;
			character.stopLeaning();
			
			onlyRotating = false;
			if (isSprinting)
			{
				character.isSprinting = true;
			}
			character.isHalfSpeed = isHalfSpeed;
			character.isMoving = true;
			character.isCrouching = false;
			character.isCrouchLeaning = false;
			
			character.observedDoorChange = true;
			
			// Voice throttle shared across all moving characters of this type.
			if (Time.time - lastMovingVoTime > 1)
			{
				lastMovingVoTime = Time.time;
				AudioController.Play(character.voiceType + "Moving", 0.7f, Random.Range(0.1f, 0.2f));
			}
		}
		else if (pathToFollow.Length() == 1)
		{
			// A defusing character given a one-placement order ends at once instead of rotating.
			if (character.isDefusing)
			{
				takingAction = false;
				endAction();
				return;
			}
			
			// A fire team leader of level 15 or above who turns in place intimidates every living
			// enemy.
			if (character.isFireTeamLeader() && character.myInfo.level >= 15)
			{
				foreach (EnemyCharacter it in GameManager.m.enemyCharacters)
				{
					if (!it.isDead())
					{
						it.addStatusEffect(new IntimidatedStatus(it, 5, 1));
					}
				}
			}
			
			// just do a rotation in place
			onlyRotating = true;
			character.rotateOverride = true;
			angleRotatingTo = pathToFollow.placements[0].rot;
			// The current lean is kept only if the new heading leans into the same cell, standing
			// or crouching; otherwise leaning stops.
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
	/// Snaps virtuaMan to the wedging cell's centre, keeping its height, and wedges the door at
	/// once. The character switches to crouched fiddling with shooting off, and the first
	/// updateWedging runs in the same frame.
	/// </summary>
	public void startWedging()
	{
		character.virtuaMan.transform.position = new Vector3(cellToWedgeFrom.xCoordinate, character.virtuaMan.transform.position.y, cellToWedgeFrom.zCoordinate);
		doorToWedge.wedgeDoor();
		isWedging = true;
		character.isMoving = false;
		character.isCrouching = true;
		character.isFiddling = true;
		ableToShoot = false;
		updateWedging();
	}
	
	/// <summary>
	/// Rescales without recomputing from the path. A speed of 0.4 at factor 1 changed to 0.5
	/// becomes 0.2; changing back to 1 restores 0.4.
	/// </summary>
	public void changeSpeedFactor(float newSpeedFactor)
	{
		curvedPathMoveSpeed = curvedPathMoveSpeed * newSpeedFactor / moveSpeedFactor;
		moveSpeedFactor = newSpeedFactor;
	}
}

/*
 * Drives a character for the pre-first-turn phase, either along a CurvedPath or by turning in
 * place. beginRound picks the mode from the placement count: more than one placement means moving,
 * exactly one means only rotating toward that placement's rot. In moving mode nextFrameTick
 * advances the curve at a speed scaled by the curve's length. It also drops the path's head
 * placement whenever the character reaches a new nearest cell. The action ends when the curve
 * reports it has stopped, or when the turn comes within one degree. endAction then marks the move
 * done and clears the placement path.
 */
using UnityEngine;

public class MoveAlongCurvedPathPreFirstTurnAI : CharacterAI
{
	public CharacterPlacementPath pathToFollow;
	public CurvedPath curvedPath;
	public Character character;

	private bool waitingToMove = false;

	private bool onlyRotating = false;
	private float angleRotatingTo;

	float curvedPathMoveSpeed = 0f;
	
	bool isHalfSpeed = false;
	private bool useFinalRotation = false;

	public MoveAlongCurvedPathPreFirstTurnAI(Character dude, CharacterPlacementPath path, CurvedPath cPath)
	{
		character = dude;
		pathToFollow = path;
		curvedPath = cPath;

		float speed = dude.moveSpeed();

		float curveLength = curvedPath.lengthAlongPath();

		// Speed is expressed relative to the curve's length, so moveSpeed 4 on a curve of length 8
		// gives 0.5.
		curvedPathMoveSpeed = speed/curvedPath.lengthAlongPath();

		useFinalRotation = cPath.usingRotations;

		// endPlace is the path's last placement; the rotate-only branch snaps to its rot when it
		// finishes.
		endPlace = path.lastPlacement();
	}

	/// <summary>
	/// speedFactor scales the speed only when _isHalfSpeed is true: moveSpeed 4 with factor 0.5
	/// gives 2, and on a curve of length 8 that is 0.25.
	/// </summary>
	public MoveAlongCurvedPathPreFirstTurnAI(Character dude, CharacterPlacementPath path, CurvedPath cPath, bool _isHalfSpeed, float speedFactor)
	{
		
		isHalfSpeed = _isHalfSpeed;
		
		character = dude;
		pathToFollow = path;
		curvedPath = cPath;
		
		float speed = dude.moveSpeed();
		
		
		if(isHalfSpeed)
		{
			speed *= speedFactor;
		}
		
		float curveLength = curvedPath.lengthAlongPath();
		
		curvedPathMoveSpeed = speed/curvedPath.lengthAlongPath();

		useFinalRotation = cPath.usingRotations;
		
		endPlace = path.lastPlacement();
	}

	public override void nextFrameTick()
	{
		// Frames outside an active action do nothing.
		if(!takingAction)
			return;
		
		if(onlyRotating)
		{
			// The difference is wrapped to the short way round: view 350 and target 10 give 340,
			// which becomes 20.
			float diff = Mathf.Abs(character.directionOfView - angleRotatingTo);
			if(diff > 180)
				diff = 360-diff;
			
			character.desiredDirectionOfView = angleRotatingTo;
			
			if(diff < 1)
			{
				// Within one degree the view snaps to the end placement's rotation, because the
				// lerp below only approaches the target and never lands on it exactly.
				character.directionOfView = endPlace.rot;
				character.moveDone();
				endAction();
				return;
			
			}else{
				character.directionOfView = Mathf.LerpAngle(character.directionOfView, angleRotatingTo, Time.deltaTime*5f);
			}
			
			return;
		}

		GridCell currCell = character.MyGridCell;
		
		if(curvedPath!=null)
		{
			// The view angle is saved so a tick made while turning to face someone can be undone
			// below.
			float prevRotation = character.directionOfView;

			GridCell cellToMoveTo = curvedPath.cellWouldMoveToPreFirstTurn(curvedPathMoveSpeed);

			character.isHalfSpeed = isHalfSpeed;
			character.isMoving = true;

			bool stillMoving = true;
			if(pathToFollow.Length() > 0 )
			{
				CharacterPlacement potentiallyFinalPlacement = pathToFollow.lastPlacement();
				
				// The curve's final rotation is applied only on the last placement's cell, or when
				// the path is already empty; on earlier cells it is left out.
				if(currCell == potentiallyFinalPlacement.cell)
				{
					stillMoving = curvedPath.TickPreFirstTurn(curvedPathMoveSpeed, character, curvedPath.lastRotation);
				}else{
					stillMoving = curvedPath.TickPreFirstTurn(curvedPathMoveSpeed, character);
				}
			}else{
				stillMoving = curvedPath.TickPreFirstTurn(curvedPathMoveSpeed, character, curvedPath.lastRotation);

			}
			
			if(character.rotatingToFaceGuy)
			{
				character.directionOfView = prevRotation;
				character.desiredDirectionOfView = prevRotation;
			}
			
			// virtuaMan follows the transform after every curve tick.
			character.virtuaMan.position = character.transform.position;
			
			if(!stillMoving)
			{
				character.moveDone();
				// The character is placed on the last cell before endAction runs, because
				// endAction clears pathToFollow.
				character.placeOnCell(pathToFollow.lastCell());
				
				endAction();
				
				return;
			}
		}
	
		GridCell newCell = character.closestGridCell();
		
		// A change of nearest cell since the frame began consumes the head placement, keeping the
		// path's front in step with the character.
		if(newCell != currCell)
		{
			if(pathToFollow.placements.Count == 0)
			{
				ScDebug.Log("out of nodes!");
			}
			pathToFollow.removeFirstCell();
			
		}
		character.onNewCell(newCell);
		
	}
	public override void endTurn ()
	{
		base.endTurn ();
		
	}
	
	/// <summary>
	/// endAction re-enables shooting and empties the placement path before the base class ends the
	/// action.
	/// </summary>
	public override void endAction ()
	{
		ableToShoot = true;
		character.moveDone();
		pathToFollow.Clear();


		base.endAction ();
	}

	public override void beginRound ()
	{
		base.beginRound ();

		// Starting to move cancels leaning and crouching; with zero placements neither mode flag
		// changes.
		if(pathToFollow.Length() > 1)
		{
			character.stopLeaning();
			onlyRotating = false;
			
			character.isMoving = true;
			character.isHalfSpeed = isHalfSpeed;

			character.isCrouching = false;
			character.isCrouchLeaning = false;
		}else if(pathToFollow.Length() == 1){
			onlyRotating = true;
			angleRotatingTo = pathToFollow.placements[0].rot;			
		}
		
	}
}

/*
 * Combines a grenade throw-location choice with a follow-up waypoint move, passing input to one
 * sub-choice at a time. It begins in throw mode; when a release leaves a new, non-null throw cell
 * it switches to choosing the path. Undo walks back through path actions, then returns to the
 * throw. Confirm needs only a legal throw and confirms both sub-choices without their own voice
 * lines.
 */
using UnityEngine;

public class ChooseThrowAndGo : Choice
{
	public ChooseWaypointPath choosePath;
	public ChooseThrownLocation chooseThrow;
	public bool choosingForMove;
	private GridCell cellThrowingTo;
	public PlayerCharacter activeCharacter;

	/// <summary>
	/// SelectedItem must be a Grenade: `as` yields null for anything else and reading behavior then
	/// throws. Flashbangs pass true as the last argument to ChooseThrownLocation.
	/// </summary>
	public ChooseThrowAndGo(PlayerCharacter _activeCharacter, float throwDistance)
	{
		activeCharacter = _activeCharacter;
		var wtf = activeCharacter.SelectedItem as Grenade;
		if (wtf.behavior == Grenade.GrenadeBehavior.Flashbang)
		{
			chooseThrow = new ChooseThrownLocation(activeCharacter, throwDistance, true);
		}
		else
		{
			chooseThrow = new ChooseThrownLocation(activeCharacter, throwDistance, false);
		}

		choosePath = new ChooseWaypointPath(activeCharacter);
		choosePath.timeToMove = 3;
	}

	/// <summary>
	/// Same as the first constructor, but the path choice starts from a given second waypoint cell
	/// and rotation.
	/// </summary>
	public ChooseThrowAndGo(PlayerCharacter _activeCharacter, float throwDistance,GridCell secondWaypointCell,float secondRotation)
	{
		activeCharacter = _activeCharacter;
		var wtf = activeCharacter.SelectedItem as Grenade;
		if (wtf.behavior == Grenade.GrenadeBehavior.Flashbang)
		{
			chooseThrow = new ChooseThrownLocation(activeCharacter, throwDistance, true);
		}
		else
		{
			chooseThrow = new ChooseThrownLocation(activeCharacter, throwDistance, false);
		}
		
		choosePath = new ChooseWaypointPath(activeCharacter,secondWaypointCell, secondRotation);
		choosePath.timeToMove = 3;
	}

	/// <summary>
	/// Keeps the old throw range and chosen throw cell, and copies the path choice through its own
	/// copy constructor.
	/// </summary>
	public ChooseThrowAndGo(ChooseThrowAndGo oldChooseThrowAndGo)
	{
		activeCharacter = oldChooseThrowAndGo.activeCharacter;
		var wtf = activeCharacter.SelectedItem as Grenade;
		if (wtf.behavior == Grenade.GrenadeBehavior.Flashbang)
		{
			chooseThrow = new ChooseThrownLocation(activeCharacter, oldChooseThrowAndGo.chooseThrow.maxThrowDistance, oldChooseThrowAndGo.chooseThrow.cellToThrowTo, true);
		}
		else
		{
			chooseThrow = new ChooseThrownLocation(activeCharacter, oldChooseThrowAndGo.chooseThrow.maxThrowDistance, oldChooseThrowAndGo.chooseThrow.cellToThrowTo, false);
		}
		
		choosePath = new ChooseWaypointPath(oldChooseThrowAndGo.choosePath);
		choosePath.timeToMove = 3;
	}

	/// <summary>
	/// Storing the current throw cell lets checkChoice notice a new pick. The waypoint path is
	/// initialized and then set inactive until move mode starts.
	/// </summary>
	public override void initialize()
	{
		base.initialize();
		chooseThrow.initialize();
		cellThrowingTo = chooseThrow.cellToThrowTo;
		if (choosePath.waypointPath != null)
		{
			choosePath.waypointPath.tickMarkStartTime = 2;
			choosePath.waypointPath.initialize();
			choosePath.waypointPath.setInactive();
		}

	}

	public override void checkChoice()
	{
		if (choosingForMove)
		{
			choosePath.checkChoice();
		}
		else
		{
			chooseThrow.checkChoice();
			// Switches only on a release that changes the throw cell to a non-null one; retapping
			// the same cell does nothing, and a change to null only updates cellThrowingTo.
			if(GarnotixInput.GetMouseButtonUp() && cellThrowingTo != chooseThrow.cellToThrowTo)
			{
				cellThrowingTo = chooseThrow.cellToThrowTo;
				if (cellThrowingTo != null)
				{
					switchToMoveChoice();
				}
			}
		}
	}

	public override bool legalToConfirm()
	{
		return chooseThrow.legalToConfirm();
	}

	/// <summary>
	/// Sub-choices get false so only this choice's voice line plays; the undo button is hidden
	/// before both confirm.
	/// </summary>
	public override void choiceConfirmed(bool confirmAudio = true)
	{
		if (!legalToConfirm())
		{
			ScDebug.Log("not legal to confirm");
			return;
		}
		
		if (confirmAudio)
		{
			AudioController.Play(activeCharacter.voiceType + "Confirm", .7f, .1f);
		}
		NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
		chooseThrow.choiceConfirmed(false);
		choosePath.choiceConfirmed(false);
	}

	/// <summary>
	/// Both sub-choices are canceled whichever mode is active.
	/// </summary>
	public override void choiceCanceled()
	{
		base.choiceCanceled();
		NGUI_TacOverlay.tacOverlay.undoButton.SetActive(false);
		if (choosingForMove)
		{
			chooseThrow.choiceCanceled();
			choosePath.choiceCanceled();
		}
		else
		{
			chooseThrow.choiceCanceled();
			choosePath.choiceCanceled();
		}
	}

	/// <summary>
	/// Clearing the throw's allowed cells removes its markers before the path choice starts.
	/// </summary>
	public void switchToMoveChoice()
	{
		if (!choosingForMove)
		{
			chooseThrow.clearOutAllowedCells();
			choosingForMove = true;
			choosePath.waypointPath.tickMarkStartTime = 2;
			choosePath.initialize();
		}
	}

	/// <summary>
	/// Canceling the path discards its waypoints before the throw choice is initialized again.
	/// </summary>
	public void switchToGrenadeChoice()
	{
		if (choosingForMove)
		{
			choosePath.choiceCanceled();
			choosingForMove = false;

			chooseThrow.initialize();
		}
	}

	/// <summary>
	/// In move mode with no recorded path actions, returns to throw mode and clears the throw
	/// location; otherwise undoes the last path action. In throw mode it only clears a chosen
	/// location.
	/// </summary>
	public void undo()
	{
		if (choosingForMove)
		{
			if (choosePath.undoManager.actions.Count == 0)
			{
				switchToGrenadeChoice();
				
				chooseThrow.unselectLocation();
			}
			else
			{
				choosePath.undoLastAction();
			}
		}
		else if(chooseThrow.cellToThrowTo != null)
		{
			chooseThrow.unselectLocation();
		}
	}
}

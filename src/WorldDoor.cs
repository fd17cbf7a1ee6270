// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class WorldDoor : MonoBehaviour {
	public static List<WorldDoor> worldDoors;

	public GridCell.doorState myDoorState;
	public bool secondary;
	public OverlayElement wedgeIcon;

	public void SetState(GridCell.doorState state, bool isSecondary) {
	}

	public void SetStateVisual(GridCell.doorState state, bool isSecondary) {
	}

	public void startOpen(bool isSecondary) {
	}
}

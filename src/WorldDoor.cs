using UnityEngine;
using System.Collections.Generic;

//the door object that stands on a door cell of the grid: it links itself to the cell, keeps the state the simulation
//gives it (recording the change for the playback) and shows a state when the playback reaches it
public class WorldDoor : MonoBehaviour {
	public static List<WorldDoor> worldDoors;

	//the state the level gives the door; the cell takes it on
	public GridCell.doorState myDoorState = GridCell.doorState.Closed;
	//which way the door swings open
	public bool secondary;
	public OverlayElement wedgeIcon;
	//the part that swings (the door itself when none is given)
	public Transform hinge;
	public float openAngle = 90f;

	GridCell myCell;

	void Awake() {
		if (worldDoors == null) {
			worldDoors = new List<WorldDoor>();
		}
		worldDoors.Add(this);
		linkToCell();
	}

	void Start() {
		linkToCell();
	}

	void OnDestroy() {
		worldDoors.Remove(this);
	}

	void linkToCell() {
		if (myCell != null) {
			return;
		}
		GridManager gm = GridManager.gridManager;
		if (gm == null) {
			gm = FindObjectOfType(typeof(GridManager)) as GridManager;
		}
		if (gm == null || gm.grids == null || gm.grids.Length == 0 || gm.grids[0].cells == null) {
			return;
		}
		myCell = gm.closestCell(transform.position);
		if (myCell == null) {
			return;
		}
		myCell.isDoor = true;
		myCell.worldDoor = this;
		myCell.myDoorState = myDoorState;
		SetStateVisual(myDoorState, secondary);
	}

	//a change while a turn is being recorded is shown when the playback gets there; any other at once
	public void SetState(GridCell.doorState state, bool isSecondary) {
		myDoorState = state;
		secondary = isSecondary;
		if (isRecording()) {
			GameManager.m.gameRecording.AddEvent(new RecEventDoorStateChange(this, state, isSecondary));
		} else {
			SetStateVisual(state, isSecondary);
		}
	}

	//the turn being recorded has its frames counted once it is done
	static bool isRecording() {
		if (GameManager.m == null || GameManager.m.gameRecording == null || GameManager.m.gameRecording.turns == null || GameManager.m.gameRecording.turns.Count == 0) {
			return false;
		}
		return GameManager.m.gameRecording.CurrentTurn.totalFramesRecorded == 0;
	}

	public void SetStateVisual(GridCell.doorState state, bool isSecondary) {
		Transform swinging = hinge != null ? hinge : transform;
		float angle = 0f;
		if (state == GridCell.doorState.Open) {
			angle = isSecondary ? -openAngle : openAngle;
		}
		swinging.localEulerAngles = new Vector3(0f, angle, 0f);
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = state != GridCell.doorState.Broken;
		}
		if (state == GridCell.doorState.Wedged) {
			if (wedgeIcon == null && OverlayManager.m != null) {
				wedgeIcon = OverlayManager.m.SpawnDoorWedgeIcon(transform.position, Color.white);
			}
		} else if (wedgeIcon != null) {
			wedgeIcon.isActive = false;
			wedgeIcon = null;
		}
	}

	//a door the level starts open
	public void startOpen(bool isSecondary) {
		myDoorState = GridCell.doorState.Open;
		secondary = isSecondary;
		SetStateVisual(GridCell.doorState.Open, isSecondary);
	}
}

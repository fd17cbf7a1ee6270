/// <summary>
/// Records a door state and whether it is the secondary door. On execute, these are passed to
/// SetStateVisual.
/// </summary>
public class RecEventDoorStateChange : RecEvent
{
	public RecEventDoorStateChange(WorldDoor door, GridCell.doorState state, bool secondary)
	{
		startFrame = GameManager.m.currentRecordingFrame;
		worldDoor = door;
		myDoorState = state;
		isSecondary = secondary;
	}

	public override void execute()
	{
		worldDoor.SetStateVisual(myDoorState, isSecondary);
	}

	public WorldDoor worldDoor;

	public GridCell.doorState myDoorState;

	public bool isSecondary;
}

/// <summary>
/// Snapshot of a door's state and secondary flag when a turn starts.
/// </summary>
public class RecDoorInfo {
	public GridCell.doorState myDoorState;
	public bool secondary;

	public RecDoorInfo(GridCell.doorState state, bool isSecondary) {
		myDoorState = state;
		secondary = isSecondary;
	}
}

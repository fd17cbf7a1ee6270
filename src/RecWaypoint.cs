/// <summary>
/// One recorded sample of a character: grid cell, x and z position, movement and view angles, and
/// animation state.
/// </summary>
public class RecWaypoint {
	public GridCell gridCell;
	public float locX;
	public float locZ;
	public float directionOfMove;
	public float directionOfView;
	public Character.CharAnimState myAnimState;

	public RecWaypoint(GridCell gC, float x, float z, float moveDir, float viewDir, Character.CharAnimState animState) {
		gridCell = gC;
		locX = x;
		locZ = z;
		directionOfMove = moveDir;
		directionOfView = viewDir;
		myAnimState = animState;
	}

	/// <summary>
	/// Gives x, z and view direction separated by spaces.
	/// </summary>
	public override string ToString() {
		return "" + locX + " " + locZ + " " + directionOfView;
	}
}

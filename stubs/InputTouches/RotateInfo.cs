// Stands in for Input.Touches' RotateInfo: the degrees a two-finger twist turned this frame.
public class RotateInfo {
	public float magnitude;

	public RotateInfo(float magnitude) {
		this.magnitude = magnitude;
	}
}

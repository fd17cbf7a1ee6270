// Stands in for Input.Touches' PinchInfo: how far a pinch opened (positive) or closed this frame.
public class PinchInfo {
	public float magnitude;

	public PinchInfo(float magnitude) {
		this.magnitude = magnitude;
	}
}

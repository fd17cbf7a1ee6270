// Stands in for Input.Touches' SwipeInfo: a quick stroke, its ends, direction and speed.
using UnityEngine;

public class SwipeInfo {
	public Vector2 startPoint;
	public Vector2 endPoint;
	public Vector2 direction;
	public float duration;
	public float speed;
	public int index;
	public bool isMouse;

	public SwipeInfo(Vector2 startPoint, Vector2 endPoint, float duration, int index, bool isMouse) {
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.direction = (endPoint - startPoint).normalized;
		this.duration = duration;
		this.speed = duration > 0f ? (endPoint - startPoint).magnitude / duration : 0f;
		this.index = index;
		this.isMouse = isMouse;
	}
}

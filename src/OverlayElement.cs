// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class OverlayElement : MonoBehaviour {
	public enum OverlayMovement {Hover, Orbit};

	public Vector3 worldPosition;
	public bool isActive;
	public OverlayMovement movementType;

	public virtual void Tick() {
	}
}

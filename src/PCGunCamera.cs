using UnityEngine;

//the camera that shows the soldier and his gun on the loadout page: dragging with the mouse turns it around its
//target.  The scroll bars switch it off while one of them is dragged, so the drag moves only the bar
public class PCGunCamera : MonoBehaviour {
	public static PCGunCamera instance;

	public Transform target;
	public float degreesPerPixel = 0.5f;

	private Vector3 lastMouse;

	void Awake() {
		instance = this;
	}

	void Update() {
		if (target != null && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) {
			transform.RotateAround(target.position, Vector3.up, (Input.mousePosition.x - lastMouse.x) * degreesPerPixel);
			transform.LookAt(target);
		}
		lastMouse = Input.mousePosition;
	}
}

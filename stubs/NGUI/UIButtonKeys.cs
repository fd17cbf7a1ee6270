// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIButtonKeys, keyboard navigation between buttons through
// UICamera.selectedObject (isActive, the game's addition, turns the navigation off while false).
using UnityEngine;

public class UIButtonKeys : MonoBehaviour {
	public bool startsSelected = false;
	public bool isActive = true;
	public UIButtonKeys selectOnClick;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;

	protected void OnEnable() {
		if (startsSelected && (UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject)))
			UICamera.selectedObject = gameObject;
	}

	void OnKey(KeyCode key) {
		if (!enabled || !isActive || !NGUITools.GetActive(gameObject)) return;
		switch (key) {
			case KeyCode.LeftArrow: Select(selectOnLeft); break;
			case KeyCode.RightArrow: Select(selectOnRight); break;
			case KeyCode.UpArrow: Select(selectOnUp); break;
			case KeyCode.DownArrow: Select(selectOnDown); break;
			case KeyCode.Tab:
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) Select(selectOnLeft != null ? selectOnLeft : selectOnUp);
				else Select(selectOnRight != null ? selectOnRight : selectOnDown);
				break;
		}
	}

	void OnClick() { if (enabled && selectOnClick != null) UICamera.selectedObject = selectOnClick.gameObject; }

	static void Select(UIButtonKeys next) { if (next != null) UICamera.selectedObject = next.gameObject; }
}

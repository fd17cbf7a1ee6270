// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIDragPanelContents, which passes presses and drags on its
// object to a UIDraggablePanel (by default the one above it).
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour {
	public UIDraggablePanel draggablePanel;

	protected void Start() { if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject); }

	void OnPress(bool pressed) { if (enabled && draggablePanel != null) draggablePanel.Press(pressed); }

	void OnDrag(Vector2 delta) { if (enabled && draggablePanel != null) draggablePanel.Drag(delta); }
}

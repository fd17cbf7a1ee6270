// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class LevelEditorUI : MonoBehaviour {

	public void Initialize() {
	}
}

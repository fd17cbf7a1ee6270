// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class CutsceneShaders : MonoBehaviour {
	public static CutsceneShaders Instance;

	public void AddToggleObject(IToggleShader toggleObject) {
	}

	public void RemoveToggleObject(IToggleShader toggleObject) {
	}
}

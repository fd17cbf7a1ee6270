/*
 * Update polls the game state every frame. Objects join through AddToggleObject and leave through
 * RemoveToggleObject, and shadersEnabled holds the setting last sent to them. Other code reaches
 * the component through the static Instance, which Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

// Turns the glow and outline shaders off while the breach cutscene plays, and back on after it.
public class CutsceneShaders : MonoBehaviour {
	public static CutsceneShaders Instance;

	public List<IToggleShader> toggleObjects = new List<IToggleShader>();
	public bool shadersEnabled = true;

	void Awake() {
		Instance = this;
	}

	void Update() {
		bool inCutscene = GameManager.m != null && GameManager.m.state == GameManager.GameState.BreachingCutscene;
		// The two agree only at a change: the cutscene starts while the flag is still true, or
		// ends while it is false. Otherwise nothing is sent.
		if (inCutscene == shadersEnabled) {
			shadersEnabled = !inCutscene;
			foreach (IToggleShader toggleObject in toggleObjects) {
				toggleObject.ToggleEnabled(shadersEnabled);
			}
		}
	}

	public void AddToggleObject(IToggleShader toggleObject) {
		toggleObjects.Add(toggleObject);
		if (!shadersEnabled) {
			toggleObject.ToggleEnabled(false);
		}
	}

	public void RemoveToggleObject(IToggleShader toggleObject) {
		toggleObjects.Remove(toggleObject);
	}
}

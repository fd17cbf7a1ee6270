using UnityEngine;

// Freezes the particle system of its object once timer seconds have gone (a puddle that stays).
public class PauseParticlesAfterTime : MonoBehaviour {
	public float timer;

	void Update() {
		timer -= Time.deltaTime;
		if (timer <= 0f) {
			if (particleSystem != null) {
				particleSystem.Pause();
			}
			enabled = false;
		}
	}
}

// Stands in for the RealTimeParticle script: runs this object's ParticleSystem on real time, so it moves while Time.timeScale is near zero.
using UnityEngine;

public class RealTimeParticle : MonoBehaviour {
	// seconds simulated at once by PreWarm
	public float preWarmTime = 1f;

	void Update() {
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (ps != null && Time.timeScale < 0.01f) {
			ps.Simulate(Engine.frameStep, true, false);
		}
	}

	// restarts the system and runs it ahead, as if it had been playing a while
	public void PreWarm() {
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (ps != null) {
			ps.Simulate(preWarmTime, true, true);
		}
	}
}

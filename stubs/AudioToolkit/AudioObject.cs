// Stands in for ClockStone Audio Toolkit's AudioObject: one playing sound, which makes no sound; it ends after its delay, music when stopped.
using UnityEngine;

public class AudioObject : MonoBehaviour {
	public string audioID;
	public float volume = 1f;
	public float delay;
	public bool loop;

	float playedFor;
	bool stopped;

	public bool IsPlaying() {
		return !stopped;
	}

	public void Stop() {
		stopped = true;
		Destroy(gameObject);
	}

	public void Stop(float fadeOutLength) {
		Stop();
	}

	void Update() {
		if (stopped || loop) return;
		playedFor += Engine.frameStep;
		if (playedFor >= delay) {
			Stop();
		}
	}
}

using UnityEngine;

// The game's own clock: real time, unaffected by Time.timeScale, so that the cameras, the HUD and the
// path graphics keep moving while the game is slowed down (Time.timeScale 0.001 or less) for planning.
public class GarnotixTimer {
	static int lastFrame = -1;
	static float lastRealtime;
	static float realDelta;

	public static float time {
		get { return Time.realtimeSinceStartup; }
	}

	// the real seconds of the current frame (the mean over the frames since the last read; 0 at the first read)
	public static float deltaTime {
		get {
			int frame = Time.frameCount;
			if (frame != lastFrame) {
				float now = Time.realtimeSinceStartup;
				if (lastFrame >= 0 && frame > lastFrame && now >= lastRealtime) {
					realDelta = (now - lastRealtime) / (frame - lastFrame);
				} else {
					realDelta = 0f;
				}
				lastFrame = frame;
				lastRealtime = now;
			}
			return realDelta;
		}
	}
}

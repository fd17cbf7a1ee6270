// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class EnemySpawnPoint : CharacterSpawnPoint {
	// read and written only as ints (custom levels); named after the game's Behavior classes
	public enum behaviorType {Aggressive, Normal, Defensive, Flanker, Coward};

	public void turnOnVisual() {
	}

	public void turnOffVisual() {
	}
}

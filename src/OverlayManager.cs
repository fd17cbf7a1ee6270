// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class OverlayManager : MonoBehaviour {
	public static OverlayManager m;

	public void SpawnHitTicker(Vector3 position, int damage) {
	}

	public void SpawnGrazeHitTicker(Vector3 position, int damage) {
	}

	public void SpawnCritHitTicker(Vector3 position, int damage) {
	}

	public void SpawnHealTicker(Vector3 position, int amount) {
	}

	public OverlayElement SpawnGrenadeTimer(int seconds, Transform target) {
		return null;
	}

	public OverlayElement SpawnDoorWedgeIcon(Vector3 position, Color color) {
		return null;
	}

	public OverlayElement SpawnRoomIntelIcon(Vector3 position) {
		return null;
	}

	public OverlayElement SpawnEnemyUAVRevealIcon(Character character) {
		return null;
	}

	public OverlayElement SpawnBombNumberPin(Bomb bomb) {
		return null;
	}
}

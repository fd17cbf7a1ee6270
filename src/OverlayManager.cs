/*
 * Turns game events into overlay elements: each public method spawns a named prefab through
 * PoolManager, sets the element's worldPosition, then fills its label, tints its widgets or ties
 * it to a transform to follow. Awake stores the instance in m, so callers reach it as
 * OverlayManager.m once the scene has woken.
 */
using UnityEngine;

// Spawns the world-anchored HUD elements (tickers, timers, icons and pins) from the PoolManager's pooled prefabs.
public class OverlayManager : MonoBehaviour {
	public static OverlayManager m;

	void Awake() {
		m = this;
	}

	public void SpawnHitTicker(Vector3 position, int damage) {
		SpawnTicker("HitTicker", position, damage.ToString());
	}

	public void SpawnGrazeHitTicker(Vector3 position, int damage) {
		SpawnTicker("GrazeTicker", position, damage.ToString());
	}

	public void SpawnCritHitTicker(Vector3 position, int damage) {
		SpawnTicker("CritTicker", position, damage.ToString());
	}

	public void SpawnHealTicker(Vector3 position, int amount) {
		// the amount gets a plus sign, so 12 shows as +12
		SpawnTicker("HealTicker", position, "+" + amount);
		PoolManager.p.SpawnPooledObject("HealParticle", position, Quaternion.identity);
	}

	public OverlayElement SpawnGrenadeTimer(int seconds, Transform target) {
		// the timer starts at the target's position and, with target set, follows it every frame
		// it ticks
		OverlayElement timer = Spawn("GrenadeTimer", target.position);
		timer.target = target;
		SetText(timer, seconds.ToString());
		return timer;
	}

	public OverlayElement SpawnDoorWedgeIcon(Vector3 position, Color color) {
		OverlayElement icon = Spawn("DoorWedgeIcon", position);
		foreach (UIWidget w in icon.GetComponentsInChildren<UIWidget>()) {
			w.color = color;
		}
		return icon;
	}

	public OverlayElement SpawnRoomIntelIcon(Vector3 position) {
		return Spawn("RoomIntelIcon", position);
	}

	public OverlayElement SpawnEnemyUAVRevealIcon(Character character) {
		OverlayElement icon = Spawn("UAVRevealIcon", character.transform.position);
		icon.target = character.transform;
		return icon;
	}

	public OverlayElement SpawnBombNumberPin(Bomb bomb) {
		OverlayElement pin = Spawn("BombNumberPin", bomb.transform.position);
		pin.target = bomb.transform;
		return pin;
	}

	private void SpawnTicker(string prefabName, Vector3 position, string text) {
		SetText(Spawn(prefabName, position), text);
	}

	private OverlayElement Spawn(string prefabName, Vector3 position) {
		// worldPosition is set as well as the spawn position, since a ticking element moves its
		// transform to worldPosition, and a pooled one would otherwise keep the last one it had
		OverlayElement element = PoolManager.p.SpawnPooledObject(prefabName, position, Quaternion.identity).GetComponent<OverlayElement>();
		element.worldPosition = position;
		return element;
	}

	private void SetText(OverlayElement element, string text) {
		UILabel label = element.GetComponentInChildren<UILabel>();
		// a prefab without a label gets no text
		if (label != null) {
			label.text = text;
		}
	}
}

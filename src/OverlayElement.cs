using UnityEngine;
using System;

// A HUD element anchored to a point of the level (or to a transform), facing the camera.
public class OverlayElement : MonoBehaviour {
	public enum OverlayMovement {Hover, Orbit};

	public Vector3 worldPosition;
	// false hides the element; one that came out of the pool goes back to it
	public bool isActive = true;
	public OverlayMovement movementType;
	// how far and how fast it bobs (Hover) or circles its point (Orbit); 0: it keeps still
	public float movementSize = 0f;
	public float movementSpeed = 4f;

	// the transform it follows, and how high above it
	public Transform target;
	public float height;

	// tickers: seconds they live, and how fast they rise meanwhile; 0: it stays
	public float lifeTime = 0f;
	public float rise = 0f;
	[NonSerialized] public float age;

	private bool shown = true;

	void OnEnable() {
		if (GetComponent<PooledObject>() != null) {
			isActive = true;
			shown = true;
			age = 0f;
		}
	}

	void LateUpdate() {
		Tick();
		if (isActive == shown) {
			return;
		}
		shown = isActive;
		PooledObject pooled = GetComponent<PooledObject>();
		if (!isActive && pooled != null) {
			target = null;
			pooled.ReturnToPool();
			return;
		}
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
			w.enabled = isActive;
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = isActive;
		}
	}

	public virtual void Tick() {
		if (!isActive) {
			return;
		}
		if (target != null) {
			worldPosition = target.position + Vector3.up * height;
		}
		if (lifeTime > 0f) {
			age += Time.deltaTime;
			worldPosition += Vector3.up * (rise * Time.deltaTime);
			float alpha = Mathf.Clamp01((lifeTime - age) / (lifeTime * 0.5f));
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
				w.alpha = alpha;
			}
			if (age >= lifeTime) {
				isActive = false;
				return;
			}
		}
		Vector3 at = worldPosition;
		if (movementSize > 0f) {
			float t = Time.time * movementSpeed;
			if (movementType == OverlayMovement.Hover) {
				at += Vector3.up * (movementSize * (1f + Mathf.Sin(t)));
			} else {
				at += new Vector3(Mathf.Cos(t), 0f, Mathf.Sin(t)) * movementSize;
			}
		}
		transform.position = at;
		Camera cam = Camera.main;
		if (cam != null) {
			transform.rotation = cam.transform.rotation;
		}
	}
}

/*
 * Animates one block of a health or armor display. deactivate and reactivate start a 0.2 s timer
 * during which Update flashes the material's glow and falloff colors, red for deactivation and
 * green for reactivation. The flash ends by hiding the object or by restoring the colors cached in
 * Start.
 */
using UnityEngine;

public class HealthBlock : MonoBehaviour {

	public float timeToDeactivate;
	public bool isDeactivating = false;

	public float timeToActivate;
	public bool isActivating = false;

	public Color originalGlowColor;
	public Color originalFalloffColor;
	private bool initialized = false;
	
	public void Start() {
		if (!initialized) {
			initialized = true;
			originalGlowColor = renderer.material.GetColor("_GlowColor");
			originalFalloffColor = renderer.material.GetColor("_FalloffColor");
		}
	}

	public void Update() {
		if (isDeactivating) {
			timeToDeactivate -= GarnotixTimer.deltaTime;

			if (timeToDeactivate <= 0) {
				isDeactivating = false;
				gameObject.SetActive(false);
				return;
			}

			// Remaining milliseconds are folded into a triangle wave over 0 to 50: 200 gives 50,
			// 150 gives 0, 100 gives 50, 50 gives 0 and 0 gives 50, so v swings twice between 1
			// and 0 over the 0.2 s.
			int r = Mathf.RoundToInt(Mathf.Abs(timeToDeactivate * 1000));
			if (r >= 150) {
				r -= 150;
			}
			else if (r >= 100) {
				r = 150 - r;
			}
			else if (r >= 50) {
				r -= 50;
			}
			else {
				r = 50 - r;
			}
			
			float v = r/50f;
			Color c = new Color(1, v, v);
			renderer.material.SetColor("_FalloffColor", c);
			renderer.material.SetColor("_GlowColor", c);
		}

		else if (isActivating) {
			timeToActivate -= GarnotixTimer.deltaTime;

			if (timeToActivate <= 0) {
				isActivating = false;
				immediateReactivate();
				return;
			}

			int r = Mathf.RoundToInt(Mathf.Abs(timeToActivate * 1000));
			if (r >= 150) {
				r -= 150;
			}
			else if (r >= 100) {
				r = 150 - r;
			}
			else if (r >= 50) {
				r -= 50;
			}
			else {
				r = 50 - r;
			}

			float v = r/50f;
			Color c = new Color(v, 1, v);
			renderer.material.SetColor("_FalloffColor", c);
			renderer.material.SetColor("_GlowColor", c);
		}
	}

	public void immediateDeactivate() {
		gameObject.SetActive(false);
	}

	public void deactivate() {
		// A repeat call while the block is already fading leaves the running timer alone rather
		// than restarting it.
		if (!isDeactivating) {
			isDeactivating = true;
			isActivating = false;
			timeToDeactivate = 0.2f;
		}
	}

	public void immediateReactivate() {
		// Until Start has cached the original colors, this does nothing.
		if (initialized) {
			renderer.material.SetColor("_FalloffColor", originalFalloffColor);
			renderer.material.SetColor("_GlowColor", originalGlowColor);

			isDeactivating = false;
			isActivating = false;
		}
	}

	public void reactivate() {
		isActivating = true;
		isDeactivating = false;
		timeToActivate = 0.2f;
	}

}

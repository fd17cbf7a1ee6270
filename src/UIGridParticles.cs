using UnityEngine;

// Marks grid cells (where a soldier may move, what he will see) with the particles of one particle system.
public class UIGridParticles : MonoBehaviour {
	public static UIGridParticles Instance;

	public Color allowedMoveColor = Color.green;
	public Color allowedViewColor = Color.yellow;
	public float cellSize = 1f;

	// one particle a marker; a hidden marker has size 0 and is free again
	public ParticleSystem.Particle[] markers = new ParticleSystem.Particle[0];

	void Awake() {
		Instance = this;
	}

	// shows a marker; returns its index for Hide
	public int Set(UICellType cellType, Vector3 position) {
		int index = 0;
		while (index < markers.Length && markers[index].size > 0f) {
			index++;
		}
		if (index == markers.Length) {
			System.Array.Resize(ref markers, Mathf.Max(16, markers.Length * 2));
		}
		markers[index].position = position;
		markers[index].size = cellSize;
		markers[index].color = cellType == UICellType.AllowedMoveCell ? allowedMoveColor : allowedViewColor;
		markers[index].lifetime = float.MaxValue;
		markers[index].startLifetime = float.MaxValue;
		Apply();
		return index;
	}

	public void Hide(int index) {
		markers[index].size = 0f;
		Apply();
	}

	private void Apply() {
		if (particleSystem != null) {
			particleSystem.SetParticles(markers, markers.Length);
		}
	}
}

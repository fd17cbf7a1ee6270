// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class UIGridParticles : MonoBehaviour {
	public static UIGridParticles Instance;

	public int Set(UICellType cellType, Vector3 position) {
		return 0;
	}

	public void Hide(int index) {
	}
}

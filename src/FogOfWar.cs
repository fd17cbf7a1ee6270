// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class FogOfWar : MonoBehaviour {

	public void highlightCell(int x, int z, Color color) {
	}
}

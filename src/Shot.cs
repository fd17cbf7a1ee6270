// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class Shot {

	public Shot(int accuracy, GridCell fromCell, GridCell toCell, Character shooter, Character target) {
	}

	public void doShot() {
	}

	public void shotHits(int damage, bool isCrit) {
	}
}

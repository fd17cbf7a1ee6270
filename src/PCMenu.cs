// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PCMenu : MonoBehaviour {

	public virtual void initialize() {
	}

	public virtual void activateMenu(int num) {
	}

	public virtual void deactivateMenu() {
	}
}

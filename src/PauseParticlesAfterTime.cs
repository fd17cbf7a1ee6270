// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PauseParticlesAfterTime : MonoBehaviour {
	public float timer;
}

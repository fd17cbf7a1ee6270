// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class PooledObject : MonoBehaviour {

	public virtual void Initialize() {
	}

	public virtual void WakeUp() {
	}

	public virtual void Tick() {
	}

	public virtual void ReturnToPool() {
	}
}

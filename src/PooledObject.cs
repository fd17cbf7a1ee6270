using UnityEngine;
using System;

public class PooledObject : MonoBehaviour {
	// true from the spawn until it goes back to its pool
	[NonSerialized] public bool isActive;

	// the pooled object comes out of the pool: set it going (PoolManager.SpawnPooledObject calls WakeUp, then Initialize)
	public virtual void Initialize() {
	}

	public virtual void WakeUp() {
	}

	// called each frame by the PoolManager while the object is in its tickingObjects
	public virtual void Tick() {
	}

	public virtual void ReturnToPool() {
		isActive = false;
		PoolManager.p.tickingObjects.Remove(this);
		transform.parent = PoolManager.p.transform;
		gameObject.SetActive(false);
	}
}

/*
 * Spawns reusable instances of prefabs by name. A spawn takes a resting instance from that name's
 * pool, or clones the prefab of that name, then activates it and calls WakeUp, then Initialize.
 * Update ticks the objects in tickingObjects, a list that PooledObject.ReturnToPool removes
 * objects from.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {
	public static PoolManager p;

	// the prefabs the game spawns by name (the prefab's name)
	public List<PooledObject> pooledPrefabs = new List<PooledObject>();

	public List<PooledObject> tickingObjects = new List<PooledObject>();

	private Dictionary<string, List<PooledObject>> pools = new Dictionary<string, List<PooledObject>>();

	void Awake() {
		p = this;
	}

	void Update() {
		// The loop runs backwards and rechecks the count because a Tick can remove entries from
		// the list, as ReturnToPool does.
		for (int i = tickingObjects.Count - 1; i >= 0; i--) {
			if (i < tickingObjects.Count) {
				tickingObjects[i].Tick();
			}
		}
	}

	public PooledObject SpawnPooledObject(string objectName) {
		return Activate(TakeFromPool(objectName));
	}

	public PooledObject SpawnPooledObject(string objectName, Vector3 position, Quaternion rotation) {
		PooledObject po = TakeFromPool(objectName);
		// The position and rotation are set before Activate, so WakeUp and Initialize already see
		// them.
		po.transform.position = position;
		po.transform.rotation = rotation;
		return Activate(po);
	}

	private PooledObject Activate(PooledObject po) {
		po.isActive = true;
		po.gameObject.SetActive(true);
		po.WakeUp();
		po.Initialize();
		return po;
	}

	// a resting instance of that prefab, or a new one when all are out
	private PooledObject TakeFromPool(string objectName) {
		List<PooledObject> pool;
		if (!pools.TryGetValue(objectName, out pool)) {
			pool = new List<PooledObject>();
			pools[objectName] = pool;
		}
		foreach (PooledObject po in pool) {
			if (po != null && !po.isActive) {
				return po;
			}
		}
		foreach (PooledObject prefab in pooledPrefabs) {
			if (prefab != null && prefab.name == objectName) {
				PooledObject po = (PooledObject)Instantiate(prefab);
				// Instantiate adds "(Clone)" to the name, so the clone is renamed to match the
				// name the pool is keyed by.
				po.name = objectName;
				po.transform.parent = transform;
				po.gameObject.SetActive(false);
				pool.Add(po);
				return po;
			}
		}
		Debug.LogError("PoolManager: no pooled prefab named " + objectName);
		return null;
	}
}

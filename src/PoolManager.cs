// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {
	public static PoolManager p;

	public List<PooledObject> tickingObjects = new List<PooledObject>();

	public PooledObject SpawnPooledObject(string objectName) {
		return null;
	}

	public PooledObject SpawnPooledObject(string objectName, Vector3 position, Quaternion rotation) {
		return null;
	}
}

// Stands in for ClockStone Audio Toolkit's SingletonMonoBehaviour<T>: the one live instance of a component type.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	protected virtual void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}
}

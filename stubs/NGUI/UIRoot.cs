// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIRoot, which scales the UI so that one unit is one virtual pixel.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour {
	public static List<UIRoot> list = new List<UIRoot>();

	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight {
		get {
			if (!automatic) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	protected void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected void OnDisable() { list.Remove(this); }
	protected void Start() { UpdateScale(); }
	protected void Update() { UpdateScale(); }

	void UpdateScale() {
		int height = activeHeight;
		if (height <= 0) return;
		float size = 2f / height;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
	}
}

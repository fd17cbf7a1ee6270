// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIAtlas, a named list of sprites (rectangles on one texture).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	[System.Serializable]
	public class Sprite {
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name) {
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < spriteList.Count; i++) {
			Sprite s = spriteList[i];
			if (s != null && s.name == name) return s;
		}
		return null;
	}

	public List<string> GetListOfSprites() {
		List<string> list = new List<string>();
		for (int i = 0; i < spriteList.Count; i++) if (spriteList[i] != null) list.Add(spriteList[i].name);
		return list;
	}
}

// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIAtlas, a named list of sprites (rectangles on one texture).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	[System.Serializable]
	public class Sprite {
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;

		public bool hasPadding { get { return paddingLeft != 0f || paddingRight != 0f || paddingTop != 0f || paddingBottom != 0f; } }
	}

	public enum Coordinates { Pixels, TexCoords }

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();
	public Coordinates coordinates = Coordinates.Pixels;
	public float pixelSize = 1f;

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

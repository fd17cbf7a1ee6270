// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UIFont with its bitmap font data (BMFont, BMGlyph).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub only holds font data, unlike NGUI's UIFont, which also measures, wraps and prints
/// text.
/// </summary>
public class UIFont : MonoBehaviour {
	[SerializeField] protected Material mMat;
	[SerializeField] protected BMFont mFont = new BMFont();
	public UIAtlas atlas;

	public BMFont bmFont { get { return mFont; } }
	public Material material { get { return atlas != null ? atlas.spriteMaterial : mMat; } set { mMat = value; } }
	public int size { get { return mFont.charSize; } }
}

[System.Serializable]
public class BMFont {
	public int charSize = 16;
	public List<BMGlyph> glyphs = new List<BMGlyph>();
	Dictionary<int, BMGlyph> mDict;

	public BMGlyph GetGlyph(int index) { return GetGlyph(index, false); }

	public BMGlyph GetGlyph(int index, bool createIfMissing) {
		if (mDict == null || mDict.Count != glyphs.Count) {
			mDict = new Dictionary<int, BMGlyph>();
			foreach (BMGlyph g in glyphs) mDict[g.index] = g;
		}
		BMGlyph glyph;
		if (mDict.TryGetValue(index, out glyph)) return glyph;
		if (!createIfMissing) return null;
		glyph = new BMGlyph();
		glyph.index = index;
		glyphs.Add(glyph);
		mDict[index] = glyph;
		return glyph;
	}
}

[System.Serializable]
public class BMGlyph {
	public int index;
	public int x;
	public int y;
	public int width;
	public int height;
	public int offsetX;
}

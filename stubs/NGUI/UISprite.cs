// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UISprite and UISlicedSprite, widgets showing a sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget {
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName = "";
	UIAtlas.Sprite mSprite;

	public UIAtlas atlas {
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; mChanged = true; } }
	}

	public string spriteName {
		get { return mSpriteName; }
		set {
			if (value == null) value = "";
			if (mSpriteName != value) { mSpriteName = value; mSprite = null; mChanged = true; }
		}
	}

	// The atlas entry named by spriteName (null when the atlas holds no such sprite); with no name the atlas's first sprite.
	public UIAtlas.Sprite sprite {
		get {
			if (mSprite != null && mSprite.name == mSpriteName) return mSprite;
			mSprite = null;
			if (mAtlas == null) return null;
			if (!string.IsNullOrEmpty(mSpriteName)) mSprite = mAtlas.GetSprite(mSpriteName);
			else if (mAtlas.spriteList.Count > 0) { mSprite = mAtlas.spriteList[0]; mSpriteName = mSprite.name; }
			return mSprite;
		}
	}

	// Border sizes of the sprite (left, bottom, right, top): the gap between its outer and inner rectangles. Zero for a plain sprite.
	public virtual Vector4 border { get { return Vector4.zero; } }

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : mMat; } set { mMat = value; mChanged = true; } }
}

public class UISlicedSprite : UISprite {
	public override Vector4 border {
		get {
			UIAtlas.Sprite sp = sprite;
			if (sp == null) return Vector4.zero;
			Rect o = sp.outer, i = sp.inner;
			return new Vector4(i.xMin - o.xMin, i.yMin - o.yMin, o.xMax - i.xMax, o.yMax - i.yMax);
		}
	}
}

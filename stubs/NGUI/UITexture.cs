// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UITexture, a widget showing a material's texture.
using UnityEngine;

public class UITexture : UIWidget {
	[SerializeField] protected Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; mChanged = true; } } }
	public Texture mainTexture { get { return mMat != null ? mMat.mainTexture : null; } }
}

// Stands in for NGUI (the Tasharen Entertainment UI plug-in): UILabel, a text widget (the text is kept, not drawn).
using UnityEngine;

public class UILabel : UIWidget {
	[SerializeField] protected UIFont mFont;
	[SerializeField] protected string mText = "";
	[SerializeField] protected int mMaxLineWidth = 0;
	[SerializeField] protected int mMaxLineCount = 0;

	public string text { get { return mText; } set { if (value == null) value = ""; if (mText != value) { mText = value; mChanged = true; } } }
	public UIFont font { get { return mFont; } set { if (mFont != value) { mFont = value; mChanged = true; } } }
	public int lineWidth { get { return mMaxLineWidth; } set { if (mMaxLineWidth != value) { mMaxLineWidth = value; mChanged = true; } } }
	public int maxLineCount { get { return mMaxLineCount; } set { if (mMaxLineCount != value) { mMaxLineCount = value; mChanged = true; } } }

	public override Material material { get { return mFont != null ? mFont.material : mMat; } set { mMat = value; mChanged = true; } }
}

/*
 * Drives one palette swatch. It shows a color and an optional count, and a click selects it, tints
 * the preview object and stores the color ID on the detail panel. Swatches in a group list each
 * other, so selecting one clears the others' highlight.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetroColorSwatch : MonoBehaviour
{
	public Color ownedColor;
	public Color outlinedColor;
	public bool owned;
	public List<MetroColorSwatch> otherSwatches = new List<MetroColorSwatch>();
	public GameObject previewObj;
	public MetroDetailPanel panel;
	public int colorID;

	private UISprite color;
	private UISprite outline;
	private UILabel colorCount;

	void Awake()
	{
		color = MetroHelper.GetComponent<UISprite>(transform, "Background");
		outline = MetroHelper.GetComponent<UISprite>(transform, "Outline");
		colorCount = MetroHelper.GetComponent<UILabel>(transform, "ColorCount");
		// The outline starts hidden until the swatch is owned or selected.
		outline.gameObject.SetActive(false);
	}

	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			Apsalar.SendEvent("clk_color_picker_swatch");

			SetSelected(true);
			if (previewObj != null)
			{
				MetroColorizer colorizer = previewObj.GetComponent<MetroColorizer>();
				if (colorizer != null)
				{
					colorizer.SetColor(colorID);
				}
			}
		}
	}

	public void SetColor(int aColor, int aColorCount)
	{
		colorID = aColor;
		color.color = MetroListDataItem.colors[aColor];
		// A count of zero or less shows no number.
		colorCount.text = aColorCount > 0 ? "" + aColorCount : string.Empty;
	}

	public void SetOwned()
	{
		owned = true;
		outline.color = ownedColor;
		outline.gameObject.SetActive(true);
	}

	public void SetSelected(bool aSelected)
	{
		if (aSelected)
		{
			// Siblings are cleared before this outline is set, so the highlight survives even if
			// the list includes this swatch itself.
			for (int i = 0; i < otherSwatches.Count; ++i)
			{
				otherSwatches[i].SetSelected(false);
			}
			outline.color = outlinedColor;
			outline.gameObject.SetActive(true);
			panel.selectedColor = colorID;
		}
		else
		{
			if (owned)
			{
				SetOwned();
			}
			else
			{
				outline.gameObject.SetActive(false);
			}
		}
	}
}

/*
 * Swatch for a gear colour option. A click while the slider is still asks the detail panel to
 * select this colorID.
 */
using UnityEngine;

public class MetroGearColorOption : MonoBehaviour
{
	public MetroDetailPanelColors myDetailPanelColors;

	public UISprite colorOptionSprite;

	public GameObject outline;

	public int colorID;

	private void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling())
		{
			this.myDetailPanelColors.selectSwatch(this.colorID);
		}
	}

	public void selectMe()
	{
		// Selection is shown by enlarging the outline from 64 to 78 and tinting it orange.
		// unselectMe restores the size and sets it to black.
		this.outline.transform.localScale = new Vector3(78f, 78f, 78f);
		this.outline.GetComponent<UISprite>().color = new Color(0.9490196f, 0.43529412f, 0.12941177f);
	}

	public void unselectMe()
	{
		this.outline.transform.localScale = new Vector3(64f, 64f, 64f);
		this.outline.GetComponent<UISprite>().color = Color.black;
	}

	public void setMySprite(string _spriteName, Color spriteColor)
	{
		this.colorOptionSprite.spriteName = _spriteName;
		this.colorOptionSprite.color = spriteColor;
		// This fixed scale of 55 resets any scale the sprite had before.
		this.colorOptionSprite.transform.localScale = new Vector3(55f, 55f, 55f);
	}
}

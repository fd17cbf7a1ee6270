/*
 * Fills one card of a custom item list from its display data and passes taps on the card to the
 * owning list. Refresh looks up named children (Name, Count, Description, SilverCost, SilverIcon,
 * Icon, Wrench) and writes display fields into each child that exists, so a prefab without one of
 * them just skips that step. OnClick hands the stored item to the parent list's selection
 * callback.
 */
using UnityEngine;

/// <summary>
/// Script attachted to an item in the MetroUI item list.  Holds information that is driven from the detail panel at the moment.  
/// </summary>
public class MetroItemListCustomCard : MonoBehaviour 
{

	public MetroItemListCustom parentList;
	public object item;
	public MetroCardDisplayData display;
	public Color textColor;
	public GameObject darkness;
	public TextMesh unavailableText;

	/// <summary>
	/// Call this only after display is assigned, because every branch reads it. When
	/// unavailableText is wired, darkness must be wired as well, because it is toggled with no null
	/// check.
	/// </summary>
	public void Refresh()
	{
		TextMesh nameText = MetroHelper.GetComponent<TextMesh>(transform, "Name");
		if (nameText != null)
		{
			// Wraps the name in a rich-text color tag built from textColor, so the name is tinted
			// without changing the TextMesh color.
			nameText.text = "<color='#" + LocalizedUILabel.ColorToHex(textColor) + "'>" + display.name + "</color>";
		}
		
		UILabel countText = MetroHelper.GetComponent<UILabel>(transform, "Count");
		if (countText != null)
		{
			countText.text = display.subText;
		}
		
		TextMesh descriptionText = MetroHelper.GetComponent<TextMesh>(transform, "Description");
		if (descriptionText != null)
		{
			descriptionText.text = display.shortDescription;
		}
		
		// A zero cost clears the cost text and hides the coin icon. Any other cost, such as 25,
		// shows "25 " followed by the localized per-use word, and the icon is shown.
		if (display.silverCost == 0)
		{
			TextMesh silverText = MetroHelper.GetComponent<TextMesh>(transform, "SilverCost");
			if (silverText != null)
			{
				silverText.text = string.Empty;
			}
			UISprite silverSprite = MetroHelper.GetComponent<UISprite>(transform, "SilverIcon");
			if (silverSprite != null)
			{
				silverSprite.enabled = false;
			}
		}
		else
		{
			TextMesh silverText = MetroHelper.GetComponent<TextMesh>(transform, "SilverCost");
			if (silverText != null)
			{
				silverText.text = display.silverCost + " " + LocStrings.strings["perUse"];
			}
			UISprite silverSprite = MetroHelper.GetComponent<UISprite>(transform, "SilverIcon");
			if (silverSprite != null)
			{
				silverSprite.enabled = true;
			}
		}
		
		UISprite iconSprite = MetroHelper.GetComponent<UISprite>(transform, "Icon");
		if (iconSprite != null)
		{
			iconSprite.atlas = display.atlas;
			iconSprite.spriteName = display.iconName;
		}
		
		Transform wrenchObject = MetroHelper.GetChild(transform, "Wrench");
		if (wrenchObject != null)
		{
			wrenchObject.gameObject.SetActive(display.showWrench);
		}

		if (unavailableText != null)
		{
			unavailableText.text = display.unavailableString;
			// Any non-empty unavailable message dims the card, and an empty one undims it.
			if (display.unavailableString != string.Empty)
			{
				darkness.SetActive(true);
			}
			else
			{
				darkness.SetActive(false);
			}
		}
	}	
	
	void OnClick()
	{
		// Taps are ignored while the slider is scrolling or the parent list is sliding, so a drag
		// that ends on the card does not select it.
		if (MetroUISlider.Instance.NotScrolling() && enabled && parentList != null 
		    && parentList.onSelectItem != null && parentList.slide == false)
		{
			Debug.Log("Clicked " + name);
			parentList.onSelectItem(item);
		}
	}
}

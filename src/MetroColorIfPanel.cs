/*
 * Each frame, looks up a localized string by key and wraps it in a rich-text color tag: the
 * disabled color if buttonDisabled, otherwise the active or inactive color depending on whether
 * the slider's current panel equals panelName. The result goes to the TextMesh fetched in Start.
 */
using UnityEngine;

public class MetroColorIfPanel : MonoBehaviour
{
	public string panelName;
	public string localizedText;
	public bool buttonDisabled;

	public Color onActiveColor = new Color(1.0f, 1.0f, 1.0f);
	public Color onInactiveColor = new Color(0.75f, 0.75f, 0.75f);
	public Color onDisableColor = new Color(0.45f, 0.45f, 0.45f);

	TextMesh label;

	void Start()
	{
		label = GetComponent<TextMesh>();
	}

	void Update()
	{
		string str;
		// A missing or null entry returns early, leaving the label's previous text as it was.
		if (!LocStrings.strings.TryGetValue(localizedText, out str) || str == null) return;

		if (buttonDisabled)
		{
			str = "<color=#" + LocalizedUILabel.ColorToHex(onDisableColor) + ">" +
				  str +
				  "</color>";
		}
		else
		{
			if (MetroUISlider.Instance.GetCurrPanel() == panelName)
			{
				str = "<color=#" + LocalizedUILabel.ColorToHex(onActiveColor) + ">" +
				      str +
				      "</color>";
			}
			else
			{
				str = "<color=#" + LocalizedUILabel.ColorToHex(onInactiveColor) + ">" +
				      str +
				      "</color>";
			}
		}
		label.text = str;
	}
}

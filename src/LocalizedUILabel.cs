/*
 * Looks up stringId in LocStrings on Awake, optionally upper-cases it and wraps it in a color tag,
 * then sets the text of the object's UILabel or, failing that, its TextMesh.
 */
using UnityEngine;

public class LocalizedUILabel : MonoBehaviour {

	public string stringId;
	public bool toUpper;

	public Color htmlColor;
	public bool useColor;

	void Awake() {
		initialize();
	}

	public void initialize() {
		LocStrings.Init ();
		
		string val;
		// A missing id or null entry leaves the existing text unchanged.
		if (!LocStrings.strings.TryGetValue(stringId, out val) || val == null) return;
		
		if (toUpper) val = val.ToUpper();

		if (useColor) {
			val = "<color=#"+ColorToHex(htmlColor) + ">" + val + "</color>";
		}
		
		if (GetComponent<UILabel>() != null) GetComponent<UILabel>().text = val;
		else if (GetComponent<TextMesh>() != null) GetComponent<TextMesh>().text = val;
	}
	
	public static string ColorToHex(Color32 color)
	{
		// Builds RRGGBBAA with two hex digits per byte; opaque red gives "ff0000ff".
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
		return hex.ToLower ();
	}

}

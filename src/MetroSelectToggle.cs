/*
 * Makes a selectable tab button. Start picks the initial selected state from a game-mode flag or
 * the inspector value and applies it through Toggle. OnClick flips the state when the slider is
 * not scrolling, and Update can animate the tab's height and alpha. When toggleGroup is non-empty,
 * Toggle works as a radio group: it writes directly into each listed peer's fields, clears them
 * and moves their thingsToMakeActive to layer 1, while this tab's objects go to layer 0.
 * GameObjectExtensions supplies the recursive layer setter used for those moves.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/OnClick Toggle Select")]
public class MetroSelectToggle : MonoBehaviour
{
    public UISprite colorChange;
    public TextMesh labelToRecolor;
    public string localizedString;
    public MetroSelectToggle[] toggleGroup;
    public bool isUAV;
    public bool selected;
    /// <summary>
    /// Captured from colorChange in Start; restored on deselect and used as the base colour for
    /// Update's pulse.
    /// </summary>
    Color startColor;
    Color startLabelColor;
	public Color selectedColor =  new Color(0f,1f,0f,1f);
	public Color selectedLabelColor =  new Color(0f,1f,0f,1f);
	
    public GameObject[] thingsToMakeActive;
	
	public bool selectedIfTerroristHunt = false;
	public bool selectedIfBombDefusal = false;
	public bool selectedIfExtraction = false;
	
	public bool useTabbedHeight;
	public bool STUPIDFLICKER;
	/// <summary>
	/// Target local y values for Update's slide; at the default speed of 0.1 units/s, the gap of
	/// about 0.0637 takes roughly 0.64 s.
	/// </summary>
	public float tabbedHeight = 0.7121572f;
	public float untabbedHeight = 0.775824f;
	public float changeTabSpeed = 0.1f;
	
    void Start()
    {
        if (!colorChange)
        {
            Debug.Log("No object given to MetroSelectToggle.");
            Destroy(gameObject);
        }
        startColor = colorChange.color;
        startLabelColor = Color.white;
		
		// The flags are checked in the order bomb defusal, terrorist hunt, extraction, and only
		// the first one set decides; if none is set, selected keeps its inspector value.
		if (selectedIfBombDefusal)
		{
			if (GameManager.currGameMode == GameManager.GameMode.BombDefusal)
			{
				selected = true;
			}
			else
			{
				selected = false;
			}
		}
		else if (selectedIfTerroristHunt)
		{
			if (GameManager.currGameMode == GameManager.GameMode.TerroristHunt)
			{
				selected = true;
			}
			else
			{
				selected = false;
			}
		}
		else if (selectedIfExtraction)
		{
			if (GameManager.currGameMode == GameManager.GameMode.Extraction)
			{
				selected = true;
			}
			else
			{
				selected = false;
			}
		}
        // In a group, Toggle(true) with selected already true skips the peer reset and only paints
        // this tab; Toggle(false) with selected false changes nothing, so the unselected label and
        // layers are set below.
        Toggle(selected);

        if (!selected)
        {
            // Only rewritten when both a key and a label exist; a selected label was already
            // coloured by Toggle.
            if (localizedString != null && localizedString != string.Empty && labelToRecolor != null)
                labelToRecolor.text = LocStrings.strings[localizedString];

            if (thingsToMakeActive != null && thingsToMakeActive.Length > 0)
            {
                foreach (GameObject go in thingsToMakeActive)
                {
                    go.SetLayerRecursively(1);
                }
            }
        }
        else if (thingsToMakeActive != null && thingsToMakeActive.Length > 0)
        {
            foreach (GameObject go in thingsToMakeActive)
            {
                go.SetLayerRecursively(0);
            }
        }

    }

    void Update()
    {
		// While selected, this writes startColor every frame, which replaces the selectedColor
		// Toggle applied; the two-argument Vector3 also sets local z to 0.
		if (STUPIDFLICKER)
		{
			if (selected)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, Mathf.MoveTowards(transform.localPosition.y, tabbedHeight, changeTabSpeed * Time.deltaTime));
				colorChange.color = startColor;
			}
			else
			{
				transform.localPosition = new Vector3(transform.localPosition.x, Mathf.MoveTowards(transform.localPosition.y, untabbedHeight, changeTabSpeed * Time.deltaTime));
				// Mathf.PingPong(Time.time, 1f) rises from 0 to 1 and back over 2 s, so alpha
				// pulses between startColor's alpha and 0.25.
				colorChange.color = Color.Lerp(startColor, new Color(startColor.r, startColor.g, startColor.b, 0.25f), Mathf.PingPong(Time.time, 1f));
			}
		}
    }

    void OnClick()
    {
        // Clicks that arrive while the slider is scrolling are ignored.
        if (MetroUISlider.Instance.NotScrolling())
        {
            if (isUAV)
            {
                Apsalar.SendEvent("clk_use_UAV");

                MetroSaveDataInventory inv = MetroData.Instance.CreateInventoryObject();
                // Without at least one conUAV item, the click stops here after the event is sent,
                // and the state stays unchanged.
                if (inv.HasItem("conUAV") <= 0)
                {
                    return;
                }
            }
            else
                Apsalar.SendEvent("clk_toggle_" + name);

            // Only selecting clears every map dot first; deselecting leaves them as they are.
            if (!selected)
            {
                foreach (MetroMapDot d in MetroMapDot.allDots)
                    d.TurnOff();
            }
            Toggle(!selected);
            // The mode index follows the localisation key even when Toggle kept the state, for
            // example on a re-click of a selected grouped tab.
            if (localizedString == "terroristHunt")
            {
                MetroMapDot.currentMode = 0;
            }
            else if (localizedString == "bombDefusal")
            {
                MetroMapDot.currentMode = 1;
            }
            else if (localizedString == "extraction")
            {
                MetroMapDot.currentMode = 2;
            }
        }
    }

    /// <summary>
    /// Applies the requested state and requires toggleGroup to be non-null. In a group, selecting
    /// an unselected tab resets each peer to its start colour, selected false, plain label and
    /// layer 1, then moves this tab's objects to layer 0. A request to deselect a selected member
    /// becomes staying selected, so re-clicking the chosen tab cannot clear it. Outside a group,
    /// only colour and label change, and labels of isUAV tabs are left alone.
    /// </summary>
    public void Toggle(bool aTo)
    {
        if (toggleGroup.Length > 0)
        {
            if (aTo)
            {
                if (selected == false)
                {
                    for (int i = 0; i < toggleGroup.Length; i++)
                    {
                        toggleGroup[i].colorChange.color = toggleGroup[i].startColor;
                        toggleGroup[i].selected = false;

                        if (toggleGroup[i].labelToRecolor != null)
                        {
                            toggleGroup[i].labelToRecolor.text = LocStrings.strings[toggleGroup[i].localizedString];
                        }
                        if (toggleGroup[i].thingsToMakeActive != null && toggleGroup[i].thingsToMakeActive.Length > 0)
                        {
                            foreach (GameObject go in toggleGroup[i].thingsToMakeActive)
                            {
                                go.SetLayerRecursively(1);
                            }
                        }
                    }
                    if (thingsToMakeActive != null && thingsToMakeActive.Length > 0)
                    {
                        foreach (GameObject go in thingsToMakeActive)
                        {
                            go.SetLayerRecursively(0);
                        }
                    }
                }
                
                colorChange.color = selectedColor;
                if (labelToRecolor != null)
                {
                    // Wraps the localized text in a rich-text color tag built from the hex of
                    // selectedLabelColor.
                    labelToRecolor.text = "<color='#" + LocalizedUILabel.ColorToHex(selectedLabelColor) + "'>" + LocStrings.strings[localizedString] + "</color>";
                }
            }
            else
            {
                if (selected == true)
                {
                    aTo = true;
                }
            }
        }
        else
        {
            if (aTo)
            {
                colorChange.color = selectedColor;
                if (labelToRecolor != null && !isUAV)
                {
                    labelToRecolor.text = "<color='#" + LocalizedUILabel.ColorToHex(selectedLabelColor) + "'>" + LocStrings.strings[localizedString] + "</color>";
                }
                 
            }
            else
            {
                colorChange.color = startColor;
                if (labelToRecolor != null && !isUAV)
                    labelToRecolor.text = LocStrings.strings[localizedString];
            }
        }
        // Written last so the group branch can compare against the previous value.
        selected = aTo;
    }
}

public static class GameObjectExtensions
{
    /// <summary>
    /// Sets the layer on inst, then recurses into each direct child from Transform enumeration, so
    /// every descendant gets the same layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject inst, int layer)
    {
        inst.layer = layer;
        foreach (Transform trans in inst.transform)
        {
            SetLayerRecursively(trans.gameObject, layer);
        }
    }
}

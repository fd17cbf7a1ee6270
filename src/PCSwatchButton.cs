/*
 * On click, selects this button's swatch index in its panel, which moves the highlight, then plays
 * a click sound.
 */
using UnityEngine;

public class PCSwatchButton : MonoBehaviour {
    public PCSwatchesPanel panel;
    public int swatchIndex;

    void OnClick()
    {
        panel.SetSelection(swatchIndex);
        AudioController.Play("UI_Click");
    }
}

using UnityEngine;

public class PCSwatchesPanel : MonoBehaviour 
{
	public UISprite[] swatches;
    public UISprite highlight;
    public UILabel label;
    [System.NonSerialized] public int currentSelection;

    //gun and swatch this panel is responsible for
    [System.NonSerialized]
    public MetroListDataGear gearItem;

    void Awake() {
        InitializeSwatches(null);
    }

    // Returns the prefab for the currently selected swatch
    public string GetSelectedPrefab() {
        if (gearItem == null) { return "None"; }
        if (!gearItem.hasAlternateVariants) { return gearItem.name; }
        else {
            return gearItem.variantData[currentSelection].prefab;
        }
    }

    // Set up the color swatches or hide them if gearItem is null or if gearItem has no alternate variants
    public void InitializeSwatches(MetroListDataGear _gearItem) {
        gearItem = _gearItem;

        if (gearItem == null || gearItem.hasAlternateVariants == false) {
            // Turn off swatches and highlight
            for (int i = 0; i < swatches.Length; i++) {
                swatches[i].enabled = false;
                swatches[i].collider.enabled = false;
            }
            highlight.enabled = false;
            label.enabled = false;
        }
        else {
            // Fill the swatches
            this.highlight.enabled = true;
            this.label.enabled = true;
            SetSelection(0);

            int i = 0;
            for (; i < gearItem.variantData.Length; i++) {
                swatches[i].enabled = true;
                swatches[i].collider.enabled = true;
                swatches[i].spriteName = gearItem.variantData[i].swatchSpriteName;
                swatches[i].color = gearItem.variantData[i].swatchColor;
            }
            for (; i < 12; i++) {
                swatches[i].enabled = false;
                swatches[i].collider.enabled = false;
            }
        }
    }

    // Update the selection
    public void SetSelection(int swatch) {
        currentSelection = swatch;
        highlight.transform.localPosition = new Vector3(
            swatches[currentSelection].transform.localPosition.x,
            swatches[currentSelection].transform.localPosition.y,
            highlight.transform.localPosition.z
        );
    }
}

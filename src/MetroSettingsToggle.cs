/*
 * Keeps a checkbox in step with an integer preference. OnClick reads the stored value, inverts it,
 * writes it back as 1 or 0 and updates the sprite. OnEnable only redraws from the stored value.
 * For the "Permadeath" key, both also copy the value into GameManager.dbnoMode.
 */
using UnityEngine;

public class MetroSettingsToggle : MonoBehaviour {
    public string playerPref;
    public bool enabledByDefault;
    public UISprite tickyGfx;

    public bool pcMenu;
	
    void OnClick()
    {
        // Any stored value other than 1 reads as off; enabledByDefault only matters when the key
        // is absent.
        bool v = (PizzaPrefs.GetInt(playerPref, enabledByDefault ? 1 : 0) == 1);
        v = !v;
        PizzaPrefs.SetInt(playerPref, v ? 1 : 0);
        tickyGfx.spriteName = v ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";

        if (pcMenu)
        {
            // On the PC menu, the checked sprite is drawn at 36 and the unchecked one at 30.
            tickyGfx.transform.localScale = v ? new Vector3(36, 36, 1) : new Vector3(30, 30, 1);
        }

        if (playerPref == "Permadeath")
        {
            if (v == true)
            {
                GameManager.dbnoMode = true;
            }
            else
            {
                GameManager.dbnoMode = false;
            }
        }
    }

    void OnEnable()
    {
        bool v = (PizzaPrefs.GetInt(playerPref, enabledByDefault ? 1 : 0) == 1);
        tickyGfx.spriteName = v ? "UI_ICON_checkbox_checked" : "UI_ICON_checkbox_unchecked";

        if (pcMenu)
        {
            tickyGfx.transform.localScale = v ? new Vector3(36, 36, 1) : new Vector3(30, 30, 1);
        }


        if (playerPref == "Permadeath")
        {
            if (v == true)
            {
                GameManager.dbnoMode = true;
            }
            else
            {
                GameManager.dbnoMode = false;
            }
        }
    }
}

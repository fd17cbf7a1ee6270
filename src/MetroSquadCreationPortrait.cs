/*
 * Handles a click on one portrait choice during squad creation: unless the slider is scrolling, it
 * closes keyboard input, logs an event, stores this portraitIndex and redraws the portraits.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Squad Creation Portrait")]
public class MetroSquadCreationPortrait : MonoBehaviour
{
    public int portraitIndex;
    public UISprite background;
    public MetroSquadCreationManager squadCreationManager;

    void OnClick()
    {
        if (MetroUISlider.Instance.NotScrolling())
        {
            squadCreationManager.FinishKeyboardInput();

            Apsalar.SendEvent("clk_sqdcreat_portrait" + portraitIndex);
            MetroSquadCreationData.setCurrentPortrait(portraitIndex);
            squadCreationManager.refreshPortraits();
        }
    }
}

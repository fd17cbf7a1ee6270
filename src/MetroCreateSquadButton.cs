/*
 * Once the slider is idle and the component is enabled, a click sends an event, re-enables header
 * navigation and completes squad creation.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/Create Squad Button")]
public class MetroCreateSquadButton : MonoBehaviour
{
    void OnClick()
    {

        if (MetroUISlider.Instance.NotScrolling() && enabled)
        {
            Apsalar.SendEvent("clk_confirm_create_squad");
            MetroHeaderBar.Instance.SetNavButtonsEnabled(true);

            MetroSquadCreationData.completeCreation();

        }
    }
}

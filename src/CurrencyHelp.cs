/*
 * Rewrites a label every frame with the player's silver, a stored gold value and the campaign
 * fuel.
 */
using UnityEngine;

public class CurrencyHelp : MonoBehaviour {

    public UILabel tempMoneyLabel;
    int lastSilver = -1;
    int lastGold = -1;

	void Update()
    {
        lastSilver = PlayerValues.silver;

        tempMoneyLabel.text = "G" + lastGold + " S" + lastSilver + " CLIP" + CampaignProgression.fuel;

	}
}

/*
 * Handles a click on a patch card for one soldier. The click either clears the soldier's patch,
 * equips a patch the player owns, or offers to buy one they don't own through a message box.
 * Ownership is read from PizzaPrefs, keyed by the card's iapId. Equipping saves the squaddie,
 * refreshes its links and tabs the slider back.
 */
using System;
using UnityEngine;
[AddComponentMenu("MetroUI/Patch Equip Card")]
public class MetroPatchEquipCard : MonoBehaviour {
    public int soldierID;
    public int patchID;
    public MetroIapCard myIAPCard;

    private void OnClick() {
        if (MetroUISlider.Instance.NotScrolling() && enabled) {
          
            Apsalar.SendEvent("clk_equip_patch" + patchID);
            // A negative patchID or a missing IAP card means unequip, which is stored as patchID
            // -1.
            if (patchID < 0 || myIAPCard == null) {
                var squaddie = MetroData.Instance.GetSquaddie(soldierID);
                squaddie.patchID = -1;
                squaddie.Save();
                squaddie.RefreshLinks();
                MetroUISlider.Instance.TabBack();
            }
            else {
                bool hasOwned = PizzaPrefs.HasKey(myIAPCard.iapId);
                if (hasOwned) {
                    var squaddie = MetroData.Instance.GetSquaddie(soldierID);
                    squaddie.patchID = patchID;
                    squaddie.Save();
                    squaddie.RefreshLinks();
                    MetroUISlider.Instance.TabBack();
                }
                else if (IapManager.iapProducts != null && IapManager.iapProducts.Count > 0)
                {
                    var buyString = LocStrings.strings[myIAPCard.iapId];

                    var titleString = LocStrings.strings["buyItem"];
                    // Products are looked up by iapId with underscores removed and lowercased, so
                    // "Patch_Gold" becomes "patchgold"; a fixed suffix is cut from the store
                    // title.
                    titleString = titleString.Replace("{itemName}", IapManager.iapProducts[myIAPCard.iapId.Replace("_", string.Empty).ToLower()].title.Replace(" (Breach & Clear)", string.Empty));
                    var priceString = LocStrings.strings["buyPrice"];
                    priceString = priceString.Replace("{price}", string.Empty + IapManager.iapProducts[myIAPCard.iapId.Replace("_", string.Empty).ToLower()].price);
                    // The price text labels the OK button, and the IAP card is passed along with
                    // the dialog.
                    MetroMessageBox.Show(
                        titleString,
                        buyString,
                        MetroMsg.OKCancel,
                        null,
                        priceString,
                        null,
                        "Cancel",
                        null,
                        0,
                        myIAPCard,
                        false,
                        true);
                }
                else if (Application.isEditor)
                {
                    // In the editor, when there are no store products, the same dialog is shown
                    // with a fixed price label.
                    var buyString = LocStrings.strings[myIAPCard.iapId];
                    MetroMessageBox.Show(
                        "Buy " + myIAPCard.iapId + "?",
                        buyString,
                        MetroMsg.OKCancel,
                        null,
                        "Buy\n$6.66",
                        null,
                        "Cancel",
                        null,
                        0,
                        myIAPCard,
                        false,
                        true);
                }
            }
        }
    }

    /// <summary>
    /// Runs the same equip steps as the owned branch of OnClick, without the ownership check or
    /// tabbing back.
    /// </summary>
    public void equipPatch() {
        var squaddie = MetroData.Instance.GetSquaddie(soldierID);
        squaddie.patchID = patchID;
        squaddie.Save();
        squaddie.RefreshLinks();
    }
}

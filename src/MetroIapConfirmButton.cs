/*
 * Reports an IAP confirm click to Apsalar, then closes the IAP overlay.
 */
using UnityEngine;

public class MetroIapConfirmButton : MonoBehaviour {

    private void OnClick() {
        Apsalar.SendEvent("clk_IAP_confirm");
        IapManager.Instance.CloseOverlay();
    }

}

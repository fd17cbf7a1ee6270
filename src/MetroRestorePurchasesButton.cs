/*
 * On click, logs an analytics event and asks IapManager to restore purchases.
 */
using UnityEngine;

public class MetroRestorePurchasesButton : MonoBehaviour {
	
	void OnClick()
	{
		Apsalar.SendEvent("clk_restore_purchases");
		IapManager.Instance.RestorePurchases();
	}
}

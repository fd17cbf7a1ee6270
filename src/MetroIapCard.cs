using UnityEngine;

// A card offering one in-app purchase (iapId). The store's product list (IapManager.iapProducts) gives its price;
// once bought, PizzaPrefs holds <iapId> = 1, which unlocks what the card is linked to.
[AddComponentMenu("MetroUI/IAP Card")]
public class MetroIapCard : MonoBehaviour
{
	public string iapId;
	public UILabel priceLabel;

	void OnEnable()
	{
		ShowPrice();
	}

	void OnClick()
	{
		if (MetroUISlider.Instance.NotScrolling() && PizzaPrefs.GetInt(iapId, 0) == 0)
		{
			Apsalar.SendEvent("clk_iap_card_" + iapId);
			IapManager.Instance.BuyTheThing(this, false);
		}
	}

	public void BoughtTheThing()
	{
		PizzaPrefs.SetInt(iapId, 1);
		PizzaPrefs.SaveToDisk();
		ShowPrice();
	}

	public string getPriceForDetailPanel()
	{
		if (isStoreAvailable())
		{
			return IapManager.iapProducts[ProductKey()].price;
		}
		return "N/A";
	}

	public bool isStoreAvailable()
	{
		return IapManager.iapProducts != null && IapManager.iapProducts.ContainsKey(ProductKey());
	}

	// the store knows the products by their ids without underscores, in lower case
	private string ProductKey()
	{
		return iapId.Replace("_", string.Empty).ToLower();
	}

	private void ShowPrice()
	{
		if (priceLabel != null)
		{
			priceLabel.text = PizzaPrefs.GetInt(iapId, 0) == 1 ? "OWNED" : getPriceForDetailPanel();
		}
	}
}

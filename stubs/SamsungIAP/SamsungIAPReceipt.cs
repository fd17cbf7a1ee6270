// Stands in for the Samsung IAP plug-in's SamsungIAPReceipt: the record of a completed purchase.
public class SamsungIAPReceipt {
	public string sku;
	public long purchaseTime;
	public string orderId;
	public string purchaseToken;
	public int purchaseState;
	public string packageName;
	public string originalJson;
	public string developerPayload;
}

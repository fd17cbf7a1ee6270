// Stands in for Prime31 StoreKit's StoreKitTransaction: a completed purchase.
public class StoreKitTransaction {
	public string productIdentifier;
	public string transactionIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;

	public override string ToString() {
		return string.Format("<StoreKitTransaction> ID: {0}, quantity: {1}, transactionIdentifier: {2}", productIdentifier, quantity, transactionIdentifier);
	}
}

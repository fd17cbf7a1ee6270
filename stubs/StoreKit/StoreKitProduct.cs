// Stands in for Prime31 StoreKit's StoreKitProduct: a product as the App Store describes it.
public class StoreKitProduct {
	public string productIdentifier;
	public string title;
	public string description;
	public string price;

	public override string ToString() {
		return string.Format("<StoreKitProduct> ID: {0}, title: {1}, price: {2}", productIdentifier, title, price);
	}
}

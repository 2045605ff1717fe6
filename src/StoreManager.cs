/*
 * Static calls over BillingStore. GetProductInfo copies a known product's id, title and price into
 * a ProductInfo, while the other calls pass their arguments and callbacks straight on to the
 * store.
 */
using System;

/// <summary>
/// In-app purchases through the platform's billing store.
/// </summary>
public class StoreManager
{
	public class ProductInfo
	{
		public string id;
		public string title;
		public string price;
	}
	
	public static void Initialize(Action _onInitialized, Action<string> _onError)
	{
		BillingStore.Connect(_onInitialized, _onError);
	}
	
	public static void GetProductInfo(string _productId, Action<string, ProductInfo> _onInfo, Action<string, string> _onFailed)
	{
		BillingStore.Product product = BillingStore.GetProduct(_productId);
		if(product == null)
		{
			// An unknown product is reported only through _onFailed, with its id. Both callbacks
			// receive the requested id first.
			_onFailed(_productId, "Unknown product " + _productId);
			return;
		}
		ProductInfo info = new ProductInfo();
		info.id = product.id;
		info.title = product.title;
		info.price = product.price;
		_onInfo(_productId, info);
	}
	
	public static void PurchaseProduct(string _productId, Action<string> _onPurchased, Action<string> _onFailed)
	{
		BillingStore.Purchase(_productId, _onPurchased, _onFailed);
	}
	
	/// <summary>
	/// The purchases the store has completed.
	/// </summary>
	public static int GetPurchasesCount()
	{
		// Counts the entries in the store's purchases list.
		return BillingStore.purchases.Count;
	}
}

// Stand-in for an in-app billing store: products with prices, and purchases answered on a later frame. It answers
// unpaid (a failure) unless a test has set payNextPurchase, which pays exactly the next purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BillingStore
{
	public class Product
	{
		public string id, title, price;
	}

	public static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
	public static readonly List<string> purchases = new List<string>();   // products paid for
	public static bool payNextPurchase;
	public static int requests;

	static BillingStore() { Engine.onReset += () => { products.Clear(); purchases.Clear(); payNextPurchase = false; requests = 0; }; }

	public static void AddProduct(string _id, string _title, string _price) { products[_id] = new Product { id = _id, title = _title, price = _price }; }

	public static void Connect(Action _onReady, Action<string> _onError)
	{
		SdkDispatcher.PostLater(() => { if (_onReady != null) _onReady(); });
	}

	public static Product GetProduct(string _id) { Product p; return products.TryGetValue(_id, out p) ? p : null; }

	public static void Purchase(string _productId, Action<string> _onPaid, Action<string> _onFailed)
	{
		requests++;
		bool pay = payNextPurchase && products.ContainsKey(_productId);
		if (pay) payNextPurchase = false;
		SdkDispatcher.PostLater(() =>
		{
			if (!products.ContainsKey(_productId)) { if (_onFailed != null) _onFailed("Unknown product " + _productId); return; }
			if (!pay) { if (_onFailed != null) _onFailed("Payment was not completed"); return; }
			purchases.Add(_productId);
			if (_onPaid != null) _onPaid(_productId);
		});
	}
}

// Stands in for the IAP billing plugin (IAP and IAPProduct). No store is reached: each call is
// recorded in IAP.Calls; the products asked for are listed at once; a purchase answers unpaid
// (false) unless a test's own call has set IAP.PurchasesPay.
using System;
using System.Collections.Generic;

public class IAPProduct
{
	public string productId;
}

public static class IAP
{
	/// <summary>Test-facing: the calls made, in order, as "name(arg, arg)".</summary>
	public static readonly List<string> Calls = new List<string>();

	/// <summary>Test-facing: purchases pay only while a test has set this; false by default.</summary>
	public static bool PurchasesPay;

	/// <summary>Test-facing: no calls, purchases unpaid.</summary>
	public static void Reset()
	{
		Calls.Clear();
		PurchasesPay = false;
	}

	public static void init(string androidPublicKey)
	{
		Calls.Add("init(" + androidPublicKey + ")");
	}

	/// <summary>Answers at once with one product for each Android id asked for.</summary>
	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		Calls.Add("requestProductData(" + string.Join(",", iosProductIdentifiers ?? new string[0]) + ", " + string.Join(",", androidSkus ?? new string[0]) + ")");
		List<IAPProduct> products = new List<IAPProduct>();
		if (androidSkus != null)
		{
			foreach (string sku in androidSkus) products.Add(new IAPProduct { productId = sku });
		}
		completionHandler(products);
	}

	/// <summary>Answers at once: paid only if a test set PurchasesPay.</summary>
	public static void purchaseConsumableProduct(string productId, Action<bool> completionHandler)
	{
		Calls.Add("purchaseConsumableProduct(" + productId + ")");
		completionHandler(PurchasesPay);
	}
}

// Stand-in for the Google Play in-app billing plug-in. Nothing is ever paid here: billing reports
// itself supported, an inventory query lists the products asked for and no purchases, and a
// purchase ends in the failed event. Only a test may make a purchase succeed, by setting
// GoogleIAB.testPurchaseSucceeds itself; the game never sets it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error);
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}
}

public static class GoogleIAB
{
	// Test hook: a test sets this to make the next purchases succeed. The game never sets it.
	public static bool testPurchaseSucceeds = false;

	public static void init(string publicKey)
	{
		Debug.Log("[billing] service bound");
		PluginPump.Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			found.Add(new GoogleSkuInfo { productId = sku, title = TitleFor(sku), price = "$0.99" });
		Debug.Log("[billing] inventory: " + found.Count + " products, no purchases");
		PluginPump.Post(delegate { GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), found); });
	}

	public static void purchaseProduct(string sku)
	{
		if (testPurchaseSucceeds)
		{
			Debug.Log("[billing] purchase of " + sku + " accepted (test)");
			PluginPump.Post(delegate { GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase { productId = sku }); });
		}
		else
		{
			Debug.Log("[billing] purchase of " + sku + " not made: no payment here");
			PluginPump.Post(delegate { GoogleIABManager.RaisePurchaseFailed("purchase of " + sku + " failed: billing takes no payments here"); });
		}
	}

	public static void unbindService()
	{
		Debug.Log("[billing] service unbound");
	}

	// "10k_gas_caps" -> "10K Gas Caps"
	static string TitleFor(string sku)
	{
		string[] words = sku.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < words.Length; i++)
		{
			string w = words[i].ToLowerInvariant();
			words[i] = char.IsDigit(w[0]) ? w.ToUpperInvariant() : char.ToUpperInvariant(w[0]) + w.Substring(1);
		}
		return string.Join(" ", words);
	}
}

/*
 * Sells in-app packs through Google Play billing. Start initialises billing with the public key,
 * and the billing-supported event calls RequestProducts, which restores saved purchase counts and
 * queries the store. The inventory result fills each pack's availability, title and price, and
 * enables PurchasePack. A successful purchase increments the pack's count, saves it, messages its
 * callback object and plays a sound and a voice line. Handlers are attached in OnEnable and
 * removed in OnDisable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Pack
{
	public string productIdentifier;
	public string ProductIdentifier
	{
		get 
		{
			// Identifiers are compared in lower case throughout, so store IDs must match this
			// form.
			return productIdentifier.ToLower();	
		}
	}
	
	bool available;
	public bool Available
	{
		get 
		{
			return available;	
		}
		
		set
		{
			available = value;
		}
	}
	
	int count;
	public int Count
	{
		get 
		{
			return count;	
		}
		
		set
		{
			count = value;
		}
	}
	
	public GameObject purchaseCallbackObject;
	public string purchaseMessage;
	
	string title;
	public string Title
	{
		get
		{
			return title;	
		}
		
		set
		{
			title = value;
		}
	}
	
	string currencySymbol;
	public string CurrencySymbol
	{
		get 
		{
			return currencySymbol;	
		}
		
		set
		{
			currencySymbol = value;
		}
	}
	
	string currencyCode;
	public string CurrencyCode
	{
		get
		{
			return currencyCode;	
		}
		
		set
		{
			currencyCode = value;
		}
	}
	
	/// <summary>
	/// Shown until a successful inventory query replaces it with the store's price.
	/// </summary>
	string formattedPrice = "$1.99";
	public string FormattedPrice
	{
		get
		{
			return formattedPrice;	
		}
		
		set
		{
			formattedPrice = value;
		}
	}
}

public class PackManager : SingletonScript<PackManager> {
	
	public Pack[] packs;
	
	public AudioCrumb purchaseCrumb;
	
	public string androidPublicKey = string.Empty;
	
	bool requestSuccessful;
	public bool RequestSuccessful
	{
		get
		{
			return requestSuccessful;	
		}
	}
	
	bool billingSupported;
	
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	}
	
	void Start()
	{
		GoogleIAB.init(androidPublicKey);
	}
	
	public void RequestProducts()
	{
		for(int i = 0; i < packs.Length; i++)
		{
			// Only a non-zero saved count replaces Count; identifier "Pack1", for example, reads
			// key "PurchasedPack_pack1". Without billing support the counts are still restored,
			// but nothing is queried.
			if(PlayerPrefs.GetInt("PurchasedPack_" + packs[i].ProductIdentifier) != 0)
			{
				packs[i].Count = PlayerPrefs.GetInt("PurchasedPack_" + packs[i].ProductIdentifier);
			}
		}
		
		string[] identifiers = new string[packs.Length];
		for(int i = 0; i < packs.Length; i++)
		{
			identifiers[i] = packs[i].ProductIdentifier;
		}
		if(billingSupported)
		{
			GoogleIAB.queryInventory(identifiers);
		}
	}
	
	public void PurchasePack(string productIdentifier, int quantity)
	{
		// Purchases are ignored until an inventory query succeeds, and a failed query leaves this
		// false.
		if(!requestSuccessful)
			return;
		
		productIdentifier = productIdentifier.ToLower(); //android identifiers are case sensitive
		Debug.Log("Purchasing Pack Named: "+productIdentifier);
		GoogleIAB.purchaseProduct(productIdentifier);
	}
	
	public Pack PackFromIdentifier(string productIdentifier, bool formatName = true)
	{
		if(formatName)
			productIdentifier = productIdentifier.ToLower();
		
		for(int i = 0; i < packs.Length; i++)
		{
			if(packs[i].ProductIdentifier == productIdentifier)
			{
				return packs[i];
			}
		}
		Debug.Log("No Pack Named: " + productIdentifier);
		return null;
	}
	
	void billingSupportedEvent()
	{
		billingSupported = true;
		
		RequestProducts();
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		billingSupported = false;
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		string productId = purchase.productId;
		
		// formatName is false, so the store's productId is compared unchanged against the
		// lower-cased identifiers.
		Pack pack = PackFromIdentifier(productId, false);
		
		if(pack != null)
		{
			pack.Count++;
			PlayerPrefs.SetInt("PurchasedPack_"+pack.ProductIdentifier, pack.Count);
			
			// Unity's object test is false for an unassigned or destroyed object, so no message is
			// sent then. Otherwise purchaseMessage names the method that SendMessage calls.
			if(pack.purchaseCallbackObject)
			{
				pack.purchaseCallbackObject.SendMessage(pack.purchaseMessage);
			}
			
			purchaseCrumb.Play();
			
			VOManager.i.Play(VOManager.Type.CloseCall);
		}
		else
		{
			Debug.Log("No Pack Named: " + productId);
		}
		
	}
	
	
	void purchaseCancelledEvent( string productId, string developerPayload )
	{
		Debug.Log( "purchaseCancelledEvent: " + productId);
	}
	
	
	void purchaseFailedEvent( string error )
	{
		Debug.Log( "purchaseFailedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		for(int i = 0; i < skus.Count; i++)
		{
			for(int j = 0; j < packs.Length; j++)
			{
				// The inner loop stops at the first pack with that ID. Packs with no matching SKU
				// keep Available false and the default price.
				if(skus[i].productId == packs[j].ProductIdentifier)
				{
					packs[j].Available = true;
					packs[j].Title = skus[i].title;
					packs[j].FormattedPrice = skus[i].price;
					break;
				}
			}
		}
		
		// Any existing purchase writes the marker value that HasBoughtSomething checks for.
		if(purchases.Count > 0)
		{
			PlayerPrefsx.SetInt("BoughtSomething", 1205);
		}
		
		requestSuccessful = true;
	}
	
	
	void queryInventoryFailedEvent( string s )
	{
	}
	
	void OnApplicationQuit()
	{
		// Releases the billing service connection when the app quits.
		GoogleIAB.unbindService();
	}
	
	public static bool HasBoughtSomething()
	{
		return PlayerPrefsx.GetInt("BoughtSomething") == 1205;
	}
}

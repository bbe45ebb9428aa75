/*
 * Buys one unit of a fixed boost pack through PackManager, with one parameterless method per pack.
 */
using UnityEngine;

public class BuyBoostsDialog : MonoBehaviour
{
	void Buy10Boosts()
	{
	 	PackManager.i.PurchasePack("10_BOOSTS", 1);
	}

	void Buy100Boosts()
	{
		PackManager.i.PurchasePack("100_BOOSTS", 1);
	}
	
	void Buy1000Boosts()
	{
	 	PackManager.i.PurchasePack("1000_BOOSTS", 1);
	}
}

// Stand-in for the Tapjoy offer-wall plug-in's manager: showing the offer wall writes a log line.
using UnityEngine;

public class TapJoyManagerx : SingletonScript<TapJoyManagerx>
{
	public void ShowOfferWall()
	{
		Debug.Log("[offers] showing the offer wall");
	}
}

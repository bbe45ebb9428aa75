/*
 * Initializes Chartboost on Android at Start, caches an interstitial, persists across scene loads,
 * and shows the interstitial on request.
 */
using UnityEngine;

public class ChartBoostManagerx : SingletonScript<ChartBoostManagerx>
{
	void Start()
	{
		ChartboostAndroid.init ("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		ChartboostAndroid.cacheInterstitial (null);
		
		DontDestroyOnLoad(this);
	}
	
	public void ShowInterstitial()
	{
		ChartboostAndroid.showInterstitial (null);
	}
}

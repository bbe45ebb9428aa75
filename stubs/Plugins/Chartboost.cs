// Stand-in for the Chartboost ads plug-in (interstitials and the "more apps" page).
// Caching always succeeds. Showing an interstitial writes a log line and closes the ad one
// second later with didFinishInterstitialEvent; showing more apps writes a log line.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ChartboostAndroidManager
{
	public static event Action<string, string> didFinishInterstitialEvent;

	internal static void RaiseDidFinishInterstitial(string location, string reason)
	{
		if (didFinishInterstitialEvent != null)
			didFinishInterstitialEvent(location, reason);
	}
}

public static class ChartboostAndroid
{
	const float AdSeconds = 1.0f;

	static readonly List<string> cachedInterstitials = new List<string>();
	static bool autoCache;

	public static void init(string appId, string appSignature, bool cacheInterstitialsAutomatically = false)
	{
		autoCache = cacheInterstitialsAutomatically;
		Debug.Log("[ads] interstitial network ready");
	}

	static string Location(string location)
	{
		return string.IsNullOrEmpty(location) ? "Default" : location;
	}

	public static void cacheInterstitial(string location)
	{
		location = Location(location);
		if (!cachedInterstitials.Contains(location))
			cachedInterstitials.Add(location);
	}

	public static bool hasCachedInterstitial(string location)
	{
		return cachedInterstitials.Contains(Location(location));
	}

	public static void showInterstitial(string location)
	{
		location = Location(location);
		cachedInterstitials.Remove(location);
		Debug.Log("[ads] showing interstitial at " + location);
		PluginPump.After(AdSeconds, delegate
		{
			Debug.Log("[ads] interstitial at " + location + " closed");
			if (autoCache)
				cacheInterstitial(location);
			ChartboostAndroidManager.RaiseDidFinishInterstitial(location, "dismiss");
		});
	}

	public static void cacheMoreApps(string location)
	{
	}

	public static void showMoreApps(string location)
	{
		Debug.Log("[ads] showing more apps");
	}
}

// Stand-in for the AppLovin ads plug-in (interstitials and rewarded videos). Its events go to the
// listener object named by SetUnityAdListener as the message "onAppLovinEventReceived" with one
// string: LOADEDINTER, DISPLAYEDINTER, HIDDENINTER, LOADEDREWARDED, VIDEOBEGAN, VIDEOSTOPPED,
// REWARDAPPROVED. Loading always succeeds; a shown ad writes a log line and closes one second later.
using System;
using UnityEngine;

public static class AppLovin
{
	const float AdSeconds = 1.0f;

	static string listenerName;
	static bool interstitialLoaded;
	static bool rewardedLoaded;
	static bool showing;

	public static void InitializeSdk()
	{
		Debug.Log("[ads] video network ready");
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		listenerName = gameObjectName;
	}

	static void Tell(string ev)
	{
		if (listenerName == null)
			return;
		GameObject listener = GameObject.Find(listenerName);
		if (listener != null)
			listener.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
	}

	public static void PreloadInterstitial()
	{
		interstitialLoaded = true;
		PluginPump.Post(delegate { Tell("LOADEDINTER"); });
	}

	public static bool HasPreloadedInterstitial()
	{
		return interstitialLoaded;
	}

	public static bool IsInterstitialShowing()
	{
		return showing;
	}

	public static void ShowInterstitial()
	{
		interstitialLoaded = false;
		showing = true;
		Debug.Log("[ads] showing video interstitial");
		PluginPump.Post(delegate { Tell("DISPLAYEDINTER"); });
		PluginPump.After(AdSeconds, delegate
		{
			showing = false;
			Debug.Log("[ads] video interstitial closed");
			Tell("HIDDENINTER");
		});
	}

	public static void LoadRewardedInterstitial()
	{
		rewardedLoaded = true;
		PluginPump.Post(delegate { Tell("LOADEDREWARDED"); });
	}

	public static void ShowRewardedInterstitial()
	{
		if (!rewardedLoaded)
		{
			Debug.Log("[ads] no rewarded video loaded");
			return;
		}
		rewardedLoaded = false;
		showing = true;
		Debug.Log("[ads] showing rewarded video");
		PluginPump.Post(delegate
		{
			Tell("DISPLAYEDINTER");
			Tell("VIDEOBEGAN");
		});
		PluginPump.After(AdSeconds, delegate
		{
			showing = false;
			Debug.Log("[ads] rewarded video watched and closed");
			Tell("VIDEOSTOPPED");
			Tell("REWARDAPPROVED");
			Tell("HIDDENINTER");
		});
	}
}

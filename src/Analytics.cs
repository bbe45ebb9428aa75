/*
 * Starts a Flurry analytics session with the Android key when the object starts, and forwards
 * static event calls, with optional string metadata, to Flurry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics : MonoBehaviour {
		
	// flurry keys
	string flurryiOSKey = "FLURRY_IOS_API_KEY";
	string flurryAndroidKey = "FLURRY_ANDROID_API_KEY";
	string flurryAmazonKey = "FLURRY_AMAZON_API_KEY";
	
	void Start()
	{
		FlurryAndroid.onStartSession(flurryAndroidKey, false, false);
	}
	
	public static void TrackEvent(string name)
	{
		FlurryAndroid.logEvent(name, false);
	}
	
	public static void TrackEvent(string name, Dictionary<string,string> metaDict)
	{
		FlurryAndroid.logEvent(name, metaDict, false);
	}
	
	public static void TrackScreen(string name)
	{
					
	}
}

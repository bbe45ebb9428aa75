// Stand-in for the Flurry analytics plug-in: each session start and event is written to the log.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The API key and both flags are ignored, and isTimed starts no timed event, unlike the real
/// plug-in.
/// </summary>
public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool enableDebugLog, bool reportCrashes)
	{
		Debug.Log("[analytics] session started");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Debug.Log("[analytics] " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		StringBuilder line = new StringBuilder("[analytics] " + eventName + " {");
		bool first = true;
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> p in parameters)
			{
				line.Append(first ? "" : ", ").Append(p.Key).Append('=').Append(p.Value);
				first = false;
			}
		}
		Debug.Log(line.Append('}').ToString());
	}
}

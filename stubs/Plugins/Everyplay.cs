// Stand-in for the Everyplay replay-recording plug-in. Recording is always supported; starting
// and stopping a recording, its metadata and playing the last recording are written to the log.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Everyplay
{
	class Recording
	{
		public float startTime;
		public float length;
		public List<KeyValuePair<string, object>> metadata = new List<KeyValuePair<string, object>>();
	}

	static Recording current;
	static Recording last;

	public static bool IsSupported()
	{
		return true;
	}

	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static void StartRecording()
	{
		current = new Recording { startTime = Time.time };
		Debug.Log("[replay] recording started");
	}

	public static void StopRecording()
	{
		if (current == null)
			return;
		current.length = Time.time - current.startTime;
		last = current;
		current = null;
		Debug.Log("[replay] recording stopped (" + last.length.ToString("0.0") + " s)");
	}

	// Metadata goes to the recording running now, or else to the last one made.
	public static void SetMetadata(string key, object value)
	{
		Recording r = current ?? last;
		if (r == null)
			return;
		r.metadata.RemoveAll(delegate(KeyValuePair<string, object> p) { return p.Key == key; });
		r.metadata.Add(new KeyValuePair<string, object>(key, value));
		Debug.Log("[replay] metadata " + key + " = " + value);
	}

	public static void PlayLastRecording()
	{
		if (last == null)
		{
			Debug.Log("[replay] no recording to replay");
			return;
		}
		StringBuilder line = new StringBuilder("[replay] replaying last recording (" + last.length.ToString("0.0") + " s)");
		foreach (KeyValuePair<string, object> p in last.metadata)
			line.Append(' ').Append(p.Key).Append('=').Append(p.Value);
		Debug.Log(line.ToString());
	}
}

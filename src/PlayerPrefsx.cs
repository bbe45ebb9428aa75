using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// PlayerPrefs with defaults and int arrays; an array is kept as one comma separated string.
/// </summary>
public class PlayerPrefsx
{
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	// A missing key gives an empty array.
	public static int[] GetIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key, "");
		List<int> list = new List<int>();
		foreach (string part in s.Split(','))
		{
			int n;
			if (int.TryParse(part, out n))
				list.Add(n);
		}
		return list.ToArray();
	}

	public static void SetIntArray(string key, int[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			parts[i] = values[i].ToString();
		PlayerPrefs.SetString(key, string.Join(",", parts));
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Noise that wanders smoothly between 0 and 1 as time passes, speed times a second between
/// random values.
/// </summary>
public class SmoothRandom
{
	public static Vector3 GetVector3(float speed)
	{
		float time = Time.time * speed;
		// Each axis reads the same noise far apart, so the three do not move together.
		return new Vector3(Get(time), Get(time + 1000.5f), Get(time + 2000.25f));
	}

	static float Get(float x)
	{
		int i = Mathf.FloorToInt(x);
		float t = x - i;
		t = t * t * (3f - 2f * t);
		return Mathf.Lerp(Hash(i), Hash(i + 1), t);
	}

	// A fixed pseudo-random value in 0..1 for each whole number, so noise does not draw on Random.
	static float Hash(int n)
	{
		unchecked
		{
			n = (n << 13) ^ n;
			return ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 2147483647f;
		}
	}
}

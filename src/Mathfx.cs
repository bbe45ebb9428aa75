using UnityEngine;

/// <summary>
/// Easing curves between two values for a 0..1 progress value, and a few integer helpers.
/// </summary>
public class Mathfx
{
	/// <summary>
	/// Eases in and out (smoothstep) from start to end.
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}

	/// <summary>
	/// Springs past end and settles back on it ("boing"); used for UI popping and sliding in.
	/// </summary>
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}

	/// <summary>
	/// Goes from start to end at the middle and back to start: a half sine over the 0..1 value.
	/// </summary>
	public static float Sin(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(Mathf.Clamp01(value) * Mathf.PI));
	}

	/// <summary>
	/// Moves back and forth between min and max, one way per unit of t.
	/// </summary>
	public static float PingPong(float min, float max, float t)
	{
		return Mathf.Lerp(min, max, Mathf.PingPong(t, 1));
	}

	/// <summary>
	/// Wraps value into 0..length-1, also from below: Repeat(-1, 4) is 3.
	/// </summary>
	public static int Repeat(int value, int length)
	{
		return ((value % length) + length) % length;
	}
}

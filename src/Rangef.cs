using UnityEngine;
using System;

/// <summary>
/// A float range edited in the inspector; Lerp and InverseLerp map between it and 0..1.
/// </summary>
[Serializable]
public class Rangef
{
	public float min;
	public float max;

	public Rangef(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float Lerp(float t)
	{
		return Mathf.Lerp(min, max, t);
	}

	public float InverseLerp(float value)
	{
		return Mathf.InverseLerp(min, max, value);
	}
}

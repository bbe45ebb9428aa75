using UnityEngine;
using System.Collections;

/// <summary>
/// The bike's tail light: DoubleSize grows it to twice its size while braking, OriginalSize
/// shrinks it back, easing there over a few frames.
/// </summary>
public class RearLights : MonoBehaviour
{
	Vector3 startScale;
	float targetSize = 1f;
	float size = 1f;

	void Awake()
	{
		startScale = transform.localScale;
	}

	public void DoubleSize()
	{
		targetSize = 2f;
	}

	public void OriginalSize()
	{
		targetSize = 1f;
	}

	void Update()
	{
		size = Mathf.MoveTowards(size, targetSize, 8f * Time.deltaTime);
		transform.localScale = startScale * size;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Grows the object to maxScale times its size and back, once every length seconds; disabling or
/// removing it restores the size.
/// </summary>
public class Pulse : MonoBehaviour
{
	public float maxScale = 1.1f;
	public float length = 1f;

	Vector3 startScale;
	bool started;
	float timer;

	// Read in Start, after a Pulse removed in the same frame has put the size back.
	void Start()
	{
		startScale = transform.localScale;
		started = true;
	}

	void OnDisable()
	{
		if (started)
			transform.localScale = startScale;
	}

	void Update()
	{
		timer += Time.deltaTime;
		// 0 at the start of each cycle, 1 halfway through.
		float amount = (1f - Mathf.Cos(timer / length * 2f * Mathf.PI)) * 0.5f;
		transform.localScale = startScale * Mathf.Lerp(1f, maxScale, amount);
	}
}

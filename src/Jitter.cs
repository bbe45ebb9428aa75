using UnityEngine;
using System.Collections;

/// <summary>
/// While enabled, shakes the object by a small random turn every frame; disabling puts it back.
/// </summary>
public class Jitter : MonoBehaviour
{
	public float maxAngle = 4f;

	Quaternion startRotation;

	void OnEnable()
	{
		startRotation = transform.localRotation;
	}

	void OnDisable()
	{
		transform.localRotation = startRotation;
	}

	void Update()
	{
		transform.localRotation = startRotation * Quaternion.Euler(0, 0, Random.Range(-maxAngle, maxAngle));
	}
}

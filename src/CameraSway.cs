using UnityEngine;
using System.Collections;

/// <summary>
/// Drifts the camera gently about its place under the rig, easing to a new random offset every
/// swayLength seconds; Stop eases it back. It moves the local position only, so CameraShake's
/// turns and the rig's moves add on top.
/// </summary>
public class CameraSway : MonoBehaviour
{
	public float swayLength = 1f;

	Vector3 swayRange = new Vector3(0.12f, 0.08f, 0);
	Vector3 startLocalPosition;

	void Awake()
	{
		startLocalPosition = transform.localPosition;
	}

	public void Begin()
	{
		StopCoroutine("SwayHelper");
		StartCoroutine("SwayHelper", true);
	}

	public void Stop()
	{
		StopCoroutine("SwayHelper");
		StartCoroutine("SwayHelper", false);
	}

	IEnumerator SwayHelper(bool sway)
	{
		while (true)
		{
			Vector3 from = transform.localPosition;
			Vector3 to = startLocalPosition;
			if (sway)
				to += new Vector3(Random.Range(-swayRange.x, swayRange.x), Random.Range(-swayRange.y, swayRange.y), 0);

			// swayLength is read each leg, as GameCamera shortens it with speed.
			float length = Mathf.Max(swayLength, 0.05f);
			float timer = 0;
			while (timer < length)
			{
				transform.localPosition = Vector3x.Hermite(from, to, timer / length);
				timer += Time.deltaTime;
				yield return null;
			}
			transform.localPosition = to;

			if (!sway)
				yield break;
		}
	}
}

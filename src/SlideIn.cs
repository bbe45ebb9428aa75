using UnityEngine;
using System.Collections;

/// <summary>
/// Slides from offset away from the current local position back onto it over length seconds,
/// springing a little past it, then removes itself.
/// </summary>
public class SlideIn : MonoBehaviour
{
	public float length = 1.0f;
	public Vector3 offset;

	private Vector3 restPos;

	void OnEnable()
	{
		// OnEnable runs before Start, so this is the position the object slides back to.
		restPos = transform.localPosition;
	}

	void OnDisable()
	{
		// Disabling the object mid-slide puts it straight in place.
		transform.localPosition = restPos;
	}

	IEnumerator Start()
	{
		float timer = 0.0f;

		while (timer < length)
		{
			transform.localPosition = Vector3x.Berp(restPos + offset, restPos, timer / length);

			// Real time, like BerpIn, so slow motion does not slow the UI.
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}

		transform.localPosition = restPos;
		Destroy(this);
	}

	public static SlideIn SlideInTransform(Transform trans, float length, Vector3 offset)
	{
		if (!trans.gameObject.activeInHierarchy)
			return null;

		// A slide already running is put in place first, so the new one starts from the real
		// resting position rather than from wherever the old one had got to.
		SlideIn old = trans.GetComponent<SlideIn>();
		if (old != null)
		{
			old.StopAllCoroutines();
			trans.localPosition = old.restPos;
			Destroy(old);
		}

		SlideIn s = trans.gameObject.AddComponent<SlideIn>();
		s.length = length;
		s.offset = offset;
		return s;
	}

	/// <summary>
	/// Slides in every active child; each later child takes delay seconds longer.
	/// </summary>
	public static void SlideInChildren(Transform trans, float length, Vector3 offset, float delay)
	{
		int i = 0;
		foreach (Transform child in trans)
		{
			if (!child.gameObject.activeInHierarchy)
				continue;

			SlideInTransform(child, length + i * delay, offset);
			++i;
		}
	}
}

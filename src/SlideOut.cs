using UnityEngine;
using System.Collections;

/// <summary>
/// Slides from the current local position out by offset over length seconds. The object is then
/// put back where it started, so a later SlideIn brings it back to the same place; it is meant
/// for things that fade or hide while they slide out.
/// </summary>
public class SlideOut : MonoBehaviour
{
	public float length = 1.0f;
	public Vector3 offset;

	private Vector3 restPos;

	void OnEnable()
	{
		restPos = transform.localPosition;
	}

	void OnDisable()
	{
		transform.localPosition = restPos;
	}

	IEnumerator Start()
	{
		float timer = 0.0f;

		while (timer < length)
		{
			transform.localPosition = Vector3x.Hermite(restPos, restPos + offset, timer / length);
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}

		transform.localPosition = restPos;
		Destroy(this);
	}

	public static SlideOut SlideOutTransform(Transform trans, float length, Vector3 offset)
	{
		if (!trans.gameObject.activeInHierarchy)
			return null;

		SlideOut old = trans.GetComponent<SlideOut>();
		if (old != null)
		{
			old.StopAllCoroutines();
			trans.localPosition = old.restPos;
			Destroy(old);
		}

		SlideOut s = trans.gameObject.AddComponent<SlideOut>();
		s.length = length;
		s.offset = offset;
		return s;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Shows this object's own renderer and fades its material alpha from 0 up to 1 over length
/// seconds, then removes itself. Children are left alone.
/// </summary>
public class FadeIn : MonoBehaviour
{
	public float length = 1.0f;

	IEnumerator Start()
	{
		float timer = 0.0f;
		Color color = renderer.material.color;

		renderer.enabled = true;

		while (timer < length)
		{
			color.a = timer / length;
			renderer.material.color = color;
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}

		color.a = 1;
		renderer.material.color = color;
		Destroy(this);
	}

	public static FadeIn FadeInTransform(Transform trans, float length)
	{
		if (!trans.gameObject.activeInHierarchy || trans.renderer == null)
			return null;

		// A fade out still running would hide the renderer again when it ends.
		FadeOut fadeOut = trans.GetComponent<FadeOut>();
		if (fadeOut != null)
		{
			fadeOut.StopAllCoroutines();
			Destroy(fadeOut);
		}

		FadeIn old = trans.GetComponent<FadeIn>();
		if (old != null)
		{
			old.StopAllCoroutines();
			Destroy(old);
		}

		FadeIn f = trans.gameObject.AddComponent<FadeIn>();
		f.length = length;
		// Starts clear this frame, before Start runs.
		Color color = trans.renderer.material.color;
		color.a = 0;
		trans.renderer.material.color = color;
		return f;
	}
}

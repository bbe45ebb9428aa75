using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the material alpha of this object's own renderer down to 0 over length seconds, then
/// hides the renderer and puts the alpha back, so showing it again later shows it whole. Children
/// are left alone; FadeOutChildren does them.
/// </summary>
public class FadeOut : MonoBehaviour
{
	public float length = 1.0f;

	private float startAlpha;

	void OnEnable()
	{
		startAlpha = renderer.material.color.a;
	}

	IEnumerator Start()
	{
		float timer = 0.0f;
		Color color = renderer.material.color;

		while (timer < length)
		{
			color.a = Mathf.Lerp(startAlpha, 0, timer / length);
			renderer.material.color = color;
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}

		renderer.enabled = false;
		color.a = startAlpha;
		renderer.material.color = color;
		Destroy(this);
	}

	public static FadeOut FadeOutTransform(Transform trans, float length)
	{
		if (!trans.gameObject.activeInHierarchy || trans.renderer == null)
			return null;

		FadeIn fadeIn = trans.GetComponent<FadeIn>();
		if (fadeIn != null)
		{
			fadeIn.StopAllCoroutines();
			Destroy(fadeIn);
		}

		// A fade out already running is undone first, so the alpha put back at the end is the
		// one from before any fading.
		FadeOut old = trans.GetComponent<FadeOut>();
		if (old != null)
		{
			old.StopAllCoroutines();
			Color color = trans.renderer.material.color;
			color.a = old.startAlpha;
			trans.renderer.material.color = color;
			Destroy(old);
		}

		FadeOut f = trans.gameObject.AddComponent<FadeOut>();
		f.length = length;
		return f;
	}

	/// <summary>
	/// Fades out every active child; each later child takes delay seconds longer.
	/// </summary>
	public static void FadeOutChildren(Transform trans, float length, float delay)
	{
		int i = 0;
		foreach (Transform child in trans)
		{
			if (!child.gameObject.activeInHierarchy)
				continue;

			FadeOutTransform(child, length + i * delay);
			++i;
		}
	}
}

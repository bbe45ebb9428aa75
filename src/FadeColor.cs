using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the material colour of this object's own renderer from startColor to endColor over
/// length seconds, then removes itself. Children are left alone.
/// </summary>
public class FadeColor : MonoBehaviour
{
	public float length = 1.0f;
	public Color startColor = Color.white;
	public Color endColor = Color.white;

	IEnumerator Start()
	{
		float timer = 0.0f;

		while (timer < length)
		{
			renderer.material.color = Color.Lerp(startColor, endColor, timer / length);
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}

		renderer.material.color = endColor;
		Destroy(this);
	}

	public static FadeColor FadeTransform(Transform trans, float length, Color from, Color to)
	{
		if (!trans.gameObject.activeInHierarchy || trans.renderer == null)
			return null;

		FadeColor old = trans.GetComponent<FadeColor>();
		if (old != null)
		{
			old.StopAllCoroutines();
			Destroy(old);
		}

		FadeColor f = trans.gameObject.AddComponent<FadeColor>();
		f.length = length;
		f.startColor = from;
		f.endColor = to;
		return f;
	}
}

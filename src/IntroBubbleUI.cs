using UnityEngine;
using System.Collections;

/// <summary>
/// The speech bubble of the intro: hidden at first, then popped in once the rider speaks.
/// </summary>
public class IntroBubbleUI : SingletonScript<IntroBubbleUI> {

	Vector3 startUpScale;

	void Awake() {
		startUpScale = transform.localScale;

		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = false;
	}

	public void Show() {
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = true;

		StopCoroutine("BerpIn");
		StartCoroutine("BerpIn");
	}

	IEnumerator BerpIn() {
		float timer = 0f;
		float length = 0.5f;
		Vector3 startScale = startUpScale * 0.01f;

		while (timer < length) {
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}

		transform.localScale = startUpScale;
	}
}

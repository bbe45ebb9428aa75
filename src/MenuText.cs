using UnityEngine;
using System.Collections;

/// <summary>
/// One button of the title menu: a text with a collider on layer 29 that TitleManager hit-tests.
/// TitleManager calls InputDown every frame the finger is on it and InputUp when it leaves or
/// lifts, then acts on buttonType.
/// </summary>
public class MenuText : MonoBehaviour {

	public ButtonType buttonType;

	Vector3 startUpScale;
	bool pressed;

	void Awake() {
		startUpScale = transform.localScale;
		Hide();
	}

	public void Show() {
		SetVisible(true);

		StopCoroutine("BerpIn");
		StartCoroutine("BerpIn");
	}

	/// <summary>
	/// Also turns the collider off, so a hidden button cannot be tapped.
	/// </summary>
	public void Hide() {
		StopCoroutine("BerpIn");
		pressed = false;
		transform.localScale = startUpScale;

		SetVisible(false);
	}

	public void InputDown() {
		if (pressed)
			return;

		// The held button shrinks a little while the finger is on it.
		StopCoroutine("BerpIn");
		transform.localScale = startUpScale * 0.9f;
		pressed = true;
	}

	public void InputUp() {
		transform.localScale = startUpScale;
		pressed = false;
	}

	void SetVisible(bool visible) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = visible;
		foreach (Collider c in GetComponentsInChildren<Collider>())
			c.enabled = visible;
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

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

		// The pop-in grows to the scale it finds, so a press's shrink is undone first.
		transform.localScale = startUpScale;
		BerpIn.RestartBerpIn(transform, 0.5f, 0.01f);
	}

	/// <summary>
	/// Also turns the collider off, so a hidden button cannot be tapped.
	/// </summary>
	public void Hide() {
		BerpIn.StopBerpIn(transform);
		pressed = false;
		transform.localScale = startUpScale;

		SetVisible(false);
	}

	public void InputDown() {
		if (pressed)
			return;

		// The held button shrinks a little while the finger is on it.
		BerpIn.StopBerpIn(transform);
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
}

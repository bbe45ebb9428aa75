using UnityEngine;
using System.Collections;

/// <summary>
/// The speech bubble of the intro: hidden at first, then popped in once the rider speaks.
/// </summary>
public class IntroBubbleUI : SingletonScript<IntroBubbleUI> {

	void Awake() {
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = false;
	}

	public void Show() {
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = true;

		BerpIn.RestartBerpIn(transform, 0.5f, 0.01f);
	}
}

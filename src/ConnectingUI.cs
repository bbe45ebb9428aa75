/*
 * Switches the renderers of a background and a text label together, and starts hidden from Awake
 * until Show is called.
 */
using UnityEngine;

public class ConnectingUI : SingletonScript<ConnectingUI> {
	
	public Renderer background;
	public TextMesh text;

	void Awake () {
		Hide();
	}

	public void Show() {
		background.renderer.enabled = true;
		text.renderer.enabled = true;
	}

	public void Hide() {
		background.renderer.enabled = false;
		text.renderer.enabled = false;
	}
}

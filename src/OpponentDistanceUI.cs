using UnityEngine;

/// <summary>
/// Multiplayer label telling how far behind the opponent is; GameManager writes textMesh and
/// shows or hides it every frame.
/// </summary>
public class OpponentDistanceUI : SingletonScript<OpponentDistanceUI> {

	public TextMesh textMesh;

	bool visible = true;

	void Awake() {
		Hide();
	}

	public void Show() {
		if (visible)
			return;

		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = true;
		visible = true;
	}

	public void Hide() {
		if (!visible)
			return;

		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = false;
		visible = false;
	}
}

/*
 * Shows or hides an overlay by switching its background and text renderers together, and it starts
 * hidden.
 */
using UnityEngine;

public class WaitingForOpponentUI : SingletonScript<WaitingForOpponentUI> {
  public Renderer background;
  public TextMesh text;

  void Awake() {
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

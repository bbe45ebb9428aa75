/*
 * A UIButton that routes its clicks to the nearest Dialog at or above it, as Dialog's
 * ButtonPressed callback, and tints its label while pressed.
 */
using UnityEngine;

public class DialogButton : UIButton {
	
	public TextMesh text;
	
	public Color downColor = new Color(0.7f, 0.7f, 0.7f, 1);
	public Color upColor = Color.white;
	
	void OnEnable() {
		target = Utilityx.GetComponentUpwardsFrom<Dialog>(gameObject).gameObject;
		messageName = "ButtonPressed";
	}
	
	public override void InputDown() {
		text.renderer.material.color = downColor;
		base.InputDown();
	}
	
	public override void InputUp(bool finished) {
		text.renderer.material.color = upColor;
		base.InputUp(finished);
	}
}

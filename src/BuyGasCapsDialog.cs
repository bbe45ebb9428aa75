/*
 * A Dialog subclass whose Show adds nothing to the base Dialog behaviour.
 */
using UnityEngine;

public class BuyGasCapsDialog : Dialog {
	
	public override void Show () {
		base.Show();
	}
}

/*
 * Starts PlayGameServices authentication when its ButtonPressed handler is invoked.
 */
using UnityEngine;

public class SignInToOpenKitButton : MonoBehaviour {

	void ButtonPressed () {
		PlayGameServices.authenticate();
	}
}

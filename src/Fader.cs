/*
 * Animates a black full-screen overlay's alpha toward 0 or 1 with per-frame coroutines and draws
 * it in OnGUI; starting a fade or calling Set cancels any running fade.
 */
using UnityEngine;
using System.Collections;

public class Fader : SingletonScript<Fader> {
	public Texture2D whiteTexture;
	float blackOverlay = 0.0f;

	public float BlackOverlay { get { return blackOverlay; } }

	/// <summary>Manually set the black overlay to a certain value.</summary>
	public void Set(float v) {
		blackOverlay = v;
		// Stopping the fade keeps a running coroutine from overwriting this value next frame.
		StopAllCoroutines ();
	}

	public Coroutine FadeFromBlack(float length) {
		StopAllCoroutines ();
		return StartCoroutine (FadeFromBlackHelper (length));
	}
	IEnumerator FadeFromBlackHelper(float length) {
		float timer = 0.0f;
		while(timer < length) {
			// With length 2 and timer 0.5, alpha is 0.75; a length of 0 skips the loop.
			blackOverlay = Mathf.Lerp(1.0f, 0.0f, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		// The loop's last step stops short of 0, so the end value is set here.
		blackOverlay = 0.0f;
	}
	
	public Coroutine FadeToBlack(float length) {
		StopAllCoroutines ();
		return StartCoroutine (FadeToBlackHelper (length));
	}
	IEnumerator FadeToBlackHelper(float length) {
		float timer = 0.0f;
		while(timer < length) {
			blackOverlay = Mathf.Lerp(0.0f, 1.0f, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		blackOverlay = 1.0f;
	}


	
	void OnGUI() {
		if(blackOverlay > 0.01f) {
			GUI.matrix = Matrix4x4.identity;	//Don't let any rotation mess up the GUI. This is only relevant to mobile devices.
			// Black tint on the white texture gives black at the overlay alpha.
			GUI.color = new Color(0.0f, 0.0f, 0.0f, blackOverlay);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
		}
	}
}

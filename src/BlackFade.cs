/*
 * Keeps a black overlay level from 0 to 1 and draws it over the whole screen on each GUI pass; the
 * two fades animate that level, and starting a fade or calling Set cancels any fade in progress.
 */
using UnityEngine;
using System.Collections;

public class BlackFade : SingletonScript<BlackFade>
{
	public Texture2D whiteTexture;
	private float blackOverlay;

	public float BlackOverlay
	{
		get { return blackOverlay; }
	}
	
	public void Set(float v)
	{
		blackOverlay = v;
		StopAllCoroutines();
	}
	
	public Coroutine FadeFromBlack(float length)
	{
		StopAllCoroutines();
		return StartCoroutine(FadeFromBlackHelper(length));
	}
	
	IEnumerator FadeFromBlackHelper(float length)
	{
		float timer = 0;

		while (timer < length)
		{
			blackOverlay = Mathf.Lerp(1, 0, (timer / length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		// The loop exits just before reaching the end value, so this pins it; a length of 0 or
		// less skips the loop and sets it at once.
		blackOverlay = 0;
	}
	
	public Coroutine FadeToBlack(float length)
	{
		StopAllCoroutines();
		return StartCoroutine(FadeToBlackHelper(length));
	}
	
	IEnumerator FadeToBlackHelper(float length)
	{
		float timer = 0;

		while (timer < length)
		{
			blackOverlay = Mathf.Lerp(0, 1, (timer / length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		blackOverlay = 1;
	}
	
	void OnGUI()
	{
		if (blackOverlay > 0.01f)
		{
			GUI.matrix = Matrix4x4.identity;
			GUI.color = new Color(0, 0, 0, blackOverlay);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
		}
	}
}

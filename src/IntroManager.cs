/*
 * Plays the intro: a fade in, 3 seconds, the audio crumb and speech bubble, 3 more seconds, a fade
 * out, then the Title scene. Any input press jumps straight to Title. Meanwhile the motorcycle
 * glides to an offset of (-15, -5, 0) and back.
 */
using UnityEngine;
using System.Collections;

public class IntroManager : SingletonScript<IntroManager> {

    public Transform motorcycleTransform;
    public AudioCrumb introCrumb;
    IEnumerator Start () {
		StartCoroutine(SkipHelper());
		StartCoroutine(MotorcycleHelper());
		yield return Fader.i.FadeFromBlack(1.0f);
		yield return new WaitForSeconds(3f);
		introCrumb.Play();
		IntroBubbleUI.i.Show();
		yield return new WaitForSeconds(3f);
		yield return Fader.i.FadeToBlack(1.0f);
		Application.LoadLevel("Title");
	}

	IEnumerator SkipHelper(){
		while (true) {
			if (Inputx.InputDown()) {
				Application.LoadLevel("Title");
			}
			yield return null;
		}
	}

    IEnumerator MotorcycleHelper() {
        Vector3 startPos = motorcycleTransform.position;
        while (true) {
            float timer = 0;
            // Integer Random.Range, so each leg lasts a whole 2 to 9 seconds and is eased by
            // Hermite.
            float length = Random.Range(2, 10);
            Vector3 endPos = startPos+new Vector3(-15f, -5f, 0);
            while (timer < length) {
                motorcycleTransform.position = Vector3x.Hermite(startPos, endPos, timer/(length));
                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0;
            length = Random.Range(2, 10);
            while (timer < length) {
                motorcycleTransform.position = Vector3x.Hermite(endPos, startPos, timer/(length));
                timer += Time.deltaTime;
                yield return null;
            }
        }
    }
}

/*
 * Shows a tutorial prompt after afterSeconds, plays its named animation and destroys itself when
 * the animation ends. After one frame with its renderer hidden, it removes itself instead in
 * multiplayer games, when no animation name is set, or when this is not the first run of the
 * session.
 */
using UnityEngine;

using System.Collections;

public class Tutorial : MonoBehaviour {

	public float afterSeconds;
	public string playAnimation = string.Empty;

	public Material iPhoneMaterial;
	public Material webMaterial;
	public Material desktopMaterial;

	public Renderer baseRenderer;
	
	IEnumerator Start () {
        if (iPhoneMaterial != null) {
            baseRenderer.material = iPhoneMaterial;
        }
		baseRenderer.enabled = false;
		yield return null;

		if (GameManager.i.MultiplayerGame || playAnimation==string.Empty || !GameManager.i.FirstRunOfSession) {
			Destroy(gameObject);
		}
		
		yield return new WaitForSeconds(afterSeconds);
        baseRenderer.enabled = true;
		animation.Play(playAnimation);
		
		while (animation.isPlaying) {
			yield return null;
		}
		
		Destroy(gameObject);
	}
}

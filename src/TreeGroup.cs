/*
 * At quality level 0 only, checks every 0.4 s whether the main camera lies within 500 units. It
 * toggles this group's visibility when that answer changes, and at other levels it does nothing.
 */
using UnityEngine;

using System.Collections;

public class TreeGroup : MonoBehaviour {
	Camera mcamera;
	bool visible = false;
	float drawDistance = 500.0f;

	void OnEnable () {
		mcamera = Camera.main;
	}

	void Start () {
		if (QualitySettings.GetQualityLevel() == 0) {
			visible = true;
			StartCoroutine(RenderHelper());	
		}
	}

	IEnumerator RenderHelper () {
		while (true) {
			bool shouldRender = (mcamera.transform.position - transform.position).sqrMagnitude < drawDistance * drawDistance;
			if (shouldRender != visible) {
				Utilityx.SetVisibility(transform, shouldRender);
				visible = shouldRender;
			}
			yield return new WaitForSeconds(0.4f);
		}
	}
}

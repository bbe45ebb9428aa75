/*
 * Drifts the title truck along x forever. Each leg picks a random duration of 2 to 8 s and a
 * target between -4.5 and -1.8, and starts from wherever the last leg ended.
 */
using UnityEngine;

using System.Collections;

public class TitleTruck : MonoBehaviour {
	
	public Transform[] wheelTransforms;
	public Renderer[] rearLights;
	public Renderer[] signalLights;
	public Renderer bodyRenderer;

	void Start() {
		StartCoroutine("TruckDriveHelper");
	}

	IEnumerator TruckDriveHelper() {
		while (true) {
			float timer = 0;
			float length = Random.Range(2f,8f);
			float startOffset = transform.position.x;
			float targetOffset = Random.Range(-4.5f,-1.8f);
			while (timer < length) {
				Vector3 truckPos = transform.position;
				truckPos.x = Mathfx.Hermite(startOffset, targetOffset, timer/length);
				transform.position = truckPos;
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}
}

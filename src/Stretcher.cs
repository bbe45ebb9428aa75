/*
 * On start, scales the x axis by a factor that Mathfx.Berp eases from startWidth toward 1 over
 * length seconds, then restores the original scale exactly.
 */
using UnityEngine;
using System.Collections;

public class Stretcher : MonoBehaviour
{
	public float startWidth = 1.25f;
	public float length = 0.6f;
	
	private Vector3 startScale;
	
	IEnumerator Start ()
	{
		startScale = transform.localScale;
		float timer = 0.0f;
		while (timer < length)
		{
			float scale = Mathfx.Berp(startWidth, 1.0f, timer / length);
			transform.localScale = new Vector3(startScale.x * scale, startScale.y, startScale.z);
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = startScale;
	}
}

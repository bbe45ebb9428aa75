/*
 * On ShowButton, slides the object from its position plus offset back to where it was over length
 * seconds; the button ignores input until the slide ends.
 */
using UnityEngine;
using System.Collections;

public class UIButtonSlider : MonoBehaviour
{
	public Vector3 offset;
	public float length = 1.0f;
	
	void ShowButton()
	{
		StartCoroutine(AnimateInHelper(offset, length));
	}

	IEnumerator AnimateInHelper(Vector3 offset, float length)
	{
		UIButton button = GetComponent<UIButton>();
	
		float timer = 0.0f;
		
		button.AcceptsInput = false;
		
		Vector3 startPos = this.transform.position + offset;
		Vector3 endPos = this.transform.position;
		
		while(timer < length)
		{
			// For example, with length 1 and timer 0.25, Berp receives 0.25. A length of zero or
			// less skips the loop and snaps straight to endPos.
			this.transform.position = Vector3x.Berp(startPos, endPos, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		this.transform.position = endPos;
		button.AcceptsInput = true;
	}
}

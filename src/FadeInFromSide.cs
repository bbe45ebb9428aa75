using UnityEngine;

/// <summary>
/// Slides the object from startOffset beside its starting local position to that position while
/// fading alpha from 0 up, then removes only this component.
/// </summary>
public class FadeInFromSide : MonoBehaviour
{
	public float length = 2.0f;
	public Vector3 startOffset = Vector3.right;

	private Vector3 startPos;
	private float timer;
	
	void OnEnable ()
	{
		// Captured on enable so OnDisable can restore the resting position if the slide is cut
		// short.
		startPos = transform.localPosition;
		renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	void OnDisable ()
	{
		transform.localPosition = startPos;
	}
	
	void Update ()
	{
		timer += Time.deltaTime;
		transform.localPosition = Vector3x.Berp(startPos + startOffset, startPos, timer / length);
		renderer.material.color = new Color(1.0f, 1.0f, 1.0f, timer / length);
		
		// Removes the script, not the object, leaving it at its final position and colour.
		if (timer > length)
			Destroy(this);
	}
}

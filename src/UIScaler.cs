/*
 * Scales the object once by 1 - (1.5 - camera aspect), then removes itself; an aspect of 1.333
 * gives a factor of about 0.833.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
	void Awake()
	{
		float uiWidth = 1.5f;
		float aspect = Camera.main.aspect;

		float difference = uiWidth - aspect;
		
		this.transform.localScale = this.transform.localScale*(1.0f - difference);
		
		Destroy(this);
	}
}

/*
 * Destroys its object once its animation is no longer playing.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public void Update()
	{
		if (!animation.isPlaying)
			Destroy(this.gameObject);
	}
}

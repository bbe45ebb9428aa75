/*
 * Destroys its object on the first frame it has no child transforms.
 */
using UnityEngine;

public class AutoDestroyNoChildren : MonoBehaviour
{
	public void Update()
	{
		if (transform.childCount == 0)
			Destroy(this.gameObject);
	}
}

/*
 * Turns the object every late update to look at the main camera, then adds the rotOffset Euler
 * turn; a missing camera is looked up again each frame.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public Vector3 rotOffset = Vector3.zero;
	Camera mcamera = null;

	void OnEnable()
	{
		mcamera = Camera.main;
	}

	void LateUpdate()
	{
		if (mcamera == null)
		{
			mcamera = Camera.main;
			if (mcamera == null)
				return;
		}

		transform.LookAt(mcamera.transform.position);

		transform.localRotation *= Quaternion.Euler(rotOffset.x, rotOffset.y, rotOffset.z);
	}
}

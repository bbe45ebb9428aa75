using UnityEngine;
using System.Collections;

/// <summary>
/// Rocks the object about one of its axes, up to maxAngle degrees each way; speed is in swings
/// per second. Disabling or removing it restores the rotation.
/// </summary>
public class SwayRotation : MonoBehaviour
{
	public float speed = 1f;
	public float maxAngle = 5f;
	public Axis axis = Axis.ZAxis;

	Quaternion startRotation;
	bool started;
	float timer;

	void Start()
	{
		startRotation = transform.localRotation;
		started = true;
	}

	void OnDisable()
	{
		if (started)
			transform.localRotation = startRotation;
	}

	void Update()
	{
		timer += Time.deltaTime;
		float angle = Mathf.Sin(timer * speed * Mathf.PI) * maxAngle;
		Vector3 axisVector = (axis == Axis.XAxis) ? Vector3.right : (axis == Axis.YAxis) ? Vector3.up : Vector3.forward;
		transform.localRotation = startRotation * Quaternion.AngleAxis(angle, axisVector);
	}
}

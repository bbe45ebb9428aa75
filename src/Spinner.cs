/*
 * Rotates the object about its own position, around rotateAround, at speed degrees per second.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	public float speed = 1.0f;
	public Vector3 rotateAround = Vector3.forward;
	
	void Awake ()
	{
	}
	
	void Update ()
	{
		transform.RotateAround(transform.position, rotateAround, speed * Time.deltaTime);
	}
}

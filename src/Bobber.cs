/*
 * Each frame adds a sine of the time since level load, times height, to the current vertical
 * position.
 */
using UnityEngine;

public class Bobber : MonoBehaviour 
{
    public float speed = 1.0f;
    public float height = 1.0f;
	
    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + Mathf.Sin(Time.timeSinceLevelLoad * speed) * height, transform.position.z);
    }
}

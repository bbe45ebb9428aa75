/*
 * Holds a parent transform and a target offset, which defaults to one unit back in z.
 */
using UnityEngine;


public class TitleTrail : MonoBehaviour {
	public Transform parent;
	public Vector3 targetOffset = new Vector3(0,0,-1);
	
	
}

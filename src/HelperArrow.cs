/*
 * Bobs an arrow up and down around its starting height and hides its renderer unless the player is
 * within 80 units of it along z.
 */
using UnityEngine;

public class HelperArrow : MonoBehaviour
{
	float startHeight;
	
	void Start()
	{
		startHeight = transform.position.y;
	}
	
	void Update()
	{
		float playerZPos = GameManager.i.Player.transform.position.z;
		float distanceToArrow = Mathf.Abs(playerZPos - transform.position.z);
		
		renderer.enabled = (distanceToArrow < 80);
		
		transform.position = new Vector3(transform.position.x, startHeight + Mathfx.PingPong(-1, 1, Time.timeSinceLevelLoad*0.5f)*0.5f, transform.position.z);
 	}
}

/*
 * Singleton Unity component whose lifecycle hooks and public ShowOfferWall method have empty
 * bodies.
 */
using UnityEngine;

public class FlurryManagerx : SingletonScript<FlurryManagerx>
{
	void Awake()
	{
	}
						
	public void ShowOfferWall()
	{
	}

	void OnApplicationPause(bool p)
	{
	}
}

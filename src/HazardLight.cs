/*
 * Blinks this object by calling Utilityx.SetVisibility: on for just over 0.7 seconds, off for just
 * over 0.25. Enabling shows it and starts the timer at a random 0 to 0.5 seconds, so lights
 * enabled together blink out of step.
 */
using UnityEngine;

public class HazardLight : MonoBehaviour
{
	private Color glowColor;
	private bool lightsOn;
	
	private float secondsPassedSinceChange;
	
	void OnDisable()
	{
		Utilityx.SetVisibility(transform,false);
	}
	
	void OnEnable()
	{
		Utilityx.SetVisibility(transform,true);
		
		secondsPassedSinceChange = Random.Range(0.0f, 0.5f);
	}
	
	void Start () {
	}
	
	void Update ()
	{
		if ( lightsOn )
		{
			if ( secondsPassedSinceChange > .7f)
			{
				lightsOn = !lightsOn;
				Utilityx.SetVisibility(transform,lightsOn);
				secondsPassedSinceChange = 0;
			}
		}
		else
		{
			if ( secondsPassedSinceChange > .25f )
			{
				lightsOn = !lightsOn;
				Utilityx.SetVisibility(transform,lightsOn);
				secondsPassedSinceChange = 0;
			}
		}
		
		secondsPassedSinceChange += Time.deltaTime;
	}
}

/*
 * Shows this effect only while its highwayNum matches the current highway, updating on each
 * highwayChangedEvent, and destroys the effect at quality level 0.
 */
using UnityEngine;

public class HighwayParticleEffect : MonoBehaviour {

	
	public int highwayNum = 0;
	
	void OnEnable()
	{
		HighwayManager.highwayChangedEvent += highwayChangedEvent;
	}
	
	void OnDisable()
	{
		HighwayManager.highwayChangedEvent -= highwayChangedEvent;
	}
	
	void Start ()
	{
		
		if ( QualitySettings.GetQualityLevel() == 0 ) // "Fastest"
		{
			Destroy(gameObject);
			return;
		}

		Utilityx.SetVisibility(transform, highwayNum == HighwayManager.i.CurrentHighway);
	}
	
	void highwayChangedEvent(int num)
	{
		Utilityx.SetVisibility(transform, highwayNum == num);
	}
}

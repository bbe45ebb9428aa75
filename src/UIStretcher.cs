using UnityEngine;

public class UIStretcher : MonoBehaviour
{
	// call this on awake
	public StretchAxis stretchAxis;

	/// <summary>
	/// Runs once at load and then removes itself.
	/// </summary>
	void Awake()
	{
		Stretch();
		
		Destroy(this);
	}
	
	void Stretch()
	{
		float uiWidth = 1.5f;
		float aspect = Camera.main.aspect;
		
		float difference = uiWidth - aspect;
		// With factor 0.6, aspect 1.333 gives a width scale of 0.9 instead of 0.833.
		difference *= 0.6f; // let's not be totally dependent on the aspect ratio, this would look wierd!
		
		if(stretchAxis == StretchAxis.X)
		{
			transform.localScale = new Vector3(transform.localScale.x*(1.0f - difference), transform.localScale.y, transform.localScale.z);
		}
	}
}

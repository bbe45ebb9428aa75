/*
 * A boost counter button that mirrors BoostManager: it shows the boost count and sets the boost
 * bar's alpha-texture offset from the tank amount, refreshing both every 0.8 seconds. Show and
 * Hide toggle the renderers on it and its children and its collider, and run scale animations.
 * Input is ignored while the DeviceManager amazonAppStore flag is set. The static i finds the
 * scene's instance on demand, and enabling or disabling the object sets or clears it.
 */
using UnityEngine;
using System.Collections;

public class BoostTitleUI : UIButton
{
	private static BoostTitleUI s_Instance = null;
	public static BoostTitleUI i {
	    get {
	        if (s_Instance == null) {
	            s_Instance = FindObjectOfType(typeof(BoostTitleUI)) as BoostTitleUI;
	            if (s_Instance == null)
	                Debug.Log("Error: There needs to be exactly one BoostTitleUI in the scene.");
	        }
	        return s_Instance;
	    }
	}

	public GameObject boostBar;
	public TextMesh boostText;
	
	private Vector3 startupScale;
	
	void OnDisable()
	{
		s_Instance = null;
	}

	void OnEnable()
	{
		s_Instance = this;
	}

	void Start()
	{
		// Recorded before Hide so the scale animations have a full-size target to grow to and
		// return to.
		startupScale = transform.localScale;
		
		Hide(true);
		
		boostText.text = BoostManager.i.Boosts.ToString("n0");
		if(BoostManager.i.Boosts == 0)
		{
			boostBar.renderer.material.SetTextureOffset("_AlphaTex", new Vector2(Mathf.Lerp(0.42f, -0.28f, 0.0f), 0));
		}
		else
		{
			// Mathf.Lerp clamps its third argument, so the offset runs from 0.42 for an empty tank
			// to -0.28 for a full one; a tank amount of 0.5 gives 0.07.
			boostBar.renderer.material.SetTextureOffset("_AlphaTex", new Vector2(Mathf.Lerp(0.42f, -0.28f, BoostManager.i.CurrentBoostTankAmount), 0));
		}

		StartCoroutine(CheckForBoostsHelper());
	}

	IEnumerator CheckForBoostsHelper()
	{
		while(true)
		{
			boostText.text = BoostManager.i.Boosts.ToString("n0");
			boostBar.renderer.material.SetTextureOffset("_AlphaTex", new Vector2(Mathf.Lerp(0.42f, -0.28f, BoostManager.i.CurrentBoostTankAmount), 0));
			yield return new WaitForSeconds(0.8f);
		}
	}
	
	public override void Show()
	{
		// These coroutines are started by name, which is what lets StopCoroutine by name cancel
		// them before a new animation starts.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.enabled = true;
		}
		
		collider.enabled = true;
		base.Show();
		StartCoroutine("BerpIn");
	}
	
	public override void Hide(bool immediately = false)
	{
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.enabled = false;
		}
		
		collider.enabled = false;

		if(!immediately)
		{
			StartCoroutine("BerpOut");
		}
	}

	public override void InputDown()
	{
		if (DeviceManager.i.amazonAppStore) return;
		
		base.InputDown();
	}
	
	public override void InputUp(bool finished)
	{
		if (DeviceManager.i.amazonAppStore) return;
		
		base.InputUp(finished);
	}	

	IEnumerator BerpIn()
	{
		float timer = 0;
		float length = .5f;
		Vector3 startScale = Vector3.one * 0.01f;
		Vector3 targetScale = startupScale;
		
		while (timer < length) {
			transform.localScale = Vector3x.Berp(startScale, targetScale, (timer / length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = targetScale;
	}

	IEnumerator BerpOut()
	{
		float timer = 0;
		float length = .5f;
		Vector3 targetScale = Vector3.one * 0.01f;
		Vector3 startScale = startupScale;
		
		while (timer < length) {
			transform.localScale = Vector3.Lerp(startScale, targetScale, (timer / length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		// After the shrink, the scale is put back to the startup scale before base.Hide runs.
		transform.localScale = startScale;
		base.Hide();
	}
}

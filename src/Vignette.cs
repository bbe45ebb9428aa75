/*
 * Full-screen overlay that fades its material alpha in or out. Show and Hide start one Hermite
 * fade at a time. Both return early on the lowest quality level on iPad or when useLowQuality is
 * set.
 */
using UnityEngine;
using System.Collections;

public class Vignette : SingletonScript<Vignette> {
	bool animating = false;
	bool useLowQuality = false;
	
	/// <summary>
	/// True for the whole of a fade-out until it completes, because the renderer is turned off only
	/// at the end.
	/// </summary>
	public bool Visible{
		get{
			return renderer.enabled;
		}
	}
	
	public bool Animating{
		get{
			return animating;
		}
	}
	
	void Start () {
		renderer.enabled = false;
		renderer.material.color = new Color(1f, 1f, 1f, 0f);
		
		Camera uiCam = GameObject.FindWithTag("UICamera").camera;
		// Width is twice the camera aspect and height is 2, so the quad keeps the screen's
		// proportions; an aspect of 1.5 gives 3 by 2.
		transform.localScale = new Vector3(uiCam.aspect * 2f, 2f, 1f);
	}
	
	public void Show(){
		if(QualitySettings.GetQualityLevel() == 0 && DeviceManager.i.IsiPad()){
			return;
		}
		
		if(useLowQuality){
			return;
		}
		
		renderer.enabled = true;
		// Starts from the current alpha, so interrupting a fade-out continues smoothly from the
		// partial opacity.
		Fade(renderer.material.color.a, 1f, 0.3f);
	}
	
	public void Hide(bool immediately = true){
		if(QualitySettings.GetQualityLevel() == 0 && DeviceManager.i.IsiPad()){
			return;
		}
		
		if(useLowQuality){
			return;
		}
		
		if(!immediately){
			Fade(renderer.material.color.a, 0f, 0.2f);
		} else {
			renderer.enabled = false;
			// Stopping the fade skips its ending, so animating is cleared here instead.
			StopAllCoroutines();
			animating = false;
		}
	}
	
	void Fade(float startOpacity, float targetOpacity, float length){
		StopAllCoroutines();
		// A coroutine started by name takes a single argument, so start opacity, target opacity
		// and duration are packed into x, y and z.
		StartCoroutine("FadeHelper", new Vector3(startOpacity, targetOpacity, length));
	}
	
	IEnumerator FadeHelper(Vector3 args){
		float timer = 0f;
		float startOpacity = args.x;
		float targetOpacity = args.y;
		float length = args.z;
		
		animating = true;
		renderer.enabled = true;
		
		while(timer < length){ 
			renderer.material.color = new Color(1f, 1f, 1f, Mathfx.Hermite(startOpacity, targetOpacity, timer/length));
			timer += Time.deltaTime;
			
			yield return null;
		}
		
		animating = false;
		renderer.material.color = new Color(1f, 1f, 1f, targetOpacity);
		
		// After a fade to zero, the renderer is switched off so the invisible quad stops drawing.
		if(targetOpacity < 0.001f){
			renderer.enabled = false;
		}
	}
	
	public void Reset(){
		renderer.enabled = false;
		renderer.material.color = new Color(1f, 1f, 1f, 0f);
	}
}

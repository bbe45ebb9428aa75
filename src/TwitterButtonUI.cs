/*
 * Button that grows into view with a bounce when shown and hides instantly. The static accessor
 * returns the enabled instance, which is set in OnEnable and cleared in OnDisable, and searches
 * the scene only when nothing is cached.
 */
using UnityEngine;
using System.Collections;

public class TwitterButtonUI : UIButton {
	
	private static TwitterButtonUI s_Instance = null;
	
	public static TwitterButtonUI i {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(TwitterButtonUI)) as TwitterButtonUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one TwitterButtonUI in the scene.");
			}
			return s_Instance;
		}
	}
	
	void OnDisable(){
		s_Instance = null;
	}
	
	void OnEnable(){
		s_Instance = this;
	}
	
	Vector3 startUpScale;
	/// <summary>
	/// Records the authored scale that both scale coroutines treat as full size; Show before Start
	/// would animate toward a zero scale.
	/// </summary>
	void Start(){
		startUpScale = transform.localScale;
	}
	
	override public void Show(){
		// Coroutines started by name can only be stopped by the same name, so these strings must
		// match the method names.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		base.Show();
		
		StartCoroutine("BerpIn");
	}
	
	/// <summary>
	/// Always hides immediately, whatever argument is passed.
	/// </summary>
	override public void Hide(bool immediatey = true){
		base.Hide(true);
	}
	
	override public void InputDown(){
		base.InputDown();
	}
	
	override public void InputUp(bool finished){
		base.InputUp(finished);
	}
	
	IEnumerator BerpIn(){
		float timer = 0f;
		float length = 0.5f;
		Vector3 startScale = Vector3.one * 0.01f;
		
		// t runs from 0 toward 1 but never reaches it inside the loop; at about 60 fps that is
		// roughly 30 steps over 0.5 s, so the scale is set to its exact target afterwards.
		while(timer < length){
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = startUpScale;
	}
	
	IEnumerator BerpOut(){
		float timer = 0f;
		float length = 0.5f;
		Vector3 targetScale = Vector3.one * 0.01f;
		
		while(timer < length){
			transform.localScale = Vector3.Lerp(startUpScale, targetScale, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		// Restores the stored scale before hiding so the button keeps its full size.
		transform.localScale = startUpScale;
		base.Hide(true);
	}
}
